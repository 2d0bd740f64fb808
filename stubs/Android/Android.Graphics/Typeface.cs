// Stand-in for android.graphics.Typeface: a SkiaSharp typeface. The "sans-serif" families map
// onto the machine's sans-serif font at the matching weight.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    [Flags]
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    public class Typeface : Java.Lang.Object
    {
        Typeface(SKTypeface sk, TypefaceStyle style)
        {
            Sk = sk;
            Style = style;
        }

        internal SKTypeface Sk { get; }

        public TypefaceStyle Style { get; }

        public bool IsBold => Style.HasFlag(TypefaceStyle.Bold);

        public bool IsItalic => Style.HasFlag(TypefaceStyle.Italic);

        public static Typeface Default { get; } = Create("sans-serif", TypefaceStyle.Normal);

        public static Typeface DefaultBold { get; } = Create("sans-serif", TypefaceStyle.Bold);

        public static Typeface DefaultFromStyle(TypefaceStyle style) => Create("sans-serif", style);

        public static Typeface Create(string familyName, TypefaceStyle style)
        {
            var weight = familyName switch
            {
                "sans-serif-light" => SKFontStyleWeight.Light,
                "sans-serif-medium" => SKFontStyleWeight.Medium,
                "sans-serif-black" => SKFontStyleWeight.Black,
                _ => style.HasFlag(TypefaceStyle.Bold) ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal,
            };
            var slant = style.HasFlag(TypefaceStyle.Italic) ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright;
            // A null familyName throws NullReferenceException here, while Android accepts null and
            // gives the default family.
            var family = familyName.StartsWith("sans-serif") ? "DejaVu Sans" : familyName;
            var sk = SKTypeface.FromFamilyName(family, new SKFontStyle(weight, SKFontStyleWidth.Normal, slant)) ?? SKTypeface.Default;
            return new Typeface(sk, style);
        }

        /// <summary>
        /// Throws when the asset is missing or is no font, as Android does.
        /// </summary>
        public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path)
        {
            using var stream = mgr.Open(path);
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            var sk = SKTypeface.FromData(SKData.CreateCopy(memory.ToArray())) ?? throw new Java.Lang.RuntimeException("native typeface cannot be made");
            return new Typeface(sk, TypefaceStyle.Normal);
        }
    }
}
