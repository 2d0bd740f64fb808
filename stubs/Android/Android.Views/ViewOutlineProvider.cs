// Stand-in for android.view.ViewOutlineProvider and Outline: the shape a view casts its shadow
// and clips to, kept as set.
namespace Android.Views
{
    public abstract class ViewOutlineProvider : Java.Lang.Object
    {
        /// <summary>
        /// Background, Bounds and PaddedBounds all give the view's full rectangle here, while
        /// Android's Background follows the background drawable and PaddedBounds subtracts the
        /// padding.
        /// </summary>
        public static ViewOutlineProvider Background { get; } = new Fixed();
        public static ViewOutlineProvider Bounds { get; } = new Fixed();
        public static ViewOutlineProvider PaddedBounds { get; } = new Fixed();

        public abstract void GetOutline(View view, Android.Graphics.Outline outline);

        sealed class Fixed : ViewOutlineProvider
        {
            public override void GetOutline(View view, Android.Graphics.Outline outline) => outline.SetRect(0, 0, view.Width, view.Height);
        }
    }
}

namespace Android.Graphics
{
    public sealed class Outline : Java.Lang.Object
    {
        public Rect Rect { get; private set; }

        public float Radius { get; private set; }

        public void SetRect(int left, int top, int right, int bottom) => Rect = new Rect(left, top, right, bottom);

        public void SetRoundRect(int left, int top, int right, int bottom, float radius)
        {
            SetRect(left, top, right, bottom);
            Radius = radius;
        }
    }
}
