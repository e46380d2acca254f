/*
 * Lazily created hub that tracks UI groups and controls and turns raw device touches into control
 * events. GetInstance builds a "UI Manager" object under a persistent "_Game" object, and its
 * Awake creates the collections and registers the instance. getEvent drains the controller's
 * device events, hit-testing each touch point against visible controls of active groups and
 * calling CallEvent with hover, drag, release or inactive. It then returns one queued UIEvent.
 * Controls queue UIEvents for the next frame, and LateUpdate swaps that queue in, so an event
 * raised in one frame is read in the following one.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class UIManager : MonoBehaviour
{
	public const int EVENT_NONE = 0;
	public const int EVENT_PRESSED = 1;
	public const int EVENT_RELEASED = 2;
	public const int EVENT_DRAGGED = 3;
	public const int POP_DOWNLOAD = 1;
	public const int POP_RATE = 2;
	
	/// <summary>
	/// Assigned in Awake, not in GetInstance; GetInstance relies on AddComponent running Awake at
	/// once to fill it.
	/// </summary>
	static UIManager m_inst = null;
	
	Dictionary<string, UIGroup> m_groups = null;
	Dictionary<string, UIControl> m_controls = null;
	Queue<UIEvent> m_events = null;
	Queue<UIEvent> m_nextEvents = null;
	Camera m_uiCamera = null;
	//this one was added because there were issues with multitouch events and hittests.
	UIControl m_lastTouchedControl = null;
	bool m_allowMultitouch = false;
	
	#region Static Functions
	/// <summary>
	/// Cuts the name from its last dot and loads the rest from Resources under ui/, e.g.
	/// "plane.fbx" loads "ui/plane". A name without a dot makes Substring throw, since LastIndexOf
	/// gives -1. The copy is placed at y -9000, turned 180 degrees about Y and scaled by 100.
	/// </summary>
	static GameObject CreateBase(string p_src) {
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("ui/" + 
			p_src.Replace(p_src.Substring(p_src.LastIndexOf('.')), ""), typeof(GameObject)));
		go.transform.localPosition = new Vector3(0, -9000.0f,  0.1f);
		go.transform.localEulerAngles = new Vector3(0, 180, 0);
		go.transform.localScale = new Vector3(100, 100, 100);
		return go;
	}
	
	
	public static void CreateSplashScreen() {
		GameObject go = CreateBase("SplashScreen.prefab");
		go.name = "UI SplashScreen";
	}
	
	public static GameObject CreateCamera() {
		GameObject obj = new GameObject("UI Camera");
		
		obj.transform.localPosition = new Vector3(0, -9000.0f,  0.1f);	//Moved the cam way off somewhere.
		obj.AddComponent<UICamera>();
		
		return obj;
	}
	
	public static GameObject CreateGroup() {
		GameObject obj = new GameObject("UI Group");
		
		obj.transform.localPosition = new Vector3(0, -9000.0f,  0.1f);
		obj.AddComponent<UIGroup>();
		
		return obj;
	}
	
	public static GameObject CreateLabel() {
		GameObject go = CreateBase("plane.fbx");
		go.name = "UI Label";

		go.AddComponent<UILabel>();
		
		return go;
	}
	
	public static GameObject CreateButton() {
		GameObject go = CreateBase("plane.fbx");
		go.name = "UI Button";
		
		go.AddComponent<UIButton>();
		return go;
	}
	
	public static GameObject CreateImage() {
		GameObject go = CreateBase("plane.fbx");
		go.name = "UI Image";

		go.AddComponent<UIImage>();
		return go;
	}
	
	public static GameObject CreateRotatingMenu() {
		GameObject go = CreateBase("rotating_menus.prefab");
		go.transform.localEulerAngles = new Vector3(0, 0, -180);
		go.name = "UI Rotating Menu";
		return go;
	}
	#endregion
	
	/* RETRIEVAL */
	public static UIManager GetInstance() {
		if (m_inst == null) {
			GameObject obj = new GameObject("UI Manager");
			obj.AddComponent<UIManager>();
			
			if(GameObject.Find("_Game") == null) {
				new GameObject("_Game");
			}
			
			obj.transform.parent = GameObject.Find("_Game").transform;
			// Keeps "_Game", and with it this manager, alive across scene loads; OnLevelWasLoaded
			// empties the collections instead.
			DontDestroyOnLoad((GameObject.Find("_Game")));
			
		}
		
		return m_inst;
	}
	
	/* EVENTS */
	void OnLevelWasLoaded(int level) {
		if(m_groups != null) {
			m_groups.Clear();
		}
		
		if(m_controls != null) {
			m_controls.Clear();
		}		
		
		if(m_events != null) {
			m_events.Clear();
		}
	}
	
	// initialize
	void Awake() {
		m_groups = new Dictionary<string,UIGroup>();
		m_controls = new Dictionary<string,UIControl>();
		m_events = new Queue<UIEvent>();
		m_nextEvents = new Queue<UIEvent>();
		m_inst = this;
		m_allowMultitouch = false;
	}
	
	void LateUpdate() {
		// Any events left unread in the old current queue are dropped here.
		m_events = m_nextEvents;
		m_nextEvents = new Queue<UIEvent>();
	}
	
	/* EVENT HANDLING */
	public void QueueEvent(UIEvent p_event) {
		// Once the queue holds more than 1000 entries, the oldest one is dropped before adding, so
		// it never grows past 1001.
		if(m_nextEvents.Count > 1000) {
			m_nextEvents.Dequeue();
		}
		
		m_nextEvents.Enqueue(p_event);
	}
	
	// Modified the contents of this method internally to no longer use compound if statements (too confusing)
	public UIEvent getEvent() {
		
		DeviceEvent dev_event = DeviceManager.GetInstance().GetController().GetEvent();
		if(dev_event != null)
		{
			// Drains every waiting device event before a UI event is returned. Each event's
			// parameter is an object array whose second slot is the touch point.
			for(; dev_event != null; dev_event = DeviceManager.GetInstance().GetController().GetEvent()) {
				object[] param = (object[])dev_event.m_param;
				Vector2 touchPt = (Vector2)param[1];
				
				if(dev_event.m_type == EVENT_PRESSED || dev_event.m_type == EVENT_DRAGGED) {
					// Press type
					foreach(var group in m_groups.Values) {
						if(group == null)
							continue;
						if(group.gameObject == null) 
							continue;
						if(!group.gameObject.active)
							continue;
						
						foreach(var control in group.controls.Values) {
							if(!control.enabled)
								continue;
							
							MeshRenderer m = control.renderer as MeshRenderer;
							
							if(m == null)
								m = control.GetComponentInChildren<MeshRenderer>();
							
							if(m == null)
								continue;
							
							if(!m.enabled)
								continue;
							
							var extents = control.extents;
							// Extents are measured from a top edge, and a hit needs x strictly
							// between x and x+width and y strictly between y-height and y. E.g.
							// extents (10, 100, 50, 20) accept (30, 90) but reject (30, 100) on
							// the edge.
							if((touchPt.x) > extents.x && (touchPt.x) < extents.x+extents.width &&
								(touchPt.y) < extents.y && (touchPt.y) > extents.y-extents.height) {
								// call event
								
								//don't trigger anything other than the last pressed UIControl
								if( (m_lastTouchedControl == null) || (control == m_lastTouchedControl) ) {

									UIControl.ControlEvent.EventType ct;
									// A control already hovered or dragged gets a drag; any other
									// first contact becomes a hover.
									if(control.lastStatus == UIControl.ControlEvent.EventType.kEvent_Hover 
										|| control.lastStatus == UIControl.ControlEvent.EventType.kEvent_Drag)
									{
										ct = UIControl.ControlEvent.EventType.kEvent_Drag;
									}
									else
									{
										ct = UIControl.ControlEvent.EventType.kEvent_Hover;
									}
									control.CallEvent(ct, DeviceManager.GetInstance().GetController(), 0, touchPt);
									
									// shouldn't touch a label, really. Don't trigger labels.
									if(control.GetType() != typeof(UIImage) && 
										control.GetType() != typeof(UILabel) ) {
										m_lastTouchedControl = control;
									}
								}
							} else {
								// Missed controls are told they are inactive unless they are
								// already inactive or were just released.
								if(control.lastStatus != UIControl.ControlEvent.EventType.kEvent_Release) {
									if(control.lastStatus != UIControl.ControlEvent.EventType.kEvent_Inactive) {
										control.CallEvent(UIControl.ControlEvent.EventType.kEvent_Inactive, DeviceManager.GetInstance().GetController(), 0, touchPt);
									}
								}
								/// sanity check
								if(control == m_lastTouchedControl) {
									m_lastTouchedControl = null;
								}
							}
						}
					}
				} else {
					// Release type
					foreach(var group in m_groups.Values) {
						if(group == null)
							continue;
						if(group.gameObject == null) 
							continue;
						if(!group.gameObject.active)
							continue;
												
						foreach(var control in group.controls.Values) {
							MeshRenderer m = control.renderer as MeshRenderer;
							
							if(m == null)
								m = control.GetComponentInChildren<MeshRenderer>();
							
							if(m == null)
								continue;
							
							if(!m.enabled)
								continue;
							
							
							var extents = control.extents;
							if((touchPt.x) > extents.x && (touchPt.x) < extents.x+extents.width &&
								(touchPt.y) < extents.y && (touchPt.y) > extents.y-extents.height) {
								// call event
								if(control.lastStatus == UIControl.ControlEvent.EventType.kEvent_Hover
									|| control.lastStatus == UIControl.ControlEvent.EventType.kEvent_Drag) {
									control.CallEvent(UIControl.ControlEvent.EventType.kEvent_Release, DeviceManager.GetInstance().GetController(), 0, touchPt);
								}
							} else {
								control.CallEvent(UIControl.ControlEvent.EventType.kEvent_Inactive, DeviceManager.GetInstance().GetController(), 0, touchPt);
							}
						}
					}
					
					// Any release ends the touch lock, so the next press can reach any control.
					m_lastTouchedControl = null;
				}
			}
		}
		
		// Returns a single event per call, or null when none are ready.
		if(m_events == null || m_events.Count < 1)
			return null;
		
		return m_events.Dequeue();
	}
	
	/* BEHAVIORS */
	public void enableGroup(string p_group, bool p_enable) {
		if(m_groups.ContainsKey(p_group)) {
			m_groups[p_group].enabled = p_enable;
		}
	}
	
	public void enableAllGroups(bool p_enable) {		
		foreach(var key in m_groups.Keys) {
			enableGroup(key, p_enable);
		}
	}
	
	/* UTILITY */
	
	public UIControl[] getHitControls(Vector2 p_point) {
		
		//use a list instead. arrays r sux.
		List<UIControl> controls = new List<UIControl>();
		foreach(var control in m_controls.Values) {
			
			// Scans the flat control map rather than the groups, counting a control without a
			// renderer as visible, and uses the same edge-exclusive test as getEvent.
			if((control.renderer == null || control.renderer.enabled)) {
				Rect extents = control.extents;
				if(	(p_point.x) > extents.x && (p_point.x) < extents.x+extents.width &&
					(p_point.y) < extents.y && (p_point.y) > extents.y-extents.height) {
					
					controls.Add(control);
				}
			}
		}
		return controls.ToArray();
	}

	#region Properties
	public Camera camera {
		/* EXPLICIT PROPERTIES */
		get { return m_uiCamera; }
		set { m_uiCamera = value; }
	}
	
	public bool allowMultitouch {
		get { return m_allowMultitouch; }
		set { m_allowMultitouch = value; }
	}	

	public Dictionary<string, UIControl> controls {
		/* IMPLICIT PROPERTIES */
		get { return m_controls; }
	}

	public Dictionary<string, UIGroup> groups {
		get { return m_groups; }
	}
	#endregion
}
