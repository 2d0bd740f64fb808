namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// Represents a view from a list.
	/// </summary>
	public interface IListViewRow : IView
	{
		#region Instance members

		/// <summary>
		/// The content view for the row.
		/// </summary>
		IContainerView CustomContentView { get; }

		/// <summary>
		/// The background colour to show when the row has been tapped/accepted.
		/// </summary>
		Colour HighlightedBackgroundColour { get; set; }

		/// <summary>
		/// The image view within the row.
		/// </summary>
		IImageView ImageView { get; }

		/// <summary>
		/// The main text label within the row.
		/// </summary>
		ILabel TextLabel { get; }

		/// <summary>
		/// The a second text label with the row, usually below and smaller than the TextLabel.
		/// </summary>
		ILabel DetailTextLabel { get; }

		/// <summary>
		/// A view that lies along the right edge of the row.
		/// </summary>
		IView AccessoryView { get; set; }
		#endregion
	}
}
