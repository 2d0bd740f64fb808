/*
 * Contract for the app's look: the map style address, colours for bars, backgrounds, links, text
 * and icons, and fonts by weight at a given size. WebBrowserController uses its main background
 * and dark text colours.
 */
using System;
using WelbeBex.Xplat.UI;

namespace LorroLin.CultureWalks.App.Services
{
    public interface ITheme
    {
        Uri MapboxStyleUri { get; }

        Colour NavigationBarButtonTintColour { get; }

        Colour MainBackgroundColour { get; }
        Colour SkeletonBackgroundColour { get; }
        Colour LinkButtonBackgroundColour { get; }
        Colour LinkButtonBackgroundColourHighlighted { get; }

        Colour TextDarkColour { get; }
        Colour TextLightColour { get; }

        Colour IconTintColour { get; }

        Font LightFont(float size);
        Font RegularFont(float size);
        Font RegularItalicFont(float size);
        Font MediumFont(float size);
        Font BoldFont(float size);
    }
}
