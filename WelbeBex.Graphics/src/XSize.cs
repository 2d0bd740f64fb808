/*
 * Width and height pairs in int and float forms, printed as "WxH".
 */
namespace WelbeBex.Graphics
{
    public struct XSize
    {
        public XSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public override string ToString() => $"{Width}x{Height}";

        /// <summary>
        /// Copies Android's Size width and height, so an Android size can be used wherever an XSize
        /// is expected.
        /// </summary>
        public static implicit operator XSize(Android.Util.Size size) => new XSize(size.Width, size.Height);
    }

    public struct XSizeF
    {
        public XSizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }
        public float Height { get; set; }

        public override string ToString() => $"{Width}x{Height}";
    }
}
