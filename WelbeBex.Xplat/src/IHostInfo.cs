namespace WelbeBex.Xplat
{
	/// <summary>
	/// Provides metadata for the OS your app is currently executing on.
	/// </summary>
	public interface IHostInfo
    {
		#region Instance fields

		/// <summary>
		/// The OS your app is currently executing on.
		/// </summary>
		HostOS OperatingSystem { get; }

		/// <summary>
		/// The OS version for the OS your app is currently executing on.
		/// </summary>
		string OperatingSystemVersion { get; }

		/// <summary>
		/// A brief, descriptive string of the device your app is currently installed on. For example: iPhone7,1
		/// </summary>
		string DeviceDescription { get; }

		/// <summary>
		/// A string that uniquely identifies the device your app is currently installed on.
		/// </summary>
		string DeviceIdentifier { get; }

		/// <summary>
		/// Defines how many physical pixels are there to each screen point length, per line on the screen (presumably for whatever screen your device is currently displaying on).
		/// For example, a value of 1:1 indicates that points map directly onto pixels.
		/// </summary>
		float ScreenDensity { get; }

		/// <summary>
		/// The width of the screen (presumably the screen currently displaying on) on your device in screen points.
		/// </summary>
		float ScreenWidthPoints { get; }

		/// <summary>
		/// The height of the screen (presumably the screen currently displaying on) on your device in screen points.
		/// </summary>
		float ScreenHeightPoints { get; }

		/// <summary>
		/// The width of the screen (presumably the screen currently displaying on) on your device in actual pixels.
		/// </summary>
		int ScreenWidthPixels { get; }

		/// <summary>
		/// The height of the screen (presumably the screen currently displaying on) on your device in actual pixels.
		/// </summary>
		int ScreenHeightPixels { get; }
		#endregion
	}
}
