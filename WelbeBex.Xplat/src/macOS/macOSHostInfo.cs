/*
 * Reports macOS host details. The version comes from sw_vers. The model identifier and hardware
 * UUID are parsed from system_profiler hardware output, which is fetched once and cached under a
 * lock. Screen sizes come from the main display's current mode through CoreGraphics, and
 * ScreenDensity is derived from those values.
 */
using System;
using System.Text.RegularExpressions;
using WelbeBex.Xplat.Darwin;

namespace WelbeBex.Xplat.macOS
{
    public class macOSHostInfo : DarwinHostInfo, IHostInfo
    {
        /// <summary>
        /// Null means not yet fetched. A null result from the command leaves it null, so the next
        /// read runs system_profiler again.
        /// </summary>
        private string hardwareDataTypeProfile;
        private readonly object hardwareDataTypeProfileLock = new();

        public override HostOS OperatingSystem => HostOS.macOS;
        /// <summary>
        /// Runs sw_vers on every read; the output is not trimmed.
        /// </summary>
        public override string OperatingSystemVersion => Shell.Execute("sw_vers", "-productVersion");
        public override string DeviceDescription
        {
            get
            {
                String value = null;
                if (!String.IsNullOrEmpty(HardwareDataTypeProfile))
                {
                    RegexOptions options = RegexOptions.Multiline | RegexOptions.CultureInvariant;
                    // "[\s+]" matches one character, whitespace or '+'. Then ".+" takes the rest
                    // of that line, because '.' does not match a newline. base.DeviceDescription
                    // is used when the profile is null or empty.
                    value = Regex.Match(HardwareDataTypeProfile, @"Model Identifier:[\s+](?<device>.+)", options)?.Groups["device"]?.Value;
                }
                return value ?? base.DeviceDescription;
            }
        }
        public override string DeviceIdentifier
        {
            get
            {
                String value = null;
                if (!String.IsNullOrEmpty(HardwareDataTypeProfile))
                {
                    RegexOptions options = RegexOptions.Multiline | RegexOptions.CultureInvariant;
                    // Same line pattern as the model identifier; "unknown" is returned when the
                    // profile is null or empty.
                    value = Regex.Match(HardwareDataTypeProfile, @"Hardware UUID:[\s+](?<uuid>.+)", options)?.Groups["uuid"]?.Value;
                }
                return value ?? "unknown";
            }
        }

        /// <summary>
        /// Path to the CoreGraphics framework binary that the imports below bind to.
        /// </summary>
        const String CoreGraphicsFramework = "/System/Library/Frameworks/CoreGraphics.framework/CoreGraphics";

        [System.Runtime.InteropServices.DllImport(CoreGraphicsFramework, EntryPoint = "CGMainDisplayID")]
        static extern uint CGMainDisplayID();

        /// <summary>
        /// Returns a copied display mode that must be released with CGDisplayModeRelease, which
        /// each getter below does right after reading.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(CoreGraphicsFramework, EntryPoint = "CGDisplayCopyDisplayMode")]
        static extern IntPtr CGDisplayCopyDisplayMode(uint displayID);

        [System.Runtime.InteropServices.DllImport(CoreGraphicsFramework, EntryPoint = "CGDisplayModeRelease")]
        static extern void CGDisplayModeRelease(IntPtr mode);

        [System.Runtime.InteropServices.DllImport(CoreGraphicsFramework, EntryPoint = "CGDisplayModeGetWidth")]
        static extern UIntPtr CGDisplayModeGetWidth(IntPtr mode);

        [System.Runtime.InteropServices.DllImport(CoreGraphicsFramework, EntryPoint = "CGDisplayModeGetHeight")]
        static extern UIntPtr CGDisplayModeGetHeight(IntPtr mode);

        [System.Runtime.InteropServices.DllImport(CoreGraphicsFramework, EntryPoint = "CGDisplayModeGetPixelWidth")]
        static extern UIntPtr CGDisplayModeGetPixelWidth(IntPtr mode);

        [System.Runtime.InteropServices.DllImport(CoreGraphicsFramework, EntryPoint = "CGDisplayModeGetPixelHeight")]
        static extern UIntPtr CGDisplayModeGetPixelHeight(IntPtr mode);

        /// <summary>
        /// Ratio of pixels to points, taking the larger axis. For example, 2880 pixels over 1440
        /// points gives 2. The int pixels divided by float points is float division, so zero points
        /// gives infinity or NaN rather than an exception. It reads four getters, so it makes four
        /// separate display-mode queries.
        /// </summary>
        public override float ScreenDensity
        {
            get
            {
                var widthScale = this.ScreenWidthPixels / this.ScreenWidthPoints;
                var heightScale = this.ScreenHeightPixels / this.ScreenHeightPoints;
                return Math.Max(widthScale, heightScale);
            }
        }

        public override float ScreenWidthPoints
        {
            get
            {
                // Each getter queries the main display afresh, so the values follow resolution
                // changes and nothing is cached.
                var mode = CGDisplayCopyDisplayMode(CGMainDisplayID());
                // Points are the logical size; the pixel getters below return the backing
                // resolution.
                var width = (float)CGDisplayModeGetWidth(mode);
                CGDisplayModeRelease(mode);
                return width;
            }
        }

        public override float ScreenHeightPoints
        {
            get
            {
                var mode = CGDisplayCopyDisplayMode(CGMainDisplayID());
                var height = (float)CGDisplayModeGetHeight(mode);
                CGDisplayModeRelease(mode);
                return height;
            }
        }

        public override int ScreenWidthPixels
        {
            get
            {
                var mode = CGDisplayCopyDisplayMode(CGMainDisplayID());
                var pixelWidth = (int)CGDisplayModeGetPixelWidth(mode);
                CGDisplayModeRelease(mode);
                return pixelWidth;
            }
        }

        public override int ScreenHeightPixels
        {
            get
            {
                var mode = CGDisplayCopyDisplayMode(CGMainDisplayID());
                var pixelHeight = (int)CGDisplayModeGetPixelHeight(mode);
                CGDisplayModeRelease(mode);
                return pixelHeight;
            }
        }

        private String HardwareDataTypeProfile
        {
            get
            {
                // The lock makes concurrent first reads wait, so only one caller runs
                // system_profiler to fill the cache.
                lock (hardwareDataTypeProfileLock)
                {
                    if (hardwareDataTypeProfile is null)
                    {
                        // The 5-second limit bounds how long the first read of DeviceDescription
                        // or DeviceIdentifier can block.
                        hardwareDataTypeProfile = Shell.Execute("system_profiler", "SPHardwareDataType", TimeSpan.FromSeconds(5))?.Trim();
                    }
                    return hardwareDataTypeProfile;
                }
            }
        }
    }
}
