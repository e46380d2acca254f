/*
 * Control that draws an empty immediate-mode GUI scroll view over its extents, keeping the scroll
 * offset between frames.
 */
using UnityEngine;

public class UIScrollview : UIControl
{

		#region Private Members

		Vector2 m_scrollPos = Vector2.zero;

		#endregion
		
		protected override void Start()
		{
				base.Start();
				m_scrollPos = Vector2.zero;
		}
		
		protected void OnGUI() 
		{
		Rect rect = extents;
		// Computes Screen.height - y - 2, e.g. height 480 and y 100 give 378, and the next line
		// grows the area by 2.
		rect.y = Screen.height - rect.y - 2;
		rect.height = rect.height + 2;

				GUILayout.BeginArea(rect);
				m_scrollPos = GUILayout.BeginScrollView(m_scrollPos, GUILayout.Width(rect.width), GUILayout.Height(rect.height));
				GUILayout.EndScrollView();
				GUILayout.EndArea();
		}
		
		protected override void OnRelease(ControlEvent p_event)
		{
				base.OnRelease(p_event);
		}
}
