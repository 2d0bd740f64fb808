using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;

namespace WelbeBex.ImageLoader
{
    /// <summary>
    /// How an image is loaded into a view: the placeholder shown meanwhile, the extra process
    /// steps, and how long the image fades in for each load source (zero shows it at once).
    /// </summary>
    public class ImageViewLoadConfiguration
    {
        internal List<IProcessTask> ProcessTasks { get; } = new List<IProcessTask>();

        public Bitmap PlaceholderImage { get; set; }
        public TimeSpan OriginLoadAnimationDuration { get; set; }
        public TimeSpan DiskCacheLoadAnimationDuration { get; set; }
        public TimeSpan MemoryCacheLoadAnimationDuration { get; set; }

        public void AddProcessTask(IProcessTask task) => ProcessTasks.Add(task);
    }

    public static class ImageViewExtensions
    {
        /// <summary>
        /// Shows the placeholder, loads the image and shows it once loaded. Failures come back in
        /// the result's Error; a cancelled load leaves the view as it is.
        /// </summary>
        public static async Task<LoadResult<Bitmap>> LoadIntoAsync(this ImageLoader loader, ImageView imageView, IImageSource imageSource,
            Action<ImageViewLoadConfiguration> configure = null, CancellationToken cancellationToken = default)
        {
            var configuration = new ImageViewLoadConfiguration();
            configure?.Invoke(configuration);

            if (configuration.PlaceholderImage != null)
                imageView.SetImageBitmap(configuration.PlaceholderImage);

            var pipeline = loader.Load(imageSource);
            foreach (var task in configuration.ProcessTasks)
                pipeline.Process(task);

            var result = await pipeline.ExecuteAsync(cancellationToken);
            if (result.Image == null || cancellationToken.IsCancellationRequested)
                return result;

            var fade = result.Source switch
            {
                LoadSource.MemoryCache => configuration.MemoryCacheLoadAnimationDuration,
                LoadSource.DiskCache => configuration.DiskCacheLoadAnimationDuration,
                _ => configuration.OriginLoadAnimationDuration,
            };
            if (fade > TimeSpan.Zero)
            {
                // The image fades in over whatever the view showed before, the placeholder or
                // nothing.
                var transition = new TransitionDrawable(new[] { imageView.Drawable ?? new ColorDrawable(Color.Transparent), new BitmapDrawable(result.Image) })
                {
                    CrossFadeEnabled = true,
                };
                imageView.SetImageDrawable(transition);
                transition.StartTransition((int)fade.TotalMilliseconds);
            }
            else
            {
                imageView.SetImageBitmap(result.Image);
            }
            return result;
        }

        /// <summary>
        /// The source is made once the view has been laid out, from its size in pixels.
        /// </summary>
        public static async Task<LoadResult<Bitmap>> LoadIntoAsync(this ImageLoader loader, ImageView imageView, Func<int, int, IImageSource> sourceForPixelSize,
            Action<ImageViewLoadConfiguration> configure = null)
        {
            if (imageView.Width <= 0 || imageView.Height <= 0)
            {
                var laidOut = new TaskCompletionSource<bool>();
                void OnLayoutChange(object sender, Android.Views.LayoutChangeEventArgs e)
                {
                    if (imageView.Width > 0 && imageView.Height > 0)
                        laidOut.TrySetResult(true);
                }
                imageView.LayoutChange += OnLayoutChange;
                await laidOut.Task;
                imageView.LayoutChange -= OnLayoutChange;
            }
            return await loader.LoadIntoAsync(imageView, sourceForPixelSize(imageView.Width, imageView.Height), configure);
        }
    }
}
