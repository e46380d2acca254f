/*
 * Animates a sprite sheet on a generated quad by changing its UVs. Awake adds a MeshFilter and
 * MeshRenderer if needed, builds a one-unit quad, and starts playback when m_playAutomatically is
 * set. Each Update clamps the public settings, redraws cell (0,0) when the material or grid size
 * changes, and steps through the frame range set by Play. When it passes the last frame it applies
 * the wrap mode. Frames are numbered row by row from the top-left, index = y * m_spritesPerRow +
 * x. Because of ExecuteInEditMode this also runs in the editor.
 */
using UnityEngine;

/// <summary>
/// Sprite sheet.
/// For animated sprites.
/// </summary>
[ExecuteInEditMode]
public class SpriteSheet : MonoBehaviour 
{
	
	private Mesh m_quad;
	private MeshFilter m_filter;
	private MeshRenderer m_renderer;
	
	private Vector2 	m_spriteBL;
	private Vector2 	m_spriteBR;
	private Vector2 	m_spriteTL;
	private Vector2		m_spriteTR;
	private Vector2		m_currentSpriteCount;	
	
	private Material 	m_spriteMaterial; //determine changes
	
	private float 	 m_secondsPerFrame;
	private float	 m_elapsedTime;
	private int		 m_animationStartFrame;
	private int 	 m_animationEndFrame;
	private Vector2	 m_currentFrame;
	private Vector2	 m_lastFrame;
	private bool	 m_isPlaying;
	
	public int 		 m_spritesPerRow;
	public int 		 m_spritesPerCol;
	public float	 m_framesPerSecond;
	public WrapMode	 m_wrapMode;
	public bool		 m_playAutomatically;
	
	/// <summary>
	/// Loop jumps back to the start frame, and Once and Default stop on the last frame. PingPong
	/// and other modes keep playing, but Update steps back to the last frame on every tick, so it
	/// stays shown.
	/// </summary>
	private void doEndAnimation()
	{
		switch(m_wrapMode)
		{
			case WrapMode.Loop:
				// Example: start frame 5 with 4 sprites per row gives x = 1, y = 1.
				m_currentFrame.x 	= m_animationStartFrame % m_spritesPerRow;
				m_currentFrame.y	= m_animationStartFrame / m_spritesPerRow;
				break;
			case WrapMode.Once:
				m_isPlaying			= false;
				break;
			case WrapMode.Default:
				m_isPlaying			= false;
				break;
			case WrapMode.PingPong:
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// The texture size cancels out, so u runs from x / m_spritesPerRow to (x + 1) /
	/// m_spritesPerRow and v is flipped so that row 0 is at the top. Example: cell (1,0) on a 4x2
	/// sheet gives u 0.25 to 0.5 and v 1.0 to 0.5. The method does nothing until a material with a
	/// texture is set.
	/// </summary>
	private void showSprite(int p_x, int p_y)
	{
		if(m_spriteMaterial == null)
			return;
		if(m_spriteMaterial.mainTexture == null)
			return;
		
		//bottom left
		int x = p_x;
		int y = p_y;
		
		//top right
		int x2 = x + 1;
		int y2 = y + 1;
		
		float width 		= (float)m_spriteMaterial.mainTexture.width/m_spritesPerRow;
		float height 		= (float)m_spriteMaterial.mainTexture.height/m_spritesPerCol;
		m_spriteTL.x		= (width*x) / m_spriteMaterial.mainTexture.width;
		m_spriteTL.y		= 1.0f - (height*y) / m_spriteMaterial.mainTexture.height;
		
		m_spriteTR.x		= (width*x2) / m_spriteMaterial.mainTexture.width;
		m_spriteTR.y		= 1.0f - (height*y) / m_spriteMaterial.mainTexture.height;
		
		m_spriteBL.x		= (width*x) / m_spriteMaterial.mainTexture.width;
		m_spriteBL.y		= 1.0f - (height*y2) / m_spriteMaterial.mainTexture.height;
		
		m_spriteBR.x		= (width*x2) / m_spriteMaterial.mainTexture.width;
		m_spriteBR.y		= 1.0f - (height*y2) / m_spriteMaterial.mainTexture.height;
		
		// The UV order matches the vertex order set in Awake: bottom-left, top-left, top-right,
		// bottom-right.
		m_quad.uv	= new Vector2[]{m_spriteBL, m_spriteTL, m_spriteTR, m_spriteBR};
	}
	
	void Awake () 
	{
		//setup mesh. We're just gonna make a quad
		
		if(!gameObject.GetComponent<MeshFilter>())
			gameObject.AddComponent<MeshFilter>();
		if(!gameObject.GetComponent<MeshRenderer>())
			gameObject.AddComponent<MeshRenderer>();
		
		// These are only initial UVs; showSprite replaces them on the first Update that finds a
		// material.
		m_spriteBR			= new Vector2(0, 0);
		m_spriteBL			= new Vector2(1, 0);
		m_spriteTR			= new Vector2(0, 1);
		m_spriteTL			= new Vector2(1, 1);
				
		//initialize points. 
		m_quad				= new Mesh();
		m_quad.name 		= "SpritesheetQuad";
		m_quad.vertices 	= new Vector3[]{
		new Vector3(-0.5f, -0.5f, 0),
		new Vector3(-0.5f, 0.5f, 0),
		new Vector3(0.5f, 0.5f, 0),
		new Vector3(0.5f, -0.5f, 0),
		};
		m_quad.normals 		= new Vector3[]{new Vector3(1,1,1), new Vector3(1,1,1), new Vector3(1,1,1), new Vector3(1,1,1)};
		
		// Two triangles, (top-left, top-right, bottom-left) and (top-right, bottom-right,
		// bottom-left), cover the quad.
		m_quad.triangles	= new int[6] {1, 2, 0, 2, 3, 0};
		m_quad.uv			= new Vector2[4] { m_spriteBL, m_spriteTL, m_spriteTR, m_spriteBR };
		
		m_filter			= gameObject.GetComponent<MeshFilter>();
		m_filter.sharedMesh	= m_quad;
		
		//save renderer for later
		m_renderer			= gameObject.GetComponent<MeshRenderer>();			
	
		m_currentFrame		= new Vector2(0, 0);
		// Setting both to -1 forces the first Update to set the UVs for the grid and to draw the
		// current frame.
		m_lastFrame			= new Vector2(-1, -1);
		m_currentSpriteCount= new Vector2(-1, -1);
		m_isPlaying			= false;
		
		//start playing automatically
		if(m_playAutomatically)
			Play();
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
		// ClampForever is mapped to Default, so it stops on the last frame in doEndAnimation.
		if(m_wrapMode == WrapMode.ClampForever)
		{
			m_wrapMode = WrapMode.Default;
		}
		//nothing to show if no material is assigned
		if(m_renderer.sharedMaterial == null)
			return;
		
		// Keeping the rate at least 1 limits a frame to at most one second and prevents division
		// by zero; 12 fps gives about 0.083 s.
		if(m_framesPerSecond < 1)
			m_framesPerSecond	= 1;
		m_secondsPerFrame 		= 1.0f/m_framesPerSecond;
		
		// Clamped here so showSprite and the frame arithmetic never divide by zero.
		if(m_spritesPerRow < 1)
			m_spritesPerRow 	= 1;
		if(m_spritesPerCol < 1)
			m_spritesPerCol 	= 1;
		if(m_spriteMaterial != m_renderer.sharedMaterial)
		{
			m_spriteMaterial	= m_renderer.sharedMaterial;
			showSprite(0, 0);
		}
		if(m_currentSpriteCount.x != m_spritesPerRow || m_currentSpriteCount.y != m_spritesPerCol)
		{
			m_currentSpriteCount.x 	= m_spritesPerRow;
			m_currentSpriteCount.y	= m_spritesPerCol;
			showSprite(0, 0);	
			
		}			
		if(m_isPlaying)
		{
			m_elapsedTime		+= Time.deltaTime;
			// Elapsed time is reset to zero instead of reduced, so one Update advances at most one
			// frame and the leftover time is dropped.
			if(m_elapsedTime	> m_secondsPerFrame)
			{
				m_elapsedTime		= 0;
				
				//update sprite
				m_currentFrame.x	+= 1;
				if(m_currentFrame.x >= m_spritesPerRow)
				{
					m_currentFrame.x = 0;
					m_currentFrame.y ++;
				}
				// A new cell whose index minus one reaches the end frame has gone past the range.
				// Example with 4 per row and end frame 5: moving from (1,1) to (2,1) gives 4 + 2 -
				// 1 = 5, so the frame steps back to (1,1), wrapping to the previous row's last
				// column when x drops below 0, and the wrap mode is applied.
				if(m_currentFrame.y * m_spritesPerRow + m_currentFrame.x - 1 >= m_animationEndFrame)
				{
					//reached the last frame
					
					if(--m_currentFrame.x < 0) { m_currentFrame.x += m_spritesPerRow; m_currentFrame.y--; }
					doEndAnimation();
				}
				
			}
		}
		
		//show the new frame
		if(m_currentFrame.x != m_lastFrame.x || m_currentFrame.y != m_lastFrame.y)
		{
			// The UVs are rebuilt only when the shown cell changes.
			showSprite((int) m_currentFrame.x, (int) m_currentFrame.y);
			m_lastFrame		= m_currentFrame;
		}
	}
	
	/// <summary>
	/// Plays the whole sheet, from frame 0 to the last cell.
	/// </summary>
	public void Play()
	{
		Play(0, m_spritesPerRow * m_spritesPerCol - 1);
	}
	
	public void Play(int p_start)
	{
		Play(p_start, m_spritesPerRow * m_spritesPerCol - 1);
	}
	
	public void Play(int p_start, int p_end)
	{
		// maxVal is the last cell index, for example 7 on a 4x2 sheet. Setting elapsed time to a
		// full frame period means the first Update after Play already steps one frame past the
		// start.
		int maxVal						= m_spritesPerRow * m_spritesPerCol - 1;
		//force to start in next update
		m_elapsedTime					= m_secondsPerFrame;
		
		m_animationStartFrame			= p_start;
		m_animationEndFrame				= p_end;
		// The range is clamped into the sheet. Example on a 4x2 sheet: Play(9, 3) becomes start 7,
		// end 7.
		if(m_animationStartFrame < 0)
			m_animationStartFrame		= 0;
		if(m_animationStartFrame		> maxVal)
			m_animationStartFrame 		= maxVal;
		if(m_animationEndFrame 			< m_animationStartFrame)
			m_animationEndFrame			= m_animationStartFrame;
		if(m_animationEndFrame			> maxVal)
			m_animationEndFrame			= maxVal;
		// For a start of 0 this branch avoids using m_spritesPerRow, which may still be 0 when
		// Play runs from Awake before Update has clamped it.
		if(m_animationStartFrame == 0)
		{
			m_currentFrame.x 				= 0;
			m_currentFrame.y				= 0;	
		}
		else
		{
			m_currentFrame.x				= m_animationStartFrame % m_spritesPerRow;
			m_currentFrame.y				= m_animationStartFrame / m_spritesPerRow;
		}
		
		
		m_isPlaying						= true;
	}
	
	/// <summary>
	/// Stopping leaves the current frame on screen; a later Play resets the range and the current
	/// frame.
	/// </summary>
	public void Stop()
	{
		m_isPlaying						= false;
	}
}
