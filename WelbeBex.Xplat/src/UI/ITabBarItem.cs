namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// A bar item, such as in a tab bar or a navigation bar.
	/// </summary>
	public interface ITabBarItem : IBarItem
	{
		#region Instance members

		/// <summary>
		/// The image for the tab bar item when it is selected.
		/// </summary>
		Image SelectedImage { get; set; }

		/// <summary>
		/// The colour to use when using image-only mode or showing normal labels on unselected tabs. If not provided the default tint colour will be used (see TabBarConfiguration.UnselectedImageColour).
		/// </summary>
		Colour? UnselectedLabelColour { get; set; }

		/// <summary>
		/// The colour to use when using image-only mode or showing normal labels on selected tabs. If not provided the default tint colour will be used (see TabBarConfiguration.SelectedImageColour).
		/// </summary>
		Colour? SelectedLabelColour { get; set; }

		/// <summary>
		/// An optional badge value to display on the tab.
		/// </summary>
		string BadgeValue { get; set; }

		#endregion
	}
}
