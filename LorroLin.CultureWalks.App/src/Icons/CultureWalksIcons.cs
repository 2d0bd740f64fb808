// Placeholder icon source: the app's own icon artwork is not in the tree, so each icon the app
// asks for is a blank glyph on the standard 512x512 canvas (see README.md).
using System.Linq;

using WelbeBex.Graphics.Icons;

namespace LorroLin.CultureWalks.App.Icons
{
    public class CultureWalksIcons : IXIconSource
    {
        static readonly string[] iconNames =
        {
            "distance-sign", "map", "map-pin", "info", "filter", "location-context",
            "map-layer-streets", "map-layer-satellite", "map-user-location", "map-user-location-tracking",
            "map-user-location-tracking-orient", "listen", "external-link",
        };

        public string DisplayName => "Culture Walks (placeholder)";

        public string DisplayVersion => "0";

        public string[] GetIconNames() => iconNames;

        public XIconData GetIconData(string iconName) => iconNames.Contains(iconName) ? new XIconData() : null;
    }
}
