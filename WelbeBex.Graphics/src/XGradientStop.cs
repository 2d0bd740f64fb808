/*
 * Pairs a colour with a gradient position, clamping the ratio into 0 to 1.
 */
namespace WelbeBex.Graphics
{
    public class XGradientStop
    {
        public XGradientStop(XColour colour, float ratio)
        {
            Colour = colour;
            Position = ratio.Clamp(0.0f, 1.0f);
        }

        public XColour Colour { get; }

        public float Position { get; }
    }
}
