/*
 * Draws a full-screen background and, over it, a smoke-glow sheet eight screens wide and eight
 * tall. Every 0.1 seconds the sheet shifts one screen left so the next cell fills the view. After
 * the eighth column it returns to the first column and shifts one screen up; after the eighth row
 * it wraps to the first cell.
 */
using UnityEngine;

public class UISplashScreen : UIControl
{
	private Rect m_rectImage = new Rect();
	private Rect m_rectSmokeGlow = new Rect();
	private bool m_isAnim;
	private float m_timer;
	private float m_frameTime;
	private int m_lastFrame;
	
	public Texture m_imgSmokeglow;
	public Texture m_img;
	protected virtual void Awake()
	{		
		m_isAnim = true;
		m_timer = 10f;
		m_frameTime = 0.1f;
		
		m_rectImage = new Rect(0, 0, Screen.width, Screen.height);
		m_rectSmokeGlow = new Rect( 0, 0, Screen.width * 8, Screen.height * 8 );
	}
	
	protected virtual void OnGUI()
	{
		// OnGUI runs for each GUI event, several times a frame; the animation steps once a frame.
		if ( m_isAnim && m_lastFrame != Time.frameCount )
		{
			m_lastFrame = Time.frameCount;
			m_timer -= Time.deltaTime;
			m_frameTime -=Time.deltaTime;
			if( m_frameTime <= 0 )
			{
				m_rectSmokeGlow.x -= Screen.width;		
				// The exact float comparison can match because x only ever moves in whole screen
				// widths from 0.
				if( m_rectSmokeGlow.x == -Screen.width * 8 )
				{
					if( m_rectSmokeGlow.y > -Screen.height * 7 )
					{
						m_rectSmokeGlow.x = 0;
						m_rectSmokeGlow.y -= Screen.height;
					}else{
						m_rectSmokeGlow.x = 0;
						m_rectSmokeGlow.y = 0;
					}
				}
				
				m_frameTime = 0.1f;
			}
			if ( m_timer < 0 )
			{
				m_timer = 10;
			}
		}
		
		GUI.DrawTexture( m_rectImage, m_img );
		GUI.DrawTexture( m_rectSmokeGlow, m_imgSmokeglow );
	}

	public void Play()
	{
		m_isAnim = true; 
		m_timer = 10f;
		m_frameTime = 0.1f;
		
		m_rectSmokeGlow = new Rect( 0, 0, Screen.width * 8, Screen.height * 8 );
	}
}
