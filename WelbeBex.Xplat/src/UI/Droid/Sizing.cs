/*
 * Sentinel size constants with the same values as Android's MATCH_PARENT (-1) and WRAP_CONTENT
 * (-2).
 */
namespace WelbeBex.Xplat.UI.Droid
{
	public static class Sizing
	{
		public const int Match = -1;
		public const int Wrap = -2;
	}
}
