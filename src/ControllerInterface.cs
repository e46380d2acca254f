/*
 * Base for input devices: subclasses call QueueEvent as input happens, and consumers pull events
 * one at a time with GetEvent, which returns null when nothing is waiting. The queue holds at most
 * ten events and drops the oldest first. The keyboard methods default to having no keyboard.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *   A device class that operates a cursor on the screen.
 *   It collects events from the device and transforms it into UI events.
 */
public abstract class ControllerInterface : MonoBehaviour {

    public const int EVENT_PRESSED = 1;
    public const int EVENT_RELEASED = 2;
    public const int EVENT_DRAGGED = 3;

    protected Queue<DeviceEvent> m_controllerEvents;

    // Use this for initialization
    protected virtual void Start() {
        m_controllerEvents = new Queue<DeviceEvent>();
    }

    protected void QueueEvent(int p_event, ControllerInterface p_controller, int p_cursorId, Vector2 p_pos) {
        DeviceEvent l_deviceEvent = new DeviceEvent();
        l_deviceEvent.m_type = p_event;
        l_deviceEvent.m_controller = p_controller;
        // Packed as { cursor id as int, position as Vector2 }; readers must cast in that order.
        l_deviceEvent.m_param = new object[] { p_cursorId, p_pos };
        m_controllerEvents.Enqueue(l_deviceEvent);

        if (m_controllerEvents.Count > 10)
            m_controllerEvents.Dequeue();
    }

    public DeviceEvent GetEvent() {
        if (m_controllerEvents == null || m_controllerEvents.Count < 1)
            return null;

        return m_controllerEvents.Dequeue();
    }

    public virtual void ShowKeyboard(bool p_show) {

    }

    public virtual bool isKeyboardShown() {
        return false;
    }

    public virtual string getKeyboardText() {
        return "";
    }
}
