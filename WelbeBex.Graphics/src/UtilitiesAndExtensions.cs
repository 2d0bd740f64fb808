/*
 * Converts a premultiplied (A, R, G, B) byte tuple to straight alpha through SkiaSharp, and bounds
 * any comparable value to a range.
 */
using System;
using SkiaSharp;

namespace WelbeBex.Graphics
{
    internal static class UtilitiesAndExtensions
    {
        internal static (byte, byte, byte, byte) UnPreMultiplyAlpha((byte, byte, byte, byte) colour)
        {
            const uint uintMask = 0xFF;
            // Masking promotes each byte to uint before it is shifted to the platform's channel
            // position, so SKPMColor reads it in native order; premultiplied (128, 64, 0, 0) gives
            // red near 64*255/128, about 128.
            var pmColorWord =
                ((colour.Item1 & uintMask) << SKImageInfo.PlatformColorAlphaShift) |
                ((colour.Item2 & uintMask) << SKImageInfo.PlatformColorRedShift) |
                ((colour.Item3 & uintMask) << SKImageInfo.PlatformColorGreenShift) |
                ((colour.Item4 & uintMask) << SKImageInfo.PlatformColorBlueShift);
            var pmColor = new SKPMColor(pmColorWord);
            var unPreMultipliedColour = SKPMColor.UnPreMultiply(pmColor);
            return (unPreMultipliedColour.Alpha, unPreMultipliedColour.Red, unPreMultipliedColour.Green, unPreMultipliedColour.Blue);
        }

        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            // min is tested first, so when min exceeds max a low value comes back as min.
            if (val.CompareTo(min) < 0) return min;
            if (val.CompareTo(max) > 0) return max;
            return val;
        }
    }
}
