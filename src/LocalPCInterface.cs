/*
 * Turns the left mouse button into events for cursor 0 every frame: released while the button is
 * up, pressed on the first held frame, dragged on each held frame after that. While the keyboard
 * is shown, it builds a string from the characters typed.
 */
using UnityEngine;

public class LocalPCInterface : ControllerInterface {
    private bool m_isDragging = false;
    private string m_keyboardText;
    private bool m_isKeyboardShown;

    protected override void Start() {
        base.Start();
        m_isKeyboardShown = false;
    }

    protected virtual void Update() {
        // A release is queued on every frame the button is up, not just once, so idle frames keep
        // pushing older events out of the ten-event queue.
        if (!Input.GetMouseButton(0)) {
            QueueEvent(EVENT_RELEASED, this, 0, Input.mousePosition);
            m_isDragging = false;
        } else {
            if (!m_isDragging) {
                QueueEvent(EVENT_PRESSED, this, 0, Input.mousePosition);
                m_isDragging = true;
            } else {
                QueueEvent(EVENT_DRAGGED, this, 0, Input.mousePosition);
            }
        }

        if (m_isKeyboardShown) {
            char c;
            string keys = Input.inputString;
            for (int i = 0; i < keys.Length; i++) {
                c = keys[i];
                // Backspace removes the last character, or does nothing on empty text; newline and
                // carriage return are skipped.
                if (c == '\b') {
                    if (m_keyboardText.Length != 0)
                        m_keyboardText = m_keyboardText.Substring(0, m_keyboardText.Length - 1);
                } else if (c != '\n' && c != '\r') {
                    m_keyboardText += c;
                }
            }
        } else {
            // The text is cleared on the next Update after ShowKeyboard(false), so it has to be
            // read before then.
            m_keyboardText = "";
        }
    }

    public override void ShowKeyboard(bool p_show) {
        m_isKeyboardShown = p_show;
    }

    public override bool isKeyboardShown() {
        return m_isKeyboardShown;
    }

    public override string getKeyboardText() {
        return m_keyboardText;
    }

}
