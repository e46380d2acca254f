/// <summary>
/// Reuses ControllerInterface's event codes, so casting between the two keeps each value.
/// </summary>
public enum ControlEventType
{
    Pressed = ControllerInterface.EVENT_PRESSED,
    Released = ControllerInterface.EVENT_RELEASED,
    Dragged = ControllerInterface.EVENT_DRAGGED
}
