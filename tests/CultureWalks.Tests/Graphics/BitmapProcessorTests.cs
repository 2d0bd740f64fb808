/*
 * Checks the bitmap processor on small synthetic bitmaps: resizing, corner rounding, overlays,
 * background filling, JPEG saving and stream loading, and snapshots of views inside and outside a
 * window. Most checks sample single pixels of the result's native bitmap at points chosen to fall
 * inside a known colour region. The source images come from the statically imported bitmap
 * helpers.
 */
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using WelbeBex.Graphics;
using Xunit;
using static CultureWalks.Tests.Graphics.TestBitmaps;

namespace CultureWalks.Tests.Graphics
{
    public class BitmapProcessorTests
    {
        readonly BitmapProcessor processor = new BitmapProcessor();

        /// <summary>
        /// Shifts the packed ARGB value right by 24 bits and masks it to read the alpha byte; 0
        /// means fully transparent.
        /// </summary>
        static int Alpha(Bitmap bitmap, int x, int y) => (bitmap.GetPixel(x, y) >> 24) & 0xFF;

        /// <summary>
        /// Every row starts from a 200 by 100 source. Fit into 100 by 100 keeps the 2:1 ratio and
        /// gives 100 by 50, while FillOutside covers the box and gives 200 by 100. A zero height
        /// with Fill takes the height from the ratio, so 100 wide gives 50 high.
        /// </summary>
        [Theory]
        [InlineData(XResizeMode.Exact, 50, 50, 50, 50)]
        [InlineData(XResizeMode.Fill, 100, 100, 100, 100)]
        [InlineData(XResizeMode.Fit, 100, 100, 100, 50)]
        [InlineData(XResizeMode.FitInside, 100, 100, 100, 100)]
        [InlineData(XResizeMode.FillOutside, 100, 100, 200, 100)]
        [InlineData(XResizeMode.Fill, 100, 0, 100, 50)]
        public void ResizeGivesTheSizeOfEachMode(XResizeMode mode, int width, int height, int expectedWidth, int expectedHeight)
        {
            var result = processor.Resize(RedBlue(200, 100), new XResizeOptions { Width = width, Height = height, Mode = mode });

            Assert.Equal((expectedWidth, expectedHeight), (result.Width, result.Height));
            // Samples 2 pixels in from the left and 3 from the right at mid-height, checking that
            // the left side stays red and the right side blue after scaling.
            Assert.Equal(Red, result.Native.GetPixel(2, result.Height / 2));
            Assert.Equal(Blue, result.Native.GetPixel(result.Width - 3, result.Height / 2));
        }

        [Fact]
        public void FitInsideLetterboxesAndFillCropsTheMiddle()
        {
            var fitted = processor.Resize(RedBlue(200, 100), new XResizeOptions { Width = 100, Height = 100, Mode = XResizeMode.FitInside });
            // FitInside places the 100 by 50 image in a 100 by 100 box. The area at y 10 stays
            // transparent, and the image sits around y 50.
            Assert.Equal(0, Alpha(fitted, 50, 10));
            Assert.Equal(Red, fitted.Native.GetPixel(10, 50));

            var source = Solid(300, 100, Red);
            // The 300-wide source has a blue middle third. Fill into a square keeps only the
            // centre 100 columns, so both edges of the result are blue.
            Fill(source, new Rect(100, 0, 200, 100), Blue);
            var filled = processor.Resize(source, new XResizeOptions { Width = 100, Height = 100, Mode = XResizeMode.Fill });
            Assert.Equal(Blue, filled.Native.GetPixel(5, 50));
            Assert.Equal(Blue, filled.Native.GetPixel(95, 50));
        }

        [Fact]
        public void RoundCornersClearsTheCorners()
        {
            var result = processor.RoundCorners(Solid(40, 40, Red), 10);

            // With radius 10 on a 40 by 40 image, the corner pixels are cleared, while the middle
            // of an edge, such as 20, 0, keeps its colour.
            Assert.Equal(0, Alpha(result, 0, 0));
            Assert.Equal(0, Alpha(result, 39, 39));
            Assert.Equal(Red, result.Native.GetPixel(20, 20));
            Assert.Equal(Red, result.Native.GetPixel(20, 0));
        }

        [Fact]
        public void OverlayIsDrawnIntoItsRectangle()
        {
            // The overlay must cover 25, 25 and leave 35, 35 red. This fits a rectangle at x 20, y
            // 20 that is 10 wide and 10 high.
            var result = processor.DrawBitmapOverlay(Solid(40, 40, Red), Solid(10, 10, Blue), new XRectangle(20, 20, 10, 10));

            Assert.Equal(Blue, result.Native.GetPixel(25, 25));
            Assert.Equal(Red, result.Native.GetPixel(5, 5));
            Assert.Equal(Red, result.Native.GetPixel(35, 35));
        }

        [Fact]
        public void GradientOverlayRunsBetweenItsStops()
        {
            // The stops put opaque black at offset 0 and transparent black at offset 1. Over
            // white, the top row at y 0 comes out near black and the bottom near white, and the
            // blue byte of the middle pixel lands between 100 and 160.
            var result = processor.DrawLinearGradientOverlay(Solid(10, 100, White), new XPoint(5, 0), new XPoint(5, 100),
                new XGradientStop(XColour.Black.WithAlpha(0), 1f),
                new XGradientStop(XColour.Black, 0f));

            Assert.True((result.Native.GetPixel(5, 0) & 0xFF) < 10);
            Assert.True((result.Native.GetPixel(5, 99) & 0xFF) > 240);
            var middle = result.Native.GetPixel(5, 50) & 0xFF;
            Assert.InRange(middle, 100, 160);
        }

        [Fact]
        public void FillBackgroundShowsThroughTransparentPixels()
        {
            // Colour 0 is fully transparent in ARGB, so only the filled square covers the
            // background.
            var bitmap = Solid(20, 20, 0);
            Fill(bitmap, new Rect(5, 5, 15, 15), Red);

            var result = processor.FillBackground(bitmap, XColour.FromArgb(Blue));

            Assert.Equal(Blue, result.Native.GetPixel(0, 0));
            Assert.Equal(Red, result.Native.GetPixel(10, 10));
        }

        [Fact]
        public void JpegIsSavedOnWhite()
        {
            using var jpeg = new MemoryStream();
            // A fully transparent source saved as JPEG, which has no alpha channel, must come back
            // near white, above 0xF0 in each channel.
            processor.SaveAsJpeg(Solid(8, 8, 0), 90, jpeg);
            jpeg.Position = 0;

            var loaded = processor.LoadFromStream(jpeg);

            Assert.True((loaded.Native.GetPixel(4, 4) & 0xFFFFFF) > 0xF0F0F0);
        }

        [Theory]
        [InlineData(6, Red, Blue)]
        [InlineData(8, Blue, Red)]
        public void LoadFromStreamTurnsTheImageUpright(short orientation, int top, int bottom)
        {
            // Orientation values 6 and 8 are the two quarter-turn rotations, so the 40 by 20
            // source loads as 20 by 40. Each value puts the opposite colour at the top.
            using var jpeg = JpegWithOrientation(RedBlue(40, 20), orientation);

            var loaded = processor.LoadFromStream(jpeg, adjustOrientation: true);

            Assert.Equal((20, 40), (loaded.Width, loaded.Height));
            Assert.Equal(top, Nearest(loaded.Native.GetPixel(10, 5)));
            Assert.Equal(bottom, Nearest(loaded.Native.GetPixel(10, 35)));
        }

        [Fact]
        public void LoadFromStreamSamplesDownTowardsTheTargetSize()
        {
            using var png = new MemoryStream();
            Solid(400, 300, Red).Compress(Bitmap.CompressFormat.Png, 100, png);
            png.Position = 0;

            // Loading a 400 by 300 PNG towards 100 by 100 halves it to 200 by 150 rather than
            // going all the way down, and the result carries density 160.
            var loaded = processor.LoadFromStream(png, new XSize(100, 100));

            Assert.Equal((200, 150), (loaded.Width, loaded.Height));
            Assert.Equal(160, loaded.Native.Density);
        }

        [Fact]
        public void LoadFromStreamThrowsOnDataThatIsNoImage()
        {
            using var junk = new MemoryStream(new byte[] { 1, 2, 3, 4 });

            // Four bytes that are no image must raise exactly System.Exception, because
            // Assert.Throws does not accept subclasses.
            Assert.Throws<System.Exception>(() => processor.LoadFromStream(junk));
        }

        [Fact]
        public void SnapshotOfAViewInAWindowHasItsPixels()
        {
            var activity = new Activity();
            var view = new SolidView(activity, Blue);
            // The view is added to the activity window's decor view and laid out at 30 by 20, so
            // that it has a size before the snapshot is taken.
            var decor = (ViewGroup)activity.Window.DecorView;
            decor.AddView(view);
            decor.Measure(View.MeasureSpec.MakeMeasureSpec(30, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(20, MeasureSpecMode.Exactly));
            decor.Layout(0, 0, 30, 20);

            var snapshot = processor.CreateSnapshotFromView(view);

            Assert.Equal((30, 20), (snapshot.Width, snapshot.Height));
            Assert.Equal(Blue, snapshot.Native.GetPixel(15, 10));
        }

        [Fact]
        public void SnapshotOutsideAWindowDrawsTheView()
        {
            // A view with no window, sized only by Layout to 12 by 12, must still be drawn into
            // the snapshot through its OnDraw.
            var view = new SolidView(new ContextWrapper(null), Red);
            view.Layout(0, 0, 12, 12);

            var snapshot = processor.CreateSnapshotFromView(view);

            Assert.Equal(Red, snapshot.Native.GetPixel(6, 6));
        }

        /// <summary>
        /// Classifies a pixel as red or blue by which of its red and blue bytes is larger, so
        /// colour drift from JPEG compression does not break exact comparisons.
        /// </summary>
        static int Nearest(int argb) => ((argb >> 16) & 0xFF) > (argb & 0xFF) ? Red : Blue;

        class SolidView : View
        {
            readonly int colour;

            public SolidView(Context context, int colour) : base(context)
            {
                this.colour = colour;
            }

            /// <summary>
            /// Paints the view's whole area in the given colour, so any pixel sampled inside it
            /// should match that colour.
            /// </summary>
            protected override void OnDraw(Canvas canvas) => canvas.DrawRect(0, 0, Width, Height, new Paint { Color = new Color(colour) });
        }
    }
}
