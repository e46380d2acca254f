/*
 * Reads device touches each frame and queues them as press, drag and release control events with
 * finger id and position. It also wraps the on-screen keyboard, whose text can be read back.
 */
using UnityEngine;

public class LocalAndroidInterface : ControllerInterface {
    #region Extends MonoBehaviour

    bool m_isDragging;
    bool m_isKeyboardShown;
    TouchScreenKeyboard m_keyboard;

    protected override void Start() {
        base.Start();
        m_isKeyboardShown = false;
        Input.multiTouchEnabled = true;
        // A keyboard is opened at start and hidden at once, so m_keyboard is already set when
        // getKeyboardText is called.
        m_keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
        m_keyboard.active = false;
    }

    protected virtual void Update() {
        foreach (Touch t in Input.touches) {
            if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved) {
                // One flag covers all fingers. The first Began or Moved after a release is queued
                // as a press, and later ones as drags.
                if (m_isDragging)
                {
                    QueueEvent((int)ControlEventType.Dragged, this, t.fingerId, t.position);
                }
                else
                {
                    QueueEvent((int)ControlEventType.Pressed, this, t.fingerId, t.position);
                    m_isDragging = true;
                }
            }
            else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
                QueueEvent((int)ControlEventType.Released, this, t.fingerId, t.position);
                m_isDragging = false;
            }
        }
}

    public override void ShowKeyboard(bool p_show) {
        m_isKeyboardShown = p_show;
        if (p_show) {
            // Showing opens a new keyboard instance each time, while hiding only deactivates the
            // current one.
            m_keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
        } else {
            m_keyboard.active = p_show;
		}
	}

    public override bool isKeyboardShown() {
        return m_isKeyboardShown;
	}

    public override string getKeyboardText() {
        return m_keyboard.text;
	}

    #endregion
}
