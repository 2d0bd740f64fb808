/*
 * Adds icon and bundled-image shortcuts to IImageService. The square-size overloads make a size
 * from one height. The overload without an icon source fills in CultureWalksIcons.
 */
namespace LorroLin.CultureWalks.App.Services;

using LorroLin.CultureWalks.App.Icons;
using WelbeBex.Graphics.Icons;
using WelbeBex.Xplat.UI;

public static class IImageServiceExtensions
{
    /// <summary>
    /// The service argument is not used; the image is loaded from the app bundle by name.
    /// </summary>
    public static Image GetBundledImage(this IImageService service, string name)
    {
        return Image.FromBundle(name);
    }

    public static Image GetIcon(
        this IImageService imageService, string name, int height, Colour colour)
    {
        // A height of 24 gives a 24×24 size with an icon height of 24, then falls through to the
        // overload that picks CultureWalksIcons.
        return imageService.GetIcon(name, new Size(height, height), height, colour);
    }

    public static Image GetIcon<TIconSource>(this IImageService imageService,
        string name, int height, Colour colour) where TIconSource : IXIconSource
    {
        return imageService.GetIcon<TIconSource>(
            name, new Size(height, height), height, colour);
    }

    public static Image GetIcon(this IImageService imageService,
        string name, Size size, int iconHeight, Colour colour)
    {
        // This is where the default icon source is chosen for calls that name no source type.
        return imageService.GetIcon<CultureWalksIcons>(name, size, iconHeight, colour);
    }
}
