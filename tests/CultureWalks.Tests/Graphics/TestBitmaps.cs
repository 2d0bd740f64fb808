using System.IO;
using Android.Graphics;

namespace CultureWalks.Tests.Graphics
{
    /// <summary>
    /// Bitmaps the tests draw: solid blocks of colour, and a JPEG carrying an EXIF orientation.
    /// </summary>
    static class TestBitmaps
    {
        public const int Red = unchecked((int)0xFFFF0000);
        public const int Blue = unchecked((int)0xFF0000FF);
        public const int White = unchecked((int)0xFFFFFFFF);

        public static Bitmap Solid(int width, int height, int colour)
        {
            var bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            if (colour != 0)
            {
                Fill(bitmap, new Rect(0, 0, width, height), colour);
            }
            return bitmap;
        }

        /// <summary>
        /// Left half red, right half blue.
        /// </summary>
        public static Bitmap RedBlue(int width, int height)
        {
            var bitmap = Solid(width, height, Red);
            Fill(bitmap, new Rect(width / 2, 0, width, height), Blue);
            return bitmap;
        }

        public static void Fill(Bitmap bitmap, Rect rect, int colour)
        {
            using var canvas = new Canvas(bitmap);
            canvas.DrawRect(rect, new Paint { Color = new Color(colour) });
        }

        /// <summary>
        /// The bitmap as a JPEG whose EXIF block (APP1, big-endian TIFF, one IFD entry) gives the
        /// orientation.
        /// </summary>
        public static MemoryStream JpegWithOrientation(Bitmap bitmap, short orientation)
        {
            var jpeg = new MemoryStream();
            bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, jpeg);
            var bytes = jpeg.ToArray();
            byte[] app1 =
            {
                0xFF, 0xE1, 0x00, 0x22, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0,
                (byte)'M', (byte)'M', 0x00, 0x2A, 0x00, 0x00, 0x00, 0x08,
                0x00, 0x01,
                0x01, 0x12, 0x00, 0x03, 0x00, 0x00, 0x00, 0x01, (byte)(orientation >> 8), (byte)orientation, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00,
            };
            var result = new MemoryStream();
            result.Write(bytes, 0, 2);
            result.Write(app1);
            result.Write(bytes, 2, bytes.Length - 2);
            result.Position = 0;
            return result;
        }
    }
}
