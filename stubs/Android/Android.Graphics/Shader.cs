// Stand-in for android.graphics.Shader, LinearGradient, PorterDuff and Xfermode, backed by
// SkiaSharp shaders and blend modes.
using System.Linq;
using SkiaSharp;

namespace Android.Graphics
{
    public class Shader : Java.Lang.Object
    {
        public enum TileMode
        {
            Clamp,
            Repeat,
            Mirror,
        }

        internal SKShader Sk { get; set; }
    }

    public class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, int[] colors, float[] positions, TileMode tile)
        {
            var skTile = tile switch
            {
                TileMode.Repeat => SKShaderTileMode.Repeat,
                TileMode.Mirror => SKShaderTileMode.Mirror,
                _ => SKShaderTileMode.Clamp,
            };
            Sk = SKShader.CreateLinearGradient(new SKPoint(x0, y0), new SKPoint(x1, y1), colors.Select(c => new SKColor((uint)c)).ToArray(), positions, skTile);
        }
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            Clear,
            Src,
            Dst,
            SrcOver,
            DstOver,
            SrcIn,
            DstIn,
            SrcOut,
            DstOut,
            SrcAtop,
            DstAtop,
            Xor,
        }
    }

    public class Xfermode : Java.Lang.Object
    {
    }

    public class PorterDuffXfermode : Xfermode
    {
        public PorterDuffXfermode(PorterDuff.Mode mode)
        {
            // The first twelve modes are declared in the same order as Skia's blend modes.
            BlendMode = (SKBlendMode)(int)mode;
        }

        internal SKBlendMode BlendMode { get; }
    }
}
