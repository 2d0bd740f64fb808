/*
 * Adapts an XPalette.IFilter to the AndroidX Palette filter interface, and deriving from
 * Java.Lang.Object lets Java code call it.
 */
using AndroidX.Palette.Graphics;

namespace WelbeBex.Graphics.Internal
{
    internal class PaletteFilterWrapper : Java.Lang.Object, Palette.IFilter
    {
        XPalette.IFilter filter;

        public PaletteFilterWrapper (XPalette.IFilter filter)
            => this.filter = filter;

        /// <summary>
        /// The packed int colour becomes an XColour through FromArgb, while the HSL array passes
        /// through unchanged.
        /// </summary>
        public bool IsAllowed(int rgb, float[] hsl)
            => filter.IsAllowed (XColour.FromArgb (rgb), hsl);
    }
}
