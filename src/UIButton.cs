/*
 * Push button that swaps its material's main texture among normal, hit and disabled images. A
 * press sets the value to 1 and shows the hit image. A release resets the value to 0, shows the
 * normal image and queues a "click" UI event with the button name through the UIManager. Each
 * frame, Update restores the normal image once the control is inactive, or forces the disabled
 * image while disabled.
 */
using UnityEngine;

public class UIButton : UIControl
{
		public Texture2D normalState;
		public Texture2D hitState;
		public Texture2D disableState;
	
		
		protected override void Start()
		{
				base.Start();
				m_value = 0;
				// Not using any explicit sizes.
				Display = normalState;
		}
		
		protected override void OnPress(ControlEvent p_event)
		{
				if (enabled) {
						base.OnPress (p_event);
						m_value = 1;
						Display = hitState;
				}
		}
		
		protected override void OnRelease(UIControl.ControlEvent p_event)
		{
				if (enabled) {
						base.OnRelease (p_event);
						m_value = 0;
						Display = normalState;
						// m_value was reset to 0 just above, so every click event carries 0 as its
						// value.
						UIManager.GetInstance ().QueueEvent (new UIEvent ("click", lastTriggeringController, lastTouchId, new object[]{name, m_value}));
				}
		}
		
		protected override void Update()
		{
				base.Update();
				if(enabled)
				{
					// if not checked or hit, set to normal state
					if(lastStatus == ControlEvent.EventType.kEvent_Inactive && Display != normalState) {
						Display = normalState;
					}
				} else {
					Display = disableState;
				}
		}
	
		#region Behavior
	
		public Texture2D Display {
				get { return (Texture2D)renderer.material.mainTexture; }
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
			Display = (value) ? normalState : disableState;
			base.enabled = value; }
	}
	
	public override float alpha {
			get { return renderer.material.color.a; }
			set { Color c = renderer.material.color; c.a = value; renderer.material.color = c;}
	}
	#endregion
}
