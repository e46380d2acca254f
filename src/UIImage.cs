/*
 * A control that shows its material's texture.
 */
public class UIImage : UIControl
{
}
