// Stand-in for the PhotoView library: an image view; pinch zoom needs a touch screen.
using Android.Content;
using Android.Widget;

namespace ImageViews.Photo
{
    public class PhotoView : ImageView
    {
        public PhotoView(Context context) : base(context)
        {
        }
    }
}
