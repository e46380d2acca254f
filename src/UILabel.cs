/*
 * A control whose Value is its text, drawn at its extents each OnGUI.
 */
using UnityEngine;

public class UILabel : UIControl
{
	protected void OnGUI()
	{
		Rect rect = extents;
		rect.y = Screen.height - rect.y - 2;
		rect.height = rect.height + 2;

		GUI.Label(rect, m_value + "");
	}
}
