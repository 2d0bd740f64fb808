namespace WelbeBex.Xplat.UI
{
	using System;

	/// <summary>
	/// A view that can be used to edit text.
	/// </summary>
	public interface ITextField : IView
	{
		#region Class members

		#region Fields

		/// <summary>
		/// The width of the border around the control, or zero (the default) if the control has no border.
		/// </summary>
		float BorderWidth { get; set; }

		/// <summary>
		/// The colour to use for the border of the control.
		/// </summary>
		Colour BorderColour { get; set; }

		/// <summary>
		/// The radius to use when drawing controls with rounded corners (zero (the default) to disable rounded corners).
		/// </summary>
		float CornerRadius { get; set; }

		/// <summary>
		/// The font to use when drawing the text entered in the control.
		/// </summary>
		Font Font { get; set; }

		/// <summary>
		/// The colour to use when drawing the text entered in the control.
		/// </summary>
		Colour TextColour { get; set; }

		/// <summary>
		/// The text that has been entered in the control.
		/// </summary>
		string Text { get; set; }

		/// <summary>
		/// The colour to use when drawing the placeholder text (when no text has been entered in the control).
		/// </summary>
		Colour PlaceholderTextColour { get; set; }

		/// <summary>
		/// Text to display when the text field is empty, to indicate to the user what to enter.
		/// </summary>

		string PlaceholderText { get; set; }
		/// <summary>
		/// The horizontal alignment mode for the text shown in this control.
		/// </summary>
		HorizontalGravity HorizontalGravity { get; set; }
		/// <summary>
		/// The vertical alignment mode for the text shown in this control.
		/// </summary>
		VerticalGravity VerticalGravity { get; set; }
		/// <summary>
		/// Whether or not this control accepts multi-line input.
		/// </summary>
		bool IsMultiLine { get; set; }

		/// <summary>
		/// Whether or not this control masks its text display out for honouring security input (usually meaning *** instead of the actual content).
		/// </summary>
		bool IsMasked { get; set; }
		#endregion
		#endregion

		#region Events

		/// <summary>
		/// Invoked when the text in the control changes.
		/// </summary>
		event EventHandler<TextChangedEventArgs> TextChanged;
		#endregion
	}
}
