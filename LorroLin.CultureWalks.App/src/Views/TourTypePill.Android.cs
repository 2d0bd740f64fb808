/*
 * A pill-shaped translucent badge showing a coloured dot followed by a tour type's short name. The
 * constructor derives sizes from the requested height: pills taller than 32 get a 12 dot and 14
 * font, others a 10 dot and 11 font. Dark effect modes use light text, and all other modes use
 * dark text. Configure rounds the pill and the dot into full curves, then ConfigureNative adds
 * both as native children, vertically centred, with start padding that places the dot evenly from
 * the top and left edges.
 */
#nullable disable
namespace LorroLin.CultureWalks.App.Views
{
    using Android.Content;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using API.Models;
    using EightBitLab.BlurView;
    using Microsoft.Extensions.Logging;
    using Support;
    using WelbeBex.Graphics;
    using WelbeBex.Xplat;
    using WelbeBex.Xplat.UI;
    using WelbeBex.Xplat.UI.Droid;
    using DroidExtensions = WelbeBex.Xplat.UI.Droid.DroidExtensions;
    using View = Android.Views.View;

    internal class TourTypePill : TranslucentView
    {
        private const float DotMargin = 10;
        public const float EndPadding = 16;

        private void ConfigureNative()
        {
            this.SetPadding(DroidExtensions.dp(this.StartPadding), 0, DroidExtensions.dp(EndPadding), 0);
            this.TypeDot.AsNative(v => this.AddView(v, DroidExtensions.dp(this.DotSize), DroidExtensions.dp(this.DotSize),
                config => config.Gravity = GravityFlags.CenterVertical));
            // -2 is WRAP_CONTENT for both dimensions, so the label sizes to its text.
            this.TypeLabel.AsNative(v => this.AddView(v, -2, -2, config =>
            {
                // The label starts past the dot plus DotMargin, less one dp; for example, a 12 dot
                // gives 12 + 10 - 1 = 21 dp.
                config.MarginStart = DroidExtensions.dp(this.DotSize + DotMargin - 1);
                config.Gravity = GravityFlags.CenterVertical;
            }));
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Height is forced to exactly PillHeight in dp whatever the parent offers, while the
            // width spec passes through unchanged.
            base.OnMeasure(widthMeasureSpec, MeasureSpec.MakeMeasureSpec(DroidExtensions.dp(this.PillHeight), MeasureSpecMode.Exactly));
        }

        public TourTypePill(TourType tourType, EffectMode effectMode, int height) : base(effectMode)
        {
            this.BindDependencies();
            this.TourType = tourType;
            this.PillHeight = height;
            this.DotSize = height > 32 ? 12 : 10;
            // The dot's fill is parsed from the tour type's colour string.
            this.TypeDot = this.CreateView<IContainerView>(v => v.BackgroundColour = Colour.FromString(tourType.Colour));
            this.TypeLabel = this.CreateView<ILabel>(v =>
            {
                v.Font = this.Theme.MediumFont(height > 32 ? 14 : 11);
                if (effectMode == EffectMode.StaticDark || effectMode == EffectMode.LiveDark)
                {
                    v.TextColour = this.Theme.TextLightColour;
                }
                else
                {
                    v.TextColour = this.Theme.TextDarkColour;
                }

                v.Text = tourType.ShortName;
            });
            
            this.Configure();
        }

        [Inject] private Services.ITheme Theme { get; set; }
        public TourType TourType { get; }
        private int PillHeight { get; }
        private float DotSize { get; }
        /// <summary>
        /// The start padding equals the space above and below the dot, so the dot sits as far from
        /// the left edge as from the top; for example, height 40 with dot 12 gives (40 - 12) / 2 =
        /// 14.
        /// </summary>
        private float StartPadding => (this.PillHeight - this.DotSize) / 2;
        private IContainerView TypeDot { get; }
        private ILabel TypeLabel { get; }

        private void Configure()
        {
            // PillHeight is an int, so this is integer division; for example, 37 gives radius 18,
            // which rounds the ends.
            this.SetCornerRadius(this.PillHeight / 2);
            this.TypeDot.SetCornerRadius(this.DotSize / 2);
            this.ConfigureNative();
        }
    }
}
