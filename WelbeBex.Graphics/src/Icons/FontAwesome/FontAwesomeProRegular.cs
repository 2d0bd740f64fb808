// Placeholder icon source: the Font Awesome Pro artwork is licensed and not shipped, so each icon
// the app asks for is a blank glyph on the standard 512x512 canvas (see README.md).
using System.Linq;

namespace WelbeBex.Graphics.Icons.FontAwesome
{
    public class FontAwesomeProRegular : IXIconSource
    {
        static readonly string[] iconNames = { "xmark", "chevron-left", "chevron-right", "share-nodes" };

        public string DisplayName => "Font Awesome Pro Regular (placeholder)";

        public string DisplayVersion => "0";

        public string[] GetIconNames() => iconNames;

        public XIconData GetIconData(string iconName) => iconNames.Contains(iconName) ? new XIconData() : null;
    }
}
