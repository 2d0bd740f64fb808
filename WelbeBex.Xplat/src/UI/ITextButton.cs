namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// A button that displays a text label.
	/// </summary>
	public interface ITextButton : IButtonView
	{
		#region Fields

		/// <summary>
		/// The width of the border around the button, or zero (the default) if the button has no border.
		/// </summary>
		float BorderWidth { get; set; }

		/// <summary>
		/// The colour of the border around the button, or null (the default) if the button has no border.
		/// </summary>
		Colour BorderColour { get; set; }

		/// <summary>
		/// The radius to use when drawing buttons with rounded corners (zero (the default) to disable rounded corners).
		/// </summary>
		float CornerRadius { get; set; }

		/// <summary>
		/// The background colour to use when the button is highlighted.
		/// </summary>
		Colour HighlightedBackgroundColour { get; set; }

		/// <summary>
		/// The button label's font.
		/// </summary>
		Font Font { get; set; }

		/// <summary>
		/// The text colour for the button label.
		/// </summary>
		Colour TextColour { get; set; }

		/// <summary>
		/// The text colour to use when the button is highlighted.
		/// </summary>
		Colour HighlightedTextColour { get; set; }

		/// <summary>
		/// The text displayed on the button.
		/// </summary>
		string Text { get; set; }
		#endregion
	}
}
