/*
 * Enumerates the five resize modes, Fill through Exact.
 */
namespace WelbeBex.Graphics
{
    public enum XResizeMode
    {
        Fill,
        Fit,
        FillOutside,
        FitInside,
        Exact
    }
}
