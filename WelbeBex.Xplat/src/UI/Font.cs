using Android.Graphics;
using WelbeBex.Xplat.UI.Droid;

namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// A text size and the unit it is in; a bare number is in the platform's default unit.
	/// </summary>
	public struct FontSizeValue
	{
		public FontSizeValue (float value, FontSizeUnit unit)
		{
			Value = value;
			Unit = unit;
		}

		public float Value { get; set; }

		public FontSizeUnit Unit { get; set; }

		public static implicit operator FontSizeValue (float value) => new FontSizeValue (value, FontSizeUnit.PlatformDefault);
	}

	/// <summary>
	/// A typeface at a size. A bundled face is looked up under Bootstrapper.BundledFontsBasePath,
	/// and the system font stands in when the bundle doesn't have it.
	/// </summary>
	public class Font
	{
		static readonly INativeFontProvider provider = new NativeFontProvider ();

		public Font (Typeface typeface, FontSizeValue size)
		{
			Typeface = typeface;
			Size = size;
		}

		public Font (string familyName, string face, FontSizeValue size)
			: this (provider.LoadFont (Bootstrapper.BundledFontsBasePath, familyName, face, size), size)
		{
		}

		public Typeface Typeface { get; set; }

		public FontSizeValue Size { get; set; }

		public static implicit operator Typeface (Font font) => font?.Typeface;
	}
}
