/*
 * How overlong text is cut; Clip is zero and the default.
 */
namespace WelbeBex.Xplat.UI
{
	public enum LineTruncation
	{
		Clip, Ellipsis
	}
}
