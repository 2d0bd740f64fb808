// Stand-in for android.graphics.Matrix: a 3x3 affine transform (SkiaSharp's SKMatrix). Set
// replaces the matrix, Pre applies the new transform before it and Post after it.
using SkiaSharp;

namespace Android.Graphics
{
    public class Matrix : Java.Lang.Object
    {
        internal SKMatrix Sk = SKMatrix.Identity;

        public void SetScale(float sx, float sy) => Sk = SKMatrix.CreateScale(sx, sy);

        public void SetRotate(float degrees) => Sk = SKMatrix.CreateRotationDegrees(degrees);

        public bool PreScale(float sx, float sy)
        {
            Sk = Sk.PreConcat(SKMatrix.CreateScale(sx, sy));
            return true;
        }

        public bool PostScale(float sx, float sy)
        {
            Sk = Sk.PostConcat(SKMatrix.CreateScale(sx, sy));
            return true;
        }

        public bool PostTranslate(float dx, float dy)
        {
            Sk = Sk.PostConcat(SKMatrix.CreateTranslation(dx, dy));
            return true;
        }
    }
}
