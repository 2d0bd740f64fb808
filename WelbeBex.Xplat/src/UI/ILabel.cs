namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// A view that can draw text, with no support for user editing the text.
	/// </summary>
	public interface ILabel : IView
	{
		#region Instance members

		/// <summary>
		/// Maximum number of lines the label can have, 0 (the default) means unlimited.
		/// </summary>
		int MaximumLines { get; set; }

		/// <summary>
		/// How the label should truncate text.
		/// </summary>
		LineTruncation LineTruncationMode { get; set; }

		/// <summary>
		/// The horizontal alignment mode for the Text in the whitespace within the view Bounds.
		/// </summary>
		HorizontalGravity HorizontalGravity { get; set; }

		/// <summary>
		/// The vertical alignment mode for the Text in the whitespace within the view Bounds.
		/// </summary>
		VerticalGravity VerticalGravity { get; set; }

		/// <summary>
		/// The font to use when rendering the text.
		/// </summary>
		Font Font { get; set; }
		/// <summary>
		/// The default colour of the text.
		/// </summary>
		Colour TextColour { get; set; }

		/// <summary>
		/// The text displayed on the label.
		/// </summary>
		string Text { get; set; }

		/// <summary>
		/// Controls internal padding for the label's text contents.
		/// </summary>
		EdgeInsets Padding { get; set; }
		#endregion
	}
}
