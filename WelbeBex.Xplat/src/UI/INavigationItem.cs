namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// Describes a call to action on a navigation bar.
	/// </summary>
	public interface INavigationItem
	{
		#region Instance members

		/// <summary>
		/// The title to display in the center of a navigation bar.
		/// </summary>
		string Title { get; set; }

		/// <summary>
		/// An optional bar button to display on the left side of the navigation bar.
		/// </summary>
		IBarButtonItem LeftBarButtonItem { get; set; }

		/// <summary>
		/// An optional bar button to display on the right side of the navigation bar.
		/// </summary>
		IBarButtonItem RightBarButtonItem { get; set; }

		/// <summary>
		/// An optional view that can replace the navigation bar TitleView, if provided. Note that all other bar items may not appear if set.
		/// </summary>
		IView TitleView { get; set; }
		#endregion
	}
}
