namespace WelbeBex.Xplat.UI
{

	/// <summary>Provides a base interface for conceptual views that end up as platform UI containers (UIView on iOS, View on Android, UIElement on Windows, etc).</summary>
	public interface IView
	{
		#region Instance members

		///<summary>Whether or not this view is hidden.</summary>
		bool IsHidden { get; set; }

		///<summary>The current width of the view, in pixels.</summary>
		int Width { get; }

		///<summary>The current height of the view, in pixels.</summary>
		int Height { get; }

		///<summary>The current width of the view, in pixels, as a floating point value. Use this when obtaining and exact size from things like layout based systems.</summary>
		float WidthFloat { get; }

		///<summary>The current height of the view, in pixels, as a floating point value. Use this when obtaining and exact size from things like layout based systems.</summary>
		float HeightFloat { get; }

		/// <summary>
		/// The background colour of the view.
		/// </summary>
		Colour BackgroundColour { get; set; }

		///<summary>Invoked by Xplat system code and you shouldn't have to call.</summary>
		void ConfigureDefaults();
		#endregion
	}
}
