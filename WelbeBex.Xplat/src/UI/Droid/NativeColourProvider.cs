using System;
using System.Linq;
using WelbeBex.Xplat.UI;

namespace WelbeBex.Xplat.UI.Droid
{
	struct NativeColourProvider : INativeColourProvider
	{
		/// <summary>
		/// Returns a new Colour with a lighter shade of the input Colour.
		/// </summary>
		public global::Android.Graphics.Color LighterShade(global::Android.Graphics.Color color, float level)
		{
			//if level is 0 or less, return same colour
			if (level <= 0f)
			{
				return color;
			}

			//clamp level to max 10
			if (level > 10)
				level = 10;

			// Level 10 gives 250, and a level of 0.2 is raised to the floor of 15. The level clamp
			// keeps the value within byte range.
			byte lightening = (byte)Math.Min(Math.Max(level * 25, 15f), 255);

			var r = color.R;
			var g = color.G;
			var b = color.B;

			// Channels are clamped at 255, so bright colours saturate to white. Alpha is kept.
			return new global::Android.Graphics.Color(Math.Min(r + lightening, 255), Math.Min(g + lightening, 255), Math.Min(b + lightening, 255), color.A);
		}

		/// <summary>
		/// Returns a new Colour with a darker shade of the input Colour.
		/// </summary>
		public global::Android.Graphics.Color DarkerShade(global::Android.Graphics.Color color, float level)
		{
			//if level is 0 or less, return same colour
			if (level <= 0f)
			{
				return color;
			}

			//clamp level to max 10
			if (level > 10)
				level = 10;

			// Same scale as LighterShade: 25 per level, with a minimum of 15 and a maximum of 250.
			byte darkening = (byte)Math.Min(Math.Max(level * 25, 15f), 255);

			var r = color.R;
			var g = color.G;
			var b = color.B;

			// Channels are clamped at 0, and alpha is unchanged.
			return new global::Android.Graphics.Color(Math.Max(r - darkening, 0), Math.Max(g - darkening, 0), Math.Max(b - darkening, 0), color.A);
		}

		/// <summary>
		/// Returns a new Colour that is either black or white to contrast the input colour.
		/// </summary>
		public global::Android.Graphics.Color ContrastingBlackOrWhite(global::Android.Graphics.Color color)
		{
			float r = color.R / 255f;
			float g = color.G / 255f;
			float b = color.B / 255f;

			// This is inverted luma. White gives 0, which returns black, and black gives 1, which
			// returns white. The boundary value 0.5 returns white.
			var luminance = 1 - (0.299 * r + 0.587 * g + 0.114 * b);

			return (luminance >= 0.5) ? global::Android.Graphics.Color.White : global::Android.Graphics.Color.Black;
		}


		public global::Android.Graphics.Color NativeFromColour(Colour colour)
		{
			// Channel order is converted explicitly to Android's ARGB.
			return global::Android.Graphics.Color.Argb(colour.A, colour.R, colour.G, colour.B);
		}

		public Colour ColourFromNative(global::Android.Graphics.Color colour)
		{
			return Colour.FromARGB(colour.A, colour.R, colour.G, colour.B);
		}
	}
}
