using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.App;

namespace WelbeBex.Xplat.UI.Droid
{
	/// <summary>
	/// Android implementation of the <see cref="IListViewRow" /> interface.
	/// </summary>
	/// <seealso cref="XContainerView" />
	/// <seealso cref="IListViewRow" />
	public class XListViewRow : XContainerView, IListViewRow
	{
		#region Fields
		
		/// <summary>
		/// Evaluated once per process; API 21 is the first level where the ripple background is
		/// used instead of a pressed-state list.
		/// </summary>
		private readonly static bool supportsRipple = APILevel.AtLeast(21);

		private LinearLayout layout;
		private XImageView imageView;
		private XLabel textLabel;
		private XLabel detailTextLabel;
		private View accessoryView;

		private Colour backgroundColour = Colour.White;
		/// <summary>
		/// With ripple the highlight colour tints the ripple, so black gives a dark ripple; without
		/// it the colour fills the whole row while pressed, so a light grey is used.
		/// </summary>
		private Colour highlightedBackgroundColour = supportsRipple ? Colour.Black : Colour.FromRGB(230, 230, 230);

		#endregion

		#region Initializer

		/// <summary>
		/// Initializer
		/// </summary>
		/// <param name="context">Context.</param>
		public XListViewRow (Context context) :
			base (context)
		{
			// Shared by the padding and the image offset below so the image can start flush with
			// the row's left edge.
			var offsetLeft = DroidExtensions.dp(16);

			// Configure XListViewRow
			this.ConfigureBackgroundDrawable();

			// Create the default content view
			this.layout = new LinearLayout(context);
			// Lets the image view, shifted left by the padding width, draw into the padding
			// instead of being clipped.
			layout.SetClipToPadding(false);
			layout.SetPadding(offsetLeft, 0, offsetLeft, 0);
			this.AddView(layout, -1, -1);

			// Create the various subviews
			this.imageView = new XImageView(context) {
				TranslationX = -offsetLeft,
				ScaleMode = ImageScaleMode.AspectFill
			};
			// Width -2 wraps the image; OnMeasure may replace it with a fixed width when an image
			// is set.
			layout.AddView(imageView, -2, -1, 0, config => config.Gravity = GravityFlags.CenterVertical);
			var innerLayout = new LinearLayout(context) {
				Orientation = Orientation.Vertical
			};
			// Width 0 with weight 1 gives the labels all horizontal space left over after the
			// image and accessory view.
			layout.AddView(innerLayout, 0, -2, 1, config => config.Gravity = GravityFlags.CenterVertical);
			this.textLabel = new XLabel(context) {
				TextColour = Colour.Black,
				Font = new Font(Typeface.Default, 16),
				LineTruncationMode = LineTruncation.Ellipsis
			};
			innerLayout.AddView(textLabel, -2, -2);
			this.detailTextLabel = new XLabel(context) {
				TextColour = Colour.FromRGB(80, 80, 80),
				Font = new Font(Typeface.Default, 14),
				LineTruncationMode = LineTruncation.Ellipsis
			};
			innerLayout.AddView(detailTextLabel, -2, -2);
		}

		#endregion

		#region Protected Properties
		
		/// <summary>
		/// Gets the default layout.
		/// </summary>
		/// <value>The layout.</value>
		protected LinearLayout Layout => this.layout;
		
		#endregion
		
		#region Private Functions

		/// <summary>
		/// Rebuilds the whole background, so it must run again whenever either colour changes.
		/// </summary>
		private void ConfigureBackgroundDrawable()
		{
			if (supportsRipple)
			{
				// On Lolipop and up, all we need is a RippleDrawable with the specified highlight colour
				this.Background = new MaskedRippleDrawable(this.backgroundColour, this.highlightedBackgroundColour);
			}
			else
			{
				var stateListDrawable = new StateListDrawable();
				stateListDrawable.AddState(new int [] { Android.Resource.Attribute.StatePressed },
					(ColorDrawable)this.highlightedBackgroundColour);
				// The pressed state must be added before the wildcard, because a StateListDrawable
				// uses the first entry that matches and the wildcard matches every state.
				stateListDrawable.AddState(StateSet.WildCard.ToArray(), 
					(ColorDrawable)this.backgroundColour);
				this.Background = stateListDrawable;
			}
		}

		#endregion

		#region IView Implementation

		/// <summary>
		/// Measure the child controls and assign this the given width and height.
		/// </summary>
		/// <param name="widthMeasureSpec">The width provided by the parent</param>
		/// <param name="heightMeasureSpec">The height provided by the parent</param>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// Visibility is decided here on each measure, so setting or clearing the image or
			// detail text takes effect at the next layout pass.
			if (this.imageView.Image == null)
			{
				this.imageView.Visibility = ViewStates.Gone;
			}
			else
			{
				// Calculate the max width for the icon of the image view, based on the image size and the max width of the parent
				var maxWidth = (int)Math.Ceiling(this.imageView.Image.Width * Application.Context.Resources.DisplayMetrics.Density);
				// A row set to match its parent takes the parent's height; if neither gives a
				// positive height, the image keeps its current width.
				var parentHeight = this.LayoutParameters.Height;
				if (parentHeight == ViewGroup.LayoutParams.MatchParent)
				{
                    parentHeight = (this.Parent as View)?.LayoutParameters.Height ?? 0;
				}
                if (parentHeight > 0)
                {
                    // Caps the width at the row height, for example a 40-unit-wide image at
                    // density 2 needs 80 px, but a 60 px row gives it 60 px.
                    if (maxWidth < parentHeight)
                    {
                        this.imageView.LayoutParameters.Width = maxWidth;
                    }
                    else
                    {
                        // Max width can't be bigger than the height. MaxWidth and MaxHeight always need to be the same.
                        // Otherwise the image won't really be centered, and the images won't be aligned
                        this.imageView.LayoutParameters.Width = parentHeight;
                    }
                }
				this.imageView.Visibility = ViewStates.Visible;
			}

			// Hiding an empty subtitle leaves the title centred vertically on its own.
			this.detailTextLabel.Visibility = string.IsNullOrEmpty(this.DetailTextLabel.Text) ? ViewStates.Gone : ViewStates.Visible;

			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}
		
		#endregion
		
		#region IListViewRow Implementation

		/// <summary>
		/// Gets the image view which can display an image on the left side of the labels.
		/// </summary>
		/// <value>The image view.</value>
		public IImageView ImageView => this.imageView;

		/// <summary>
		/// Gets the text label.
		/// </summary>
		/// <value>The text label.</value>
		public ILabel TextLabel => this.textLabel;

		/// <summary>
		/// Gets the detail text label.
		/// </summary>
		/// <value>The detail text label.</value>
		public ILabel DetailTextLabel => this.detailTextLabel;

		/// <summary>
		/// Gets or sets the view that can appear on the right of the row.
		/// </summary>
		/// <value>The accessory view.</value>
		public IView AccessoryView
		{
			get => this.accessoryView as IView;
			set
			{
				// The same view already shown in this row needs no change
				if (this.accessoryView != null && ReferenceEquals(this.accessoryView, value) && this.accessoryView.Parent == this.layout)
				{
					return;
				}

                // If a accessory view was already set and is viewing on the current row, remove it
				if (this.accessoryView != null && this.accessoryView != value)
                {
					(this.accessoryView.Parent as ViewGroup)?.RemoveView(this.accessoryView);
				}

                if(value != null)
                {
					if (!(value is View))
					{
						// A non-null value that is not an Android View throws, and in that case
						// the old view has already been removed from the layout.
						throw new ArgumentException("AccessoryView must be an Android.Views.View (or subclass) instance.");
					}

					// Set the new accesory view
					this.accessoryView = (View)value;
					// Weight 0 keeps the accessory at its natural size on the right after the
					// labels, 10 dp away from them.
					this.layout.AddView(accessoryView, -2, -2, 0, config =>
					{
						config.Gravity = GravityFlags.CenterVertical;
						config.LeftMargin = DroidExtensions.dp(10);
					});
				}
				else
				{
					this.accessoryView = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the background colour.
		/// </summary>
		/// <value>The colour of the background.</value>
		public Colour BackgroundColour
		{
			get => this.backgroundColour;
			set
			{
				this.backgroundColour = value;
				this.ConfigureBackgroundDrawable();
			}
		}

		/// <summary>
		/// Gets or sets the background colour of the cell when it's highlighted (ie. selected)
		/// </summary>
		/// <value>The colour of the highlighted background.</value>
		public Colour HighlightedBackgroundColour
		{
			get => this.highlightedBackgroundColour;
			set
			{
				this.highlightedBackgroundColour = value;
				this.ConfigureBackgroundDrawable();
			}
		}

		/// <summary>
		/// Gets the container view to add custom subviews.
		/// </summary>
		/// <value>The container view.</value>
		public IContainerView CustomContentView => this;

		#endregion
	}
}
