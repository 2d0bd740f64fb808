/*
 * Builds a rounded card for one tour: a cover image filling the card, a tour-type pill in the
 * top-start corner, a name label anchored above the bottom, a tagline placed from the top, and
 * distance and duration pills in the bottom corners. The constructor injects services, resolves
 * the tour type, and creates subviews whose font sizes depend on SizeMode. Configure then fills in
 * the text, lays out the native views, sets the accessibility label and starts the image load
 * without awaiting it. A tap anywhere on the card calls Actioned with the card.
 */
using System;
using Android.Widget;
using Android.Views;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using Colour = WelbeBex.Xplat.UI.Colour;
using Font = WelbeBex.Xplat.UI.Font;
using Size = WelbeBex.Xplat.UI.Size;
using LorroLin.CultureWalks.API.Models;
using Application = Android.App.Application;
using View = Android.Views.View;
using LorroLin.CultureWalks.App.Services;
using LorroLin.CultureWalks.App.Support;

namespace LorroLin.CultureWalks.App.Views
{
    internal class TourCard : XContainerView, View.IOnClickListener, ITranslucentViewRoot
    {
        #region Constants

        /// <summary>
        /// Margins and heights are in dp and are converted with dp() at layout time.
        /// </summary>
        private const int PillMarginLarge = 18;
        private const int PillMarginSmall = 9;
        private const int PillHeight = 32;
        private const int LabelSideMargin = 18;
        /// <summary>
        /// With a card of HeightForMode height, the name's bottom edge falls at 313-90=223 in
        /// Large, where the tagline starts, and at 249-96=153 in Small, 3 above the tagline's top
        /// at 156.
        /// </summary>
        private const int NameLabelBottomMarginLarge = 90;
        private const int NameLabelBottomMarginSmall = 96;
        private const int TaglineLabelTopMarginLarge = 223;
        private const int TaglineLabelTopMarginSmall = 156;
        #endregion

        #region Properties

        [Inject]
        private IEnvironment? Environment { get; set; }

        [Inject]
        private ITheme? Theme { get; set; }

        [Inject]
        private IImageService? Images { get; set; }

        [Inject]
        private DataProvider Data { get; set; } = null!;

        public SizeMode Mode { get; }
        public Tour Tour { get; }
        public TourType TourType { get; }

        /// <summary>
        /// Defaults to a no-op in the constructor, so OnClick can call it without a null check.
        /// </summary>
        public Action<TourCard> Actioned { get; set; }

        private IImageView ImageView { get; }
        private TourTypePill TypePill { get; }
        private ILabel NameLabel { get; }
        private ILabel TaglineLabel { get; }
        private TranslucentPillLabel DistancePill { get; }
        private TranslucentPillLabel DurationPill { get; }

        #endregion

        #region Constructors

        public TourCard(Tour tour, SizeMode mode) : base(Application.Context)
        {
            this.BindDependencies();

            this.Mode = mode;
            this.Tour = tour;
            // Data is only available after BindDependencies, which is why injection runs first.
            this.TourType = this.Data.GetTourType(tour.TypeId);

            this.Actioned = _ => { };

            this.ImageView = this.CreateView<IImageView>(v => v.ScaleMode = ImageScaleMode.AspectFill);
            this.TypePill = new TourTypePill(this.TourType, TranslucentView.EffectMode.StaticDark, PillHeight);
            this.NameLabel = this.CreateView<XLabel>(v =>
            {
                v.MaximumLines = 3;
                // The size is 36 in Large; in Small it is 20 when ScreenWidth is over 400 and 17
                // otherwise, so exactly 400 gives 17.
                v.Font = this.Theme!.BoldFont(mode == SizeMode.Large ? 36 : this.Environment!.ScreenWidth > 400 ? 20 : 17);
                v.TextColour = this.Theme.TextLightColour;
                v.SetTextShadow(5f, 0f, 0f, Colour.Black.WithAlpha(0.6));
            });
            this.TaglineLabel = this.CreateView<XLabel>(v =>
            {
                v.MaximumLines = 3;
                v.Font = this.Theme!.MediumFont(mode == SizeMode.Large ? 18 : 14);
                v.TextColour = this.Theme.TextLightColour;
                v.SetTextShadow(5f, 0f, 0f, Colour.Black.WithAlpha(0.6));
            });
            this.DistancePill = new TranslucentPillLabel(TranslucentView.EffectMode.StaticDark);
            this.DurationPill = new TranslucentPillLabel(TranslucentView.EffectMode.StaticDark);

            this.Configure();
        }

        /// <summary>
        /// Any mode other than Large gets the small height.
        /// </summary>
        public static int HeightForMode(SizeMode mode)
        {
            switch (mode)
            {
                case SizeMode.Large:
                    return 313;
                default:
                    return 249;
            }
        }

        #endregion

        #region Configuration

        public enum SizeMode
        {
            Large,
            Small
        }

        private void Configure()
        {
            this.BackgroundColour = this.Theme!.SkeletonBackgroundColour;
            this.SetCornerRadius(20);
            this.NameLabel.Text = this.Tour.Name;
            this.TaglineLabel.Text = this.Tour.Tagline;
            this.DistancePill.Text = this.Tour.DisplayDistance(this.Environment!.UsesMetricUnits, this.Environment.DecimalSeparator);
            this.DurationPill.Text = this.Tour.DisplayDuration(false);
            // The pills are hidden when the tour hides these values or has no waypoints, but their
            // text is still set and is read into the accessibility label.
            this.DistancePill.IsHidden = this.Tour.HideDurationDistance || this.Tour.Waypoints.Length == 0;
            this.DurationPill.IsHidden = this.Tour.HideDurationDistance || this.Tour.Waypoints.Length == 0;

            this.ConfigureNative();

            this.PrepareAccessibility();
            // Not awaited, so the card shows its skeleton background colour until the image
            // arrives.
            _ = this.Images!.LoadTourImageAsync(this.ImageView, this.Tour, true);
        }

        #endregion

        #region Gestures

        public void OnClick(View? v) => this.Actioned(this);

        #endregion

        #region Accessibility

        private void PrepareAccessibility()
        {
            // Replaces the en dash in a range so screen readers say "1 to 2" rather than reading
            // out "1–2".
            var durationText = this.DurationPill.Text.Replace("–", " to ");
            // Combines name, tagline, type, distance and duration into a single spoken label, even
            // when the pills are hidden.
            var label = this.NameLabel.Text + ". " + this.TaglineLabel.Text + ". " + this.TourType.ShortName + ". " + this.DistancePill.Text + ". " + durationText + ".";
            ((View)this).SetAccessibilityLabel(label);
            this.PrepareAccessibilityNative();
        }

        #endregion

        #region Native

        private void ConfigureNative()
        {
            this.SetOnClickListener(this);
            // The image is added first, so every later child is drawn over it.
            this.ImageView.AsNative(v => this.AddView(v, -1, -1));
            // The pill's start and top margins are equal: 18dp in Large and 9dp in Small.
            this.TypePill.AsNative(v => this.AddView(v, -2, PillHeight.dp(), config => config.MarginStart = config.TopMargin = (this.Mode == SizeMode.Large ? PillMarginLarge : PillMarginSmall).dp()));
            this.NameLabel.AsNative(v => this.AddView(v, -1, -2, config =>
            {
                config.Gravity = GravityFlags.Bottom;
                config.MarginStart = config.MarginEnd = LabelSideMargin.dp();
                config.BottomMargin = (this.Mode == SizeMode.Large ? NameLabelBottomMarginLarge : NameLabelBottomMarginSmall).dp();
            }));
            this.TaglineLabel.AsNative(v => this.AddView(v, -1, -2, config =>
            {
                config.MarginStart = config.MarginEnd = LabelSideMargin.dp();
                config.TopMargin = (this.Mode == SizeMode.Large ? TaglineLabelTopMarginLarge : TaglineLabelTopMarginSmall).dp();
            }));
            this.DistancePill.AsNative(v => this.AddView(v, -2, PillHeight.dp(), config =>
            {
                config.Gravity = GravityFlags.Bottom;
                config.MarginStart = config.BottomMargin = (this.Mode == SizeMode.Large ? PillMarginLarge : PillMarginSmall).dp();
            }));
            // Mirrors the distance pill, sitting in the bottom-end corner with the same
            // mode-dependent margins.
            this.DurationPill.AsNative(v => this.AddView(v, -2, PillHeight.dp(), config =>
            {
                config.Gravity = GravityFlags.Bottom | GravityFlags.End;
                config.MarginEnd = config.BottomMargin = (this.Mode == SizeMode.Large ? PillMarginLarge : PillMarginSmall).dp();
            }));
        }

        private void PrepareAccessibilityNative()
        {
        }

        #endregion
    }
}
