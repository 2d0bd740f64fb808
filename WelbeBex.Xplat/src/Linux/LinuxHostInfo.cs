using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace WelbeBex.Xplat.Linux
{
    public class LinuxHostInfo : IHostInfo
    {
        /// <summary>
        /// The operating system family.
        /// </summary>
        public HostOS OperatingSystem => HostOS.Linux;

        /// <summary>
        /// The operating system version. This might include build numbers as well.
        /// </summary>
        public String OperatingSystemVersion
        {
            get
            {
                // Prefers lsb_release and takes the text after "Description:". When it gives
                // nothing, the first line of /etc/issue is used instead.
                String value = Shell.Execute("lsb_release", "-d")?.Trim();
                RegexOptions options = RegexOptions.Multiline | RegexOptions.CultureInvariant;
                if (!String.IsNullOrEmpty(value))
                {
                    value = Regex.Match(value, @"Description:[\s+](?<description>.+)\n?", options)?.Groups["description"]?.Value;
                }
                else
                {
                    value = Shell.Execute("cat", "/etc/issue")?.Trim()?.Split('\n')?.FirstOrDefault();
                }
                // A generic name is returned when neither source gives a value.
                return value ?? "Unknown Linux distribution";
            }
        }

        /// <summary>
        /// An description of the device, typically the manufacturer and model, and any additional features.
        /// </summary>
        public String DeviceDescription
        {
            get
            {
                // A missing vendor or product becomes empty, so either part alone still gives a
                // description.
                String vendor = Shell.Execute("cat", "/sys/devices/virtual/dmi/id/sys_vendor")?.Trim() ?? "";
                String product = Shell.Execute("cat", "/sys/devices/virtual/dmi/id/product_name")?.Trim() ?? "";
                String description = (vendor + " " + product).Trim();
                return String.IsNullOrEmpty(description) ? "Unknown" : description;
            }
        }

        /// <summary>
        /// A persistent, unchanging unique identifier for the device.
        /// </summary>
        public String DeviceIdentifier
        {
            get
            {
                // Falls back to the D-Bus machine id when /etc/machine-id is empty or unreadable.
                String value = Shell.Execute("cat", "/etc/machine-id")?.Trim() ?? "";
                if (String.IsNullOrEmpty(value))
                {
                    value = Shell.Execute("cat", "/var/lib/dbus/machine-id")?.Trim() ?? "";
                }
                return String.IsNullOrEmpty(value) ? "unknown" : value;
            }
        }

        /// <summary>
        /// Screen density scale factor.
        /// </summary>
        public float ScreenDensity => 1;

        /// <summary>
        /// Width of the screen. Device dependent, may return 0.
        /// </summary>
        public float ScreenWidthPoints => 0;

        /// <summary>
        /// Height of the screen. Device dependent, may return 0.
        /// </summary>
        public float ScreenHeightPoints => 0;

        /// <summary>
        /// Width of the screen in pixels, may return 0 on non-handheld devices or as device dependent.
        /// </summary>
        public int ScreenWidthPixels => 0;

        /// <summary>
        /// Height of the screen in pixels, may return 0 on non-handheld devices or as device dependent.
        /// </summary>
        public int ScreenHeightPixels => 0;
    }
}
