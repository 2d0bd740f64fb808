/*
 * Builds a filter card listing each tour type that is the default type of at least one point of
 * interest, with a synthetic "all tours" entry first. The constructor binds the injected theme and
 * data, creates the heading and one button per type, and wires each button's Actioned to
 * ButtonActioned. ConfigureDefaults then builds the native hierarchy: an elevated outer card, a
 * padded rounded inner container and a vertical list holding the heading and the buttons. Show,
 * Hide and Toggle fade the whole overlay through ToggleVisibiltyNative, update IsVisible and raise
 * VisibilityChanged. A button tap recolours every button, raises Actioned with the tapped index
 * and label, then hides the popover; a press outside the card also hides it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Views;
using Android.Widget;

using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Services;
using LorroLin.CultureWalks.App.Support;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using WelbeBex.Xplat;
using WelbeBex.Xplat.Services;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;

using Application = Android.App.Application;
using AsyncTask = System.Threading.Tasks.Task;
using Color = WelbeBex.Xplat.UI.Colour;
using Path = System.IO.Path;

namespace LorroLin.CultureWalks.App.Views
{
    /// <summary>
    /// Full-area overlay with a rounded card listing tour types; a tap outside the card hides it.
    /// </summary>
    internal class HomeFilterPopover : XContainerView
    {
        /// <summary>
        /// Carries the tapped button's position in Buttons, where 0 is the all-tours entry, and
        /// that button's Text.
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

        #region Injected Properties
        /// <summary>
        /// Supplies the heading font, the all-tours colour and the selected and unselected colours
        /// used by BindButton.
        /// </summary>
        [Inject] ITheme Theme { get; set; }

        /// <summary>
        /// Read only in the constructor, so later changes to the points of interest or tour types
        /// do not rebuild the list.
        /// </summary>
        [Inject] DataProvider Data { get; set; }
        #endregion

        #region Constants
        /// <summary>
        /// All sizes are in dp and converted with dp() where used: Margin offsets the card from the
        /// overlay's top-left corner, ViewWidth is the card and list width, Padding insets the
        /// inner container on every side, and ButtonMargin spaces the button rows.
        /// </summary>
        const int Margin = 9;
        const int ViewWidth = 209;
        const int Padding = 18;
        const int ButtonMargin = 6;
        #endregion

        #region Computed Properties
        /// <summary>
        /// The outer container carries the shadow and the position; the inner container inside it
        /// carries the background, the rounded corners and the padding.
        /// </summary>
        IContainerView OuterContainer { get; set; }
        IContainerView InnerContainer { get; set; }
        ILabel HeadingLabel { get; set; }
        /// <summary>
        /// Kept in the same order as the tourTypes list, so an index here is the SelectedIndex
        /// reported in Actioned.
        /// </summary>
        TourTypeButton[] Buttons { get; set; }

        public event EventHandler<ButtonActionedEventArgs> Actioned;

        public event EventHandler<EventArgs> VisibilityChanged;

        /// <summary>
        /// Changed only by Show, Hide and Toggle; the outside-press dismissal goes through Hide, so
        /// it updates this too.
        /// </summary>
        public bool IsVisible { get; private set; }
        #endregion

        public HomeFilterPopover ()
            : base ( Application.Context )
        {
            // Must run first, because the constructor reads Theme and Data straight away.
            this.BindDependencies ();

            OuterContainer = CreateView<IContainerView> ();
            InnerContainer = CreateView<IContainerView> ();

            HeadingLabel = CreateView<ILabel> ( v =>
                                                {
                                                    v.Font = Theme.BoldFont ( 18 );
                                                    v.TextColour = Theme.TextDarkColour;
                                                    v.Text = Strings.HomeFilterPopoverHeading;
                                                } );

            // show only the ones in use
            var tourTypeIds = Data.AppData.PointsOfInterest.Select(i => i.DefaultTourTypeId).ToHashSet();
            // Keeps the order of AppData.TourTypes and drops types no point uses. For example, if
            // the points use ids 3, 3 and 5 and TourTypes lists 1, 3 and 5, the set is {3, 5} and
            // the buttons become all, 3, 5.
            List<TourType> tourTypes = Data.AppData.TourTypes.Where(i => tourTypeIds.Contains(i.Id)).ToList();
            // A synthetic "all tours" entry with Id -1 always sits at index 0, so index 0 in
            // Actioned means no filter.
            tourTypes.Insert(0, new TourType { Id = -1, LongName = Strings.AllToursButtonDescription, ShortName = Strings.AllToursButtonLabel, Colour = Theme.TextDarkColour.ToARGBHexString() });

            // The handler is shared; ButtonActioned finds the tapped button by comparing each
            // button with the sender.
            Buttons = tourTypes.Select ( i =>
                                         {
                                             var button = new TourTypeButton ( i );
                                             button.Actioned += ButtonActioned;
                                             return button;
                                         } ).ToArray ();

            // Only IsSelected is set here; the button's colours are left to TourTypeButton until
            // BindButton runs on a tap.
            Buttons.First ().IsSelected = true;

            // Called here once the views and buttons exist, because the native layout adds every
            // one of them.
            ConfigureDefaults ();
        }

        #region Configure
        public override void ConfigureDefaults ()
        {
            base.ConfigureDefaults ();

            InnerContainer.BackgroundColour = Theme.MainBackgroundColour;
            InnerContainer.SetCornerRadius ( 20 );

            // Runs after the inner corner radius is set, since the outer container borrows the
            // inner container's outline provider.
            ConfigureDefaultsNative ();
        }

        void ConfigureDefaultsNative ()
        {
            OuterContainer.AsNative ( v =>
                                      {
                                          // The 8 dp elevation gives the card its shadow over the
                                          // content behind the overlay.
                                          v.Elevation = 8.dp ();
                                          // Borrows the inner container's rounded outline so the
                                          // elevation shadow follows the rounded corners.
                                          v.OutlineProvider = InnerContainer.AsNative ().OutlineProvider;
                                          // The card has a fixed ViewWidth and wraps its height,
                                          // offset by Margin from the overlay's top and left.
                                          this.AddView ( v,
                                                         ViewWidth.dp (),
                                                         LayoutParams.WrapContent,
                                                         config =>
                                                         {
                                                             config.LeftMargin = config.TopMargin = Margin.dp ();
                                                         } );
                                      } );

            InnerContainer.AsNative ( v =>
                                      {
                                          v.SetPadding ( Padding.dp (),
                                                         Padding.dp (),
                                                         Padding.dp (),
                                                         Padding.dp () );

                                          // -1 is Android's match-parent value, so the inner
                                          // container fills the outer card.
                                          OuterContainer.AsNative<XContainerView> ().AddView ( v, -1, -1 );
                                      } );

            var layout = new LinearLayout ( Context ) { Orientation = Orientation.Vertical };
            // The heading and the buttons stack in this vertical layout in Buttons order, so
            // on-screen order matches the indices.
            InnerContainer.AsNative<XContainerView> ().AddView ( layout, ViewWidth.dp (), LayoutParams.WrapContent );

            HeadingLabel.AsNative ( v => layout.AddView ( v,
                                                          LayoutParams.WrapContent,
                                                          LayoutParams.WrapContent,
                                                          config => { config.BottomMargin = 8.dp (); } ) );

            foreach ( var button in Buttons )
            {
                // Each row is 36 dp tall and only as wide as its content, with ButtonMargin above
                // it.
                button.AsNative ( v => layout.AddView ( v,
                                                        LayoutParams.WrapContent,
                                                        36.dp (),
                                                        config => { config.TopMargin = ButtonMargin.dp (); } ) );
            }
        }
        #endregion

        public override bool OnTouchEvent ( MotionEvent e )
        {
            // Only the initial press is checked, so a gesture that starts inside the card and
            // moves outside does not dismiss it.
            if ( e != null && e.ActionMasked == MotionEventActions.Down )
            {
                var containerRect = new Android.Graphics.Rect ();
                OuterContainer.AsNative ().GetHitRect ( containerRect );
                // The hit rect is in this view's coordinates, the same as the event's X and Y, so
                // any touch outside the card dismisses the popover.
                if ( !containerRect.Contains ( (int) e.GetX (), (int) e.GetY () ) )
                {
                    Hide ( true );
                }
            }
            // Touches inside the card are still passed to the base handler.
            return base.OnTouchEvent ( e );
        }

        public void Show ( bool animated )
        {
            // The native change starts before the state and event, so handlers see IsVisible
            // already updated while an animated fade may still be running.
            ToggleVisibiltyNative ( true, animated );
            IsVisible = true;
            VisibilityChanged?.Invoke ( this, EventArgs.Empty );
        }

        public void Hide ( bool animated )
        {
            ToggleVisibiltyNative ( false, animated );
            IsVisible = false;
            VisibilityChanged?.Invoke ( this, EventArgs.Empty );
        }

        public void Toggle ( bool animated )
        {
            // The direction comes from the current alpha while IsVisible is simply flipped, so the
            // two can disagree mid-animation or after a direct Alpha change.
            ToggleVisibiltyNative ( Alpha == 0, animated );
            IsVisible = !IsVisible;
            VisibilityChanged?.Invoke ( this, EventArgs.Empty );
        }

        void ToggleVisibiltyNative(bool show, bool animated)
        {
            // Shows in 150 ms and hides in 250 ms; alpha is only 0 or 1, and the view stays laid
            // out but is made invisible once transparent.
            int ease = show ? 150 : 250;
            int alpha = show ? 1 : 0;

            if ( show )
            {
                // Made visible before the fade-in so the fade can be seen; a hide keeps the view
                // visible until its fade ends.
                this.Visibility = ViewStates.Visible;
            }

            if ( animated )
            {
                var animator = this.Animate ().SetDuration ( ease ).Alpha ( alpha );
                if ( !show )
                {
                    animator.WithEndAction ( new Java.Lang.Runnable ( () =>
                                                                      {
                                                                          // Alpha is checked again because the view may have
                                                                          // been shown again after this fade-out began.
                                                                          if ( this.Alpha == 0 )
                                                                          {
                                                                              this.Visibility = ViewStates.Invisible;
                                                                          }
                                                                      } ) );
                }
            }
            else
            {
                this.Alpha = alpha;
                if ( !show )
                {
                    this.Visibility = ViewStates.Invisible;
                }
            }
        }

        void BindButton ( TourTypeButton button, bool selected )
        {
            // A selected button takes its tour type's own hex colour; the all-tours entry uses the
            // dark text colour given to it in the constructor.
            button.BackgroundColour = selected ? Color.FromString ( button.TourType.Colour ) : Theme.SkeletonBackgroundColour;
            button.TextColour = selected ? Theme.TextLightColour : Theme.TextDarkColour;

            // The "Selected." prefix lets screen readers announce which filter is active.
            string accesibilityLabel = selected ? "Selected. " + button.Text : button.Text;
            // Reapplied to every button on each tap, so only the current selection carries the
            // prefix.
            AccessibilityService.AddAccessibility ( button, accesibilityLabel, AccessibilityAction.Activate );
        }

        void ButtonActioned ( object sender, EventArgs e )
        {
            for ( int index = 0; index < Buttons.Length; ++index )
            {
                var button = Buttons[index];
                // Every button is rebound, which clears the previous selection's colours.
                BindButton ( button, button == sender );

                if ( button == sender )
                {
                    // The sender is the button rather than the popover, and the popover hides
                    // after every selection.
                    Actioned?.Invoke ( button, new ButtonActionedEventArgs ( index, button.Text ) );
                    // The hide is animated and starts after Actioned handlers have run.
                    Hide ( true );
                }
            }
        }
    }
}
