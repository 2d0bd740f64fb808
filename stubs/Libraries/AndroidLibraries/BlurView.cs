// Stand-in for the BlurView library: nothing is rendered here to blur, so the view shows its
// overlay colour while blurring is enabled, and keeps its settings.
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace EightBitLab.BlurView
{
    public interface IBlurAlgorithm
    {
    }

    public class RenderScriptBlur : Java.Lang.Object, IBlurAlgorithm
    {
        public RenderScriptBlur(Context context)
        {
        }
    }

    public class BlurView : FrameLayout
    {
        int overlayColor;

        public BlurView(Context context) : base(context)
        {
        }

        public ViewGroup Root { get; private set; }
        public IBlurAlgorithm Algorithm { get; private set; }
        public float BlurRadius { get; private set; }
        public bool BlurAutoUpdate { get; private set; }
        public bool BlurEnabled { get; private set; } = true;

        public BlurView SetupWith(ViewGroup rootView)
        {
            Root = rootView;
            return this;
        }

        public BlurView SetBlurAlgorithm(IBlurAlgorithm algorithm)
        {
            Algorithm = algorithm;
            return this;
        }

        public BlurView SetBlurRadius(float radius)
        {
            BlurRadius = radius;
            return this;
        }

        public BlurView SetOverlayColor(int overlayColor)
        {
            this.overlayColor = overlayColor;
            return SetBlurEnabled(BlurEnabled);
        }

        public BlurView SetBlurAutoUpdate(bool enabled)
        {
            BlurAutoUpdate = enabled;
            return this;
        }

        public BlurView SetBlurEnabled(bool enabled)
        {
            BlurEnabled = enabled;
            // The background is the overlay colour while blurring is enabled and transparent when
            // it is not, where the library draws a blurred copy of the content behind the view
            // with the overlay colour over it.
            SetBackgroundColor(new Color(enabled ? overlayColor : 0));
            return this;
        }
    }
}
