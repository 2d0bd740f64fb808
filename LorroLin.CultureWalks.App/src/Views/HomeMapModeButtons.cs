/*
 * Builds a horizontal row of equally wide text buttons in a white rounded container, one per Data
 * label, and tracks which one is selected. The constructor binds the theme, styles the container,
 * creates the buttons wired to ButtonActioned, adds them to an inner LinearLayout and highlights
 * the first. OnMeasure asks for a preferred 188 × 40 dp size, and OnLayout stretches the inner
 * layout to the final bounds. A tap rebinds every button's colours and accessibility label, raises
 * Actioned with the tapped index and label, and then records SelectedIndex.
 */
using System;
using System.Linq;

using Android.Graphics;
using Android.Views;
using Android.Widget;

using LorroLin.CultureWalks.App.Support;

using Microsoft.Extensions.Logging;

using WelbeBex.Xplat.Services;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;

using Color = WelbeBex.Xplat.UI.Colour;

namespace LorroLin.CultureWalks.App.Views
{
    /// <summary>
    /// White pill-shaped segmented control for map modes in which exactly one button is
    /// highlighted.
    /// </summary>
    internal class HomeMapModeButtons : XContainerView
    {
        /// <summary>
        /// One button per record; Label becomes the button text and the label passed in Actioned.
        /// </summary>
        public record Data ( string Label );
        
        /// <summary>
        /// This class provides access to the label and button for the Map/Satellite Controls
        /// </summary>
        public class ButtonActionedEventArgs : EventArgs
        {
            public ButtonActionedEventArgs ( int selectedIndex, string label )
            {
                SelectedIndex = selectedIndex;
                Label = label;
            }

            public int SelectedIndex { get; }

            public string Label { get; }
        }

        #region Constants
        /// <summary>
        /// Public sizes in dp that OnMeasure uses as the preferred size.
        /// </summary>
        public const int ViewWidth = 188;
        public const int ViewHeight = 40;
        /// <summary>
        /// Inset in dp between the pill edge and the buttons, and also the gap between neighbouring
        /// buttons.
        /// </summary>
        const int InnerMargin = 2;
        #endregion

        #region Injected Properties
        [Inject] ITheme Theme { get; set; }
        #endregion

        #region Computed Properties
        /// <summary>
        /// Created in AddButtonsNative during construction; OnLayout replaces its layout parameters
        /// on every pass.
        /// </summary>
        LinearLayout linearLayout;
        XTextButton[] Buttons { get; }
        public int SelectedIndex { get; private set; }

        public event EventHandler<ButtonActionedEventArgs> Actioned;
        #endregion

        /// <summary>
        /// data must not be empty, since the first button is selected at the end; SelectedIndex
        /// starts at 0 to match.
        /// </summary>
        public HomeMapModeButtons ( params Data[] data )
            : base ( Application.Instance )
        {
            this.BindDependencies ();

            // The container's background and corners are set before any buttons are added.
            Configure ();

            // Buttons get equal weight, so their count decides each width.
            Buttons = data.Select ( i => CreateView<XTextButton> ( button =>
                                                                   {
                                                                       button.BorderWidth = 0;
                                                                       // With a 40 dp height and 2 dp insets above and
                                                                       // below, each button is 36 dp tall, so a radius of
                                                                       // 18 rounds its ends fully, matching the pill.
                                                                       button.CornerRadius = 18;
                                                                       button.BackgroundColour = Color.Transparent;
                                                                       button.HighlightedBackgroundColour = Color.Black.WithAlpha ( 0.25 );
                                                                       button.HighlightedTextColour = button.TextColour = Theme.TextDarkColour;
                                                                       button.Font = Theme.BoldFont ( 14 );
                                                                       button.Text = i.Label;
                                                                       button.Actioned += ButtonActioned;
                                                                   } ) ).ToArray ();

            AddButtonsNative ();

            // Only the look is set here; SelectedIndex is already 0 and Actioned is not raised.
            BindButton ( Buttons.First (), true );
        }

        void Configure ()
        {
            ConfigureNative ();
        }

        void ConfigureNative ()
        {
            this.SetCornerRadius ( 20 );
            BackgroundColour = Color.White;
        }

        #region Layout
        void AddButtonsNative ()
        {
            int margin = InnerMargin.dp ();

            linearLayout = new LinearLayout ( Context ) { Orientation = Orientation.Horizontal };
            // No left padding because each button carries its own left margin, which keeps the
            // inset at 2 dp on every side.
            linearLayout.SetPadding ( 0, margin, margin, margin );
            this.AddView ( linearLayout, -1, -1 );

            foreach ( var button in Buttons )
            {
                // Width 0 with weight 1/n shares the free width equally. For two buttons at 188
                // dp, 188 minus 2 dp right padding minus two 2 dp left margins leaves 182, so each
                // button is 91 dp wide; height -1 matches the parent.
                linearLayout.AddView ( button,
                                       0,
                                       -1,
                                       1f / Buttons.Length,
                                       config =>
                                       {
                                           config.LeftMargin = margin;
                                       } );
            }
        }

        protected override void OnMeasure ( int widthMeasureSpec, int heightMeasureSpec )
        {
            // The base pass measures the children first; its own size is then replaced by the
            // resolved one.
            base.OnMeasure ( widthMeasureSpec, heightMeasureSpec );

            // Prefers 188×40 dp but keeps within the parent's measure spec.
            var width = ResolveSize ( ViewWidth.dp (), widthMeasureSpec );
            var height = ResolveSize ( ViewHeight.dp (), heightMeasureSpec );

            SetMeasuredDimension ( width, height );
        }

        protected override void OnLayout ( bool changed, int left, int top, int right, int bottom )
        {
            // The base pass positions the children first, then the inner layout is given this
            // view's exact size in pixels.
            base.OnLayout ( changed, left, top, right, bottom );

            // fill parent
            linearLayout.LayoutParameters = new FrameLayout.LayoutParams ( right - left,
                                                                           bottom - top );
        }
        #endregion

        #region Selection
        void BindButton ( XTextButton button, bool selected )
        {
            // Uses the same "Selected." prefix as the filter popover, so screen readers announce
            // the active mode.
            string accesibilityLabel = selected ? "Selected. " + button.Text : button.Text;
            AccessibilityService.AddAccessibility ( button, accesibilityLabel, AccessibilityAction.Activate );

            // The selected button gets a dark fill with light text, the inverse of the unselected
            // look.
            button.BackgroundColour = selected ? Theme.TextDarkColour : Color.Transparent;
            button.TextColour = selected ? Theme.TextLightColour : Theme.TextDarkColour;
        }

        void ButtonActioned ( object sender, EventArgs e )
        {
            for ( int index = 0; index < Buttons.Length; ++index )
            {
                var button = Buttons[index];
                // Every button is rebound, which clears the highlight from the previous selection.
                BindButton ( button, button == sender );

                if ( button == sender )
                {
                    // Raised before SelectedIndex changes, so handlers that read SelectedIndex
                    // still see the previous value.
                    Actioned?.Invoke ( this, new ButtonActionedEventArgs ( index, button.Text ) );
                    SelectedIndex = index;
                }
            }
        }
        #endregion
    }
}
