namespace WelbeBex.Xplat.UI
{
	using System;
	/// <summary>
	/// A primary action displayed in the top navigation bar (bottom bar on iOS) of a screen. Objects implementing this interface may also implement IBarItem.
	/// </summary>
	public interface IBarButtonItem : IBarItem
	{
		#region Instance members

		/// <summary>
		/// A custom view to display instead of using the built-in Image and Title. Note this property will take precedence over the built-in Image and Title.
		/// </summary>
		IView CustomView { get; set; }

		/// <summary>
		/// The action that should occur when this bar button item is tapped.
		/// </summary>
		event EventHandler Actioned;

		#endregion // Instance members
	}
}
