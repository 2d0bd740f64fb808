// Placeholder icon source: the Font Awesome Pro artwork is licensed and not shipped, so each icon
// the app asks for is a blank glyph on the standard 512x512 canvas (see README.md).
using System.Linq;

namespace WelbeBex.Graphics.Icons.FontAwesome
{
    public class FontAwesomeProSolid : IXIconSource
    {
        static readonly string[] iconNames = { "play", "pause", "chevron-right" };

        public string DisplayName => "Font Awesome Pro Solid (placeholder)";

        public string DisplayVersion => "0";

        public string[] GetIconNames() => iconNames;

        public XIconData GetIconData(string iconName) => iconNames.Contains(iconName) ? new XIconData() : null;
    }
}
