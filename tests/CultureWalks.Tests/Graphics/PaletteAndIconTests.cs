/*
 * Checks two things. First, that a palette built from a bitmap ranks its colours by how many
 * pixels each one covers, and that it leaves out colours a filter rejects. Second, that the icon
 * service draws a vector icon from a registered source at the pixel size asked for. The nested
 * icon source scales a 512-unit canvas onto the icon. Its shapes are the left half of the square
 * as a path, the same area as a decimal polygon, and a path moved to the right half. So on a
 * 64-pixel icon, sampling x 10 and x 54 at row 32 shows which half was painted.
 */
using System.Globalization;
using System.Xml.Linq;
using Android.Graphics;
using WelbeBex.Graphics;
using WelbeBex.Graphics.Icons;
using Xunit;
using static CultureWalks.Tests.Graphics.TestBitmaps;

namespace CultureWalks.Tests.Graphics
{
    public class PaletteAndIconTests
    {
        [Fact]
        public void PaletteOfTwoColoursIsDominatedByTheLarger()
        {
            // Red covers the left 70 columns and blue the other 30, so red holds 7000 of the 10000
            // pixels.
            var bitmap = Solid(100, 100, Blue);
            Fill(bitmap, new Rect(0, 0, 70, 100), Red);

            var palette = XPalette.From(bitmap).Generate();

            // XColour.Empty is only the fallback. The test expects red to come back as the vibrant
            // colour as well as the dominant one.
            Assert.Equal(XColour.FromArgb(Red), palette.DominantSwatch.Rgb);
            // One swatch for each of the two colours in the bitmap.
            Assert.Equal(2, palette.Swatches.Count);
            Assert.Equal(XColour.FromArgb(Red), palette.GetVibrantColour(XColour.Empty));
        }

        [Fact]
        public void PaletteFilterLeavesColoursOut()
        {
            var bitmap = Solid(100, 100, Blue);
            Fill(bitmap, new Rect(0, 0, 70, 100), Red);

            // With red filtered out, blue is the only colour left, so it must become dominant even
            // though it covers less area.
            var palette = XPalette.From(bitmap).AddFilter(new NoRed()).Generate();

            Assert.Equal(XColour.FromArgb(Blue), palette.DominantSwatch.Rgb);
            Assert.Single(palette.Swatches);
        }

        class NoRed : XPalette.IFilter
        {
            /// <summary>
            /// hsl[0] is taken as the hue. Pure red has hue 0, so it fails the test. Blue must pass
            /// it for the filtered palette to keep its single swatch.
            /// </summary>
            public bool IsAllowed(XColour colour, float[] hsl) => hsl[0] > 10;
        }

        [Fact]
        public void IconIsDrawnAtTheRequestedSize()
        {
            // Get<T> below picks the source by its type, so only this one source can answer.
            var service = new XIconService(new IXIconSource[] { new HalfSquareIcons() });

            // 64 pixels for a 512-unit canvas scales by 1/8, so the half square's edge at 256
            // units falls on pixel column 32.
            var icon = service.Get<HalfSquareIcons>("half", 64, XColour.Black);

            Assert.Equal((64, 64), (icon.Width, icon.Height));
            // x 10 lies inside columns 0 to 32 and is painted opaque black. x 54 lies outside, so
            // it stays fully transparent (0).
            Assert.Equal(unchecked((int)0xFF000000), icon.Native.GetPixel(10, 32));
            Assert.Equal(0, icon.Native.GetPixel(54, 32));
        }

        [Fact]
        public void ShapesReadCommaPairsTransformsAndDecimalPointsInAnyCulture()
        {
            var service = new XIconService(new IXIconSource[] { new HalfSquareIcons() });
            var culture = CultureInfo.CurrentCulture;
            // German culture uses a comma as its decimal separator. A culture-sensitive parse
            // would misread "255.5" or the comma pairs, which this test is meant to catch.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // 255.5 units scale to about 31.9 pixels, so the polygon paints the same columns
                // as the half square.
                var polygon = service.Get<HalfSquareIcons>("polygon", 64, XColour.Black);
                var moved = service.Get<HalfSquareIcons>("moved", 64, XColour.Black);

                Assert.Equal(unchecked((int)0xFF000000), polygon.Native.GetPixel(10, 32));
                Assert.Equal(0, polygon.Native.GetPixel(54, 32));
                // The translate of 256 units moves the shape 32 pixels right, so the two sample
                // points swap.
                Assert.Equal(0, moved.Native.GetPixel(10, 32));
                Assert.Equal(unchecked((int)0xFF000000), moved.Native.GetPixel(54, 32));
            }
            finally
            {
                // Restoring the culture in finally keeps the German setting from leaking into
                // other tests on this thread.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void UnknownIconOrSourceThrows()
        {
            var service = new XIconService(new IXIconSource[] { new HalfSquareIcons() });

            // "missing" is not in GetIconNames, so GetIconData returns null and the service
            // throws.
            Assert.Throws<System.InvalidOperationException>(() => service.Get<HalfSquareIcons>("missing", 64, XColour.Black));
            // string is not a registered source type, so the lookup fails before any icon name is
            // read.
            Assert.Throws<System.InvalidOperationException>(() => service.Get(typeof(string), "half", 64, XColour.Black));
        }

        /// <summary>
        /// One icon: the left half of a 512 unit square.
        /// </summary>
        class HalfSquareIcons : IXIconSource
        {
            public string DisplayName => "Test";
            public string DisplayVersion => "1";
            public string[] GetIconNames() => new[] { "half", "polygon", "moved" };

            /// <summary>
            /// Names outside the list give null. Listed names get a 512 by 512 canvas and a single
            /// path chosen by name.
            /// </summary>
            public XIconData GetIconData(string iconName) => System.Array.IndexOf(GetIconNames(), iconName) < 0 ? null : new XIconData
            {
                CanvasSize = new XSizeF(512, 512),
                Paths = iconName switch
                {
                    "half" => new[] { XIconPath.ParseFromSvgPathElement(XElement.Parse("<path d=\"M0 0 H256 V512 H0 Z\" />")) },
                    // The left half again, as comma pairs with decimal points, and moved to the right half.
                    "polygon" => new[] { XIconPath.ParseFromSvgPolygonElement(XElement.Parse("<polygon points=\"0,0 255.5,0 255.5,512 0,512\" />")) },
                    "moved" => new[] { XIconPath.ParseFromSvgPathElement(XElement.Parse("<path d=\"M0 0 H256 V512 H0 Z\" transform=\"translate(256, 0)\" />")) },
                    _ => null,
                },
            };
        }
    }
}
