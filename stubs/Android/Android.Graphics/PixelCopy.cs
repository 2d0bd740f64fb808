// Stand-in for android.view.PixelCopy: draws the window's view tree, copies the requested
// rectangle into the bitmap, then calls the listener on the given handler's looper.
using Android.OS;
using Android.Views;

namespace Android.Graphics
{
    public enum PixelCopyResult
    {
        Success = 0,
        ErrorUnknown = 1,
        ErrorTimeout = 2,
        ErrorSourceNoData = 3,
        ErrorSourceInvalid = 4,
        ErrorDestinationInvalid = 5,
    }

    public static class PixelCopy
    {
        public interface IOnPixelCopyFinishedListener
        {
            void OnPixelCopyFinished(int copyResult);
        }

        public static void Request(Window source, Rect srcRect, Bitmap dest, IOnPixelCopyFinishedListener listener, Handler listenerThread)
        {
            var decor = source.DecorView;
            var result = PixelCopyResult.ErrorSourceNoData;
            if (decor.Width > 0 && decor.Height > 0)
            {
                using var windowBitmap = Bitmap.CreateBitmap(decor.Width, decor.Height, Bitmap.Config.Argb8888);
                using (var windowCanvas = new Canvas(windowBitmap))
                {
                    // The view tree is drawn synchronously on the calling thread, whereas Android
                    // reads the window's composited surface asynchronously.
                    decor.Draw(windowCanvas);
                }
                using var canvas = new Canvas(dest);
                canvas.DrawBitmap(windowBitmap, srcRect, new Rect(0, 0, dest.Width, dest.Height), null);
                result = PixelCopyResult.Success;
            }
            listenerThread.Post(() => listener.OnPixelCopyFinished((int)result));
        }
    }
}
