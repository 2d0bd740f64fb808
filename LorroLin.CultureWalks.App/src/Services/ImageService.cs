/*
 * Loads and builds images for an Android app: remote tour and point-of-interest photos sized to
 * their view, icons scaled by screen density, text labels and number badges drawn onto bitmaps,
 * and map markers made by stacking bundled shadow, tint and stroke images with a photo or number
 * on top. Photo URLs come from DataProvider, which is given an ImageOptions holding the wanted
 * pixel size and crop mode; ImageLoader then fetches, caches and optionally post-processes the
 * image. The nested LayeredImageSource builds markers. It asks a callback for each layer in index
 * order, overlays that layer on the running result through IBitmapProcessor, and encodes the
 * result as PNG so ImageLoader can cache it under a key built from the method name and its inputs.
 * The nested GradientOverlayProcessorTask darkens loaded photos with a vertical gradient derived
 * from their palette.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Text;
using LorroLin.CultureWalks.API.Models;
using Microsoft.Extensions.Logging;
using WelbeBex.Graphics;
using WelbeBex.Graphics.Icons;
using WelbeBex.Graphics.Icons.FontAwesome;
using WelbeBex.ImageLoader;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using Image = WelbeBex.Xplat.UI.Image;
using ImageView = Android.Widget.ImageView;
using Models = LorroLin.CultureWalks.API.Models;

namespace LorroLin.CultureWalks.App.Services
{
    /// <summary>
    /// Keeps no state of its own beyond the services injected in the constructor, so each call
    /// depends only on its arguments and on what DataProvider and the loader caches hold.
    /// </summary>
    internal class ImageService : IImageService
    {
        public ImageService(ILogger<ImageService> logger, IEnvironment environment, ITheme theme, XIconService iconService, IBitmapProcessor bitmapProcessor,
            ImageLoader imageLoader, DataProvider dataProvider)
        {
            Log = logger;
            Environment = environment;
            Theme = theme;
            IconService = iconService;
            BitmapProcessor = bitmapProcessor;
            ImageLoader = imageLoader;
            Data = dataProvider;
        }

        private ILogger Log { get; }
        private IEnvironment Environment { get; }
        private ITheme Theme { get; }
        private XIconService IconService { get; }
        private IBitmapProcessor BitmapProcessor { get; }
        public ImageLoader ImageLoader { get; }
        private DataProvider Data { get; }

        /// <summary>
        /// Lets the URL request a photo cropped to exactly the size the view needs. ImageLoader
        /// calls the first callback with a width and height; for a 1080 by 600 view the URL is
        /// built from Width 1080, Height 600 and Crop mode. Failures are only logged, so the
        /// returned task still completes normally for callers.
        /// </summary>
        private async Task LoadImageAsync(IImageView imageView, Func<ImageOptions, string> urlProvider, bool addGradientOverlay)
        {
            var result = await ImageLoader.LoadIntoAsync(imageView.AsNative<ImageView>(), (pixelWidth, pixelHeight) =>
            {
                var imageOptions = new ImageOptions
                {
                    Width = pixelWidth,
                    Height = pixelHeight,
                    ResizeMode = ImageResizeMode.Crop
                };
                var url = urlProvider(imageOptions);
                // The headers travel with the UriImageSource, so every photo request states that
                // it comes from the Android client.
                var headers = new Dictionary<string, string>
                {
                    ["X-Client-Type"] = ClientTypes.Android.ToString()
                };
                return new UriImageSource(url, headers);
            }, options =>
            {
                // The gradient is added as a processing step on the loaded image data, and only
                // when the caller asks for it.
                if (addGradientOverlay)
                {
                    options.AddProcessTask(new GradientOverlayProcessorTask(Log));
                }
            });

            // The error is logged and not rethrown; the view just stays without the image.
            if (result.Error != null)
            {
                Log.Error("Failed to load image.", result.Error);
            }
        }

        /// <summary>
        /// Converts point sizes to pixels by multiplying by the screen density and rounding up. At
        /// density 2.75, an iconHeight of 24 becomes 66 and a width of 30 becomes ceil(82.5) = 83.
        /// The icon is rendered at that pixel size, then AtScale(density) is applied to the result
        /// so the pixel-sized image is used at the screen density.
        /// </summary>
        public Image GetIcon<TIconSource>(string name, Size size, int iconHeight, Colour colour) where TIconSource : IXIconSource
        {
            var density = Environment.ScreenDensity;
            iconHeight = (int)Math.Ceiling(density * iconHeight);
            size.Width = (int)Math.Ceiling(density * size.Width);
            size.Height = (int)Math.Ceiling(density * size.Height);

            var image = (Image)IconService.Get<TIconSource>(name, new XSize(size.Width, size.Height), iconHeight, colour);
            return image.AtScale(density);
        }

        public Image GetShareIcon(int pointSize, Colour colour)
        {
            // Uses the "share-nodes" glyph from the FontAwesomeProRegular source through a GetIcon
            // overload that takes a single point size.
            return this.GetIcon<FontAwesomeProRegular>("share-nodes", pointSize, colour);
        }

        /// <summary>
        /// Wraps the label at 100 dp into at most three centred lines. The bitmap is sized to the
        /// widest line plus 20 dp and to the layout height plus 5 dp. A mostly opaque white rounded
        /// rectangle is drawn as the background, then the text is drawn over it.
        /// </summary>
        public Image CreateMapLabel(string label, Font font, Colour colour)
        {
            // Measure the text bounds to work out how big to create the bitmap.
            var paint = new TextPaint(PaintFlags.AntiAlias)
            {
                TextSize = font.Size.Value
            };
            paint.SetTypeface(font.Typeface);
            // The alpha of the given colour is ignored; the text is always drawn fully opaque.
            paint.SetARGB(255, colour.R, colour.G, colour.B);

            var width = DroidExtensions.dp(100);
            // With the line limit, LineCount and Height cover at most three lines, so the bitmap
            // never grows taller than three lines of text plus padding.
            var layout = StaticLayout.Builder.Obtain(label, 0, label.Length, paint, width)
                .SetMaxLines(3)
                .SetAlignment(Layout.Alignment.AlignCenter!)
                .Build()!;

            var textWidth = 0f;
            // GetLineMax gives the drawn width of each line, so the bitmap fits the widest actual
            // line rather than the 100 dp wrap width.
            for (var i = 0; i < layout.LineCount; i++)
            {
                textWidth = Math.Max(textWidth, layout.GetLineMax(i));
            }

            // This adds 20 dp of horizontal room in total, which the centring below splits evenly
            // between the two sides.
            textWidth += 20.dp();
            var height = layout.Height + 5.dp();

            // Create and draw to the canvas for the bitmap.
            var bitmap = Bitmap.CreateBitmap((int)Math.Ceiling(textWidth), height, Bitmap.Config.Argb8888)!;
            using var canvas = new Canvas(bitmap);

            // The layout is 100 dp wide with its lines centred inside it, but the bitmap can be
            // narrower, so this offset can be negative. Take a widest line of 60 dp, a bitmap of
            // 80 dp and a layout of 100 dp: textX is -10 dp. The line, which sits at 20 dp to 80
            // dp in the layout, then lands at 10 dp to 70 dp in the bitmap, leaving 10 dp on each
            // side.
            var textX = (bitmap.Width - layout.Width) / 2f;
            var textY = (bitmap.Height - layout.Height) / 2f;

            var backgroundPaint = new Paint(PaintFlags.AntiAlias);
            // An alpha of 230 out of 255 lets the map show through the label background slightly.
            backgroundPaint.SetARGB(230, 255, 255, 255);

            // The radius is capped at half the height so the corners never overlap. For example, a
            // 20 px tall label at density 3 would otherwise get a 36 px radius, and gets 10 px
            // instead.
            var radius = Math.Min(12.dpf(), height / 2f);
            canvas.DrawRoundRect(0, 0, textWidth, height, radius, radius, backgroundPaint);
            
            // Save and Restore keep the translation from affecting anything drawn on the canvas
            // afterwards.
            canvas.Save();
            canvas.Translate(textX, textY);
            layout.Draw(canvas);
            canvas.Restore();

            return bitmap;
        }

        /// <summary>
        /// Draws the number in white, centred, on a transparent bitmap of the given size.
        /// Horizontal centring uses the measured text width. The baseline is placed at (height +
        /// text height) / 2 because text is drawn upward from its baseline. For a height of 100 and
        /// a text height of 30, the baseline sits at 65 and the glyphs span roughly 35 to 65.
        /// </summary>
        public Image CreateOrdinalImage(int width, int height, int ordinal, Font font)
        {
            var paint = new TextPaint(PaintFlags.AntiAlias)
            {
                TextSize = font.Size.Value
            };
            paint.SetTypeface(font.Typeface);
            paint.SetARGB(255, 255, 255, 255);

            var text = ordinal.ToString();
            var bounds = new Rect();
            paint.GetTextBounds(text, 0, text.Length, bounds);

            var bitmap = (Bitmap)Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888)!;
            bitmap.Density = 120;
            using var canvas = new Canvas(bitmap);

            var x = (width - bounds.Width()) / 2f;
            var y = (height + bounds.Height()) / 2f;

            canvas.DrawText(text, x, y, paint);

            return bitmap;
        }

        /// <summary>
        /// Finds which model owns the image id. Points of interest are checked first, and the id's
        /// position in that point's ImageIds becomes the image index; tours whose ImageId matches
        /// are checked next. If neither owns the id, the method returns without loading anything.
        /// </summary>
        public async Task LoadImageAsync(IImageView imageView, API.Models.Image image)
        {
            var point = Data.AppData.PointsOfInterest.Where(i => i.ImageIds.Contains(image.Id)).FirstOrDefault();
            if (point != null)
            {
                var index = Array.IndexOf(point.ImageIds, image.Id);
                await LoadPointOfInterestImageAsync(imageView, point, index);
                return;
            }

            var tour = Data.AppData.Tours.Where(i => i.ImageId == image.Id).FirstOrDefault();
            if (tour != null)
            {
                await LoadTourImageAsync(imageView, tour);
            }
        }

        /// <summary>
        /// Tour photos are the only ones that can get the gradient overlay.
        /// </summary>
        public async Task LoadTourImageAsync(IImageView imageView, API.Models.Tour tour, bool addGradientOverlay = false)
        {
            await LoadImageAsync(imageView, options => Data.GetTourImageUrl(tour, options), addGradientOverlay);
        }

        /// <summary>
        /// Point-of-interest photos are selected by their index in ImageIds and never get the
        /// gradient.
        /// </summary>
        public async Task LoadPointOfInterestImageAsync(IImageView imageView, API.Models.PointOfInterest pointOfInterest, int imageIndex)
        {
            await LoadImageAsync(imageView, options => Data.GetPointOfInterestImageUrl(pointOfInterest, imageIndex, options), false);
        }

        /// <summary>
        /// The colour parsing and bitmap drawing run on the thread pool. The tintColour string
        /// becomes the text colour, drawn in a bold 10 dp font.
        /// </summary>
        public async Task<Image> LoadLabelAsync(string label, string tintColour)
        {
            var image = await Task.Run(() =>
            {
                var colour = Colour.FromString(tintColour);
                var font = Theme.BoldFont(10.dpf());

                return CreateMapLabel(label, font, colour);
            });

            return image;
        }

        /// <summary>
        /// Builds a 96 px marker (32 times a scale of 3). The tour photo is fetched, resized to
        /// fill a 96 by 96 square and given a corner radius of half its size, which makes it a
        /// circle. It is then layered over the tinted bundled marker art, and the result is
        /// returned at scale 3.
        /// </summary>
        public async Task<Image> LoadSmallTourMarkerAsync(API.Models.Tour tour)
        {
            var scale = 3f;
            var imageSize = (int)(32 * scale);
            var imageUrl = Data.GetTourImageUrl(tour, new ImageOptions
            {
                Width = imageSize,
                Height = imageSize,
                ResizeMode = ImageResizeMode.Crop
            });

            Log.Info($"Loading tour marker image from {imageUrl}");
            // ConfigureAwait(false) lets the rest of this method run off the calling thread, which
            // the following bitmap work does not depend on.
            var imageResult = await ImageLoader.Load(imageUrl).ExecuteAsync().ConfigureAwait(false);
            if (imageResult.Image == null)
            {
                var message = $"Failed to load tour marker image from {imageUrl}.";
                Log.Error($"{message} Check exception.", imageResult.Error);
                // The loader's own error is rethrown when present; otherwise a generic exception
                // carries the message.
                throw imageResult.Error ?? new Exception(message);
            }

            var tourImageSquare = await BitmapProcessor.ResizeAsync((XBitmap)(Image)imageResult.Image, new XResizeOptions
            {
                Width = imageSize,
                Height = imageSize,
                Mode = XResizeMode.Fill
            }).ConfigureAwait(false);

            var tourImageRounded = await BitmapProcessor.RoundCornersAsync(tourImageSquare, imageSize / 2).ConfigureAwait(false);
            // Dispose the resized image unless it is the loaded image itself.
            if (tourImageSquare.Native != imageResult.Image)
            {
                tourImageSquare.Dispose();
            }
            // At scale 3 this places the 96 px circle at 24, 18 inside the marker art.
            var tourImageRect = new XRectangle((int)(8 * scale), (int)(6 * scale), imageSize, imageSize);
            // The marker tint comes from the colour of the tour's type, so every tour of one type
            // shares a colour.
            var tintColour = Data.GetTourType(tour.TypeId).Colour;
            // The cache key is the method name plus the tour id. Layers are drawn bottom up:
            // shadow, tinted body, stroke, then the circular photo.
            var result = await ImageLoader.Load(new LayeredImageSource(
                $"{nameof(LoadSmallTourMarkerAsync)}{tour.Id}",
                4, layerIndex =>
                {
                    return layerIndex switch
                    {
                        // Shadow
                        0 => (this.GetBundledImage("tour_marker_small_shadow").AtScale(1f), null),

                        // Tint
                        1 => (this.GetBundledImage("tour_marker_small_tint").AtScale(1f).TintedImage(Colour.FromString(tintColour)), null),

                        // Stroke
                        2 => (this.GetBundledImage("tour_marker_small_stroke").AtScale(1f), null),

                        // Tour image
                        3 => (tourImageRounded, tourImageRect),

                        _ => throw new IndexOutOfRangeException($"{nameof(LoadSmallTourMarkerAsync)}: No layer supplied for index {layerIndex}")
                    };
                }, BitmapProcessor)).ExecuteAsync().ConfigureAwait(false);

            return ((Image)result.Image).AtScale(scale);
        }

        /// <summary>
        /// Builds a marker from bundled art alone. It uses three layers when ordinal is null and
        /// four when it has a value, with the number drawn on a 100 px square in a bold font sized
        /// 9 times 3. The cache key joins the colour and the ordinal, and a null ordinal adds
        /// nothing to the key.
        /// </summary>
        public async Task<Image> LoadSmallPointOfInterestMarkerAsync(string tintColour, int? ordinal = null)
        {
            var scale = 3f;
            var imageSize = 100;

            Log.Info($"Loading small point marker image for colour {tintColour}, ordinal {ordinal}");
            var result = await ImageLoader.Load(new LayeredImageSource(
                $"{nameof(LoadSmallPointOfInterestMarkerAsync)}{tintColour}{ordinal}",
                ordinal == null ? 3 : 4, layerIndex =>
                {
                    // Layer 3 is only requested when ordinal has a value, because otherwise the
                    // layer count passed above is 3.
                    return layerIndex switch
                    {
                        // Shadow
                        0 => (this.GetBundledImage("point_marker_shadow").AtScale(1f), null),

                        // Tint
                        1 => (this.GetBundledImage("point_marker_tint").AtScale(1f).TintedImage(Colour.FromString(tintColour)), null),

                        // Stroke
                        2 => (this.GetBundledImage("point_marker_stroke").AtScale(1f), null),

                        // Ordinal
                        3 => (CreateOrdinalImage(imageSize, imageSize, ordinal!.Value, Theme.BoldFont(9 * scale)), null),

                        _ => throw new IndexOutOfRangeException($"{nameof(LoadSmallTourMarkerAsync)}: No layer supplied for index {layerIndex}")
                    };
                }, BitmapProcessor)).ExecuteAsync().ConfigureAwait(false);

            return ((Image)result.Image).AtScale(scale);
        }

        /// <summary>
        /// Follows the same steps as the small point marker, but with the larger ordinal marker art
        /// and a 144 px square for the number. The font size stays at 9 times 3.
        /// </summary>
        public async Task<Image> LoadLargePointOfInterestOrdinalMarkerAsync(string tintColour, int? ordinal = null)
        {
            var scale = 3f;
            var imageSize = 144;

            Log.Info($"Loading large point marker image for colour {tintColour}, ordinal {ordinal}");
            var result = await ImageLoader.Load(new LayeredImageSource(
                $"{nameof(LoadLargePointOfInterestOrdinalMarkerAsync)}{tintColour}{ordinal}",
                ordinal == null ? 3 : 4, layerIndex =>
                {
                    return layerIndex switch
                    {
                        // Shadow
                        0 => (this.GetBundledImage("point_ordinal_marker_shadow").AtScale(1f), null),

                        // Tint
                        1 => (this.GetBundledImage("point_ordinal_marker_tint").AtScale(1f).TintedImage(Colour.FromString(tintColour)), null),

                        // Stroke
                        2 => (this.GetBundledImage("point_ordinal_marker_stroke").AtScale(1f), null),

                        // Ordinal
                        3 => (CreateOrdinalImage(imageSize, imageSize, ordinal!.Value, Theme.BoldFont(9 * scale)), null),

                        _ => throw new IndexOutOfRangeException($"{nameof(LoadSmallTourMarkerAsync)}: No layer supplied for index {layerIndex}")
                    };
                }, BitmapProcessor)).ExecuteAsync().ConfigureAwait(false);

            return ((Image)result.Image).AtScale(scale);
        }

        /// <summary>
        /// Requests the tour photo at 192 px (64 times 3) and uses the tour type's colour as the
        /// tint.
        /// </summary>
        public async Task<Image> LoadLargeTourMarkerAsync(API.Models.Tour tour)
        {
            var scale = 3f;
            var imageSize = (int)(64 * scale);
            var imageUrl = Data.GetTourImageUrl(tour, new ImageOptions
            {
                Width = imageSize,
                Height = imageSize,
                ResizeMode = ImageResizeMode.Crop
            });
            var tintColour = Data.GetTourType(tour.TypeId).Colour;

            return await LoadLargeMarkerAsync(imageUrl, imageSize, scale, tintColour);
        }

        /// <summary>
        /// Uses the point's first image (index 0) and the colour of its default tour type as the
        /// tint.
        /// </summary>
        public async Task<Image> LoadLargePointOfInterestMarkerAsync(API.Models.PointOfInterest pointOfInterest)
        {
            var scale = 3f;
            var imageSize = (int)(64 * scale);
            var imageUrl = Data.GetPointOfInterestImageUrl(pointOfInterest, 0, new ImageOptions
            {
                Width = imageSize,
                Height = imageSize,
                ResizeMode = ImageResizeMode.Crop
            });
            var tintColour = Data.GetTourType(pointOfInterest.DefaultTourTypeId).Colour;

            return await LoadLargeMarkerAsync(imageUrl, imageSize, scale, tintColour);
        }

        /// <summary>
        /// Used by both large marker methods. The photo becomes a 192 px circle placed at 30, 24
        /// over the large bundled art. The cache key joins a fixed prefix with the image URL, so
        /// the tint is not part of it.
        /// </summary>
        private async Task<Image> LoadLargeMarkerAsync(string imageUrl, int imageSize, float scale, string tintColour)
        {
            Log.Info($"Loading larger marker image from {imageUrl}");
            var imageResult = await ImageLoader.Load(imageUrl).ExecuteAsync().ConfigureAwait(false);
            if (imageResult.Image == null)
            {
                var message = $"Failed to load large marker image from {imageUrl}.";
                Log.Error($"{message} Check exception.", imageResult.Error);
                // A failed fetch throws to the caller instead of returning a marker without the
                // photo.
                throw imageResult.Error ?? new Exception(message);
            }

            var imageSquare = await BitmapProcessor.ResizeAsync((XBitmap)(Image)imageResult.Image, new XResizeOptions
            {
                Width = imageSize,
                Height = imageSize,
                Mode = XResizeMode.Fill
            }).ConfigureAwait(false);

            var imageRounded = await BitmapProcessor.RoundCornersAsync(imageSquare, imageSize / 2).ConfigureAwait(false);
            // Dispose the resized image unless it is the loaded image itself.
            if (imageSquare.Native != imageResult.Image)
            {
                imageSquare.Dispose();
            }
            var imageRect = new XRectangle((int)(10 * scale), (int)(8 * scale), imageSize, imageSize);
            var result = await ImageLoader.Load(new LayeredImageSource(
                $"{nameof(LoadSmallTourMarkerAsync)}{imageUrl}",
                4, layerIndex =>
                {
                    return layerIndex switch
                    {
                        // Shadow
                        0 => (this.GetBundledImage("marker_large_shadow").AtScale(1f), null),

                        // Tint
                        1 => (this.GetBundledImage("marker_large_tint").AtScale(1f).TintedImage(Colour.FromString(tintColour)), null),

                        // Stroke
                        2 => (this.GetBundledImage("marker_large_stroke").AtScale(1f), null),

                        // Image
                        3 => (imageRounded, imageRect),

                        _ => throw new IndexOutOfRangeException($"{nameof(LoadSmallTourMarkerAsync)}: No layer supplied for index {layerIndex}")
                    };
                }, BitmapProcessor)).ExecuteAsync().ConfigureAwait(false);

            return ((Image)result.Image).AtScale(scale);
        }

        /// <summary>
        /// Failures are logged as warnings and not rethrown, so callers can purge without guarding
        /// the call.
        /// </summary>
        public void PurgeMemoryCache()
        {
            try
            {
                ImageLoader.PurgeMemoryCache();
            }
            catch (Exception ex)
            {
                Log.Warning("Failed to purge image memory cache.", ex);
            }
        }

        /// <summary>
        /// Like the memory purge, a failure here only produces a warning.
        /// </summary>
        public void PurgeDiskCache()
        {
            try
            {
                ImageLoader.PurgeDiskCache();
            }
            catch (Exception ex)
            {
                Log.Warning("Failed to purge image disk cache.", ex);
            }
        }

        /// <summary>
        /// Plugs into ImageLoader as a processing step. It decodes the PNG data to a bitmap, adds
        /// the gradient, and encodes the result back to PNG; CacheDescription is a constant that
        /// names the step.
        /// </summary>
        private class GradientOverlayProcessorTask : IProcessTask
        {
            public GradientOverlayProcessorTask(ILogger log)
            {
                Log = log;
            }

            private ILogger Log { get; }
            public string CacheDescription => "GradientOverlay";

            public async Task<PngDataStream> ProcessAsync(PngDataStream imageData, CancellationToken cancellationToken)
            {
                var image = (XBitmap)imageData.ToBitmap();
                image = await DrawGradientAsync(image);
                return image.Native.ToPngStream();
            }

            private async Task<XBitmap> DrawGradientAsync(XBitmap image)
            {
                // The palette is built only from colours that pass Filter, which limits the
                // swatches to darker colours.
                var palette = XPalette.From(image).AddFilter(new Filter()).Generate();

                // If there is no dominant swatch, or no dark vibrant colour can be derived from
                // it, the image is returned unchanged.
                if (palette.DominantSwatch != null)
                {
                    var darkVibrant = palette.GetDarkVibrantColour(palette.DominantSwatch.Rgb);
                    var vibrant = palette.GetVibrantColour(palette.DominantSwatch.Rgb);

                    if (darkVibrant != XColour.Empty)
                    {
                        // The stops run from top to bottom: 70% black at the top edge, 70% dark
                        // vibrant at 30%, 50% vibrant at 70%, and 60% black at the bottom edge.
                        var colours = new[]
                        {
                            new XGradientStop(XColour.Black.WithAlpha(0.7), 0f),
                            new XGradientStop(darkVibrant.WithAlpha(0.7), 0.3f),
                            new XGradientStop(vibrant.WithAlpha(0.5), 0.7f),
                            new XGradientStop(XColour.Black.WithAlpha(0.6), 1f),
                        };

                        // The input's native bitmap is disposed when this method returns, after
                        // the awaited overlay call has finished with it.
                        using var original = image.Native;
                        return await BitmapUtilities.DrawLinearGradientOverlayAsync(
                            image,
                            new XPoint(image.Width / 2, 0),
                            new XPoint(image.Width / 2, image.Height),
                            colours);
                    }
                }

                return image;
            }

            private class Filter : XPalette.IFilter
            {
                public bool IsAllowed(XColour colour, float[] hsl)
                {
                    // hsl[2] is the lightness, so only colours darker than half lightness are
                    // allowed.
                    return hsl[2] < 0.5;
                }
            }
        }

        /// <summary>
        /// Builds one image by overlaying layers on the first. Layer 0 sets the size of the result,
        /// and a layer with no location is drawn over that whole area. Each image the callback
        /// returns, including layer 0, is disposed here, so the callback must not return an image
        /// the caller still needs.
        /// </summary>
        private class LayeredImageSource : IImageSource
        {
            public LayeredImageSource(string cacheDescription, int layerCount, Func<int, (Image image, XRectangle? location)> layerLoader, IBitmapProcessor bitmapProcessor)
            {
                // A layer count below 1 is rejected because at least one layer is needed as the
                // base.
                if (layerCount < 1)
                {
                    throw new Exception("There must be at least 1 layer.");
                }

                CacheDescription = cacheDescription;
                LayerCount = layerCount;
                LayerLoader = layerLoader;
                BitmapProcessor = bitmapProcessor;
            }

            private int LayerCount { get; }
            private Func<int, (Image image, XRectangle? location)> LayerLoader { get; }
            private IBitmapProcessor BitmapProcessor { get; }

            public async Task<ImageDataResult> GetImageDataAsync(CancellationToken cancellationToken)
            {
                // Start with the first image.
                var image = (XBitmap)LayerLoader(0).image;
                var width = image.Width;
                var height = image.Height;

                // The loop starts at 1 because layer 0 is already the base.
                for (var i = 1; i < LayerCount; i++)
                {
                    var result = LayerLoader(i);
                    using var newLayerImage = (XBitmap)result.image;
                    // A layer with no location is stretched over the full size taken from layer 0.
                    var location = result.location ?? new XRectangle(0, 0, width, height);
                    
                    var newImage = await BitmapProcessor.DrawBitmapOverlayAsync(image, newLayerImage, location).ConfigureAwait(false);

                    // Each intermediate composite is disposed once the next one exists, so only
                    // one composite is held at a time.
                    image.Dispose();
                    image = newImage;
                }

                var bitmapStream = image.Native.ToPngStream();
                // The cached result is marked to expire one day after it was built.
                var result2 = new ImageDataResult(bitmapStream, new CacheControl
                {
                    Expires = DateTimeOffset.Now.AddDays(1)
                });

                // The final bitmap is disposed only after it has been encoded into the PNG stream.
                image.Dispose();

                return result2;
            }

            /// <summary>
            /// Callers set this to the method name plus its inputs, and ImageLoader uses it as the
            /// cache key.
            /// </summary>
            public string CacheDescription { get; }
        }
    }
}
