/*
 * Turns a horizontal swipe into a page change. A press records where the touch began. A drag past
 * 50 units plays a slide animation once. The release steps m_value and queues a swipe event to the
 * UI manager. Update hides the item group while an animation plays and shows it again,
 * repositioned, once it stops.
 */
using UnityEngine;

public class UISlidingMenu : UIControl {
    Vector2 m_startPos;

    bool m_hasAnimated;
    GameObject m_itemGroup;

    protected override void Start() {
        base.Start();
        m_startPos = new Vector2();
        m_value = 0;
        animateFirstBeforeExecuting = true;

        animation["menu_slide_right"].wrapMode = WrapMode.Once;
        animation["menu_slide_left"].wrapMode = WrapMode.Once;

        // Only direct children are searched, and the first one named items becomes the group that
        // Update hides and shows.
        foreach (Transform t in transform) {
            if (t.name == "items") {
                m_itemGroup = t.gameObject;
                
                break;
            }
        }

    }

    protected override void OnPress(ControlEvent p_event) {
        base.OnPress(p_event);
        // The event param is an object array whose second element is the touch position.
        m_startPos = (Vector2)((object[])p_event.param)[1];
        m_hasAnimated = false;
    }

    protected override void OnDrag(ControlEvent p_event) {
        base.OnDrag(p_event);
        
        if (m_hasAnimated) { return; }
        
        Vector2 pos = (Vector2)((object[])p_event.param)[1];

        // A positive x change means the finger moved right: a press at x 300 and a drag to 360
        // gives 60, which passes the 50 threshold.
        if (pos.x - m_startPos.x > 50) {
            m_hasAnimated = true;
            if ((int)m_value > 0) {
                animation.Play("menu_slide_right");
            }
        } 


        if (pos.x - m_startPos.x < -50) {
            m_hasAnimated = true;
            animation.Play("menu_slide_left");
        }
    }

    protected override void OnRelease(ControlEvent p_event) {
        base.OnRelease(p_event);

        Vector2 releasePos = (Vector2)((object[])p_event.param)[1];

        // A right swipe lowers m_value but never below zero, and the swiperight event is still
        // queued, carrying 0 when already on the first page.
        if (releasePos.x - m_startPos.x > 50) {
            if ((int)m_value > 0) {
                m_value = (int)m_value - 1;
            }

            Game.GetUIManager().QueueEvent(new UIEvent("swiperight", lastTriggeringController, lastTouchId, new object[] { name, m_value }));
        }

        if (releasePos.x - m_startPos.x < -50) {
            m_value = (int)m_value + 1;
            Game.GetUIManager().QueueEvent(new UIEvent("swipeleft", lastTriggeringController, lastTouchId, new object[] { name, m_value }));
        }

    }

    protected override void Update() {
        base.Update();
        if (animation.isPlaying) {
            if (m_itemGroup.active) {
                m_itemGroup.SetActiveRecursively(false);
            }
        } else if (!m_itemGroup.active) {
            m_itemGroup.SetActiveRecursively(true);
            // Places the items at the negative of the menu's local x, which cancels the menu's
            // horizontal offset.
            m_itemGroup.transform.localPosition = new Vector3(-transform.localPosition.x, 0.0f, 0.0f);
        }
        
}



   
}
