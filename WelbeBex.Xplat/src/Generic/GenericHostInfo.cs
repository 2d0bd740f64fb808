using System;
using static System.Environment;

namespace WelbeBex.Xplat.Generic
{
	/// <summary>
	/// Implementation of the IHostInfo using .NET Core or legacy .NET (i.e., on Windows, macOS, and Linux)
	/// </summary>
	public class GenericHostInfo : IHostInfo
	{

		/// <see cref="IHostInfo.OperatingSystem"/>
		public HostOS OperatingSystem => HostOS.Unknown;

		/// <see cref="IHostInfo.OperatingSystemVersion"/>
		public string OperatingSystemVersion => $"{OSVersion.Platform} {OSVersion.VersionString}";

		/// <see cref="IHostInfo.DeviceDescription"/>
		public string DeviceDescription => MachineName ?? "Unknown";

		/// <see cref="IHostInfo.DeviceIdentifier"/>
		public string DeviceIdentifier => MachineName ?? "Unknown";

		/// <see cref="IHostInfo.ScreenDensity"/>
		public float ScreenDensity => 1;

		/// <see cref="IHostInfo.ScreenWidthPoints"/>
		public float ScreenWidthPoints => 0;


		/// <see cref="IHostInfo.ScreenHeightPoints"/>
		public float ScreenHeightPoints => 0;


		/// <see cref="IHostInfo.ScreenWidthPixels"/>
		public int ScreenWidthPixels => 0;


		/// <see cref="IHostInfo.ScreenHeightPixels"/>
		public int ScreenHeightPixels => 0;
	}
}
