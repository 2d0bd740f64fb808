namespace WelbeBex.Xplat.Services
{
	/// <summary>
	/// An accessibility action.
	/// </summary>
	public enum AccessibilityAction
	{
		/// <summary>
		/// A normal accessibility action for a control.
		/// </summary>
		Default,

		/// <summary>
		/// An activate action for a selected control.
		/// </summary>
		Activate,

		/// <summary>
		/// A selection action for a switch control.
		/// </summary>
		Select,

		/// <summary>
		/// A dismiss action to close a currently open/top alert dialog.
		/// </summary>
		Dismiss,

		/// <summary>
		/// An accessibility action that does nothing.
		/// </summary>
		None,

		/// <summary>
		/// A custom accessibility action (the label of the action will typically matter).
		/// </summary>
		Custom
	}
}
