/*
 * Two-state checkbox whose texture is picked from six images by checked state (positive or
 * negative) and by active, hit or disabled status. Start fills any unset image with the material's
 * current texture. A press shows the hit image, and a release flips the checked state, shows its
 * active image and queues a "click" event through the UIManager. The isChecked and enabled setters
 * each repaint before storing, reading the other flag to choose the image.
 */
using UnityEngine;

public class UICheckbox : UIControl
{
	public Texture positiveActiveState;
	public Texture positiveHitState;
	public Texture positiveDisableState;

	public Texture negativeActiveState;
	public Texture negativeHitState;
	public Texture negativeDisableState;

	private bool m_isChecked = false;

	protected override void Start()
	{
		base.Start();
		
		//Can use renderer as opposed to gameobject
		if(positiveActiveState == null)
			positiveActiveState = renderer.material.mainTexture;
		
		if(positiveHitState == null)
			positiveHitState = renderer.material.mainTexture;
		
		if(positiveDisableState == null)
			positiveDisableState = renderer.material.mainTexture;
		
		if(negativeActiveState == null)
			negativeActiveState = renderer.material.mainTexture;
		
		if(negativeHitState == null)
			negativeHitState = renderer.material.mainTexture;
		
		if(negativeDisableState == null)
			negativeDisableState = renderer.material.mainTexture;

		m_value = 0;
		Display = (isChecked) ? positiveActiveState :  negativeActiveState;
	}
	
	protected override void OnPress(ControlEvent p_event)
	{
		if(enabled)
		{
			base.OnPress(p_event);
			m_value = 1;
			Display = (isChecked) ? positiveHitState :  negativeHitState;	
		}
	}
	
	protected override void OnRelease(ControlEvent p_event)
	{
		if(enabled)
		{
			base.OnRelease(p_event);
			m_value = 0;
			// The isChecked setter already repaints with the new state's active image; the next
			// line sets the same image again.
			isChecked = !m_isChecked;
			Display = (isChecked) ? positiveActiveState :  negativeActiveState;
			// m_value is 0 at this point, so the event carries the name and 0, not the checked
			// state; the new state has to be read from isChecked.
			UIManager.GetInstance().QueueEvent(new UIEvent("click", lastTriggeringController, lastTouchId, new object[]{name, m_value}));
		}
	}
	
	protected override void Update()
	{
		base.Update();
		if(!enabled) {
			Display = (isChecked) ? positiveDisableState :  negativeDisableState;
		}
		
	}
	
	#region Behavior
	private Texture Display {
		get { return renderer.material.mainTexture; }
		set { renderer.material.mainTexture = value; }			
	}
	
	public int Value {
		get { return (int)m_value; }
		set { m_value = value; }			
	}
	#endregion

	#region Properties
	public override bool enabled {
		get { return base.enabled; }
		set { 
			if(m_isChecked) {
				Display = (value) ? positiveActiveState : positiveDisableState;
			} else {
				Display = (value) ? negativeActiveState : negativeDisableState;
			}
			base.enabled = value; 
		}
	}

	public override float alpha {
		get { return renderer.material.color.a; }
		set { Color c = renderer.material.color; c.a = value; renderer.material.color = c;}
	}

	public override bool isChecked {
		get { return m_isChecked; }
		set { 
			if(enabled) {
				Display = (value) ? positiveActiveState : negativeActiveState;
			} else {
				Display = (value) ? positiveDisableState : negativeDisableState;
			}
			m_isChecked = value;
		}
	}
	#endregion
}
