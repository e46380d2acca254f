/*
 * Gives its object the UI's orthographic camera, one world unit to a pixel, and sets it as the UI
 * manager's camera, which the controls' extents are projected through.
 */
using UnityEngine;

public class UICamera : MonoBehaviour
{
	void Awake()
	{
		Camera cam = gameObject.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = Screen.height / 2f;
		Game.GetUIManager().camera = cam;
	}
}
