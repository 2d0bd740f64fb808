using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using SkiaSharp;

namespace WelbeBex.Graphics.Icons
{
    public class XIconService
    {
        /// <summary>
        /// Creates a new XIconService.
        /// </summary>
        /// <param name="log">Logger to use for ths service and any services it creates.</param>
        /// <param name="sources">IXIconSources that will be used to discover icons.</param>
        public XIconService(ILogger log, System.Collections.Generic.IEnumerable<IXIconSource> sources)
        {
            Log = log;
            Sources = sources;
        }

        /// <summary>
        /// Creates a new XIconService.
        /// </summary>
        /// <param name="log">Logger to use for ths service and any services it creates.</param>
        /// <param name="sources">IXIconSources that will be used to discover icons.</param>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XIconService(ILogger<XIconService> log, System.Collections.Generic.IEnumerable<IXIconSource> sources) : this((ILogger)log, sources) { }

        /// <summary>
        /// Creates a new XIconService without loggging.
        /// </summary>
        /// <param name="sources">IXIconSources that will be used to discover icons.</param>
        public XIconService(System.Collections.Generic.IEnumerable<IXIconSource> sources) : this(log: NullLogger.Instance, sources: sources) { }

        /// <summary>
        /// Gets the active ILogger for the service.
        /// </summary>
        private ILogger Log { get; }

        /// <summary>
        /// Gets the IXIconSources used to load icons.
        /// </summary>
        private System.Collections.Generic.IEnumerable<IXIconSource> Sources { get; }

        /// <summary>
        /// Loads an icon to create an image, using the first IXIconSource to load icons.
        /// Icon is sized to fit within an image of the given height.
        /// </summary>
        /// <param name="name">The name or filename of the icon.</param>
        /// <param name="height">The height of the image to create.</param>
        /// <param name="colour">The colour to use for the main icon path.</param>
        /// <returns>An XBitmap containing the icon.</returns>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XBitmap Get(string name, int height, XColour colour)
        {
            var iconData = GetIconData(GetDefaultSource(), name);
            var scale = height / iconData.CanvasSize.Height;
            var imageWidth = (int)Math.Ceiling(iconData.CanvasSize.Width * scale);
            return Create(iconData, new XSize(imageWidth, height), height, colour, colour.WithAlpha(iconData.SecondaryPathOpacity));
        }

        /// <summary>
        /// Loads an icon to create an image, using the first IXIconSource to load icons.
        /// Icon is sized to fit within an image of the given height.
        /// </summary>
        /// <param name="name">The name or filename of the icon.</param>
        /// <param name="height">The height of the image to create.</param>
        /// <param name="primaryColour">The colour to use for the main icon path.</param>
        /// <param name="secondaryColour">The colour to use for the alpha icon path.</param>
        /// <returns></returns>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XBitmap Get(string name, int height, XColour primaryColour, XColour secondaryColour)
        {
            var iconData = GetIconData(GetDefaultSource(), name);
            var scale = height / iconData.CanvasSize.Height;
            var imageWidth = (int)Math.Ceiling(iconData.CanvasSize.Width * scale);
            return Create(iconData, new XSize(imageWidth, height), height, primaryColour, secondaryColour);
        }

        /// <summary>
        /// Loads an icon to create an image, using the first IXIconSource to load icons.
        /// </summary>
        /// <param name="name">The name or filename of the icon.</param>
        /// <param name="canvasSize">The size of the image to create. Use to override default icon size.</param>
        /// <param name="iconHeight">The height to draw the icon.</param>
        /// <param name="colour">The colour to use for the main icon path.</param>
        /// <returns></returns>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XBitmap Get(string name, XSize canvasSize, int iconHeight, XColour colour)
        {
            var iconData = GetIconData(GetDefaultSource(), name);
            return Create(iconData, canvasSize, iconHeight, colour, colour.WithAlpha(iconData.SecondaryPathOpacity));
        }

        /// <summary>
        /// Loads an icon to create an image, using the first IXIconSource to load icons.
        /// </summary>
        /// <param name="name">The name or filename of the icon.</param>
        /// <param name="canvasSize">The size of the image to create. Use to override default icon size.</param>
        /// <param name="iconHeight">The height to draw the icon.</param>
        /// <param name="primaryColour">The colour to use for the main icon path.</param>
        /// <param name="secondaryColour">The colour to use for the alpha icon path.</param>
        /// <returns></returns>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XBitmap Get(string name, XSize canvasSize, int iconHeight, XColour primaryColour, XColour secondaryColour)
        {
            var iconData = GetIconData(GetDefaultSource(), name);
            return Create(iconData, canvasSize, iconHeight, primaryColour, secondaryColour);
        }

        /// <summary>
        /// Loads an icon to create an image, using a registered IXIconSource to load icons.
        /// Icon is sized to fit within an image of the given height.
        /// </summary>
        /// <typeparam name="TIconSource">Type that derives from IXIconSource</typeparam>
        /// <param name="name">The name or filename of the icon.</param>
        /// <param name="height">The height of the image to create.</param>
        /// <param name="colour">The colour to use for the main icon path.</param>
        /// <returns>An XBitmap containing the icon.</returns>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XBitmap Get<TIconSource>(string name, int height, XColour colour) where TIconSource : IXIconSource
        {
            var iconData = GetIconData(GetSource<TIconSource>(), name);
            var scale = height / iconData.CanvasSize.Height;
            var imageWidth = (int)Math.Ceiling(iconData.CanvasSize.Width * scale);
            return Create(iconData, new XSize(imageWidth, height), height, colour, colour.WithAlpha(iconData.SecondaryPathOpacity));
        }

        /// <summary>
        /// Loads an icon to create an image, using a registered IXIconSource to load icons.
        /// Icon is sized to fit within an image of the given height.
        /// </summary>
        /// <typeparam name="TIconSource">Type that derives from IXIconSource</typeparam>
        /// <param name="name">The name or filename of the icon.</param>
        /// <param name="height">The height of the image to create.</param>
        /// <param name="primaryColour">The colour to use for the main icon path.</param>
        /// <param name="secondaryColour">The colour to use for the alpha icon path.</param>
        /// <returns></returns>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XBitmap Get<TIconSource>(string name, int height, XColour primaryColour, XColour secondaryColour) where TIconSource : IXIconSource
        {
            var iconData = GetIconData(GetSource<TIconSource>(), name);
            var scale = height / iconData.CanvasSize.Height;
            var imageWidth = (int)Math.Ceiling(iconData.CanvasSize.Width * scale);
            return Create(iconData, new XSize(imageWidth, height), height, primaryColour, secondaryColour);
        }

        /// <summary>
        /// Loads an icon to create an image, using a registered IXIconSource to load icons.
        /// </summary>
        /// <typeparam name="TIconSource">Type that derives from IXIconSource</typeparam>
        /// <param name="name">The name or filename of the icon.</param>
        /// <param name="canvasSize">The size of the image to create. Use to override default icon size.</param>
        /// <param name="iconHeight">The height to draw the icon.</param>
        /// <param name="colour">The colour to use for the main icon path.</param>
        /// <returns></returns>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XBitmap Get<TIconSource>(string name, XSize canvasSize, int iconHeight, XColour colour) where TIconSource : IXIconSource
        {
            var iconData = GetIconData(GetSource<TIconSource>(), name);
            return Create(iconData, canvasSize, iconHeight, colour, colour.WithAlpha(iconData.SecondaryPathOpacity));
        }

        /// <summary>
        /// Loads an icon to create an image, using a registered IXIconSource to load icons.
        /// </summary>
        /// <typeparam name="TIconSource">Type that derives from IXIconSource</typeparam>
        /// <param name="name">The name or filename of the icon.</param>
        /// <param name="canvasSize">The size of the image to create. Use to override default icon size.</param>
        /// <param name="iconHeight">The height to draw the icon.</param>
        /// <param name="primaryColour">The colour to use for the main icon path.</param>
        /// <param name="secondaryColour">The colour to use for the alpha icon path.</param>
        /// <returns></returns>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XBitmap Get<TIconSource>(string name, XSize canvasSize, int iconHeight, XColour primaryColour, XColour secondaryColour) where TIconSource : IXIconSource
        {
            var iconData = GetIconData(GetSource<TIconSource>(), name);
            return Create(iconData, canvasSize, iconHeight, primaryColour, secondaryColour);
        }

        /// <summary>
        /// Loads an icon to create an image, using an IXIconSource to load icons.
        /// Icon is sized to fit within an image of the given height.
        /// </summary>
        /// <param name="iconSourceType">Type that implements IXIconSource</param>
        /// <param name="name">The name or filename of the icon.</param>
        /// <param name="height">The height of the image to create.</param>
        /// <param name="colour">The colour to use for the main icon path.</param>
        /// <returns>An XBitmap containing the icon.</returns>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XBitmap Get(Type iconSourceType, string name, int height, XColour colour)
        {
            var iconData = GetIconData(GetSource(iconSourceType), name);
            var scale = height / iconData.CanvasSize.Height;
            var imageWidth = (int)Math.Ceiling(iconData.CanvasSize.Width * scale);
            return Create(iconData, new XSize(imageWidth, height), height, colour, colour.WithAlpha(iconData.SecondaryPathOpacity));
        }

        /// <summary>
        /// Loads an icon to create an image, using an IXIconSource to load icons.
        /// </summary>
        /// <param name="iconSourceType">Type that implements IXIconSource</param>
        /// <param name="name">The name or filename of the icon.</param>
        /// <param name="height">The height of the image to create.</param>
        /// <param name="primaryColour">The colour to use for the main icon path.</param>
        /// <param name="secondaryColour">The colour to use for the alpha icon path.</param>
        /// <returns></returns>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XBitmap Get(Type iconSourceType, string name, int height, XColour primaryColour, XColour secondaryColour)
        {
            var iconData = GetIconData(GetSource(iconSourceType), name);
            var scale = height / iconData.CanvasSize.Height;
            var imageWidth = (int)Math.Ceiling(iconData.CanvasSize.Width * scale);
            return Create(iconData, new XSize(imageWidth, height), height, primaryColour, secondaryColour);
        }

        /// <summary>
        /// Loads an icon to create an image, using an IXIconSource to load icons.
        /// </summary>
        /// <param name="iconSourceType">Type that implements IXIconSource</param>
        /// <param name="name">The name or filename of the icon.</param>
        /// <param name="canvasSize">The size of the image to create. Use to override default icon size.</param>
        /// <param name="iconHeight">The height to draw the icon.</param>
        /// <param name="colour">The colour to use for the main icon path.</param>
        /// <returns></returns>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XBitmap Get(Type iconSourceType, string name, XSize canvasSize, int iconHeight, XColour colour)
        {
            var iconData = GetIconData(GetSource(iconSourceType), name);
            return Create(iconData, canvasSize, iconHeight, colour, colour.WithAlpha(iconData.SecondaryPathOpacity));
        }

        /// <summary>
        /// Loads an icon to create an image, using an IXIconSource to load icons.
        /// </summary>
        /// <param name="iconSourceType">Type that implements IXIconSource</param>
        /// <param name="name">The name or filename of the icon.</param>
        /// <param name="canvasSize">The size of the image to create. Use to override default icon size.</param>
        /// <param name="iconHeight">The height to draw the icon.</param>
        /// <param name="primaryColour">The colour to use for the main icon path.</param>
        /// <param name="secondaryColour">The colour to use for the alpha icon path.</param>
        /// <returns></returns>
#if MONOANDROID9_0
        [Android.Runtime.Preserve]
#endif
        public XBitmap Get(Type iconSourceType, string name, XSize canvasSize, int iconHeight, XColour primaryColour, XColour secondaryColour)
        {
            var iconData = GetIconData(GetSource(iconSourceType), name);
            return Create(iconData, canvasSize, iconHeight, primaryColour, secondaryColour);
        }

        /// <summary>
        /// Get the first IXIconSource registered with the service.
        /// Used by methods that load icons without a specific IXIconSource.
        /// </summary>
        /// <returns></returns>
        private IXIconSource GetDefaultSource()
        {
            var defaultSource = Sources.FirstOrDefault();
            if (defaultSource == null)
            {
                throw new InvalidOperationException("This method loads icons from the first registered IXIconSource, but no IXIconSource implementations have been registered.");
            }
            return defaultSource;
        }

        /// <summary>
        /// Get a registered source based on the IXIconSource implementation type.
        /// </summary>
        /// <typeparam name="TIconSource"></typeparam>
        /// <returns></returns>
        private IXIconSource GetSource<TIconSource>() where TIconSource : IXIconSource
        {
            return GetSource(typeof(TIconSource));
        }
        private IXIconSource GetSource(Type iconSourceType)
        {
            var source = Sources.FirstOrDefault(i => i.GetType() == iconSourceType);
            if (source == null)
            {
                throw new InvalidOperationException($"This method expects to load icons from the {iconSourceType} source, but no implementation has been registered.");
            }
            return source;
        }

        /// <summary>
        /// Get a icon from the given IXIconsource.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private XIconData GetIconData(IXIconSource source, string name)
        {
            var iconData = source.GetIconData(name);
            if (iconData == null)
            {
                throw new InvalidOperationException($"No valid icon with the name '{name}' was found in the {source.GetType()} source.");
            }
            return iconData;
        }

        /// <summary>
        /// Draw an icon and add it to a canvas.
        /// </summary>
        /// <param name="primaryColour">The colour of the primary path.</param>
        /// <param name="secondaryColour">The colour of the secondary path.</param>
        /// <param name="iconData">Required</param>
        /// <param name="canvasSize">Optional</param>
        /// <param name="iconHeight">Optional</param>
        private XBitmap Create(XIconData iconData, XSize canvasSize, int iconHeight, XColour primaryColour, XColour secondaryColour)
        {

            var iconNaturalWidth = iconData.CanvasSize.Width;
            var iconNaturalHeight = iconData.CanvasSize.Height;
            var aspectRatio = iconNaturalWidth / iconNaturalHeight;
            var scaleFactor = iconHeight / iconNaturalHeight;
            var iconSize = new XSizeF(iconNaturalWidth * scaleFactor, iconNaturalHeight * scaleFactor);
            var iconPositionX = (canvasSize.Width - iconSize.Width) / 2;
            var iconPositionY = (canvasSize.Height - iconSize.Height) / 2;

            using var bitmap = new SKBitmap(canvasSize.Width, canvasSize.Height, isOpaque: false);
            using var canvas = new SKCanvas(bitmap);

            foreach (var path in iconData.Paths)
            {
                var colour = path.Type == XIconPath.PathType.Primary ? primaryColour : secondaryColour;

                var skPath = new SKPath(path.impPath);
                skPath.Transform(SKMatrix.CreateScaleTranslation(scaleFactor, scaleFactor, iconPositionX, iconPositionY));

                var skPaint = new SKPaint();
                skPaint.IsAntialias = true;
                skPaint.Color = new SKColor((uint)colour.Argb);

                if (path.impPaint != null)
                {
                    skPaint.IsStroke = path.impPaint.IsStroke;
                    skPaint.StrokeWidth = path.impPaint.StrokeWidth * scaleFactor;
                    skPaint.StrokeJoin = path.impPaint.StrokeJoin;
                    skPaint.StrokeCap = path.impPaint.StrokeCap;
                    skPaint.StrokeMiter = path.impPaint.StrokeMiter;
                }

                canvas.DrawPath(skPath, skPaint);
            }


            var bitmapProcessor = new BitmapProcessor(Log);
            using var memeoryStream = new MemoryStream();
            bitmap.Encode(SKEncodedImageFormat.Png, quality: 100).SaveTo(memeoryStream);
            memeoryStream.Position = 0;
            return bitmapProcessor.LoadFromStream(memeoryStream);
        }
    }
}
