/*
 * Holds a target resize size and mode, and can fill in a missing dimension from the source image's
 * aspect ratio.
 */
using System;

namespace WelbeBex.Graphics
{
    public class XResizeOptions
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public XResizeMode Mode { get; set; }

        // Ensures that either Width or Height is set to a non-zero value,
        // by using the aspect ratio of the original image dimensions to
        // infer the zero'd value.
        public void EnsureValidSize(int sourceImageWidth, int sourceImageHeight)
        {
            // Checked first so the aspect-ratio division below never divides by zero.
            if (sourceImageWidth <= 0 ||
                sourceImageHeight <= 0)
            {
                throw new ArgumentOutOfRangeException(
                    "sourceImageWidth and sourceImageWidth must be greater than zero.");
            }

            // Returns with both values unchanged whenever neither is zero, including negative
            // values.
            if (Width != 0 && Height != 0)
            {
                return;
            }

            if (Width <= 0 && Height <= 0)
            {
                throw new InvalidOperationException(
                    "XResizeOptions must have a greater than zero Width and/or Height.");
            }

            // A 1920x1080 source with Width 640 gives a ratio of 1.777..., so Height = floor(640 /
            // 1.777...) = 360; with Height 300 instead, Width = floor(533.3) = 533.
            var imageAspectRatio = (float)sourceImageWidth / (float)sourceImageHeight;

            if (Width > 0 && Height <= 0)
            {
                Height = (int)Math.Floor(imageAspectRatio > 0
                                  ? (Width / imageAspectRatio)
                                  : (Width * imageAspectRatio));
            }
            else if (Width <= 0 && Height > 0)
            {
                Width = (int)Math.Floor(imageAspectRatio > 0
                                 ? (Height * imageAspectRatio)
                                 : (Height / imageAspectRatio));
            }
        }
    }
}
