/*
 * A width and height in whole units; ToString gives, for example, 320x480.
 */
namespace WelbeBex.Xplat.UI
{
	public struct Size
	{
		public Size (int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; set; }

		public int Height { get; set; }

		public override string ToString () => $"{Width}x{Height}";
	}
}
