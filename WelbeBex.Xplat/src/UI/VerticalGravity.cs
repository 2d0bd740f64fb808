/*
 * Vertical placement choices; Top is zero, so it is the default.
 */
namespace WelbeBex.Xplat.UI
{
    public enum VerticalGravity
    {
        Top,
        Middle,
        Bottom
    }
}
