using WelbeBex.Graphics;

namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// Tab item state. Every setter below goes through the base OnStateChanged, so any change
	/// notifies the tab bar.
	/// </summary>
	public class XTabBarItem : XBarItem, ITabBarItem
	{
		public virtual Image SelectedImage {
			get {
				return selectedImage;
			}
			set {
				selectedImage = value;
				OnStateChanged ();
			}
		}

		public virtual Colour? UnselectedLabelColour {
			get {
				return unselectedLabelColour;
			}
			set {
				unselectedLabelColour = value;
				OnStateChanged ();
			}
		}

		public virtual Colour? SelectedLabelColour {
			get {
				return selectedLabelColour;
			}
			set {
				selectedLabelColour = value;
				OnStateChanged ();
			}
		}

		/// <summary>
		/// This private property is not tied to SelectedLabelColour and raises no StateChanged.
		/// </summary>
		private Colour? SelectedTitleColour { get; set; }

		/// <summary>
		/// Stored exactly as given; null or empty is passed to listeners unchanged.
		/// </summary>
		public virtual string BadgeValue {
			get {
				return badgeValue;
			}
			set {
				badgeValue = value;
				OnStateChanged ();
			}
		}

		/// <summary>
		/// Gets or sets the accessibility label for this bar item. This is used
		/// by screen readers that accessibility assistants use.
		/// </summary>
		/// <value>The accessibility label.</value>
		public virtual string AccessibilityLabel {
			get {
				return accessibilityLabel;
			}
			set {
				accessibilityLabel = value;
				OnStateChanged ();
			}
		}

		private Image selectedImage;
		private Colour? unselectedLabelColour;
		private Colour? selectedLabelColour;
		private string badgeValue;
		private string accessibilityLabel;
	}
}
