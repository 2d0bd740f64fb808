namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// A bar item, such as in a tab bar or a navigation bar.
	/// </summary>
	public interface IBarItem
	{
		#region Instance members

		/// <summary>
		/// The image for the item. Some items may be composited of an image, a title, both, or some other content (such as a custom view).
		/// </summary>
		Image Image { get; set; }

		/// <summary>
		/// The title for the item. Some items may be composited of an image, a title, both, or some other content (such as a custom view).
		/// </summary>
		string Title { get; set; }

		/// <summary>
		/// This colour will be used to tint the image for the item. While optional, it is strongly recommended to provide a tint colour when providing an Image.
		/// Failing to do so can lead to UI that is invisible on certain platforms (e.g. white images on gray backgrounds).
		/// </summary>
		 Colour? TintColour { get; set; }

		#endregion // Instance members
	}
}
