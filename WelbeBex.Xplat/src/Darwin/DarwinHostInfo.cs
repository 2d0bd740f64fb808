/*
 * Base host metadata for Darwin platforms: subclasses supply the OS, identifier and screen values,
 * and DeviceDescription reads the hw.machine value from the kernel through sysctlbyname in
 * libSystem.
 */
namespace WelbeBex.Xplat.Darwin
{
	using System;
    using System.Runtime.InteropServices;

	public abstract class DarwinHostInfo : IHostInfo
    {
		#region Class members

		public abstract HostOS OperatingSystem { get; }

		public abstract string OperatingSystemVersion { get; }

		[DllImport("/usr/lib/libSystem.dylib", EntryPoint = "sysctlbyname")]
		static extern int sysctlbyname([MarshalAs(UnmanagedType.LPStr)] string property, IntPtr output, IntPtr oldLen, IntPtr newp, uint newlen);
        public virtual string DeviceDescription => this.GetSystemProperty("hw.machine");

        /// <summary>
        /// Queries sysctlbyname twice: first with no output buffer, so only the value's byte length
        /// is written to lengthPtr, then into a buffer of that length, which is read back as a
        /// null-terminated ANSI string.
        /// </summary>
        protected string GetSystemProperty(string property)
        {
            IntPtr lengthPtr = Marshal.AllocHGlobal(IntPtr.Size);
            sysctlbyname(property, IntPtr.Zero, lengthPtr, IntPtr.Zero, 0);
            int length = Marshal.ReadIntPtr(lengthPtr).ToInt32();
            IntPtr resultPtr = Marshal.AllocHGlobal(length);
            sysctlbyname(property, resultPtr, lengthPtr, IntPtr.Zero, 0);
            return Marshal.PtrToStringAnsi(resultPtr);
        }

		public abstract string DeviceIdentifier { get; }

		public abstract float ScreenDensity { get; }

		public abstract float ScreenWidthPoints { get; }

		public abstract float ScreenHeightPoints { get; }

		public abstract int ScreenWidthPixels { get; }

		public abstract int ScreenHeightPixels { get; }
		#endregion
	}
}
