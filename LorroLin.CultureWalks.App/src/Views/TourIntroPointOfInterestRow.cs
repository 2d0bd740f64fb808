/*
 * Builds one tappable row for a tour stop, showing a numbered badge over a background image, the
 * stop's name, the distance to the next stop (or a finish label) and a chevron. The constructor
 * binds the injected services and creates the cross-platform views with their content.
 * ConfigureNative then places those views in Android layouts, and PrepareAccessibility joins the
 * three label texts into one spoken label. A tap anywhere on the row raises Actioned with the
 * index passed to the constructor, so a listener can map the tap back to the stop.
 */
using System;
using LorroLin.CultureWalks.API.Models;
using WelbeBex.Graphics.Icons.FontAwesome;
using static LorroLin.CultureWalks.ExtensionsAndUtilities;
using static LorroLin.CultureWalks.App.Services.IImageServiceExtensions;

namespace LorroLin.CultureWalks.App.Views
{
    using static LorroLin.CultureWalks.App.ExtensionsAndUtilities;
    using static WelbeBex.Xplat.UI.DroidExtensions;
    using static WelbeBex.Xplat.App.Droid.AndroidExtensions;
    using Properties = LorroLin.CultureWalks.App.Resource;

    class TourIntroPointOfInterestRow : XContainerView, Android.Views.View.IOnClickListener
    {
        const int SideMargin = 0;
        const int LabelMargin = 16;

        [Inject] IEnvironment Environment { get; set; }
        [Inject] ITheme Theme { get; set; }
        [Inject] IImageService Images { get; set; }

        int Index { get; }

        ILabel NameLabel { get; }
        ILabel DistanceLabel { get; }
        IImageView OrdinalBackground { get; }
        ILabel OrdinalLabel { get; }
        IImageView DisclosureIndicator { get; }

        void ConfigureNative()
        {
            // The row registers itself as its own click listener, so a tap anywhere on it reaches
            // OnClick.
            SetOnClickListener(this);

            var layout = new Android.Widget.LinearLayout(Context)
            {
                Orientation = Android.Widget.Orientation.Horizontal
            };
            // The horizontal layout fills the row and holds three children in order: the badge
            // holder, the label column and the chevron.
            AddView(layout, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            // add ordinal background
            var ordinalHolder = new Android.Widget.FrameLayout(Context);
            // Weight 0 keeps the badge at its natural width. SideMargin is 0, so the badge has no
            // left inset.
            layout.AddView(ordinalHolder, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, config =>
            {
                config.Weight = 0;
                config.LeftMargin = SideMargin.dp();
            });

            // The background is added to the FrameLayout before the numeral, so the numeral is
            // drawn on top of it.
            OrdinalBackground.AsNative(v => ordinalHolder.AddView(v, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));

            // add ordinal label
            OrdinalLabel.AsNative(v => ordinalHolder.AddView(v, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, config =>
            {
                config.Gravity = Android.Views.GravityFlags.CenterHorizontal;
                config.TopMargin = 7.5f.dp();
            }));

            // add labels
            var labelLayout = new Android.Widget.LinearLayout(Context)
            {
                Orientation = Android.Widget.Orientation.Vertical
            };
            // A width of 0 with weight 1 gives the label column all the horizontal space left over
            // by the badge and the chevron.
            layout.AddView(labelLayout, 0, ViewGroup.LayoutParams.MatchParent, config =>
            {
                config.Weight = 1;
            });

            NameLabel.AsNative(v => labelLayout.AddView(v, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, config =>
            {
                config.LeftMargin = config.RightMargin = LabelMargin.dp();
            }));
            DistanceLabel.AsNative(v => labelLayout.AddView(v, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, config =>
            {
                config.LeftMargin = config.RightMargin = LabelMargin.dp();
                config.TopMargin = 10.dp();
            }));

            // add disclosure indicator
            DisclosureIndicator.AsNative<XImageView>(v => layout.AddView(v, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, config =>
            {
                config.Weight = 0;
                config.RightMargin = 0.dp();
                config.TopMargin = 6.dp();
            }));
        }

        void PrepareAccessibilityNative()
        {
        }

        /// <summary>
        /// The index is zero-based and is shown as index + 1. A positive distance is shown as a
        /// distance, otherwise the finish label appears. isLast picks the "_last" background image.
        /// hideDurationDistance hides the numeral and the distance label.
        /// </summary>
        public TourIntroPointOfInterestRow(PointOfInterest pointOfInterest, int index, double distanceToNextInMetres, bool isLast, bool hideDurationDistance)
            : base(Android.App.Application.Context)
        {
            Index = index;

            // This must run before the CreateView calls below, because their setup lambdas read
            // Images, Theme and Environment.
            this.BindDependencies();

            OrdinalBackground = CreateView<IImageView>(v =>
            {
                // With isLast true the name becomes "tour_intro_poi_row_ordinal_bg_last".
                v.Image = Images.GetBundledImage("tour_intro_poi_row_ordinal_bg" + (isLast ? "_last" : ""));
            });

            OrdinalLabel = CreateView<ILabel>(v =>
            {
                v.Font = Theme.BoldFont(8);
                v.TextColour = Theme.TextDarkColour;
                v.HorizontalGravity = HorizontalGravity.Centre;
                // Index 0 is displayed as "1".
                v.Text = (index + 1).ToString();
                v.IsHidden = hideDurationDistance;
            });

            NameLabel = CreateView<ILabel>(v =>
            {
                v.Font = Theme.MediumFont(14);
                v.TextColour = Theme.TextLightColour;
                v.Text = pointOfInterest.Name;
            });

            DistanceLabel = CreateView<ILabel>(v =>
            {
                v.Font = Theme.LightFont(14);
                v.TextColour = Theme.TextLightColour.WithAlpha(0.5);
                // A distance of zero or less is treated as the end of the tour and shows the
                // finish label instead.
                if (distanceToNextInMetres > 0)
                {
                    v.Text = DisplayDistance(distanceToNextInMetres, Environment.UsesMetricUnits, Environment.DecimalSeparator);
                }
                else
                {
                    v.Text = Strings.TourFinishLabel;
                }
                v.IsHidden = hideDurationDistance;
            });

            DisclosureIndicator = CreateView<IImageView>(v =>
            {
                v.Image = Images.GetIcon<FontAwesomeProSolid>("chevron-right", 13, Colour.White);
            });

            // Order matters here: ConfigureNative can only place views that already exist, and
            // PrepareAccessibility reads the label texts set above.
            ConfigureNative();
            PrepareAccessibility();
        }

        void PrepareAccessibility()
        {
            // The label is built from Text regardless of IsHidden, so hidden numeral and distance
            // texts are still spoken. For index 2 the label starts "3. " followed by the name.
            var accessibilityLabel = OrdinalLabel.Text + ". " + NameLabel.Text + ". " + DistanceLabel.Text + ". ";
            ((View)this).SetAccessibilityLabel(accessibilityLabel);
            PrepareAccessibilityNative();
        }

        public event EventHandler<ActionedEventArgs> Actioned;

        public void OnClick(Android.Views.View v)
        {
            // If nothing is subscribed, the tap is ignored.
            Actioned?.Invoke(this, new ActionedEventArgs(Index));
        }

        public class ActionedEventArgs : EventArgs
        {
            public ActionedEventArgs(int pointOfInterestIndex)
            {
                PointOfInterestIndex = pointOfInterestIndex;
            }

            public int PointOfInterestIndex { get; }
        }
    }
}
