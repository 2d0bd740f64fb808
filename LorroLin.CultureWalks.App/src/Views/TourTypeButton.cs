/*
 * Creates a rounded pill button for one tour type, labelled with its short name. Its IsSelected
 * setter recolours the button and updates its accessibility label. Configure sets IsSelected to
 * false, so the starting colours come from that same setter.
 */
using LorroLin.CultureWalks.API.Models;
using static LorroLin.CultureWalks.ExtensionsAndUtilities;

namespace LorroLin.CultureWalks.App.Views
{
    using static LorroLin.CultureWalks.App.ExtensionsAndUtilities;
    using static WelbeBex.Xplat.App.Droid.AndroidExtensions;
    using static WelbeBex.Xplat.UI.DroidExtensions;

    using Properties = LorroLin.CultureWalks.App.Resource;
    using XColour = WelbeBex.Xplat.UI.Colour;

    internal class TourTypeButton : XTextButton
    {
        [Inject] ITheme Theme { get; set; }

        public const int ButtonHeight = 36;
        public const int HPadding = 16;

        public TourTypeButton(TourType tourType) : base(Android.App.Application.Context)
        {
            // Set before Configure, which reads ShortName and, through IsSelected, Colour.
            TourType = tourType;

            this.BindDependencies();
            Configure();
        }

        void ConfigureNative()
        {
            SetPadding(HPadding.dp(), 0, HPadding.dp(), 0);
        }

        public TourType TourType { get; }

        bool isSelected = false;
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
                // The selected background is parsed from the tour type's colour string.
                this.BackgroundColour = isSelected ? XColour.FromString(TourType.Colour) : Theme.SkeletonBackgroundColour;
                TextColour = isSelected ? Theme.TextLightColour : Theme.TextDarkColour;
                // The pressed background uses the current text colour.
                HighlightedBackgroundColour = TextColour;

                // With Text "Walk", a selected button reads "Selected. Walk". An unselected button
                // with null Text gets an empty label.
                if (value)
                    this.AsNative().SetAccessibilityLabel("Selected. " + Text);
                else
                    this.AsNative().SetAccessibilityLabel(Text ?? "");
            }
        }

        void Configure()
        {
            // A radius of 18 is half of ButtonHeight, 36.
            this.SetCornerRadius(18);
            BorderWidth = 0;

            Font = Theme.MediumFont(14);
            TextColour = Theme.TextDarkColour;
            Text = TourType.ShortName;

            IsSelected = false;

            ConfigureNative();
        }
    }
}
