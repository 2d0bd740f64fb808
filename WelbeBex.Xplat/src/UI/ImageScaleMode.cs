/*
 * Image scaling choices; None is zero, so it is an unset field's default.
 */
namespace WelbeBex.Xplat.UI
{
	public enum ImageScaleMode
	{
		None = 0,
		AspectFit = 1,
		AspectFill = 2,
		ExactFit = 3,
	}
}
