using Android.OS;

namespace WelbeBex.Xplat
{
	/// <summary>
	/// Utility class to easily check the current Android API version at runtime.
	/// </summary>
	public static class APILevel
	{
		/// <summary>
		/// This is true when the device runs the given API level or any newer one.
		/// </summary>
		public static bool AtLeast(int apiLevel)
		{
			return (int)Build.VERSION.SdkInt >= apiLevel;
		}
	}
}
