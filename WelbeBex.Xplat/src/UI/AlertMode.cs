namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// Defines modes for an alert.
	/// </summary>
	public enum AlertMode
	{
		/// <summary>
		/// No state.
		/// </summary>
		None = -1,

		/// <summary>
		/// The default state for an alert box, indicating that something worth noting has happened.
		/// </summary>
		Info,

		/// <summary>
		/// An mode that indicates that some work is being performed.
		/// </summary>
		Progress,

		/// <summary>
		/// An mode that indicates that some work has been completed.
		/// </summary>
		Success,

		/// <summary>
		/// An mode that indicates that some error condition has occurred.
		/// </summary>
		Failure
	}
}
