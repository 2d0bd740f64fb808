/*
 * Contract for image work: loading remote pictures into image views, producing marker and label
 * images for the map, drawing icons from icon font sources, and purging the memory and disk
 * caches. The image-view methods fill a view they are given, while the marker, label and icon
 * methods return an image for the caller to place.
 */
using System;
using System.Threading.Tasks;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Models;
using WelbeBex.Graphics.Icons;
using WelbeBex.ImageLoader;
using WelbeBex.Xplat.UI;
using Image = LorroLin.CultureWalks.API.Models.Image;
using XImage = WelbeBex.Xplat.UI.Image;
using XSize = WelbeBex.Xplat.UI.Size;
using XColour = WelbeBex.Xplat.UI.Colour;

namespace LorroLin.CultureWalks.App.Services
{
    public interface IImageService
    {
        ImageLoader ImageLoader { get; }

        Task LoadImageAsync(IImageView imageView, Image image);
        Task LoadTourImageAsync(IImageView imageView, Tour tour, bool addGradientOverlay = false);
        Task LoadPointOfInterestImageAsync(IImageView imageView, PointOfInterest pointOfInterest, int imageIndex = 0);

        Task<XImage> LoadSmallTourMarkerAsync(Tour tour);
        Task<XImage> LoadSmallPointOfInterestMarkerAsync(String tintColour, int? ordinal = null);

        Task<XImage> LoadLargeTourMarkerAsync(Tour tour);
        Task<XImage> LoadLargePointOfInterestMarkerAsync(PointOfInterest pointOfInterest);
        Task<XImage> LoadLargePointOfInterestOrdinalMarkerAsync(String tintColour, int? ordinal = null);

        Task<XImage> LoadLabelAsync(string label, String tintColour);

        /// <summary>
        /// WebBrowserController calls this with a 25 by 25 size, an icon height of 20 and the
        /// theme's dark text colour for its chevron buttons.
        /// </summary>
        XImage GetIcon<TIconSource>(string name, XSize size, int iconHeight, XColour colour) where TIconSource : IXIconSource;
        XImage GetShareIcon(int pointSize, XColour colour);

        void PurgeMemoryCache();

        void PurgeDiskCache();
    }
}
