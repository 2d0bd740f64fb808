namespace WelbeBex.Xplat.UI
{
	using System;

	/// <summary>
	/// A view that's an interactive control event listener.
	/// </summary>
	public interface IButtonView : IView
	{
		#region Fields

		/// <summary>
		/// Whether or not this button has been disabled.
		/// </summary>
		bool IsEnabled { get; set; }

		/// <summary>
		/// The action that should occur when this bar button item is activated.
		/// </summary>
		event EventHandler Actioned;

		#endregion
	}
}
