namespace WelbeBex.Xplat.UI
{
	using Android.Graphics;

	/// <summary>
	/// Basic helper methods for converting between Xplat colours and native platform colours, along with canned methods for mutating existing colours.
	/// </summary>
	public interface INativeColourProvider
	{
		#region Instance members

		/// <summary>
		/// Computes a brighter shade of an existing colour.
		/// </summary>
		Color LighterShade(Color colour, float level);

		/// <summary>
		/// Computes a darker shade of an existing colour.
		/// </summary>
		Color DarkerShade(Color colour, float level);

		/// <summary>
		/// Computes whether black or white is more of a contrast to a given colour.
		/// </summary>
		Color ContrastingBlackOrWhite(Color colour);

		/// <summary>
		/// Converts an Xplat colour into a native platform colour.
		/// </summary>
		Color NativeFromColour(Colour colour);

		/// <summary>
		/// Converts a native platform colour into an Xplat colour.
		/// </summary>
		Colour ColourFromNative(Color colour);
		#endregion
	}
}
