/*
 * A rounded link-style button that shows a centred label with an icon on its right. Setting
 * Definition copies the label into Text and loads the icon through the injected image service, so
 * the dependencies bound in the constructor must be in place before Definition is assigned.
 * ConfigureDefaults applies the theme's link colours, a bold 14 font, corner radius 10 and no
 * border.
 */
#nullable disable
namespace LorroLin.CultureWalks.App.Views
{
    using System;
    using Android.Content;
    using Android.Util;
    using Services;
    using WelbeBex.Xplat.UI;
    using WelbeBex.Xplat.UI.Droid;

    public class PointOfInterestDetailButton : XIconTextButton
    {
        public const int ButtonHeight = 50;

        private ButtonDefinition definition;
        
        public PointOfInterestDetailButton(Context context) : base(context)
        {
            this.BindDependencies();
        }

        [Inject] private ITheme Theme { get; set; }
        [Inject] private IImageService Images { get; set; }

        public record ButtonDefinition(string Label, Uri Url, string IconName);
        
        public ButtonDefinition Definition
        {
            get => this.definition;
            set
            {
                // The field is stored before the label is read, so assigning null stores it and
                // then throws when value.Label is read.
                this.definition = value;
                this.Text = value.Label;

                // The name "share" gets a dedicated share icon at size 24, and any other name is
                // looked up by name at size 23. Both are white and reused for the highlighted
                // state.
                if (value.IconName == "share")
                {
                    this.Icon = this.HighlightedIcon = this.Images.GetShareIcon(24, Colour.White);
                }
                else
                {
                    this.Icon = this.HighlightedIcon = this.Images.GetIcon(value.IconName, 23, Colour.White);
                }
            }
        }

        public override void ConfigureDefaults()
        {
            // Base defaults run first so the assignments below override them.
            base.ConfigureDefaults();
            this.Alignment = IconTextButtonAlignment.RightIconCentredText;
            this.BackgroundColour = this.Theme.LinkButtonBackgroundColour;
            this.HighlightedBackgroundColour = this.Theme.LinkButtonBackgroundColourHighlighted;
            this.CornerRadius = 10;
            this.BorderWidth = 0;
            this.TextColour = this.HighlightedTextColour = this.Theme.TextLightColour;
            this.Font = this.Theme.BoldFont(14);
            this.IconHorizontalPositionAdjustment = 16;
        }
    }
}
