// Stand-in for android.graphics.Paint: the colour, style, shader and transfer mode of a
// SkiaSharp paint.
using System;
using SkiaSharp;

namespace Android.Graphics
{
    [Flags]
    public enum PaintFlags
    {
        AntiAlias = 1,
        FilterBitmap = 2,
        Dither = 4,
    }

    public class Paint : Java.Lang.Object
    {
        public enum Style
        {
            Fill,
            Stroke,
            FillAndStroke,
        }

        public Paint()
        {
        }

        public Paint(PaintFlags flags)
        {
            Sk.IsAntialias = flags.HasFlag(PaintFlags.AntiAlias);
            Sk.IsDither = flags.HasFlag(PaintFlags.Dither);
            FilterBitmap = flags.HasFlag(PaintFlags.FilterBitmap);
        }

        internal SKPaint Sk { get; } = new SKPaint { Color = SKColors.Black };

        public Color Color
        {
            get => new Color((int)(uint)Sk.Color);
            set => Sk.Color = new SKColor((uint)(int)value);
        }

        public bool FilterBitmap { get; set; }

        public float TextSize { get; set; } = 12;

        public Typeface Typeface { get; private set; }

        public Typeface SetTypeface(Typeface typeface)
        {
            Typeface = typeface;
            return typeface;
        }

        internal SKFont Font => new SKFont((Typeface ?? Typeface.Default).Sk, TextSize);

        public void GetTextBounds(string text, int start, int end, Rect bounds)
        {
            // Out-of-range start or end throws ArgumentOutOfRangeException from Substring here,
            // where Android throws IndexOutOfBoundsException.
            Font.MeasureText(text.Substring(start, end - start), out var measured, Sk);
            (bounds.Left, bounds.Top, bounds.Right, bounds.Bottom) = ((int)System.Math.Floor(measured.Left), (int)System.Math.Floor(measured.Top), (int)System.Math.Ceiling(measured.Right), (int)System.Math.Ceiling(measured.Bottom));
        }

        public float MeasureText(string text)
        {
            using var font = Font;
            // Null text measures as zero here, where Android's measureText throws
            // IllegalArgumentException.
            return font.MeasureText(text ?? "");
        }

        /// <summary>
        /// The distance from one line of text to the next.
        /// </summary>
        public float FontSpacing
        {
            get
            {
                using var font = Font;
                return font.Spacing;
            }
        }

        public float Ascent()
        {
            using var font = Font;
            return font.Metrics.Ascent;
        }

        public void SetARGB(int a, int r, int g, int b) => Sk.Color = new SKColor((byte)r, (byte)g, (byte)b, (byte)a);

        public void SetStyle(Style style)
        {
            Sk.Style = style switch
            {
                Style.Stroke => SKPaintStyle.Stroke,
                Style.FillAndStroke => SKPaintStyle.StrokeAndFill,
                _ => SKPaintStyle.Fill,
            };
        }

        public Shader SetShader(Shader shader)
        {
            Sk.Shader = shader?.Sk;
            return shader;
        }

        public Xfermode SetXfermode(Xfermode xfermode)
        {
            Sk.BlendMode = (xfermode as PorterDuffXfermode)?.BlendMode ?? SKBlendMode.SrcOver;
            return xfermode;
        }

        protected override void Dispose(bool disposing) => Sk.Dispose();
    }
}
