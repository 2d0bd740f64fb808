namespace WelbeBex.Xplat
{
	/// <summary>
	/// Defines what host OS your app is currently executing on.
	/// </summary>
	public enum HostOS
	{
		/// <summary>
		/// The host OS is unknown.
		/// </summary>
		Unknown,

		/// <summary>
		/// The host OS is Android.
		/// </summary>
		Android,

		/// <summary>
		/// The host OS is iOS.
		/// </summary>
		iOS,

		/// <summary>
		/// The host OS is macOS.
		/// </summary>
		macOS,

		/// <summary>
		/// The host OS is Windows.
		/// </summary>
		Windows,

		/// <summary>
		/// The host OS is Linux.
		/// </summary>
		Linux
	}
}
