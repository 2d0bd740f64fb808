using WelbeBex.Xplat.UI.Droid;

namespace WelbeBex.Xplat.App.Droid
{
	/// <summary>
	/// Android helpers for app code that imports them statically.
	/// </summary>
	public static class AndroidExtensions
	{
		public static int dp (this int dips)
		{
			return DroidExtensions.dp (dips);
		}

		public static int dp (this float dips)
		{
			return DroidExtensions.dp (dips);
		}
	}
}
