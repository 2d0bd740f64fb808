/*
 * Loads an Android Typeface from a directory, family name, face and size.
 */
namespace WelbeBex.Xplat.UI
{
    using Android.Graphics;

    interface INativeFontProvider
    {
        #region Class members

        #region Instance members

        Typeface LoadFont(string directory, string familyName, string face, FontSizeValue size);

		#endregion

		#endregion
	}
}
