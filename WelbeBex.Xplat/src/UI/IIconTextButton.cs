namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// A button with text, that may also include an icon, and that can be configured with an icon and text mode.
	/// </summary>
	public interface IIconTextButton : IButtonView, ITextButton
	{
		#region Instance members

		/// <summary>
		/// Controls how the icon and the text are to be aligned.
		/// </summary>
		IconTextButtonAlignment Alignment { get; set; }

		/// <summary>
		/// The icon image for the button. This will usually be embedded inside the label text in text orientations.
		/// </summary>
		Image Icon { get; set; }

		/// <summary>
		/// The highlighted/pressed state icon image for the button. This will usually be embedded inside the label text in text orientations.
		/// </summary>
		Image HighlightedIcon { get; set; }

		/// <summary>
		/// The amount (in pixels) to move the icon horizontally (only used for IconTextButtonAlignment.CentredIconAndText, not recommended for use with UIKit).
		/// </summary>
		int IconHorizontalPositionAdjustment { get; set; }

		/// <summary>
		/// The amount (in pixels) to move the text horizontally (only used for IconTextButtonAlignment.CentredIconAndText, not recommended for use with UIKit).
		/// </summary>
		int TextHorizontalPositionAdjustment { get; set; }

		#endregion
	}
}
