/*
 * Shows one point of interest as a scrolling detail screen, either on its own or as a card inside
 * a tour, where a non-null tour changes the header, the spacing and which sections appear. The
 * constructor resolves the data: the tour type, text overrides from the tour's entry for this
 * point, image captions, trimmed extra info, and cached directions to the next stop.
 * OnViewLoadedShared then creates each cross-platform view and leaves optional ones null, and
 * OnViewLoadedNative places the created views into Android layouts and skips the null ones, so the
 * shared step must run first. OnViewAppearedShared and OnViewDisappearingShared attach and detach
 * event handlers in pairs, and on leaving they pause the shared audio player and text-to-speech.
 * Button taps are routed by their label text to audio playback, the spoken description, tour
 * sharing or an in-app web page, and analytics events are recorded along the way.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Models;
using LorroLin.CultureWalks.App.Services;
using LorroLin.CultureWalks.App.Support;
using LorroLin.CultureWalks.App.Views;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelbeBex.Graphics;
using WelbeBex.Graphics.Icons.FontAwesome;
using WelbeBex.Logging;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;

namespace LorroLin.CultureWalks.App.Controllers
{
    /// <summary>
    /// Detail controller for one point of interest. The optional tour passed in switches on
    /// tour-card mode through InTourCard and supplies the stop ordinal, the text overrides, the
    /// share button and the directions. It also reports a screen name for analytics screen views.
    /// </summary>
    class PointOfInterestDetailController : ViewController, IAnalyticsScreenViewProvider
    {
        /// <summary>
        /// Layout measurements in the same unscaled units as the literal margins below. The ones
        /// used in OnViewLoadedNative are passed through dp() where they are used.
        /// </summary>
        private const int TypeStripeHeight = 4;
        private const int TypeLabelYOffset = 28;
        private const int TourHeaderYOffset = 38;
        private const int ContentSideMargin = 18;
        private const int ContentTextExtraMargin = 9;
        private const int LocationContextTopMargin = 12;
        private const int LocationContextLeftPadding = 64;
        private const int LocationContextRightPadding = 40;
        private const int LocationContextTopBottomPadding = 5;
        private const int LocationContextItemPadding = 10;
        private const int AudioPresentationButtonYOffset = 25;
        private const int AudioTranscriptButtonYOffset = 10;
        private const int AudioTranscriptButtonWidth = 160;
        private const int AudioTranscriptButtonHeight = 36;
        private const int MiniMapHeight = 200;
        private const int MiniMapBottomMargin = 14;
        private const int ButtonMargin = 8;
        private const int TourCardMargin = 16;
        /// <summary>
        /// Footprint of the ordinal marker image in the tour header. The ordinal label reuses this
        /// width and the same left margin, so its centred number sits over the marker.
        /// </summary>
        private static readonly Size TourOrdinalBackgroundSize = new Size(48, 48);
        /// <summary>
        /// Size of the marker image drawn over the mini map. It is centred horizontally, 20 units
        /// below the top of the map.
        /// </summary>
        private static readonly Size MiniMapMarkerSize = new Size(75, 90);

        /// <summary>
        /// Android scroll view that holds all content below the tour header. It is created in
        /// OnViewLoadedNative and is null until then.
        /// </summary>
        public ScrollView ScrollView { get; set; }

        /// <summary>
        /// Shared player for the audio presentation. Its PlaybackCompleted event is subscribed only
        /// while the screen is visible.
        /// </summary>
        [Inject] private IAudioPlayer AudioPlayer { get; set; }
        [Inject] private ITextToSpeechService TextToSpeech { get; set; }

        /// <summary>
        /// One caption for each id in PointOfInterest.ImageIds, in the same order, so a slideshow
        /// image index also indexes this list.
        /// </summary>
        private List<string> ImageCaptions { get; } = new List<string>();

        /// <summary>
        /// Instructions from the cached tour directions that lead from this stop to the next. The
        /// list stays empty outside a tour, at the last stop, or when nothing is cached.
        /// </summary>
        private List<string> Directions { get; } = new List<string>();

        /// <summary>
        /// Buttons laid out in order under the description. The spoken-description button comes
        /// first when there is description text, then share, dictionary, city art and up to three
        /// external links. The audio presentation button is kept out of this list and is placed and
        /// wired on its own.
        /// </summary>
        private List<PointOfInterestDetailButton> Buttons { get; set; } = new List<PointOfInterestDetailButton>();

        /// <summary>
        /// Cards for the tours that include this point. Filled only outside tour-card mode.
        /// </summary>
        private List<TourCard> TourCards { get; } = new List<TourCard>();

        /// <summary>
        /// Parallel to Directions and DirectionsLabels: entry i holds the icon for instruction i,
        /// and OnViewLoadedNative reads it by that index.
        /// </summary>
        private List<IImageView> DirectionsIcons { get; } = new List<IImageView>();

        private List<ILabel> DirectionsLabels { get; } = new List<ILabel>();

        private PointOfInterest PointOfInterest { get; }

        private PointOfInterest NextPointOfInterest { get; }

        private TourType TourType { get; }

        private Tour Tour { get; }

        /// <summary>
        /// Tour-card mode simply means a tour was given. Most layout branches test this flag.
        /// </summary>
        private bool InTourCard => Tour != null;

        /// <summary>
        /// Taken from the tour's entry for this point when that entry has a value, and otherwise
        /// from the point itself.
        /// </summary>
        private string LocationContext { get; }

        /// <summary>
        /// The trimmed extra info, or null when the point's extra info is null or whitespace.
        /// </summary>
        private string ExtraInfoText { get; }

        private string DescriptionText { get; }

        public PointOfInterestDetailController(PointOfInterest pointOfInterest, Tour tour = null)
        {
            PointOfInterest = pointOfInterest;
            Tour = tour;

            // Without a tour, the point's default tour type supplies the colours.
            if (tour == null)
            {
                TourType = Data.GetTourType(PointOfInterest.DefaultTourTypeId);
                LocationContext = PointOfInterest.LocationContext;
                DescriptionText = PointOfInterest.Description;
            }
            else
            {
                TourType = Data.GetTourType(tour.TypeId);
                // FirstOrDefault lets a point that is missing from the tour fall back to its own
                // text here. The lookups further on use First (below) and Single (in
                // OnViewLoadedShared), so a point passed with a tour must appear in it, and
                // exactly once for the ordinal.
                var pointOfInterestInTour = tour.PointsOfInterest.FirstOrDefault(i => i.PointOfInterestId == PointOfInterest.Id);
                LocationContext = pointOfInterestInTour?.LocationContext ?? PointOfInterest.LocationContext;
                DescriptionText = pointOfInterestInTour?.Description ?? PointOfInterest.Description;
            }

            if (PointOfInterest.ImageIds.Any())
            {
                // Each image id must match exactly one image, because Single throws on zero
                // matches or several. The captions keep the ImageIds order.
                var images = PointOfInterest.ImageIds.Select(i => Data.AppData.Images.Single(ii => ii.Id == i));
                ImageCaptions.AddRange(images.Select(i => i.Caption));
            }

            if (!string.IsNullOrWhiteSpace(PointOfInterest.ExtraInfo))
            {
                // Trimmed here because SetExtraInfoCaption trims only the ends of the joined text.
                // Leading whitespace in the extra info would otherwise stay after the caption's
                // newline.
                ExtraInfoText = PointOfInterest.ExtraInfo.Trim();
            }

            if (Tour != null)
            {
                // Finds this stop's position and then takes the next entry. For example, with
                // stops A, B, C and this point B, the index is 1 and entry 2 gives C. At the last
                // stop ElementAtOrDefault returns null, the ?. yields a null id, no point matches,
                // and NextPointOfInterest stays null.
                var thisPointIndex = Array.IndexOf(Tour.PointsOfInterest.ToArray(), Tour.PointsOfInterest.First(i => i.PointOfInterestId == PointOfInterest.Id));
                NextPointOfInterest = Data.AppData.PointsOfInterest.SingleOrDefault(i => i.Id == Tour.PointsOfInterest.ElementAtOrDefault(thisPointIndex + 1)?.PointOfInterestId);
                if (NextPointOfInterest != null)
                {
                    // Only the cached directions whose destination is the next stop are used. With
                    // no matching cache entry, Directions stays empty and the directions section
                    // is skipped.
                    var cachedDirections = Data.GetCachedTourDirectionsAsync(Tour.Id).FirstOrDefault(i => i.DestinationPointOfInterestId == NextPointOfInterest.Id);
                    if (cachedDirections != null)
                    {
                        Directions.AddRange(cachedDirections.Instructions);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the Android hierarchy from the views OnViewLoadedShared created. NameLabel,
        /// Slideshow and TourTypeStripe are used without null checks, while optional views are
        /// guarded with ?. and skipped when null. Views are added in display order, from top to
        /// bottom.
        /// </summary>
        public override void OnViewLoadedNative()
        {
            base.OnViewLoadedNative();

            // As sizes, -1 and -2 follow Android's layout parameter values for matching the parent
            // and wrapping the content. In tour-card mode the whole column is pushed down by
            // TourHeaderYOffset.
            var rootLayout = new LinearLayout(Activity) { Orientation = Orientation.Vertical };
            View.AddView(rootLayout, -1, -2, config =>
            {
                if (Tour != null)
                {
                    config.TopMargin = TourHeaderYOffset.dp();
                }
            });

            // Tour header

            var tourHeaderLayout = new FrameLayout(Activity);
            // The header frame is always added, but it receives children only in tour-card mode.
            // Outside a tour it wraps nothing.
            rootLayout.AddView(tourHeaderLayout, -1, -2);

            if (InTourCard)
            {
                // In tour-card mode the stripe is added invisible (alpha 0) below the header. It
                // still takes its 4-unit height and 10-unit top margin in the column but shows no
                // colour.
                TourTypeStripe.AsNative(v =>
                {
                    v.Alpha = 0;
                    rootLayout.AddView(v, -1, 4.dp(), config =>
                    {
                        config.TopMargin = 10.dp();
                    });
                });
            }

            if (InTourCard)
            {
                // The ordinal marker and its number share the same left margin and width, so the
                // label's centred text lies over the marker image. The marker is nudged up by 5.5.
                TourOrdinalBackground.AsNative<XImageView>(v =>
                {
                    tourHeaderLayout.AddView(v, TourOrdinalBackgroundSize.Width.dp(), TourOrdinalBackgroundSize.Height.dp(), config =>
                    {
                        config.LeftMargin = ContentSideMargin.dp();
                        config.TopMargin = -5.5f.dp();
                    });
                });

                TourOrdinalLabel.AsNative(v =>
                {
                    tourHeaderLayout.AddView(v, TourOrdinalBackgroundSize.Width.dp(), -2, config =>
                    {
                        config.LeftMargin = ContentSideMargin.dp();
                        config.TopMargin = 9.dp();
                    });
                });
            }

            // Content scroll view

            ScrollView = new ScrollView(Activity);
            // With clip-to-padding off, content is drawn through the padded areas while scrolling
            // instead of being cut off at them.
            ScrollView.SetClipToPadding(false);

            if (InTourCard)
            {
                // Tour cards reserve bottom space for the safe-area inset plus 70 plus the side
                // margin. For example, an inset of 20 gives 20 + 70 + 18 = 108 before scaling.
                ScrollView.SetPadding(0, 0, 0, (Environment.WindowSafeAreaInsets.Bottom + 70 + ContentSideMargin).dp());
            }
            else
            {
                // Standalone, the top padding clears the safe-area inset, the navigation bar and
                // the 4-unit stripe fixed above. For example, an inset of 24 and a bar height of
                // 44 give 72 before scaling.
                ScrollView.SetPadding(0, (Environment.WindowSafeAreaInsets.Top + NavigationBarHeight + 4).dp(), 0, (Environment.WindowSafeAreaInsets.Bottom + ContentSideMargin).dp());
            }

            rootLayout.AddView(ScrollView, -1, -2);

            if (!InTourCard)
            {
                // Outside a tour the stripe goes on the outer View rather than into the scroll
                // content, at the bottom edge of the navigation bar. It stays in place while the
                // content scrolls beneath it.
                TourTypeStripe.AsNative(v =>
                {
                    View.AddView(v, -1, 4.dp(), config =>
                    {
                        config.TopMargin = (Environment.WindowSafeAreaInsets.Top + NavigationBarHeight).dp();
                    });
                });
            }

            var contentLayout = new LinearLayout(Activity) { Orientation = Orientation.Vertical };
            // The content gets side padding of ContentSideMargin. Text views add 9 more on each
            // side through their own margins, while the slideshow, panels and buttons span the
            // padded width.
            contentLayout.SetPadding(ContentSideMargin.dp(), 0, ContentSideMargin.dp(), 0);
            // With clipping off, children can draw beyond their bounds and into the padding, such
            // as the elevation shadows set on the slideshow and the mini map container.
            contentLayout.SetClipChildren(false);
            contentLayout.SetClipToPadding(false);
            ScrollView.AddView(contentLayout, -1, -2);

            if (!InTourCard)
            {
                TourTypeLabel.AsNative(v =>
                {
                    contentLayout.AddView(v, -1, -2, config =>
                    {
                        config.TopMargin = TypeLabelYOffset.dp();
                        config.LeftMargin = config.RightMargin = 9.dp();
                    });
                });
            }

            // In tour-card mode the name sits in the header frame, at the same left margin and top
            // offset as the ordinal marker. Otherwise it heads the scroll content, under the tour
            // type label.
            NameLabel.AsNative(v =>
            {
                if (InTourCard)
                {
                    tourHeaderLayout.AddView(v, -1, -2, config =>
                    {
                        config.LeftMargin = ContentSideMargin.dp();
                        config.TopMargin = -5.5f.dp();
                    });
                }
                else
                {
                    contentLayout.AddView(v, -1, -2, config =>
                    {
                        config.LeftMargin = config.RightMargin = 9.dp();
                    });
                }
            });

            Slideshow.AsNative(v =>
            {
                v.Elevation = 8.dp();
                // The height is 250 in tour-card mode and 300 otherwise, from SlideshowHeight.
                // Only the standalone layout adds a 15-unit gap above it.
                contentLayout.AddView(v, -1, SlideshowHeight.dp(), config =>
                {
                    if (Tour == null)
                    {
                        config.TopMargin = 15.dp();
                    }
                });
            });

            // Present only when there are image captions or extra info. Its text follows the slide
            // currently shown.
            ExtraInfoCaptionLabel?.AsNative(v =>
            {
                contentLayout.AddView(v, -1, -2, config =>
                {
                    config.TopMargin = 13.dp();
                    config.LeftMargin = config.RightMargin = 9.dp();
                });
            });

            // Builds a rounded panel that holds one horizontal row. The row has a fixed icon
            // column 64 wide and a label that takes the remaining width through weight 1 and zero
            // width.
            LocationContextPanel?.AsNative(v =>
            {
                var itemLayout = new LinearLayout(Activity) { Orientation = Orientation.Horizontal };

                LocationContextPanel.AsNative<XContainerView>(v =>
                {
                    contentLayout.AddView(v, -1, -2, config =>
                    {
                        config.TopMargin = LocationContextTopMargin.dp();
                    });

                    v.AddView(itemLayout, -1, -2);
                });

                // Shared vertical padding of 10, used for the icon margins and the label padding.
                // The icon gets 3 more on top, so it has 13 above and 10 below.
                var vPadding = LocationContextItemPadding.dp();

                LocationContextIcon.AsNative<XImageView>(v =>
                {
                    itemLayout.AddView(v, LocationContextLeftPadding.dp(), -2, config =>
                    {
                        config.TopMargin = vPadding + 3.dp();
                        config.BottomMargin = vPadding;
                    });
                });

                LocationContextLabel.AsNative<XLabel>(v =>
                {
                    v.SetPadding(0, vPadding, LocationContextRightPadding.dp(), vPadding);

                    itemLayout.AddView(v, 0, -2, config =>
                    {
                        config.Weight = 1;
                    });
                });
            });

            AudioCaptionLabel?.AsNative(v =>
            {
                contentLayout.AddView(v, -1, -2, config =>
                {
                    config.TopMargin = AudioPresentationButtonYOffset.dp();
                    // The negative bottom margin offsets the audio button's own top margin and
                    // draws the caption closer to it: 25 minus 16 leaves a gap of 9.
                    config.BottomMargin = -TourCardMargin.dp();
                    config.LeftMargin = config.RightMargin = 9.dp();
                });
            });

            AudioPresentationButton?.AsNative(v =>
            {
                contentLayout.AddView(v, -1, 50.dp(), config =>
                {
                    config.TopMargin = AudioPresentationButtonYOffset.dp();
                });
            });

            AudioTranscriptButton?.AsNative(v =>
            {
                // Fixed at 160 by 36 and centred horizontally, 10 below the audio button.
                contentLayout.AddView(v, AudioTranscriptButtonWidth.dp(), AudioTranscriptButtonHeight.dp(), config =>
                {
                    config.TopMargin = 10.dp();
                    config.Gravity = GravityFlags.CenterHorizontal;
                });
            });

            DescriptionLabel?.AsNative(v =>
            {
                contentLayout.AddView(v, -1, -2, config =>
                {
                    config.TopMargin = 40.dp();
                    config.LeftMargin = config.RightMargin = 9.dp();
                });
            });

            if (!InTourCard)
            {
                // The mini map is standalone-only. It is a tappable frame that holds the static
                // map image filling it and the point's marker on top.
                this.CreateView<XContainerView>(v =>
                {
                    v.Elevation = 8.dp();
                    contentLayout.AddView(v, -1, MiniMapHeight.dp(), config =>
                    {
                        config.TopMargin = 27.dp();
                        config.BottomMargin = MiniMapBottomMargin.dp();
                    });

                    MiniMapView.AsNative(miniMapView =>
                    {
                        // The click listener is set on the container, not on the map image, and
                        // opens the full map through OnMiniMapActioned.
                        v.SetOnClickListener(new OnClickListener(b => OnMiniMapActioned()));
                        v.AddView(miniMapView, -1, -1);
                    });

                    MiniMapMarkerView.AsNative(miniMapMarkerView =>
                    {
                        v.AddView(miniMapMarkerView, MiniMapMarkerSize.Width.dp(), MiniMapMarkerSize.Height.dp(), config =>
                        {
                            config.Gravity = GravityFlags.CenterHorizontal;
                            config.TopMargin = 20.dp();
                        });
                    });
                });
            }

            // Each button spans the full width, is 50 high with a gap of 8 above, and follows the
            // Buttons order.
            foreach (var i in Buttons)
            {
                i.AsNative(v =>
                {
                    contentLayout.AddView(v, -1, 50.dp(), config =>
                    {
                        config.TopMargin = 8.dp();
                    });
                });
            }

            // TourCards is empty in tour-card mode, so this section appears only on the standalone
            // screen.
            if (TourCards.Any())
            {
                FeaturedInToursLabel.AsNative(v =>
                {
                    contentLayout.AddView(v, -1, -2, config =>
                    {
                        config.TopMargin = 45.dp();
                        config.LeftMargin = config.RightMargin = 9.dp();
                    });
                });

                foreach (var i in TourCards)
                {
                    i.AsNative(v =>
                    {
                        // The card height comes from the large size mode the cards were created
                        // with in OnViewLoadedShared.
                        contentLayout.AddView(v, -1, TourCard.HeightForMode(TourCard.SizeMode.Large).dp(), config =>
                        {
                            config.TopMargin = 16.dp();
                        });
                    });
                }
            }

            if (Directions.Any())
            {
                // This condition must match the one in OnViewLoadedShared, because the icons and
                // labels read below by index exist only when it holds. Since && binds tighter than
                // ||, it reads: no tour, or a tour that shows duration and distance and has
                // waypoints.
                if (Tour == null || Tour.HideDurationDistance == false && Tour.Waypoints.Length > 0)
                {
                    DirectionsHeaderLabel.AsNative(v =>
                    {
                        contentLayout.AddView(v, -1, -2, config =>
                        {
                            config.TopMargin = 45.dp();
                            config.LeftMargin = config.RightMargin = 9.dp();
                        });
                    });

                    var listLayout = new LinearLayout(Activity) { Orientation = Orientation.Vertical };
                    listLayout.SetPadding(0, 5.dp(), 0, 5.dp());

                    DirectionsPanel.AsNative<XContainerView>(v =>
                    {
                        contentLayout.AddView(v, -1, -2, config =>
                        {
                            config.TopMargin = LocationContextTopMargin.dp();
                        });

                        v.AddView(listLayout, -1, -2);
                    });

                    // Rows follow the Directions order, with a 1-unit white separator before every
                    // row but the first, so n instructions give n - 1 separators.
                    for (var i = 0; i < Directions.Count; i++)
                    {
                        var vPadding = LocationContextItemPadding.dp();

                        if (i > 0)
                        {
                            var separator = new View(Activity);
                            separator.SetBackgroundColor((Color)Colour.White);
                            listLayout.AddView(separator, -1, 1.dp());
                        }

                        var itemLayout = new LinearLayout(Activity) { Orientation = Orientation.Horizontal };
                        listLayout.AddView(itemLayout, -1, -2);

                        DirectionsIcons[i].AsNative<XImageView>(v =>
                        {
                            itemLayout.AddView(v, LocationContextLeftPadding.dp(), -2, config =>
                            {
                                config.TopMargin = vPadding + 3.dp();
                                config.BottomMargin = vPadding;
                            });
                        });

                        DirectionsLabels[i].AsNative<XLabel>(v =>
                        {
                            v.SetPadding(0, vPadding, LocationContextRightPadding.dp(), vPadding);

                            itemLayout.AddView(v, 0, -2, config =>
                            {
                                config.Weight = 1;
                            });
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Slideshow height before scaling: 250 in tour-card mode, 300 standalone.
        /// </summary>
        private int SlideshowHeight
        {
            get
            {
                if (InTourCard) return 250;

                return 300;
            }
        }

        /// <summary>
        /// Goes with the standalone layout, which offsets the stripe and the scroll padding by
        /// NavigationBarHeight itself.
        /// </summary>
        public override bool NavigationBarIsTranslucent => true;

        public override bool NavigationBarHasLightContent => false;

        /// <summary>
        /// The views below are created in OnViewLoadedShared. Those tied to optional content stay
        /// null when that content is missing, and OnViewLoadedNative skips them.
        /// </summary>
        private IContainerView TourTypeStripe { get; set; }

        private ILabel TourTypeLabel { get; set; }

        private IImageView TourOrdinalBackground { get; set; }

        private ILabel TourOrdinalLabel { get; set; }

        private ILabel NameLabel { get; set; }

        private PointOfInterestSlideshow Slideshow { get; set; }

        private ILabel ExtraInfoCaptionLabel { get; set; }

        private IContainerView LocationContextPanel { get; set; }

        private IImageView LocationContextIcon { get; set; }

        private ILabel LocationContextLabel { get; set; }

        private PointOfInterestDetailButton AudioPresentationButton { get; set; }

        private ILabel AudioCaptionLabel { get; set; }

        private ITextButton AudioTranscriptButton { get; set; }

        private ILabel DescriptionLabel { get; set; }

        private IImageView MiniMapView { get; set; }

        private IImageView MiniMapMarkerView { get; set; }

        /// <summary>
        /// The spoken-description button. It is created only when there is description text and,
        /// unlike the audio presentation button, it is kept in Buttons.
        /// </summary>
        private PointOfInterestDetailButton AudioDescriptionButton { get; set; }

        private ILabel FeaturedInToursLabel { get; set; }

        private ILabel DirectionsHeaderLabel { get; set; }

        private IContainerView DirectionsPanel { get; set; }

        /// <summary>
        /// Creates the cross-platform views and fills Buttons, TourCards, DirectionsIcons and
        /// DirectionsLabels, and it must run before OnViewLoadedNative. Each optional view is
        /// created only when its data is present, which the null checks in OnViewLoadedNative rely
        /// on.
        /// </summary>
        public override void OnViewLoadedShared()
        {
            base.OnViewLoadedShared();

            // Tour cards leave the background unset. Only the standalone screen paints the main
            // background colour.
            if (Tour == null)
            {
                View.BackgroundColour = Theme.MainBackgroundColour;
            }

            TourTypeStripe = this.CreateView<IContainerView>(v =>
            {
                v.BackgroundColour = Colour.FromString(TourType.Colour);
            });

            if (InTourCard)
            {
                TourOrdinalBackground = this.CreateView<IImageView>(v =>
                {
                    // The marker image loads on a background task and is assigned back on the UI
                    // thread. The view is empty until then.
                    Task.Run(async () =>
                    {
                        var image = await Images.LoadLargePointOfInterestOrdinalMarkerAsync(TourType.Colour);
                        Environment.InvokeOnUIThread(() => v.Image = image);
                    });
                });

                TourOrdinalLabel = this.CreateView<ILabel>(v =>
                {
                    // The ordinal is this point's 1-based position in the tour's list, so the
                    // third entry shows "3". Single throws unless the point appears exactly once.
                    var pointOfInterestIndex = Array.IndexOf(Tour.PointsOfInterest, Tour.PointsOfInterest.Single(i => i.PointOfInterestId == PointOfInterest.Id));
                    var ordinal = pointOfInterestIndex + 1;
                    v.Font = Theme.BoldFont(11.5f);
                    v.TextColour = Theme.TextLightColour;
                    v.HorizontalGravity = HorizontalGravity.Centre;
                    v.Text = ordinal.ToString();
                });
            }
            else
            {
                TourTypeLabel = this.CreateView<ILabel>(v =>
                {
                    v.Font = Theme.RegularFont(14);
                    v.TextColour = Colour.FromString(TourType.Colour);
                    v.Text = TourType.ShortName;
                });
            }

            NameLabel = this.CreateView<ILabel>(v =>
            {
                v.MaximumLines = 0;
                // The name uses a bold font of 18 in tour cards, reusing the value of
                // ContentSideMargin, and 34 on the standalone screen.
                v.Font = Theme.BoldFont(InTourCard ? ContentSideMargin : 34);
                v.TextColour = Theme.TextDarkColour;
                v.Text = PointOfInterest.Name;
            });

            Slideshow = new PointOfInterestSlideshow(PointOfInterest);
            // The slideshow is built directly from the point rather than through CreateView.
            Slideshow.BackgroundColour = Theme.SkeletonBackgroundColour;
            Slideshow.SetCornerRadius(20);

            if (ImageCaptions.Any() || !string.IsNullOrWhiteSpace(ExtraInfoText))
            {
                ExtraInfoCaptionLabel = this.CreateView<ILabel>(v =>
                {
                    v.MaximumLines = 0;
                    v.Font = Theme.RegularItalicFont(14);
                    v.TextColour = Theme.TextDarkColour.WithAlpha(0.5);
                });
                
                // Starts with the first image's caption. When there are no captions it shows only
                // the extra info.
                SetExtraInfoCaption(ImageCaptions.FirstOrDefault());
            }

            if (!string.IsNullOrWhiteSpace(LocationContext))
            {
                LocationContextPanel = this.CreateView<IContainerView>(v =>
                {
                    v.BackgroundColour = Theme.SkeletonBackgroundColour;
                    v.SetCornerRadius(10);
                });

                LocationContextIcon = this.CreateView<IImageView>(v =>
                {
                    // The icon is tinted with the tour type colour and left unscaled at its drawn
                    // size.
                    v.Image = Images.GetIcon("location-context", new Size(24, 24), 22, Colour.FromString(TourType.Colour));
                    v.ScaleMode = ImageScaleMode.None;
                });

                LocationContextLabel = this.CreateView<ILabel>(v =>
                {
                    v.MaximumLines = 0;
                    v.Font = Theme.RegularFont(14);
                    v.TextColour = Theme.TextDarkColour;
                    v.Text = LocationContext;
                });
            }

            // The audio section exists only when the point has an audio file name. The caption and
            // the transcript button depend on the same check.
            if (PointOfInterest.AudioFilename != null)
            {
                AudioPresentationButton = this.CreateView<PointOfInterestDetailButton>(v =>
                {
                    // OnButtonActioned finds this button by matching the play label, not this URI.
                    v.Definition = new PointOfInterestDetailButton.ButtonDefinition(Strings.AudioPresentationButtonPlayLabel, new Uri("listen://"), "listen");
                });

                if (!string.IsNullOrWhiteSpace(PointOfInterest.AudioCaption))
                {
                    AudioCaptionLabel = this.CreateView<ILabel>(v =>
                    {
                        v.MaximumLines = 0;
                        v.Font = Theme.RegularFont(14);
                        v.TextColour = Theme.TextDarkColour;
                        v.Text = PointOfInterest.AudioCaption;
                    });
                }

                AudioTranscriptButton = this.CreateView<ITextButton>(v =>
                {
                    v.CornerRadius = 10;
                    v.BorderColour = Theme.TextDarkColour.WithAlpha(0.5);
                    v.BackgroundColour = Theme.MainBackgroundColour;
                    v.HighlightedBackgroundColour = Theme.TextDarkColour;
                    v.TextColour = Theme.TextDarkColour;
                    v.HighlightedTextColour = Theme.MainBackgroundColour;
                    v.Font = Theme.BoldFont(12);
                    v.Text = Strings.AudioTranscriptButtonLabel;
                    // Subscribed once here rather than in the appear and disappear pair, so this
                    // handler stays attached for the life of the view.
                    v.Actioned += OnAudioTranscriptButtonActioned;
                });
            }

            if (!string.IsNullOrWhiteSpace(DescriptionText))
            {
                DescriptionLabel = this.CreateView<ILabel>(v =>
                {
                    v.MaximumLines = 0;
                    v.Font = Theme.RegularFont(18);
                    v.TextColour = Theme.TextDarkColour;
                    v.Text = DescriptionText;
                });
            }

            if (!InTourCard)
            {
                MiniMapView = this.CreateView<IImageView>(v =>
                {
                    v.BackgroundColour = Theme.SkeletonBackgroundColour;
                    v.SetCornerRadius(10);
                    v.ScaleMode = ImageScaleMode.AspectFill;

                    // Takes the first two path segments of the Mapbox style URI as the owner and
                    // the style id. For example, a style path of /owner/style gives the parts
                    // owner and style.
                    var parts = Theme.MapboxStyleUri.GetComponents(UriComponents.Path, UriFormat.Unescaped).Split('/', StringSplitOptions.RemoveEmptyEntries);

                    // The square image size is the screen width minus both side margins, rounded
                    // up. For example, a width of 390 gives 354, which is requested as 354x354 at
                    // @2x.
                    var sizeMax = (int)Math.Ceiling(Environment.ScreenWidth - ContentSideMargin * 2);
                    // Invariant formatting keeps a decimal point in the coordinates whatever the
                    // device culture. The request uses six decimals and zoom 15, with the logo and
                    // attribution turned off.
                    var url = FormattableString.Invariant($"https://api.mapbox.com/styles/v1/{parts[0]}/{parts[1]}/static/{PointOfInterest.Longitude:f6},{PointOfInterest.Latitude:f6},15/{sizeMax}x{sizeMax}@2x?logo=false&attribution=false&access_token={Environment.Settings.MapboxToken}");

                    v.SetImageFromURL(new Uri(url), null);
                });

                MiniMapMarkerView = this.CreateView<IImageView>(v =>
                {
                    Task.Run(async () =>
                    {
                        var image = await Images.LoadLargePointOfInterestMarkerAsync(PointOfInterest);
                        Environment.InvokeOnUIThread(() =>
                        {
                            v.Image = image;
                            v.ScaleMode = ImageScaleMode.AspectFit;
                        });
                    });
                });
            }

            // This is the first item added to Buttons, so when it exists the spoken-description
            // button comes before every link button.
            if (!string.IsNullOrWhiteSpace(DescriptionText))
            {
                AudioDescriptionButton = this.CreateView<PointOfInterestDetailButton>();
                AudioDescriptionButton.Definition = new PointOfInterestDetailButton.ButtonDefinition(Strings.DescriptionVoiceoverButtonPlayLabel, new Uri("speak://"), "listen");
                Buttons.Add(AudioDescriptionButton);
            }

            // Definitions are collected in display order. Share comes first and only in a tour,
            // then dictionary and city art when their URLs parse as absolute URIs, then each
            // external link that has both a label and an absolute URL.
            var buttonDefinitions = new List<PointOfInterestDetailButton.ButtonDefinition>();

            if (Tour != null)
            {
                buttonDefinitions.Add(new PointOfInterestDetailButton.ButtonDefinition(Strings.ShareLabel, new Uri("share://"), "share"));
            }

            if (Uri.TryCreate(PointOfInterest.DictionaryUrl, UriKind.Absolute, out var dictionaryUri))
            {
                buttonDefinitions.Add(new PointOfInterestDetailButton.ButtonDefinition(Strings.DictionaryOfSydneyLabel, dictionaryUri, "external-link"));
            }

            if (Uri.TryCreate(PointOfInterest.CityArtUrl, UriKind.Absolute, out var cityArtUri))
            {
                buttonDefinitions.Add(new PointOfInterestDetailButton.ButtonDefinition(Strings.CityArtLabel, cityArtUri, "external-link"));
            }

            if (PointOfInterest.ExternalLink1Label != null && Uri.TryCreate(PointOfInterest.ExternalLink1Url, UriKind.Absolute, out var externalLink1Uri))
            {
                buttonDefinitions.Add(new PointOfInterestDetailButton.ButtonDefinition(PointOfInterest.ExternalLink1Label, externalLink1Uri, "external-link"));
            }

            if (PointOfInterest.ExternalLink2Label != null && Uri.TryCreate(PointOfInterest.ExternalLink2Url, UriKind.Absolute, out var externalLink2Uri))
            {
                buttonDefinitions.Add(new PointOfInterestDetailButton.ButtonDefinition(PointOfInterest.ExternalLink2Label, externalLink2Uri, "external-link"));
            }

            if (PointOfInterest.ExternalLink3Label != null && Uri.TryCreate(PointOfInterest.ExternalLink3Url, UriKind.Absolute, out var externalLink3Uri))
            {
                buttonDefinitions.Add(new PointOfInterestDetailButton.ButtonDefinition(PointOfInterest.ExternalLink3Label, externalLink3Uri, "external-link"));
            }

            Buttons.AddRange(buttonDefinitions.Select(buttonDefinition => this.CreateView<PointOfInterestDetailButton>(v => v.Definition = buttonDefinition)));

            if (!InTourCard)
            {
                // Every tour that lists this point, in the order of the tours' Ordinal values.
                var featuredInTours = Data.AppData.Tours
                    .Where(i => i.PointsOfInterest.Select(b => b.PointOfInterestId).Contains(PointOfInterest.Id))
                    .OrderBy(i => i.Ordinal)
                    .ToArray();

                if (featuredInTours.Any())
                {
                    FeaturedInToursLabel = this.CreateView<ILabel>(v =>
                    {
                        v.Font = Theme.BoldFont(22);
                        v.TextColour = Theme.TextDarkColour;
                        v.Text = Strings.FeaturedInToursLabel;
                    });

                    TourCards.AddRange(featuredInTours.Select(i =>
                    {
                        var tourCard = new TourCard(i, TourCard.SizeMode.Large);
                        tourCard.Actioned = OnTourCardActioned;
                        return tourCard;
                    }));
                }
            }

            if (Directions.Any())
            {
                if (Tour == null || Tour.HideDurationDistance == false && Tour.Waypoints.Length > 0)
                {
                    DirectionsHeaderLabel = this.CreateView<ILabel>(v =>
                    {
                        v.MaximumLines = 0;
                        v.Font = Theme.BoldFont(16);
                        v.TextColour = Theme.TextDarkColour;
                        // The header names the next stop. It is non-null here because Directions
                        // is filled only when a next stop was found.
                        v.Text = string.Format(Strings.DirectionsHeaderLabel, NextPointOfInterest.Name);
                    });

                    DirectionsPanel = this.CreateView<IContainerView>(v =>
                    {
                        v.BackgroundColour = Theme.SkeletonBackgroundColour;
                        v.SetCornerRadius(10);
                    });

                    // Adds one icon and one label for each instruction, in step, so index i
                    // matches Directions[i] in OnViewLoadedNative.
                    foreach (var item in Directions)
                    {
                        DirectionsIcons.Add(this.CreateView<IImageView>(v =>
                        {
                            v.Image = Images.GetIcon("location-context", new Size(24, 24), 22, Colour.FromString(TourType.Colour));
                            v.ScaleMode = ImageScaleMode.None;
                        }));

                        DirectionsLabels.Add(this.CreateView<ILabel>(v =>
                        {
                            v.MaximumLines = 0;
                            v.Font = Theme.RegularFont(14);
                            v.TextColour = Theme.TextDarkColour;
                            v.Text = item;
                        }));
                    }
                }
            }
        }

        public override void OnViewAppearedShared(bool animated)
        {
            // Each subscription here is paired with a removal in OnViewDisappearingShared. Without
            // that pairing, every return to the screen would add the handlers again and one tap
            // would fire them more than once.
            base.OnViewAppearedShared(animated);

            // Subscribe to buttons

            Slideshow.ImageActioned += OnSlideshowImageActioned;
            Slideshow.ImageChanged += OnSlideshowImageChanged;
            Slideshow.Rebind();

            if (AudioPresentationButton != null)
            {
                AudioPlayer.PlaybackCompleted += OnAudioPlayerPlaybackCompleted;
                // The audio presentation button is not in Buttons, so it is wired here on its own.
                AudioPresentationButton.Actioned += OnButtonActioned;
            }

            if (AudioDescriptionButton != null)
            {
                // The spoken-description button gets its tap handler through the Buttons loop
                // below. Only the completion event needs wiring here.
                TextToSpeech.SpeakingCompleted += OnDescriptionSpeakingCompleted;
            }

            foreach (var i in Buttons)
            {
                i.Actioned += OnButtonActioned;
            }
        }

        public override void OnViewDisappearingShared(bool animated)
        {
            base.OnViewDisappearingShared(animated);

            // Unsubscribe from buttons

            Slideshow.ImageActioned -= OnSlideshowImageActioned;
            Slideshow.ImageChanged -= OnSlideshowImageChanged;
            Slideshow.Unbind();

            // Audio and speech are paused unconditionally, so leaving the screen stops any
            // playback. Removing a handler that was never added, as when there is no audio, has no
            // effect on a C# event.
            AudioPlayer.Pause();
            AudioPlayer.PlaybackCompleted -= OnAudioPlayerPlaybackCompleted;

            TextToSpeech.PauseSpeaking();
            TextToSpeech.SpeakingCompleted -= OnDescriptionSpeakingCompleted;

            if (AudioPresentationButton != null)
            {
                AudioPresentationButton.Actioned -= OnButtonActioned;
            }

            foreach (var i in Buttons)
            {
                i.Actioned -= OnButtonActioned;
            }
        }

        private void OnAudioTranscriptButtonActioned(object sender, EventArgs e)
        {
            // The transcript is plain text with newlines. Turning them into <br> keeps the line
            // breaks when it is shown as HTML in the modal browser.
            var html = PointOfInterest.AudioTranscript.Replace("\n", "<br>");
            var webBrowserController = new WebBrowserController(html, PointOfInterest.Name);
            var modal = new ModalController(webBrowserController);
            modal.Present(this);
        }

        private void OnMiniMapActioned()
        {
            // Opens a full map of this point inside a navigation controller presented modally,
            // titled with the point's name.
            var mapController = new PointOfInterestMapController(PointOfInterest);
            mapController.NavigationItem.Title = PointOfInterest.Name;

            var modal = new ModalController(new NavigationController(mapController, true));
            modal.Present(this);
        }

        /// <summary>
        /// Routes a tap by comparing the button definition's label with the localised strings, so a
        /// label equal to the play, voiceover or share string selects that action. Any other label
        /// is treated as a link, logged and opened in the in-app browser.
        /// </summary>
        private void OnButtonActioned(object sender, EventArgs e)
        {
            var button = (PointOfInterestDetailButton)sender;

            if (button.Definition.Label == Strings.AudioPresentationButtonPlayLabel)
            {
                ToggleAudioPresentation();
            }
            else if (button.Definition.Label == Strings.DescriptionVoiceoverButtonPlayLabel)
            {
                ToggleAudioDescription();
            }
            else if (button.Definition.Label == Strings.ShareLabel)
            {
                if (Tour != null)  // Make sure in tours to avoid getting from featured in tours
                {
                    Analytics.TrackEvents(new AnalyticsEvent(AnalyticsEventType.Walks, new Dictionary<string, string>()
                    {
                        {"walk_name", Tour.Name },
                        {"poi_name", PointOfInterest.Name },
                        { "screenname", $"Points of Interest - {PointOfInterest.Name}"},
                        { "screenclass", GetType().Name }
                    }));

                    SharePointOfInterest();
                }
            }
            else
            {
                // Track for each button
                Analytics.TrackEvents(new AnalyticsEvent(AnalyticsEventType.ExternalLink, new Dictionary<string, string>()
                {
                    {"action", button.Definition.Label},
                    {"poi_name", PointOfInterest.Name },
                    { "screenname", $"Points of Interest - {PointOfInterest.Name}"},
                    { "screenclass", GetType().Name }
                }));

                OpenUrl(button.Definition.Url);
            }
        }

        private void OnTourCardActioned(TourCard tourCard)
        {
            // Logs which tour was picked from this point, then pushes that tour's intro onto the
            // current navigation stack.
            Analytics.TrackEvents(new AnalyticsEvent(AnalyticsEventType.Walks, new Dictionary<string, string>()
            {
                {"walk_name", tourCard.Tour.Name },
                {"poi_name", PointOfInterest.Name },
                { "screenname", $"Points of Interest - {PointOfInterest.Name}" },
                { "screenclass", GetType().Name }
            }));

            var tourController = new TourIntroController(tourCard.Tour);
            NavigationController.PushController(tourController, true);
        }

        /// <summary>
        /// Handles three states. If this point's audio is playing, it pauses. If it is loaded but
        /// paused, it resumes. If another URL or none is loaded, it loads this one on a background
        /// task and shows the loading state until playback starts. Only the pause and a fresh play
        /// are logged.
        /// </summary>
        private void ToggleAudioPresentation()
        {
            var url = Data.GetPointOfInterestAudioUrl(PointOfInterest);

            if (AudioPlayer.IsPlaying && url == AudioPlayer.CurrentUrl)
            {
                AudioPlayer.Pause();
                SetAudioPresentationButtonState(false);

                Analytics.TrackEvents(new AnalyticsEvent(AnalyticsEventType.Audio, new Dictionary<string, string>()
                {
                    {"action", "Pause" },
                    {"poi_name", PointOfInterest.Name },
                    { "screenname", $"Points of Interest - {PointOfInterest.Name}"},
                    { "screenclass", GetType().Name }
                }));
            }
            else if (url == AudioPlayer.CurrentUrl)
            {
                AudioPlayer.Play();
                SetAudioPresentationButtonState(false);
            }
            else
            {
                Task.Run(async () =>
                {
                    try
                    {
                        // Runs on a worker thread. SetAudioPresentationButtonState moves its work
                        // onto the UI thread.
                        SetAudioPresentationButtonState(true);

                        await AudioPlayer.LoadUrlAsync(url);

                        AudioPlayer.Play();
                        SetAudioPresentationButtonState(false);

                        Analytics.TrackEvents(new AnalyticsEvent(AnalyticsEventType.Audio, new Dictionary<string, string>()
                        {
                            {"action", "Play" },
                            {"poi_name", PointOfInterest.Name }, 
                            { "screenname", $"Points of Interest - {PointOfInterest.Name}"},
                            { "screenclass", GetType().Name }
                        }));
                    }
                    catch (Exception e)
                    {
                        // On failure the button returns to idle, and ShowError raises the alert on
                        // the UI thread.
                        Log.Error($"Failed to load audio file at {url}", e);

                        SetAudioPresentationButtonState(false);
                        ShowError(Strings.AudioPresentationLoadFailedMessage);
                    }
                });
            }
        }

        private void ToggleAudioDescription()
        {
            // The spoken text is the name plus the description. The same join is compared with
            // CurrentText to tell whether the loaded speech belongs to this screen.
            var text = PointOfInterest.Name + "\n" + DescriptionText;

            if (TextToSpeech.IsSpeaking && text == TextToSpeech.CurrentText)
            {
                TextToSpeech.PauseSpeaking();
                SetAudioDescriptionButtonState(false);
            }
            else if (text == TextToSpeech.CurrentText)
            {
                TextToSpeech.Speak();
                SetAudioDescriptionButtonState(false);
            }
            else
            {
                // New text is prepared with InitAsync on a background task before speaking. A
                // failure resets the button and shows an alert.
                Task.Run(async () =>
                {
                    try
                    {
                        SetAudioDescriptionButtonState(true);

                        await TextToSpeech.InitAsync(text);

                        TextToSpeech.Speak();
                        SetAudioDescriptionButtonState(false);
                    }
                    catch (Exception e)
                    {
                        Log.Error($"Failed to load text-to-speech for {text}", e);

                        SetAudioDescriptionButtonState(false);
                        ShowError(Strings.DescriptionVoiceoverLoadFailedMessage);
                    }
                });
            }
        }

        /// <summary>
        /// Shares the whole tour rather than the point, and does nothing without a tour.
        /// </summary>
        private void SharePointOfInterest()
        {
            if (Tour != null)
            {
                ShareService.ShareTourAsync(Tour, this);
            }
        }

        private void OpenUrl(Uri url)
        {
            // Link buttons open in an in-app web browser that is shown modally with the default
            // title.
            var webBrowserController = new WebBrowserController(url, Strings.WebBrowserDefaultTitle);
            var modal = new ModalController(webBrowserController);
            modal.Present(this);
        }

        /// <summary>
        /// Sets the icon and text on the UI thread, so background tasks can call it. While loading
        /// it shows the pause icon with the loading label; otherwise it shows pause or play
        /// depending on AudioPlayer.IsPlaying.
        /// </summary>
        private void SetAudioPresentationButtonState(bool isLoading)
        {
            if (AudioPresentationButton != null)
            {
                Environment.InvokeOnUIThread(() =>
                {   
                    WelbeBex.Xplat.UI.Image icon;
                    string text;
                    
                    if (isLoading)
                    {
                        icon = Images.GetIcon<FontAwesomeProSolid>("pause", 23, Colour.White);
                        text = Strings.AudioPresentationButtonLoadingLabel;
                    }
                    else if (AudioPlayer.IsPlaying)
                    {
                        icon = Images.GetIcon<FontAwesomeProSolid>("pause", 23, Colour.White);
                        text = Strings.AudioPresentationButtonPauseLabel;
                    }
                    else
                    {
                        icon = Images.GetIcon<FontAwesomeProSolid>("play", 23, Colour.White);
                        text = Strings.AudioPresentationButtonPlayLabel;
                    }

                    AudioPresentationButton.Icon = AudioPresentationButton.HighlightedIcon = icon;
                    AudioPresentationButton.Text = text;
                });
            }
        }

        /// <summary>
        /// Follows the same pattern for the spoken-description button. The loading state shows the
        /// pause icon and the pause label, because there is no separate loading label.
        /// </summary>
        private void SetAudioDescriptionButtonState(bool isLoading)
        {
            if (AudioDescriptionButton != null)
            {
                Environment.InvokeOnUIThread(() =>
                {   
                    WelbeBex.Xplat.UI.Image icon;
                    string text;

                    if (isLoading)
                    {
                        icon = Images.GetIcon<FontAwesomeProSolid>("pause", 23, Colour.White);
                        text = Strings.DescriptionVoiceoverButtonPauseLabel;
                    }
                    else if (TextToSpeech.IsSpeaking)
                    {
                        icon = Images.GetIcon<FontAwesomeProSolid>("pause", 23, Colour.White);
                        text = Strings.DescriptionVoiceoverButtonPauseLabel;
                    }
                    else
                    {
                        icon = Images.GetIcon<FontAwesomeProSolid>("play", 23, Colour.White);
                        text = Strings.DescriptionVoiceoverButtonPlayLabel;
                    }

                    AudioDescriptionButton.Icon = AudioDescriptionButton.HighlightedIcon = icon;
                    AudioDescriptionButton.Text = text;
                });
            }
        }

        private void OnAudioPlayerPlaybackCompleted(object sender, EventArgs e)
        {
            // Re-evaluates IsPlaying to reset the button after playback ends, then logs a Complete
            // event.
            SetAudioPresentationButtonState(false);

            Analytics.TrackEvents(new AnalyticsEvent(AnalyticsEventType.Audio, new Dictionary<string, string>()
            {
                {"action", "Complete" },
                {"poi_name", PointOfInterest.Name },
                { "screenname", $"Points of Interest - {PointOfInterest.Name}"},
                { "screenclass", GetType().Name }
            }));
        }

        private void OnDescriptionSpeakingCompleted(object sender, EventArgs e)
        {
            SetAudioDescriptionButtonState(false);
        }

        private void OnSlideshowImageActioned(object sender, PointOfInterestSlideshow.EventArgs e)
        {
            // Uses the images whose ids appear in ImageIds, in ImageIds order, so the slide index
            // matches.
            var pointOfInterestImages = PointOfInterest.ImageIds.Select(id => Data.AppData.Images.Single(i => i.Id == id)).ToArray();
            // Opens the full-screen gallery at the index of the tapped image.
            var sliderController = new FullScreenImagesGallery(this, pointOfInterestImages, PointOfInterest, null, e.ImageIndex);
            sliderController.Show();
        }

        private void OnSlideshowImageChanged(object sender, PointOfInterestSlideshow.EventArgs e)
        {
            // ImageCaptions follows the ImageIds order, so the slide index selects the caption of
            // the image now showing.
            var caption = ImageCaptions[e.ImageIndex];
            SetExtraInfoCaption(caption);
        }

        private void SetExtraInfoCaption(string imageCaption)
        {
            // Joins the caption and the extra info with a newline and trims the result, so either
            // part may be missing. A null caption with extra info "Open daily" gives "Open daily",
            // and a caption with no extra info loses the trailing newline.
            var text = (imageCaption + "\n" + ExtraInfoText).Trim();
            ExtraInfoCaptionLabel.Text = text;
        }

        private void ShowError(string message)
        {
            // Alerts may be raised from background tasks, so the alert is opened on the UI thread.
            Environment.InvokeOnUIThread(() =>
            {
                new Alert { Title = Strings.AlertTitleError, Message = message, PrimaryButton = (Alert.Button)Strings.AlertButtonClose }.Open(this);
            });
        }

        /// <summary>
        /// Name reported for analytics screen views, built from the point's name.
        /// </summary>
        public string ScreenName => $"Point of Interest - {PointOfInterest.Name}";
    }
}
