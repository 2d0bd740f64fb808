/*
 * Supplies the app's visual theme: the Mapbox style address, the named colours used for
 * navigation, backgrounds, links, text and icons, and a set of font factories. The colours are
 * private static values parsed once from hex strings. The public properties pick among them. Every
 * font uses the same family and scales the requested size by one fixed multiplier.
 */
namespace LorroLin.CultureWalks.App.Services;

using WelbeBex.Xplat.UI;
using System;

public class AppTheme : ITheme
{
    /// <summary>
    /// Shrinks every font the theme creates; a request for 20 gives 18 device-independent pixels.
    /// </summary>
    private const float FontSizeMultiplier = 0.9f;

    public Uri MapboxStyleUri => new Uri("mapbox://styles/example-account/cl380qs5j000x15nw5ojxbkke");

    /// <summary>
    /// The public colour properties return shared static values, so several roles can resolve to
    /// the same colour.
    /// </summary>
    public Colour NavigationBarButtonTintColour => LorroLinBlack;

    public Colour MainBackgroundColour => CoreWhite;

    public Colour SkeletonBackgroundColour => CoreLight;

    /// <summary>
    /// Background colour for buttons that link to an external or internal site, e.g. the Account and "Learn More" buttons.
    /// </summary>
    public Colour LinkButtonBackgroundColour => CoreDeepBlue;

    public Colour LinkButtonBackgroundColourHighlighted => CoreBlue;

    /// <summary>
    /// Dark text uses the same colour as the link button background.
    /// </summary>
    public Colour TextDarkColour => CoreDeepBlue;

    public Colour TextLightColour => CoreWhite;

    public Colour IconTintColour => NewtownFuchsia;

    /// <summary>
    /// The five font methods differ only in the style name passed alongside the family.
    /// </summary>
    public Font LightFont(float size) =>
        new Font("HelveticaNeue", "Light", new FontSizeValue(size * FontSizeMultiplier, FontSizeUnit.DeviceIndependentPixels));

    public Font RegularFont(float size) =>
        new Font("HelveticaNeue", "", new FontSizeValue(size * FontSizeMultiplier, FontSizeUnit.DeviceIndependentPixels));

    public Font RegularItalicFont(float size) =>
        new Font("HelveticaNeue", "Italic", new FontSizeValue(size * FontSizeMultiplier, FontSizeUnit.DeviceIndependentPixels));

    public Font MediumFont(float size) =>
        new Font("HelveticaNeue", "Medium", new FontSizeValue(size * FontSizeMultiplier, FontSizeUnit.DeviceIndependentPixels));

    public Font BoldFont(float size) =>
        new Font("HelveticaNeue", "Bold", new FontSizeValue(size * FontSizeMultiplier, FontSizeUnit.DeviceIndependentPixels));

    /// <summary>
    /// Static initialisers run before any member is first used, so declaring these below the
    /// properties that read them is fine.
    /// </summary>
    private static readonly Colour CoreDeepBlue = Colour.FromString("#041C2C");
    private static readonly Colour CoreBlue = Colour.FromString("#0850A1");
    private static readonly Colour CoreGreen = Colour.FromString("#2DB84B");
    private static readonly Colour CoreWhite = Colour.FromString("#FFFFFF");
    private static readonly Colour CoreLight = Colour.FromString("#F2ECE7");
    private static readonly Colour NewtownFuchsia = Colour.FromString("#DA1E5B");
    private static readonly Colour DarlinghurstPurple = Colour.FromString("#6009A0");
    private static readonly Colour CentennialParkYellow = Colour.FromString("#FADD21");
    private static readonly Colour PottsPointRed = Colour.FromString("#FF0303");
    private static readonly Colour AnnandaleOrange = Colour.FromString("#F05F00");
    private static readonly Colour PyrmontBlue = Colour.FromString("#4BC2E4");
    private static readonly Colour TheRocksBrown = Colour.FromString("#695543");
    private static readonly Colour LorroLinBlack = Colour.FromString("#000000");
    private static readonly Colour AccessibleGreen = Colour.FromString("#188838");
}
