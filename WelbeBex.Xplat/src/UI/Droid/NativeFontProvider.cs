/*
 * Loads a custom typeface from an asset directory by name and caches each success in a static
 * dictionary shared by all instances. When no asset loads, it returns a system regular font of the
 * requested size and caches nothing, so the next call scans the directory again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Graphics;

namespace WelbeBex.Xplat.UI.Droid
{
	class NativeFontProvider : INativeFontProvider
	{
		static Dictionary<string, Typeface> cache = new Dictionary<string, Typeface>();

		public Typeface LoadFont (string directory, string familyName, string face, FontSizeValue size)
		{
			// Builds the key from family and face; for example "Open Sans" with face "Bold"
			// becomes "OpenSans-Bold", which is compared with asset file names without their
			// extension.
			string fontName = familyName.Replace (" ", "");
			if (!string.IsNullOrWhiteSpace (face))
				fontName += "-" + face.Trim ();

			Typeface typeface;
			if (!cache.TryGetValue (fontName, out typeface))
			{
				foreach (var fontFile in Application.Context.Assets.List (directory)) {
					if (System.IO.Path.GetFileNameWithoutExtension (fontFile) == fontName) {
						try {
							typeface = Typeface.CreateFromAsset (Application.Context.Assets, directory + "/" + fontFile);
						}
						catch (Exception ex) {
							// try to get the inner-most exception so we can identify Java
							// exceptions that get wrapped in a .Net exception
							Exception innerMostException = ex;
							if (ex is System.Reflection.TargetInvocationException && ex.InnerException != null)
								innerMostException = ex.InnerException;

							Log.Error (string.Format ("Couldn't load font asset named {0} from the Fonts folder. Error: {1}", fontName, innerMostException), null);
							// If a file fails to load, the loop goes on and tries another asset
							// with the same base name.
							continue;
						}

						break;
					}
				}

				if (typeface != null) {
					cache.Add(fontName, typeface);
				}
				else
					return (Typeface)SystemFont.Regular (size);
			}

			return typeface;
		}
	}
}
