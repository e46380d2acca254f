/*
 * Carousel control built from child meshes: the mesh named "front" shows the selected item, and
 * Update reaches four of the others by index as side panels. On release, horizontal travel from
 * the press decides the result. More than 50 pixels right plays menu_rotate forward and steps the
 * selection back, more than 50 left plays it backward and steps forward, and anything less is a
 * click. Each result is queued to the UI manager with the control's name and the current index.
 * Update swaps panel textures late in the rotation and shows the front panel only while the clip
 * plays.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *   Rotating menu:
 *      The front panel texture is swapped depending on the direction:
 *          Left: from 0.75-1.0 of the animation.
 *          Right: from 0.0-0.25 of the animation.
 */
public class UIRotatingMenu : UIControl {
    public class UIRotatingMenuItem {
        public Texture m_normal, m_hit, m_dim;

        public UIRotatingMenuItem(Texture p_normal, Texture p_hit, Texture p_dim) {
            m_normal = p_normal;
            m_hit = p_hit;
            m_dim = p_dim;
        }
    }


    /**
     *   Swipe detection
     */
    private const float ANIMATION_SPEED = 1f;
    private const int DIR_LEFT = 1;
    private const int DIR_RIGHT = 2;
    /// <summary>
    /// Cursor position at press, compared with the release position to measure the swipe.
    /// </summary>
    private Vector2 m_prevMousePos;
    private MeshFilter m_frontPanel;
    private List<MeshFilter> m_panels;
    /// <summary>
    /// m_curIdx is the selected item sent with every event; m_texIdx shifts which items the panels
    /// show and moves only when two swipes in a row go the same way.
    /// </summary>
    private int m_curIdx = 0;
    private int m_texIdx = 0;
    private List<UIRotatingMenuItem> m_items;
    private int m_curDir;
    private int m_lastDir;

    protected override void Start() {
        base.Start();
        m_panels = new List<MeshFilter>();
        MeshFilter[] l_meshes = GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter l_m in l_meshes) {
            if (l_m.name == "front") {
                m_frontPanel = l_m;
            } else {
                m_panels.Add(l_m);
            }
        }
        m_items = new List<UIRotatingMenuItem>();

    }

    protected override void Update() {
        if (m_items == null) return;

        // Panels beyond the item count are hidden; with no items the method returns before
        // base.Update, so queued input is not delivered.
        m_panels[3].renderer.enabled = m_items.Count > 3;
        m_panels[2].renderer.enabled = m_items.Count > 2;
        m_panels[1].renderer.enabled = m_items.Count > 1;
        m_panels[0].renderer.enabled = m_items.Count > 0;

        if (m_items.Count < 1)
            return;

        if (gameObject.animation) {
            // Forward play starts at time 0 and backward play at the clip length, so each test
            // fires in the last quarter of the motion: above 0.75 going forward, below 0.25 going
            // backward.
            if ((m_curDir == DIR_LEFT && gameObject.animation["menu_rotate"].normalizedTime > 0.75f) ||
                (m_curDir == DIR_RIGHT && gameObject.animation["menu_rotate"].normalizedTime < 0.25f)) {


                // Only the first four items supply textures, and the index math wraps modulo this
                // size. Example: 6 items and m_texIdx 2 give panels 0, 2, 3 and 1 the items 2, 3,
                // 0 and 1.
                int l_texArrSize = m_items.Count > 4 ? 4 : m_items.Count;

                if (m_lastDir == m_curDir) {
                    m_panels[0].renderer.material.mainTexture = m_items[m_texIdx % l_texArrSize].m_dim;
                    m_panels[2].renderer.material.mainTexture = m_items[(m_texIdx + 1) % l_texArrSize].m_dim;
                    m_panels[3].renderer.material.mainTexture = m_items[(m_texIdx + 2) % l_texArrSize].m_dim;
                    m_panels[1].renderer.material.mainTexture = m_items[(m_texIdx + 3) % l_texArrSize].m_dim;
                    // On a repeated direction the front panel takes m_texIdx for DIR_LEFT and
                    // m_texIdx + 1 for DIR_RIGHT.
                    m_frontPanel.renderer.material.mainTexture = m_items[(m_curDir == DIR_LEFT ? m_texIdx : m_texIdx + 1) % l_texArrSize].m_normal;
                } else {
                    int l_indxL = m_texIdx;
                    // On a reversal only the front panel changes. Example: 4 items and m_texIdx 3
                    // give l_indxR 4, and 4 % 4 selects item 0.
                    int l_indxR = m_texIdx + 1 > l_texArrSize ? 0 : m_texIdx + 1;
                    m_frontPanel.renderer.material.mainTexture = m_items[(m_curDir == DIR_LEFT ? l_indxL : l_indxR) % l_texArrSize].m_normal;
                }
            }
        }

        // The front panel is shown only while the rotation clip plays.
        m_frontPanel.renderer.enabled = gameObject.animation.isPlaying;

        // Queued input is delivered last, after this frame's textures are set.
        base.Update();
    }

    protected override void OnPress(ControlEvent p_event) {
        object[] l_objArr = p_event.param as object[];
        // Index 1 of param is the cursor position packed by CallEvent.
        m_prevMousePos = (Vector2)l_objArr[1];

        Game.GetUIManager().QueueEvent(new UIEvent("onmousedown", lastTriggeringController, lastTouchId, new object[] { name, m_curIdx }));
    }

    protected override void OnDrag(ControlEvent p_event) {
        base.OnDrag(p_event);

        Game.GetUIManager().QueueEvent(new UIEvent("ondrag", lastTriggeringController, lastTouchId, new object[] { name, m_curIdx }));
    }

    protected override void OnRelease(ControlEvent p_event) {
        object[] l_objArr = p_event.param as object[];

        // Only horizontal travel counts. Example: a press at x=200 and a release at x=280 gives
        // +80, which rotates the menu left.
        Vector2 l_diffPos = ((Vector2)l_objArr[1] - m_prevMousePos);

        // If we drag the mouse right, we want the menu to rotate left.
        if (l_diffPos.x > 50.0f) {
            gameObject.animation.Play("menu_rotate");
            gameObject.animation["menu_rotate"].time = 0.0f;
            gameObject.animation["menu_rotate"].speed = ANIMATION_SPEED;
            // Keeps the previous swipe's direction so that both this method and Update can tell a
            // repeat from a reversal.
            m_lastDir = m_curDir;
            m_curDir = DIR_LEFT;

            if (m_lastDir == m_curDir) {
                // m_texIdx moves back only on a repeated DIR_LEFT and wraps from 0 to the last of
                // the (at most four) items that supply textures.
                if (--m_texIdx < 0) {
                    m_texIdx = (m_items.Count > 4 ? 4 : m_items.Count) - 1;
                }
            }

            // The selection wraps over all items, not just four: with 3 items, index 0 becomes 2.
            if (--m_curIdx < 0) {
                m_curIdx = m_items.Count - 1;
            }

            m_frontPanel.renderer.enabled = false;
            Game.GetUIManager().QueueEvent(new UIEvent("swipe_left", lastTriggeringController, lastTouchId, new object[] { name, m_curIdx }));
        }
        // If we drag the mouse left, we want the menu to rotate right.
        else if (l_diffPos.x < -50.0f) {
            gameObject.animation.Play("menu_rotate");
            // Starting at the clip length with negative speed plays the same rotation in reverse.
            gameObject.animation["menu_rotate"].time = gameObject.animation["menu_rotate"].length;
            gameObject.animation["menu_rotate"].speed = -ANIMATION_SPEED;
            m_lastDir = m_curDir;
            m_curDir = DIR_RIGHT;

            if (m_lastDir == m_curDir) {
                if (++m_texIdx > (m_items.Count > 4 ? 4 : m_items.Count)) {
                    m_texIdx = 1;
                }
            }

            // Steps past the last item back to 0; with 3 items, index 2 becomes 0.
            if (++m_curIdx > m_items.Count - 1) {
                m_curIdx = 0;
            }

            m_frontPanel.renderer.enabled = false;
            Game.GetUIManager().QueueEvent(new UIEvent("swipe_right", lastTriggeringController, lastTouchId, new object[] { name, m_curIdx }));
        } else {
            Game.GetUIManager().QueueEvent(new UIEvent("click", lastTriggeringController, lastTouchId, new object[] { name, m_curIdx }));
        }

        m_prevMousePos = (Vector2)l_objArr[1];
    }

    /**
     *   Methods
     */
    public List<UIRotatingMenuItem> items {
        get { return m_items; }
    }

    public override void Refresh()
    {
		// Resets to the first item with both directions set to DIR_RIGHT. The next swipe that sets
		// DIR_RIGHT then counts as a repeat and moves m_texIdx from 1 to 2, while one that sets
		// DIR_LEFT counts as a reversal.
		m_texIdx = 1;
		m_curIdx = 0;
		m_lastDir = DIR_RIGHT;
		m_curDir = DIR_RIGHT;
	}
}
