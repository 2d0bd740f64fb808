// Stand-in for android.media.ExifInterface: reads the EXIF orientation of an image stream
// through SkiaSharp's codec. Other tags are not read.
using System.IO;
using SkiaSharp;

namespace Android.Media
{
    public enum Orientation
    {
        Undefined = 0,
        Normal = 1,
        FlipHorizontal = 2,
        Rotate180 = 3,
        FlipVertical = 4,
        Transpose = 5,
        Rotate90 = 6,
        Transverse = 7,
        Rotate270 = 8,
    }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly int orientation;

        public ExifInterface(System.IO.Stream inputStream)
        {
            using var memory = new MemoryStream();
            inputStream.CopyTo(memory);
            using var data = SKData.CreateCopy(memory.ToArray());
            using var codec = SKCodec.Create(data);
            // SkiaSharp's encoded origins use the EXIF orientation numbers.
            orientation = codec == null ? (int)Orientation.Undefined : (int)codec.EncodedOrigin;
        }

        public int GetAttributeInt(string tag, int defaultValue)
            => tag == TagOrientation && orientation != (int)Orientation.Undefined ? orientation : defaultValue;
    }
}
