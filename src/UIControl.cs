/*
 * Base for on-screen controls that must sit directly under a UIGroup: Start registers each control
 * with the UI manager under "parentName/name", and Update registers it again if that key is gone.
 * Input arrives through CallEvent, which records the latest status, controller and touch id at
 * once and queues the event. Update later drains the queue into the OnPress, OnRelease or OnDrag
 * overrides, and can hold the events until the attached animation stops playing. Update also works
 * out the control's screen bounds again whenever its world transform changes, by projecting the
 * bounding corners of its own mesh and every active child mesh through the UI camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIControl : MonoBehaviour {

    /**
     *   Nested Events
     */
    public class ControlEvent {
        public enum EventType { kEvent_Inactive = UIManager.EVENT_NONE, kEvent_Hover = UIManager.EVENT_PRESSED, kEvent_Release = UIManager.EVENT_RELEASED, kEvent_Drag = UIManager.EVENT_DRAGGED }

        protected int m_eventId;
        public int eventId {
            get { return m_eventId; }
        }

        protected ControllerInterface m_sender;
        public ControllerInterface sender {
            get { return m_sender; }
        }

        protected object m_param;
        protected int m_cursorId;

        public int cursorId {
            get { return m_cursorId; }
        }

        public object param {
            get { return m_param; }
        }

        public ControlEvent (int p_eventId, ControllerInterface p_sender, int p_cursorId, object p_param) {
            m_eventId = p_eventId;
            m_sender = p_sender;
            m_param = p_param;
            m_cursorId = p_cursorId;
        }
    }

    private int m_lastStatus;
    public ControlEvent.EventType lastStatus {
        get { return (ControlEvent.EventType)m_lastStatus; }
    }

    private int m_lastTouchId;
    public int lastTouchId {
        get { return m_lastTouchId; }
    }

    private ControllerInterface m_triggeringController;
    public ControllerInterface lastTriggeringController {
        get { return m_triggeringController; }
    }

    /// <summary>
    /// Snapshot of the transform that Update compares against; the scale starts at zero, so the
    /// first Update with a non-zero scale computes the extents.
    /// </summary>
    private Vector3 m_pos = Vector3.zero;
    private Vector3 m_rot = Vector3.zero;
    private Vector3 m_scale = Vector3.zero;
    private Rect m_extents;
    private float m_checkInterval = 0;
    /// <summary>
    /// Holds events between CallEvent and the next Update; it is created in Start, and both
    /// CallEvent and Update expect it to exist.
    /// </summary>
    private Queue<ControlEvent> m_lateExecute;

    /**
     *   Data
     */
    protected object m_value;
    public virtual object Value {
        get { return m_value; }
        set { m_value = value; }
    }

    protected bool m_isVisible = false;
    protected bool m_isEnabled;
    /// <summary>
    /// Only stores a flag here, so the component keeps running when it is false; ComputeExtents
    /// leaves out the control's own MeshFilter while the flag is false.
    /// </summary>
    public virtual bool enabled {
        get {
            return m_isEnabled;
        }
        set {
            if (m_isEnabled != value) {
                m_isEnabled = value;
            }
        }
    }

    /// <summary>
    /// Switches every Renderer on this object and its children; GetComponentsInChildren also
    /// returns this object's own renderers, so those get the same value twice.
    /// </summary>
    public bool visible {
        get {
            return m_isVisible;
        }
        set {
            if (m_isVisible != value) {
                Renderer[] l_rends = GetComponents<Renderer>();

                foreach (Renderer r in l_rends) {
                    r.enabled = value;
                }

                l_rends = GetComponentsInChildren<Renderer>();
                foreach (Renderer r in l_rends) {
                    r.enabled = value;
                }
                m_isVisible = value;
            }
        }
    }

    /**
     * Sets the opacity of the UIControl panel.
     */
    protected float m_color;
    public virtual float alpha {
        get { return m_color; }
        set { m_color = value; }
    }

    /**
     *	Waits for the animation to finish before executing the queued events.
     */
    public bool animateFirstBeforeExecuting = false;

    /// <summary>
    /// Routes on the event id; an id other than the three ControllerInterface constants is dropped
    /// without a call.
    /// </summary>
    private void ExecuteEvent(ControlEvent p_event) {
        if (p_event.eventId == ControllerInterface.EVENT_PRESSED)
            OnPress(p_event);
        else if (p_event.eventId == ControllerInterface.EVENT_RELEASED)
            OnRelease(p_event);
        else if (p_event.eventId == ControllerInterface.EVENT_DRAGGED)
            OnDrag(p_event);
    }

    public virtual bool isChecked { get; set; }
    /// <summary>
    /// Returns the rectangle cached by the last ComputeExtents in screen pixels; x is the left
    /// edge, y is the top edge (the larger screen y), and height runs downward from it. Without a
    /// UI camera it returns an empty rect.
    /// </summary>
    public Rect extents {
        get {
            if (Game.GetUIManager().camera == null)
                return new Rect();

            return m_extents;
        }
    }

    /// <summary>
    /// Grows a box from sentinels, so any real mesh replaces them: the left starts at
    /// float.MaxValue and the top at MinValue. In screen space the top has the larger y, which is
    /// why the top test uses &gt; and the bottom test uses &lt;. Example: own mesh
    /// (100,300)-(200,250) and child (150,320)-(260,200) give x=100, y=320, width 160, height 120.
    /// </summary>
    protected void ComputeExtents() {
        Vector2 l_topLeft, l_bottomRight;

        Vector2 l_outTopLeft = m_vectorTL;
        Vector2 l_outBottomRight = m_vectorBR;

        // The own mesh counts only while the enabled flag is set; GetComponentsInChildren below
        // returns this MeshFilter again, and there it is gated on the object being active instead.
        MeshFilter l_parentMesh = GetComponent<MeshFilter>();

        // Check parent mesh
        if (l_parentMesh != null && this.enabled) {
            GetMesh2DRect(l_parentMesh, out l_topLeft, out l_bottomRight);

            // Check XL (outer left)
            if (l_topLeft.x < l_outTopLeft.x) {
                l_outTopLeft.x = l_topLeft.x;
            }

            // Check Outer Top
            if (l_topLeft.y > l_outTopLeft.y) {
                l_outTopLeft.y = l_topLeft.y;
            }

            // Check XR (outer right)
            if (l_bottomRight.x > l_outBottomRight.x) {
                l_outBottomRight.x = l_bottomRight.x;
            }

            // Check Outer Bottom
            if (l_bottomRight.y < l_outBottomRight.y) {
                l_outBottomRight.y = l_bottomRight.y;
            }
        }

        MeshFilter[] l_meshes = GetComponentsInChildren<MeshFilter>();

        foreach (MeshFilter l_meshObject in l_meshes) {
            if (l_meshObject.gameObject.active) {
                GetMesh2DRect(l_meshObject, out l_topLeft, out l_bottomRight);

                // Check XL (outer left)
                if (l_topLeft.x < l_outTopLeft.x) {
                    l_outTopLeft.x = l_topLeft.x;
                }

                // Check Outer Top
                if (l_topLeft.y > l_outTopLeft.y) {
                    l_outTopLeft.y = l_topLeft.y;
                }

                // Check XR (outer right)
                if (l_bottomRight.x > l_outBottomRight.x) {
                    l_outBottomRight.x = l_bottomRight.x;
                }

                // Check Outer Bottom
                if (l_bottomRight.y < l_outBottomRight.y) {
                    l_outBottomRight.y = l_bottomRight.y;
                }
            }
        }

        // If no mesh contributed, the sentinels remain and Abs(MinValue - MaxValue) evaluates to
        // float infinity for both width and height.
        m_calculatedRect.x = l_outTopLeft.x;
        m_calculatedRect.y = l_outTopLeft.y;
        m_calculatedRect.width = Mathf.Abs(l_outBottomRight.x - l_outTopLeft.x);
        m_calculatedRect.height = Mathf.Abs(l_outBottomRight.y - l_outTopLeft.y);

        m_extents = m_calculatedRect;
    }

    /// <summary>
    /// Moves every vertex to world space and keeps the lowest and highest x and y; a rotated mesh
    /// therefore yields its axis-aligned world box, and z is set to zero on both corners.
    /// </summary>
    protected void GetMeshExtents(MeshFilter p_meshedObject, out Vector3 p_topLeft, out Vector3 p_bottomRight) {
        float l_furthestTop = float.MinValue;
        float l_furthestBottom = float.MaxValue;

        float l_furthestInside = float.MaxValue;
        float l_furthestOutside = float.MinValue;

        Vector3 l_vertToUse;

        foreach (Vector3 l_vertex in p_meshedObject.mesh.vertices) {
            l_vertToUse = p_meshedObject.transform.TransformPoint(l_vertex);

            if (l_vertToUse.y > l_furthestTop)
                l_furthestTop = l_vertToUse.y;

            if (l_vertToUse.y < l_furthestBottom)
                l_furthestBottom = l_vertToUse.y;

            if (l_vertToUse.x < l_furthestInside)
                l_furthestInside = l_vertToUse.x;

            if (l_vertToUse.x > l_furthestOutside)
                l_furthestOutside = l_vertToUse.x;
        }

        p_topLeft = new Vector3(l_furthestInside, l_furthestTop, 0.0f);
        p_bottomRight = new Vector3(l_furthestOutside, l_furthestBottom, 0.0f);
    }

    /// <summary>
    /// Projects only the two world corners, placed at world z = 0, rather than every vertex. It
    /// throws without a UI camera, and ComputeExtents and Update let that exception through.
    /// </summary>
    protected void GetMesh2DRect(MeshFilter p_meshedObject, out Vector2 p_topLeft, out Vector2 p_bottomRight) {
        if (Game.GetUIManager().camera == null) {
            throw new Exception("No UI Camera set.");
        }

        Vector3 l_topLeft, l_bottomRight;

        GetMeshExtents(p_meshedObject, out l_topLeft, out l_bottomRight);

        p_topLeft =
            Game.GetUIManager().camera.WorldToScreenPoint(l_topLeft);
        p_bottomRight =
            Game.GetUIManager().camera.WorldToScreenPoint(l_bottomRight);
    }

    Rect m_calculatedRect;

    Vector2 m_vectorTL;
    Vector2 m_vectorBR;

    protected virtual void OnPress(ControlEvent p_event) {
    }

    protected virtual void OnRelease(ControlEvent p_event) {
    }

    protected virtual void OnDrag(ControlEvent p_event) {
    }

    protected float m_checkIntervalTime;

    /**
     *   MonoBehaviour
     */
    protected virtual void Awake() {
        m_checkIntervalTime = 1.0f;
    }

    protected virtual void Start() {
		// Checked first so that a control outside a UIGroup fails before it registers, because the
		// registration key is built from the parent's name.
		if(transform.parent == null || transform.parent.GetComponent<UIGroup>() == null){
			throw new Exception("UIControl " + name + " must be parented to a uigroup.");
		}

        m_lateExecute = new Queue<ControlEvent>();
        // The key is parentName/name, the same one Update checks; renaming the object or its
        // parent makes Update add it again under the new key.
        if (!Game.GetUIManager().controls.ContainsKey(transform.parent.name + "/" + name))
            Game.GetUIManager().controls.Add(transform.parent.name + "/" + name, this);
        m_lastStatus = ControllerInterface.EVENT_RELEASED;
        m_checkInterval = m_checkIntervalTime;
        m_isEnabled = true;
        m_isVisible = true;
        m_color = 1;

        m_calculatedRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
        // Sentinels for ComputeExtents: any real screen point lies further left, right, up and
        // down than these.
        m_vectorTL = new Vector2(float.MaxValue, float.MinValue);
        m_vectorBR = new Vector2(float.MinValue, float.MaxValue);
    }

    protected virtual void Update() {
		// Repeated every frame, so moving the control out from under a UIGroup throws from Update
		// as well.
		if(transform.parent == null || transform.parent.GetComponent<UIGroup>() == null){
			throw new Exception("UIControl " + name + " must be parented to a uigroup.");
		}

        if (!Game.GetUIManager().controls.ContainsKey(transform.parent.name + "/" + name)) {
            Game.GetUIManager().controls.Add(transform.parent.name + "/" + name, this);
        }

        // Only world position, Euler angles and lossy scale are watched; a change in the mesh, the
        // camera or the screen size alone leaves the cached extents as they were.
        if (transform.position.x != m_pos.x ||
            transform.position.y != m_pos.y ||
            transform.position.z != m_pos.z ||
            transform.eulerAngles.x != m_rot.x ||
            transform.eulerAngles.y != m_rot.y ||
            transform.eulerAngles.z != m_rot.z ||
            transform.lossyScale.x != m_scale.x ||
            transform.lossyScale.y != m_scale.y ||
            transform.lossyScale.z != m_scale.z) {

            ComputeExtents();

            m_pos = transform.position;
            m_rot = transform.eulerAngles;
            m_scale = transform.lossyScale;
        }

        // If requested and we have a clip to animate, wait until we're done animating it before firing the cached events.
        if (animateFirstBeforeExecuting && animation != null && animation.GetClipCount() > 0) {
            // While the clip plays, events keep queuing; when it stops, all of them are delivered
            // in arrival order in a single frame.
            if (!animation.isPlaying) {
                while (m_lateExecute.Count > 0) {
                    ControlEvent l_event = m_lateExecute.Dequeue();
                    ExecuteEvent(l_event);
                }
            }
        } else // Otherwise fire the cached events right away.
        {
            while (m_lateExecute.Count > 0) {
                ControlEvent l_event = m_lateExecute.Dequeue();
                ExecuteEvent(l_event);
            }
        }
    }

	public virtual void Refresh(){
	}


    /**
     *   Public methods
     */
    public void CallEvent(ControlEvent.EventType p_event, ControllerInterface p_controller, int p_touchId, Vector2 p_cursorPos) {
        // These fields change now, but the handler runs at the next Update, so a handler that
        // reads lastTriggeringController or lastTouchId sees the newest event's values, which may
        // differ from the event being handled.
        m_lastStatus = (int)p_event;
        m_triggeringController = p_controller;
        m_lastTouchId = p_touchId;

        // param is the object array { this control, cursor position }; subclasses read the
        // position at index 1.
        m_lateExecute.Enqueue(new ControlEvent((int)p_event, p_controller, p_touchId, new object[] { this, p_cursorPos }));
    }
}
