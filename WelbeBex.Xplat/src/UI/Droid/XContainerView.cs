using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace WelbeBex.Xplat.UI.Droid
{
	/// <summary>
	/// A transparent container view that hosts XView children.
	/// </summary>
	public class XContainerView : FrameLayout, IContainerView
	{
		public XContainerView(Context context) : base(context)
		{
			Background = Colour.Transparent;
		}
		public bool IsHidden {
			get => Visibility != ViewStates.Visible;
			set
			{
				// Hiding uses Gone, so a hidden view also gives up its layout space. Any state
				// other than Visible, including Invisible, reads back as hidden.
				Visibility = value ? ViewStates.Gone : ViewStates.Visible;
			}
		}
		public float WidthFloat => Width;
		public float HeightFloat => Height;
		public Colour BackgroundColour
		{
			// Falls back to transparent when the background is not a plain colour drawable.
			get => Background as ColorDrawable ?? Colour.Transparent;
			set => Background = value;
		}

		public virtual void ConfigureDefaults()
		{

		}

		/// <summary>
		/// Creates a view in this view's context, for subclasses that build their children.
		/// </summary>
		protected TView CreateView<TView>(ViewConfigurationDelegate<TView> configurationDelegate = null) where TView : class, IView
		{
			return ViewFactory.CreateView<TView>(Context, configurationDelegate);
		}
		int IView.Width => Width;
		int IView.Height => Height;
	}
}
