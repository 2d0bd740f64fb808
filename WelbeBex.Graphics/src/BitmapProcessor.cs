/*
 * Decodes, re-encodes and transforms Android bitmaps behind IBitmapProcessor, and snapshots views.
 * LoadFromStream turns a stream into a bitmap. It can downsample during decode and can rotate or
 * mirror the result from EXIF orientation. Most other methods draw the input through a Canvas into
 * a newly allocated ARGB_8888 bitmap and return that, leaving the input as it was. SaveAsPng and
 * SaveAsJpeg call FillBackground to flatten transparency before compressing. The logger is the
 * only instance state, and it receives only non-fatal warnings.
 */
using Android.App;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.IO;
using System.Linq;
using Bitmap = Android.Graphics.Bitmap;
using Paint = Android.Graphics.Paint;
using Path = Android.Graphics.Path;
using Size = Android.Util.Size;
using Stream = System.IO.Stream;
using Thread = Java.Lang.Thread;

namespace WelbeBex.Graphics {
    public class BitmapProcessor : IBitmapProcessor {
        /// <summary>
        /// With no logger supplied, the EXIF and orientation warnings go to NullLogger and are
        /// discarded.
        /// </summary>
        public BitmapProcessor() {
            Log = NullLogger.Instance;
        }

        public BitmapProcessor(ILogger logger) {
            Log = logger;
        }

        public BitmapProcessor(ILogger<BitmapProcessor> logger) {
            Log = logger;
        }

        /// <summary>
        /// Used only for warnings that let loading carry on; hard failures are thrown instead.
        /// </summary>
        private ILogger Log { get; }

        /// <summary>
        /// Failures are gathered into one exception that wraps the last underlying error, and it is
        /// thrown only after any temp file is removed. The caller's stream is read but never
        /// disposed here.
        /// </summary>
        public XBitmap LoadFromStream(Stream stream, XSize? approximateTargetSize = null, bool adjustOrientation = false) {
            Bitmap bitmap = null;
            Exception exception = null;

            Stream seekableStream = stream;
            string tempPath = null;
            Matrix autoOrientationMatrix = null;

            // Reading EXIF and the two-pass bounds decode both rewind the stream, so a
            // non-seekable stream is first copied to a temp file. When neither feature is
            // requested, the original stream is decoded directly in one pass.
            if (!stream.CanSeek && (approximateTargetSize != null || adjustOrientation)) {
                tempPath = System.IO.Path.GetTempFileName();
                seekableStream = File.Open(tempPath, FileMode.OpenOrCreate);
                stream.CopyTo(seekableStream);
                seekableStream.Position = 0;
            }

            if (adjustOrientation) {
                try {
                    // A failure while reading EXIF is logged and the image still loads, just
                    // without reorientation.
                    var exif = new ExifInterface(seekableStream);
                    var orientation = (Orientation)exif.GetAttributeInt(ExifInterface.TagOrientation, defaultValue: (int)Orientation.Undefined);

                    // Normal and Undefined need no transform, so the matrix stays null and the
                    // extra bitmap copy at the end is skipped.
                    if (orientation != Orientation.Normal && orientation != Orientation.Undefined) {
                        autoOrientationMatrix = new Matrix();

                        switch (orientation) {
                            case Orientation.FlipHorizontal:
                                autoOrientationMatrix.SetScale(-1, 1);
                                break;
                            case Orientation.Rotate180:
                                autoOrientationMatrix.SetRotate(180);
                                break;
                            case Orientation.FlipVertical:
                                autoOrientationMatrix.SetRotate(180);
                                autoOrientationMatrix.PostScale(-1, 1);
                                break;
                            case Orientation.Transpose:
                                autoOrientationMatrix.SetRotate(90);
                                autoOrientationMatrix.PostScale(-1, 1);
                                break;
                            case Orientation.Rotate90:
                                autoOrientationMatrix.SetRotate(90);
                                break;
                            case Orientation.Transverse:
                                autoOrientationMatrix.SetRotate(-90);
                                autoOrientationMatrix.PostScale(-1, 1);
                                break;
                            case Orientation.Rotate270:
                                autoOrientationMatrix.SetRotate(-90);
                                break;
                        }
                    }
                } catch (Exception exif) {
                    Log.LogWarning(exif, "Couldn't parse orientation from EXIF metadata.");
                } finally {
                    // ExifInterface has consumed part of the stream, so it must be rewound whether
                    // parsing succeeded or not, or the decode below would start mid-file.
                    seekableStream.Position = 0;
                }
            }

            if (approximateTargetSize == null) {
                try {
                    var bitmapOptions = new BitmapFactory.Options();
                    bitmap = BitmapFactory.DecodeStream(seekableStream, null, bitmapOptions);
                } catch (Exception ex) {
                    exception = ex;
                }
            } else {
                // First pass: InJustDecodeBounds fills only OutWidth/OutHeight from the header and
                // allocates no pixels.
                var bitmapOptions = new BitmapFactory.Options { InJustDecodeBounds = true };

                try {
                    BitmapFactory.DecodeStream(seekableStream, null, bitmapOptions);
                    seekableStream.Position = 0;
                } catch (Exception ex) {
                    exception = ex;
                }

                // Non-positive bounds mean the header could not be read, so there is no size to
                // sample against.
                if (bitmapOptions.OutWidth <= 0 || bitmapOptions.OutHeight <= 0) {
                    exception = new Exception("Output size decoding failed.");
                } else {
                    // calculate sample size
                    bitmapOptions.InJustDecodeBounds = false;
                    bitmapOptions.InSampleSize = 1;
                    var sz = approximateTargetSize.Value;

                    if (bitmapOptions.OutWidth != sz.Width || bitmapOptions.OutHeight != sz.Height) {
                        // Only shrinking is handled; a source smaller than the target keeps
                        // InSampleSize 1 and decodes at full size.
                        if (bitmapOptions.OutWidth > sz.Width || bitmapOptions.OutHeight > sz.Height) {
                            var widthRatio = bitmapOptions.OutWidth / 2;
                            var heightRatio = bitmapOptions.OutHeight / 2;

                            // The width ratio is tested against the target width and the height
                            // ratio against the target height.
                            while (widthRatio / bitmapOptions.InSampleSize >= sz.Width && heightRatio / bitmapOptions.InSampleSize >= sz.Height) {
                                // Doubling stops once halving again would drop below the target on
                                // either axis. For a 4000x3000 source and a 1000x750 target, the
                                // halves are 2000 and 1500. Size 1 passes, size 2 passes
                                // (1000≥1000, 750≥750), and size 4 fails, so the result is 4 and
                                // the decode is about 1000x750.
                                bitmapOptions.InSampleSize *= 2;
                            }
                        }
                    }

                    // decode actual image
                    try {
                        // The bounds pass moved the stream position, so it is rewound again before
                        // the real decode.
                        seekableStream.Position = 0;
                        bitmap = BitmapFactory.DecodeStream(seekableStream, null, bitmapOptions);
                    } catch (Exception ex) {
                        exception = ex;
                    }
                }
            }

            // True only when a temp copy was made. It is cleaned up here, before the null check
            // below can throw.
            if (seekableStream != stream) {
                seekableStream.Dispose();
                if (tempPath != null) {
                    File.Delete(tempPath);
                }
            }

            if (bitmap == null) {
                throw new Exception("Couldn't load a Bitmap from the supplied data. Check inner exception.", exception);
            }

            if (autoOrientationMatrix != null) {
                try {
                    // filter=true smooths the rotated or mirrored copy. If this fails, the warning
                    // is logged and the unoriented bitmap is returned.
                    var orientedBitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, autoOrientationMatrix, true);

                    if (orientedBitmap != null) {
                        // The decoded original is recycled only after the oriented copy exists, so
                        // a failed copy still leaves a usable bitmap.
                        bitmap.Recycle();
                        bitmap = orientedBitmap;
                    }
                } catch (Exception ex) {
                    Log.LogWarning(ex, "Couldn't create new auto-oriented Bitmap.");
                }
            }

            // Density 160 is stamped on results here, as in most methods that build a new bitmap.
            bitmap.Density = 160;
            return bitmap;
        }

        public void SaveAsPng(XBitmap bitmap, Stream outputStream, XColour? backgroundFillColour = null) {
            // Without a colour, transparent pixels are kept, since PNG stores alpha.
            if (backgroundFillColour != null) {
                bitmap = FillBackground(bitmap, backgroundFillColour.Value);
            }
            // Android ignores the quality value for lossless PNG; 100 is passed only to satisfy
            // the signature.
            bitmap.Native.Compress(Bitmap.CompressFormat.Png, 100, outputStream);
            outputStream.Flush();
        }

        public void SaveAsJpeg(XBitmap bitmap, int quality, Stream outputStream, XColour? backgroundFillColour = null) {
            // JPEG has no alpha channel, so a background is always filled: white by default, with
            // the colour passed through WithAlpha(1) before filling.
            backgroundFillColour = (backgroundFillColour ?? XColour.White).WithAlpha(1);
            bitmap = FillBackground(bitmap, backgroundFillColour.Value);
            // Clamp(0, 100) keeps the caller's quality within Compress's accepted range.
            bitmap.Native.Compress(Bitmap.CompressFormat.Jpeg, quality.Clamp(0, 100), outputStream);
            outputStream.Flush();
        }

        public XSize GetPixelSize(XBitmap bitmap) => new Size(bitmap.Native.Width, bitmap.Native.Height);

        /// <summary>
        /// Android's GetPixels returns non-premultiplied ARGB ints row by row. Stride equals width,
        /// so pixel (x, y) is at index y * width + x.
        /// </summary>
        public int[] GetPixelsUnPreMultipliedArgb(XBitmap bitmap) {
            var inBitmap = bitmap.Native;
            var width = inBitmap.Width;
            var height = inBitmap.Height;
            var pixels = new int[width * height];

            inBitmap.GetPixels(pixels, 0, width, 0, 0, width, height);

            return pixels;
        }

        public XBitmap ResizeForPalette(XBitmap bitmap, int width, int height) {
            var inBitmap = bitmap.Native;
            // filter=false gives nearest-neighbour sampling, so no blended colours are introduced;
            // no density is set on this result.
            var outBitmap = Bitmap.CreateScaledBitmap(inBitmap, width, height, false);

            if (outBitmap == null) {
                throw new Exception($"Couldn't create a new {width}x{height} bitmap. Out of memory?");
            }

            return (XBitmap)outBitmap;
        }

        public XBitmap Resize(XBitmap bitmap, XResizeOptions resizeOptions) {
            var inBitmap = bitmap.Native;
            // If the size already matches, the input bitmap itself is returned, not a copy.
            if (inBitmap.Width == resizeOptions.Width && inBitmap.Height == resizeOptions.Height) {
                return inBitmap;
            }

            resizeOptions.EnsureValidSize(inBitmap.Width, inBitmap.Height);

            var resizeMode = resizeOptions.Mode;
            Bitmap outBitmap = null;

            var inSize = new Size(inBitmap.Width, inBitmap.Height);
            var outSize = new Size(resizeOptions.Width, resizeOptions.Height);

            // Each ratio is how much that axis must scale to reach the target; the switch below
            // chooses between them.
            var ratioX = (float)outSize.Width / inSize.Width;
            var ratioY = (float)outSize.Height / inSize.Height;

            var paint = new Paint(PaintFlags.AntiAlias);
            paint.SetStyle(Paint.Style.Fill);
            paint.FilterBitmap = true;

            switch (resizeMode) {
                // Exact stretches the whole source into the target rectangle, ignoring aspect
                // ratio.
                case XResizeMode.Exact:
                    outBitmap = Bitmap.CreateBitmap(outSize.Width, outSize.Height, Bitmap.Config.Argb8888);
                    if (outBitmap == null) {
                        throw new Exception("Couldn't allocate a new Bitmap.");
                    }

                    var canvas = new Canvas(outBitmap);
                    canvas.DrawBitmap(inBitmap, new Rect(0, 0, inBitmap.Width, inBitmap.Height), new Rect(0, 0, outBitmap.Width, outBitmap.Height), paint);
                    break;

                default:
                    // Fill and FillOutside take the larger ratio so the target is fully covered;
                    // the other modes take the smaller ratio so the whole image fits. For 400x200
                    // into 100x100, ratioX=0.25 and ratioY=0.5, so Fill scales by 0.5 to 200x100
                    // while Fit scales by 0.25 to 100x50.
                    float scale = resizeMode == XResizeMode.Fill || resizeMode == XResizeMode.FillOutside
                        ? Math.Max(ratioX, ratioY)
                        : Math.Min(ratioX, ratioY);

                    var scaledSize = new RectF(0, 0, inSize.Width * scale, inSize.Height * scale);

                    // Fit and FillOutside size the output to the scaled image, so its dimensions
                    // can differ from the requested ones. Other modes keep exactly the requested
                    // size.
                    if (resizeMode == XResizeMode.Fit || resizeMode == XResizeMode.FillOutside) {
                        outBitmap = Bitmap.CreateBitmap((int)Math.Floor(scaledSize.Width()), (int)Math.Floor(scaledSize.Height()), Bitmap.Config.Argb8888);
                    } else {
                        outBitmap = Bitmap.CreateBitmap(outSize.Width, outSize.Height, Bitmap.Config.Argb8888);
                    }

                    if (outBitmap == null) {
                        throw new Exception("Couldn't allocate a new Bitmap.");
                    }

                    canvas = new Canvas(outBitmap);
                    var matrix = new Matrix();

                    if (resizeOptions.Mode != XResizeMode.Fit && resizeOptions.Mode != XResizeMode.FillOutside) {
                        // Centres the scaled image in the requested size. In the 400x200 Fill
                        // example, Left = round((100-200)/2) = -50 and Top = 0, so 50 pixels are
                        // cropped from each side.
                        scaledSize.Left = (float)Math.Round((outSize.Width - scaledSize.Width()) / 2f);
                        scaledSize.Top = (float)Math.Round((outSize.Height - scaledSize.Height()) / 2f);

                        matrix.PostTranslate(scaledSize.Left, scaledSize.Top);
                    }

                    // PreScale applies the scale before the translation already in the matrix, so
                    // the offsets above are in output pixels and are not scaled again.
                    matrix.PreScale(scale, scale);

                    canvas.DrawBitmap(inBitmap, matrix, paint);
                    break;
            }

            outBitmap.Density = 160;
            return outBitmap;
        }

        public XBitmap FillBackground(XBitmap bitmap, XColour colour) {
            var inBitmap = bitmap.Native;
            var outBitmap = Bitmap.CreateBitmap(inBitmap.Width, inBitmap.Height, Bitmap.Config.Argb8888);
            if (outBitmap == null) {
                throw new Exception("Couldn't create a new bitmap = CreateBitmap() returned null.");
            }

            // The canvas takes its density from outBitmap. Matching it to the input makes
            // DrawBitmap copy pixels 1:1 instead of rescaling, and the fixed 160 is applied only
            // after drawing.
            outBitmap.Density = inBitmap.Density;

            var canvas = new Canvas(outBitmap);
            var paint = new Paint { Color = colour };
            // The colour is painted first and the bitmap drawn over it, so the colour shows
            // through only where the source is transparent or translucent.
            canvas.DrawRect(new Rect(0, 0, outBitmap.Width, outBitmap.Height), paint);
            canvas.DrawBitmap(inBitmap, 0, 0, null);

            outBitmap.Density = 160;
            return outBitmap;
        }

        public XBitmap DrawLinearGradientOverlay(XBitmap bitmap, XPoint from, XPoint to, params XGradientStop[] stops) {
            var inBitmap = bitmap.Native;
            // LinearGradient expects positions in increasing order. Sorting the stops first keeps
            // the colour and position arrays aligned by index.
            stops = stops.OrderBy(i => i.Position).ToArray();

            var colours = stops.Select(i => i.Colour.Argb).ToArray();
            var positions = stops.Select(i => i.Position).ToArray();

            // Clamp repeats the end colours beyond the from/to points, so the whole bitmap is
            // covered.
            var linearGradient = new LinearGradient((float)from.X, (float)from.Y, (float)to.X, (float)to.Y, colours, positions, Shader.TileMode.Clamp);

            var paint = new Paint(PaintFlags.AntiAlias | PaintFlags.Dither);
            paint.SetShader(linearGradient);

            var outBitmap = Bitmap.CreateBitmap(inBitmap.Width, inBitmap.Height, Bitmap.Config.Argb8888);
            if (outBitmap == null) {
                throw new Exception($"Couldn't create a new {inBitmap.Width}x{inBitmap.Height} bitmap. Out of memory?");
            }

            using (var canvas = new Canvas(outBitmap)) {
                canvas.DrawBitmap(inBitmap, 0, 0, null);
                // The gradient is blended over the copied image using the stop colours' alpha, so
                // only translucent stops let the image show through.
                canvas.DrawRect(0, 0, inBitmap.Width, inBitmap.Height, paint);

                outBitmap.Density = 160;
                return outBitmap;
            }
        }

        public XBitmap DrawBitmapOverlay(XBitmap bitmap, XBitmap overlayBitmap, XRectangle rectangle) {
            var outBitmap = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
            if (outBitmap == null) {
                throw new Exception($"Couldn't create a new {bitmap.Width}x{bitmap.Height} bitmap. Out of memory?");
            }

            using (var canvas = new Canvas(outBitmap)) {
                var paint = new Paint(PaintFlags.AntiAlias);
                var outBitmapRectangle = new Rect(0, 0, outBitmap.Width, outBitmap.Height);
                // The base image is copied at full size, then the overlay is stretched to fill the
                // given rectangle on top of it.
                canvas.DrawBitmap(bitmap, outBitmapRectangle, outBitmapRectangle, paint);
                var overlayRectangle = (Rect)rectangle;
                canvas.DrawBitmap(overlayBitmap, new Rect(0, 0, overlayBitmap.Width, overlayBitmap.Height), overlayRectangle, paint);

                outBitmap.Density = 160;
                return outBitmap;
            }
        }

        public XBitmap RoundCorners(XBitmap bitmap, int topLeftRadius, int topRightRadius, int bottomRightRadius, int bottomLeftRadius) {
            var outBitmap = Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, Bitmap.Config.Argb8888);
            if (outBitmap == null) {
                throw new Exception($"Couldn't create a new {bitmap.Width}x{bitmap.Height} bitmap. Out of memory?");
            }

            var canvas = new Canvas(outBitmap);
            var paint = new Paint(PaintFlags.AntiAlias);
            var rect = new Rect(0, 0, bitmap.Width, bitmap.Height);
            var rectF = new RectF(rect);

            var path = new Path();
            // Android expects one x,y radius pair per corner in clockwise order from the top-left,
            // so each radius is repeated to give circular corners.
            float[] outerRadii = new float[] { topLeftRadius, topLeftRadius, topRightRadius, topRightRadius, bottomRightRadius, bottomRightRadius, bottomLeftRadius, bottomLeftRadius };

            canvas.DrawARGB(0, 0, 0, 0);
            paint.Color = Color.White;
            path.AddRoundRect(rectF, outerRadii, Path.Direction.Cw);
            // The anti-aliased white rounded rectangle is a mask; its edge pixels are partly
            // opaque.
            canvas.DrawPath(path, paint);

            // SrcIn keeps bitmap pixels only where the mask has alpha, and scales them by that
            // alpha. Corners become transparent and their edges soft.
            paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
            canvas.DrawBitmap(bitmap, rect, rect, paint);

            outBitmap.Density = 160;
            return outBitmap;
        }

        /// <summary>
        /// Tries PixelCopy first, which captures what the window has actually rendered. If that
        /// cannot run or fails, it draws the view into the bitmap instead.
        /// </summary>
        public XBitmap CreateSnapshotFromView(View view) {
            var bitmap = Bitmap.CreateBitmap(view.Width, view.Height, Bitmap.Config.Argb8888);
            if (bitmap == null) {
                throw new Exception("Couldn't create new bitmap.");
            }

            bool pixelCopySuccess = false;

            // API 24 is where PixelCopy for a Window became available; older devices and
            // non-Activity contexts go straight to the fallback.
            if ((int)Build.VERSION.SdkInt >= 24) {
                if (view.Context is Activity activity && activity.Window != null) {
                    var loc = new int[2];
                    view.GetLocationInWindow(loc);

                    // The callback is delivered on this dedicated thread. The calling thread can
                    // then block on the semaphore without waiting on its own looper.
                    var handlerThread = new HandlerThread("GetSnapshotFromView");
                    if (!handlerThread.IsAlive) { handlerThread.Start(); }

                    var signal = new System.Threading.SemaphoreSlim(0);
                    try {
                        PixelCopy.Request(
                            activity.Window,
                            new Rect(loc[0], loc[1], loc[0] + view.Width, loc[1] + view.Height),
                            bitmap,
                            new PixelCopyFinishedListener(
                                copyResult => {
                                    if (copyResult == (int)PixelCopyResult.Success) {
                                        pixelCopySuccess = true;
                                    }
                                    signal.Release();
                                }
                            ),
                            new Handler(handlerThread.Looper)
                        );
                    } catch {
                        // If Request throws, no callback will come, so the semaphore is released
                        // here or Wait would never return.
                        signal.Release();
                    }
                    // Blocks until the callback or the catch releases, so pixelCopySuccess is
                    // final before it is read.
                    signal.Wait();
                    handlerThread.Quit();
                }
            }

            if (!pixelCopySuccess) {
                var canvas = new Canvas(bitmap);
                // Re-laying out with the current bounds before Draw puts the view's content in
                // place for the software fallback.
                view.Layout(view.Left, view.Top, view.Right, view.Bottom);
                view.Draw(canvas);
            }

            return bitmap;
        }

        /// <summary>
        /// Adapts a C# delegate to the Java listener interface; deriving from Java.Lang.Object is
        /// what allows a managed class to implement a Java interface.
        /// </summary>
        class PixelCopyFinishedListener : Java.Lang.Object, PixelCopy.IOnPixelCopyFinishedListener {
            Action<int> callback;

            public PixelCopyFinishedListener(Action<int> callback) {
                this.callback = callback;
            }

            public void OnPixelCopyFinished(int copyResult) {
                callback(copyResult);
            }
        }
    }
}
