/*
 * Builds fonts from Android's built-in typefaces at a given size. The float overloads only convert
 * the size to FontSizeValue and delegate. Light, Medium, Semibold and Black create named
 * sans-serif families, Regular and Bold use the default typefaces, and Italic uses the default
 * family in italic style.
 */
using Android.Graphics;

namespace WelbeBex.Xplat.UI {
	public static class SystemFont {
		public static Font Light (float size) {
			return Light ((FontSizeValue)size);
		}

		public static Font Regular (float size) {
			return Regular ((FontSizeValue)size);
		}

		public static Font Medium (float size) {
			return Medium ((FontSizeValue)size);
		}

		public static Font Semibold (float size) {
			return Semibold ((FontSizeValue)size);
		}

		public static Font Bold (float size) {
			return Bold ((FontSizeValue)size);
		}

		public static Font Italic (float size) {
			return Italic ((FontSizeValue)size);
		}
		
		public static Font Light (FontSizeValue size) {
			return new Font (Typeface.Create ("sans-serif-light", TypefaceStyle.Normal), size);
		}

		public static Font Regular (FontSizeValue size) {
			return new Font (Typeface.Default, size);
		}

		public static Font Medium (FontSizeValue size) {
			return new Font (Typeface.Create ("sans-serif-medium", TypefaceStyle.Normal), size);
		}

		/// <summary>
		/// Uses the same medium family as Medium, so both render alike.
		/// </summary>
		public static Font Semibold (FontSizeValue size) {
			return new Font (Typeface.Create ("sans-serif-medium", TypefaceStyle.Normal), size);
		}

		public static Font Bold (FontSizeValue size) {
			return new Font (Typeface.DefaultBold, size);
		}

		public static Font Black (FontSizeValue size) {
			return new Font (Typeface.Create ("sans-serif-black", TypefaceStyle.Normal), size);
		}

		public static Font Italic (FontSizeValue size) {
			return new Font (Typeface.DefaultFromStyle (TypefaceStyle.Italic), size);
		}
	}
}
