/*
 * Supplies host details on Windows: OS version and device model from wmic output, a machine
 * identifier from the registry, and screen size from Win32 metrics. Each value is computed once,
 * on first access, through a thread-safe Lazy and cached for the object's lifetime.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace WelbeBex.Xplat.Windows
{
	public class WindowsHostInfo : IHostInfo
	{
		private readonly Lazy<string> operatingSystemVersion = new Lazy<string>(InitOperatingSystemVersion, true);
		private readonly Lazy<string> deviceDescription = new Lazy<string>(InitDeviceDescription, true);
		private readonly Lazy<string> deviceIdentifier = new Lazy<string>(InitDeviceIdentifier, true);
		private readonly Lazy<float> screenDensity = new Lazy<float>(InitScreenDensity, true);
		private readonly Lazy<int> screenWidthPixels = new Lazy<int>(InitScreenWidth, true);
		private readonly Lazy<int> screenHeightPixels = new Lazy<int>(InitScreenHeight, true);

		[DllImport("user32.dll")]
		static extern int GetSystemMetrics(int nIndex);
		[DllImport("gdi32.dll")]
		static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

		public HostOS OperatingSystem => HostOS.Windows;
		public string OperatingSystemVersion => operatingSystemVersion.Value;
		public string DeviceDescription => deviceDescription.Value;
		public string DeviceIdentifier => deviceIdentifier.Value;

		public float ScreenDensity => screenDensity.Value;
		/// <summary>
		/// Density is fixed at 1, so points equal pixels. A 1920-pixel-wide screen reports 1920
		/// points, and a failed metrics call reports 0.
		/// </summary>
		public float ScreenWidthPoints => ScreenWidthPixels / ScreenDensity;
		public float ScreenHeightPoints => ScreenHeightPixels / ScreenDensity;
		public int ScreenWidthPixels => screenWidthPixels.Value;
		public int ScreenHeightPixels => screenHeightPixels.Value;

		private static string InitOperatingSystemVersion()
		{
			return GetWMIProperty("os", "version") ?? "Unknown";
		}

		private static string InitDeviceDescription()
		{
			return GetWMIProperty("computersystem", "model") ?? "Unknown device";
		}

		private static string InitDeviceIdentifier()
		{
			// The key is opened read-only under HKEY_LOCAL_MACHINE. When the key or value is
			// missing, or the value is not a string, the identifier is null.
			RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Cryptography");
			if (key != null)
			{
				Console.WriteLine(key.GetValue("MachineGuid"));
				return key.GetValue("MachineGuid") as string;
			}
			return null;
		}

		private static float InitScreenDensity() => 1;
		private static int InitScreenWidth()
		{
			try
			{
				// Any exception from the native call yields 0 instead of propagating.
				return GetSystemMetrics(0);
			}
			catch { }
			return 0;
		}
		private static int InitScreenHeight()
		{
			try
			{
				return GetSystemMetrics(1);
			}
			catch { }
			return 0;
		}

		enum DeviceCap : int
		{
			VERTRES = 10,
			DESKTOPVERTRES = 117,
		}

		private static string GetWMIProperty(string alias, string property)
		{
			try
			{
				// With /format:list, wmic prints lines of the form Name=Value. Splitting on
				// newline leaves a trailing carriage return, which Trim removes, so "Model=X\r"
				// gives "X". A value containing '=' splits into more than two parts, so that line
				// is skipped; a blank value gives null.
				var output = Shell.Execute("wmic", $"{alias} get {property} /format:list", TimeSpan.FromSeconds(5), true);
				foreach (var line in output.Split(new[] { "\n" }, StringSplitOptions.None))
				{
					if (line.StartsWith(property, StringComparison.OrdinalIgnoreCase))
					{
						var parts = line.Split(new[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
						if (parts.Length == 2)
						{
							string value = parts[1].Trim();
							if (value == "")
								value = null;
							return value;
						}
					}
				}
			}
			catch (System.ComponentModel.Win32Exception) // System can't find wmic
			{
			}

			// Returns null when no line matched or wmic could not be started; the Init methods
			// then substitute their own fallback text.
			return null;
		}
	}
}
