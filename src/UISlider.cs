using UnityEngine;

// use finger movement and positions to change behaviors.

public class UISlider : UIControl
{       
	// keep track of the time and decide between a touch event and a drag event.
	float m_elapsedTime = 0.0f;
	Vector2 m_prevMousePos;
	
	protected override void OnPress(ControlEvent p_event)
	{
		base.OnPress(p_event);
		
		object[] param = p_event.param as object[];
		m_prevMousePos = (Vector2)param[1];
		m_elapsedTime = Time.time;
		// Use time on release to decide if this is a drag or a touch.
	}
	
	protected override void OnRelease(ControlEvent p_event)
	{
		base.OnRelease(p_event);

		object[] param = p_event.param as object[];

		float now = Time.time;

		Vector2 current = (Vector2)param[1];
		
		Vector2 diff = current - m_prevMousePos;
		// check time and diff to check for capture
		if((now - m_elapsedTime) < 0.2f) {
			
			// make sure that we don't go over to drag validation
			if(diff.x == 0.0f && diff.y == 0.0f) {
				// finger at the minimum, make sure this is a
				// touch instead of a finger hold.
				Game.GetUIManager().QueueEvent(new UIEvent("click", lastTriggeringController, lastTouchId, new object[]{name, current}));
			}
		}
	}
	
	protected override void OnDrag(ControlEvent p_event)
	{
		base.OnDrag(p_event);

		object[] param = p_event.param as object[];
		Vector2 current = (Vector2)param[1];
		
		Vector2 diff = current - m_prevMousePos;
		m_prevMousePos = current;
		
		Game.GetUIManager().QueueEvent(new UIEvent("drag", lastTriggeringController, lastTouchId, new object[]{name, diff}));
	}
}
