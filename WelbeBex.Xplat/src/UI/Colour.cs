/*
 * A cross-platform colour value stored as four bytes, built from channel ints, hex text or
 * platform colours, and compared channel by channel. Shading, contrast and the conversion to and
 * from Android's Color go through one shared provider. The drawable and XColour conversions build
 * on that Android conversion.
 */
using System;
using System.Globalization;
using Android.Graphics.Drawables;
using WelbeBex.Xplat.UI.Droid;

namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// A cross-platform ARGB colour with 0-255 channels. Shading and contrast are worked out by
	/// the platform's NativeColourProvider.
	/// </summary>
	public struct Colour
	{
		/// <summary>
		/// One provider serves every Colour and is created with the type.
		/// </summary>
		static readonly INativeColourProvider provider = new NativeColourProvider ();

		Colour (byte a, byte r, byte g, byte b)
		{
			A = a;
			R = r;
			G = g;
			B = b;
		}

		public byte A { get; }
		public byte R { get; }
		public byte G { get; }
		public byte B { get; }

		public static Colour Black => FromRGB (0, 0, 0);
		public static Colour White => FromRGB (255, 255, 255);
		public static Colour Transparent => FromARGB (0, 0, 0, 0);

		public static Colour FromRGB (int r, int g, int b) => FromARGB (255, r, g, b);

		/// <summary>
		/// Channels aren't clamped: in the default unchecked context the byte cast keeps the low
		/// eight bits, so 256 becomes 0.
		/// </summary>
		public static Colour FromARGB (int a, int r, int g, int b) => new Colour ((byte)a, (byte)r, (byte)g, (byte)b);

		/// <summary>
		/// Reads "#RRGGBB" or "#AARRGGBB"; the '#' may be left out.
		/// </summary>
		public static Colour FromString (string colourString)
		{
			var hex = colourString?.Trim ().TrimStart ('#') ?? "";
			// Only six or eight hex digits pass, so "#FFF" or null throws FormatException.
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse (hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
				throw new FormatException ($"'{colourString}' is not a #RRGGBB or #AARRGGBB colour.");
			if (hex.Length == 6)
				value |= 0xFF000000;
			// Alpha sits in the top byte: "80FF0000" gives A 128, R 255, G 0, B 0. Six-digit
			// "FF0000" first gets FF alpha, so it becomes opaque red.
			return FromARGB ((int)(value >> 24), (int)(value >> 16) & 0xFF, (int)(value >> 8) & 0xFF, (int)value & 0xFF);
		}

		public string ToARGBHexString () => $"#{A:X2}{R:X2}{G:X2}{B:X2}";

		/// <summary>
		/// The same colour with alpha set from 0 (clear) to 1 (opaque).
		/// </summary>
		public Colour WithAlpha (double alpha) => FromARGB ((int)Math.Round (Math.Clamp (alpha, 0, 1) * 255), R, G, B);

		public Colour DarkerShade (int level = 1) => provider.DarkerShade (this, level);

		public Colour LighterShade (int level = 1) => provider.LighterShade (this, level);

		public Colour ContrastingBlackOrWhite () => provider.ContrastingBlackOrWhite (this);

		public override string ToString () => ToARGBHexString ();

		public override bool Equals (object obj) => obj is Colour other && this == other;

		/// <summary>
		/// Hashes the same four channels that == compares, so equal colours hash equally.
		/// </summary>
		public override int GetHashCode () => (A, R, G, B).GetHashCode ();

		public static bool operator == (Colour a, Colour b) => a.A == b.A && a.R == b.R && a.G == b.G && a.B == b.B;

		public static bool operator != (Colour a, Colour b) => !(a == b);

		public static implicit operator Android.Graphics.Color (Colour colour) => provider.NativeFromColour (colour);

		public static implicit operator Colour (Android.Graphics.Color colour) => provider.ColourFromNative (colour);

		public static implicit operator Drawable (Colour colour) => new ColorDrawable (colour);

		public static implicit operator ColorDrawable (Colour colour) => new ColorDrawable (colour);

		/// <summary>
		/// Reads the drawable's Android colour, then converts it through the provider.
		/// </summary>
		public static implicit operator Colour (ColorDrawable drawable) => drawable.Color;

		/// <summary>
		/// Goes through the Android colour's packed ARGB int, so the provider's mapping decides the
		/// channels.
		/// </summary>
		public static implicit operator WelbeBex.Graphics.XColour (Colour colour) => WelbeBex.Graphics.XColour.FromArgb (((Android.Graphics.Color)colour).ToArgb ());
	}
}
