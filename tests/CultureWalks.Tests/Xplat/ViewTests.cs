/*
 * Builds Android-backed views through ViewFactory and checks that their properties reach the
 * native widgets and that native events come back as app events. Image loading uses a loopback
 * server, which each test owns and Dispose shuts down. Further tests cover Colour parsing and
 * shading, bundled images and their scale, and the font fallback.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using CultureWalks.Tests.Graphics;
using CultureWalks.Tests.Support;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using Xunit;

namespace CultureWalks.Tests.Xplat
{
    public sealed class ViewTests : IDisposable
    {
        readonly Context context = Android.App.Application.Context;
        readonly LoopbackHttpServer server = new LoopbackHttpServer();

        public void Dispose() => server.Dispose();

        [Fact]
        public void LabelPropertiesReachTheTextView()
        {
            var label = ViewFactory.CreateView<ILabel>(context, l =>
            {
                l.Text = "Old Town";
                l.TextColour = Colour.FromRGB(10, 20, 30);
                l.Font = new Font(Typeface.DefaultBold, 20);
                l.HorizontalGravity = HorizontalGravity.Centre;
            });
            var native = label.AsNative<TextView>();

            Assert.Equal("Old Town", native.Text);
            Assert.Equal(Colour.FromRGB(10, 20, 30), (Colour)new Color(native.CurrentTextColor));
            Assert.Same(Typeface.DefaultBold, native.Typeface);
            // The assertion expects the 20-unit font to show up as 60 in the native TextSize,
            // which is a factor of 3 on the device running the test.
            Assert.Equal(60, native.TextSize);
            // Masking with FillHorizontal keeps only the horizontal gravity bits, so vertical
            // gravity doesn't affect the comparison.
            Assert.Equal(GravityFlags.CenterHorizontal, native.Gravity & GravityFlags.FillHorizontal);
        }

        [Fact]
        public void ButtonTitleAndClickReachTheApp()
        {
            var actioned = 0;
            var button = ViewFactory.CreateView<ITextButton>(context, b => b.Text = "Start walk");
            button.Actioned += (_, _) => actioned++;

            // PerformClick acts like a user tap on the native view, and Actioned is expected to
            // fire exactly once.
            button.AsNative().PerformClick();

            Assert.Equal("Start walk", button.AsNative<TextView>().Text);
            Assert.Equal(1, actioned);
        }

        [Fact]
        public void TextFieldReportsEdits()
        {
            var field = ViewFactory.CreateView<ITextField>(context);
            string seen = null;
            field.TextChanged += (_, e) => seen = e.Text;

            // Setting the native text directly, as an edit would, is expected to raise TextChanged
            // with the new text.
            field.AsNative<EditText>().Text = "Cathedral";

            Assert.Equal("Cathedral", seen);
        }

        [Fact]
        public void ToggleSwitchTellsTheUsersChangesFromTheApps()
        {
            var toggle = ViewFactory.CreateView<IToggleSwitch>(context);
            var changes = new System.Collections.Generic.List<(bool on, bool fromUser)>();
            toggle.ValueChanged += (_, e) => changes.Add((e.On, e.IsFromUserInteraction));

            // Setting On from code gives (true, false); the click then switches it back off and
            // reports (false, true), so the two sources are kept apart and arrive in this order.
            toggle.On = true;
            toggle.AsNative().PerformClick();

            Assert.False(toggle.On);
            Assert.Equal(new[] { (true, false), (false, true) }, changes);
        }

        [Fact]
        public void SpinnerShowsOnlyWhileSpinning()
        {
            var spinner = ViewFactory.CreateView<ISpinner>(context);
            Assert.True(spinner.IsHidden);

            spinner.Start();
            Assert.False(spinner.IsHidden);

            spinner.Stop();
            Assert.True(spinner.IsHidden);
        }

        [Fact]
        public void ImageViewShowsAnImage()
        {
            var image = (Image)TestBitmaps.Solid(6, 6, TestBitmaps.Red);

            var imageView = ViewFactory.CreateView<IImageView>(context, v => v.Image = image);

            Assert.Same(image.Native, ((BitmapDrawable)imageView.AsNative<ImageView>().Drawable).Bitmap);
            // Casting the Image to Bitmap is expected to give the same native object, not a copy.
            Assert.Same(image.Native, ((Bitmap)imageView.Image));
        }

        [Fact]
        public async Task ImageViewLoadsAUrlAfterItsPlaceholder()
        {
            using var png = new System.IO.MemoryStream();
            TestBitmaps.RedBlue(20, 10).Compress(Bitmap.CompressFormat.Png, 100, png);
            server.Map("/hero.png", png.ToArray());
            // The 200 ms server delay keeps the download from finishing until after the
            // placeholder has been checked.
            server.Delay = TimeSpan.FromMilliseconds(200);
            var placeholder = (Image)TestBitmaps.Solid(2, 2, TestBitmaps.White);
            // The TaskCompletionSource turns the completion handler callback into something the
            // test can await.
            var done = new TaskCompletionSource<ImageLoadResult>();
            var imageView = ViewFactory.CreateView<IImageView>(context);

            imageView.SetImageFromURL(new Uri(server.BaseUrl + "hero.png"), new ImageViewLoadOptions
            {
                PlaceholderImage = placeholder,
                CompletionHandler = done.SetResult,
            });
            Assert.Same(placeholder.Native, (Bitmap)imageView.Image);
            var result = await done.Task;

            Assert.Null(result.Error);
            // This is the first request for the URL, so the result is expected to report Uncached.
            Assert.Equal(ImageCacheSource.Uncached, result.CacheSource);
            Assert.Equal((20, 10), (imageView.Image.PixelWidth, imageView.Image.PixelHeight));
            // The assertion expects blue at (15, 5), in the right half of the 20×10 image, which
            // shows the downloaded bitmap replaced the placeholder.
            Assert.Equal(TestBitmaps.Blue, ((Bitmap)imageView.Image).GetPixel(15, 5));
        }

        [Fact]
        public void ColourStringsRoundTripAndShade()
        {
            // The hex string gives alpha 128 and RGB (255, 64, 32). DarkerShade lowers each colour
            // channel by 25 to (230, 39, 7) and keeps the alpha; WithAlpha(1) gives full opacity,
            // matching the six-digit form.
            var colour = Colour.FromString("#80FF4020");

            Assert.Equal("#80FF4020", colour.ToARGBHexString());
            Assert.Equal(Colour.FromString("#FF4020"), colour.WithAlpha(1));
            Assert.Equal(Colour.FromARGB(128, 230, 39, 7), colour.DarkerShade());
            Assert.Equal(Colour.White, Colour.Black.ContrastingBlackOrWhite());
            // Colour names aren't accepted, only hex strings.
            Assert.Throws<FormatException>(() => Colour.FromString("red"));
        }

        [Fact]
        public void BundledImageIsTintedAndScaled()
        {
            var image = Image.FromBundle("test_icon");

            // The pixel size is 8×4 while the size is 4×2, so the bundled image has scale 2;
            // AtScale(4) turns 8 pixels into a width of 2.
            Assert.Equal((8, 4), (image.PixelWidth, image.PixelHeight));
            Assert.Equal((4, 2), (image.Width, image.Height));
            Assert.Equal(2, image.AtScale(4).Width);
            // An unknown resource name returns null rather than throwing.
            Assert.Null(Image.FromBundle("missing"));

            var tinted = (Bitmap)image.TintedImage(Colour.FromRGB(0, 0, 255));
            Assert.Equal(TestBitmaps.Blue, tinted.GetPixel(1, 1));
            // The tint is expected to make (1, 1) blue and leave (6, 1) as 0, which is fully
            // transparent.
            Assert.Equal(0, tinted.GetPixel(6, 1));
        }

        [Fact]
        public void MissingBundledFontFallsBackToTheSystemFont()
        {
            // A font that isn't bundled falls back to Typeface.Default but keeps the size it was
            // asked for.
            var font = new Font("HelveticaNeue", "Bold", new FontSizeValue(16, FontSizeUnit.DeviceIndependentPixels));

            Assert.Same(Typeface.Default, font.Typeface);
            Assert.Equal(16, font.Size.Value);
        }
    }
}
