namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// How a navigation controller's bar looks. Colours left unset fall back to the bar's
	/// defaults (transparent background, black title, untinted buttons).
	/// </summary>
	public class NavigationBarConfiguration
	{
		public Colour? BackgroundColour { get; set; }

		public Image BackButtonImage { get; set; }

		public Colour? ButtonTintColour { get; set; }

		public Font TitleFont { get; set; }

		public Colour? TitleColour { get; set; }

		public bool ShowsSeparator { get; set; } = true;
	}

	/// <summary>
	/// How a tab bar controller's bar looks; offsets are in dp.
	/// </summary>
	public class TabBarConfiguration
	{
		public bool ShowsSeparator { get; set; }

		public Colour? BackgroundColour { get; set; }

		public Colour? SelectedLabelColour { get; set; }

		public Colour? UnselectedLabelColour { get; set; }

		public Colour? SelectedIconColour { get; set; }

		public Colour? UnselectedIconColour { get; set; }

		public Font LabelFont { get; set; }

		public int IconVerticalOffset { get; set; }

		public int LabelVerticalOffset { get; set; }
	}
}
