/*
 * Hosts three child screens for tours, map and places behind a floating bottom button bar, showing
 * one at a time by hiding the others. Shared setup builds the button bar, wires its taps and
 * starts on the map screen, while native setup pins the bar to the bottom of the root view. Each
 * tap lazily creates the matching child controller and hands it to SwitchToController, which
 * attaches it at most once, hides the other two, copies its title and bar buttons into this
 * controller's navigation item and records a screen view. A half-second timer stops the info
 * button from opening several pages in quick succession.
 */
using System;
using System.Timers;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.Extensions.Logging;
using WelbeBex.ImageLoader;
using WelbeBex.Xplat;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using LorroLin.CultureWalks.App.Models;
using LorroLin.CultureWalks.App.Services;
using LorroLin.CultureWalks.App.Views;
using Math = System.Math;

namespace LorroLin.CultureWalks.App.Controllers
{
    internal class HomeController : ViewController
    {
        private const    int    NavigationButtonsMargin = 9;
        /// <summary>
        /// One-shot cooldown of 500 ms: the Elapsed handler wired in OnViewLoadedShared stops it,
        /// so Enabled stays true only until the interval passes after each Start.
        /// </summary>
        private readonly Timer  cooldownTimer          = new Timer(TimeSpan.FromSeconds(0.5).TotalMilliseconds);

        public override void OnViewLoadedNative()
        {
            base.OnViewLoadedNative();

            // Width -1 (match parent) and a fixed 74 dp height; appended last, so child screens
            // later inserted at index 0 stay behind the bar.
            NavigationButtons.AsNative(v => View.AddView(v, -1, 74.dp(), config =>
            {
                config.Gravity = GravityFlags.Bottom;
                config.LeftMargin = config.RightMargin = NavigationButtonsMargin.dp();
                // Keeps at least 18 dp under the bar, e.g. a bottom inset of 34 gives 34 dp, no
                // inset gives 18 dp.
                config.BottomMargin = Math.Max(Environment.WindowSafeAreaInsets.Bottom, 18f).dp();
            }));
            
        }

        private void SwitchToControllerNative(ViewController newController)
        {
            // A child that already has a parent was attached on an earlier switch and is reused as
            // is; later switches only toggle its visibility.
            if (newController.ParentController == null)
            {
                AddChildController(newController);
                
                // An Android view may belong to only one parent, so it is detached before being
                // added here.
                if (newController.View.Parent != null)
                    ((ViewGroup) newController.View.Parent).RemoveView(newController.View);
                
                // Index 0 puts the child's full-size view beneath the navigation button bar.
                View.AddView(newController.View, 0, new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
                
                newController.DidMoveToParentController(this);
            }
        }

        public override bool NavigationBarIsTranslucent => true;

        public override bool NavigationBarHasLightContent => false;

        /// <summary>
        /// The left button styling follows whichever child screen is showing.
        /// </summary>
        public override bool NavigationBarLeftButtonBackgroundActive => CurrentController.NavigationBarLeftButtonBackgroundActive;

        public override Colour NavigationBarLeftButtonBadgeTintColour => CurrentController.NavigationBarLeftButtonBadgeTintColour;

        private ViewController ToursController { get; set; }
        private ViewController MapController   { get; set; }
        private ViewController PlacesController { get; set; }
        /// <summary>
        /// Set only by SwitchToController, after the new child is attached and shown.
        /// </summary>
        public ViewController CurrentController { get; set; }

        private HomeNavigationButtons NavigationButtons { get; set; }

        public override void OnViewLoadedShared()
        {
            base.OnViewLoadedShared();

            View.BackgroundColour = Colour.Transparent;

            var iconSize = new Size(30, 30);
            NavigationButtons = new HomeNavigationButtons(new HomeNavigationButtons.Data(Strings.HomeNavigationButtonTours  , Images.GetIcon("distance-sign", iconSize, 23, Colour.Black)),
                                                          new HomeNavigationButtons.Data(Strings.HomeNavigationButtonMap    , Images.GetIcon("map"           , iconSize, 23, Colour.Black)),
                                                          new HomeNavigationButtons.Data(Strings.HomeNavigationButtonPlaces , Images.GetIcon("map-pin"      , iconSize, 22, Colour.Black)));

            NavigationButtons.Actioned += NavigationButtonsActioned;
            
            cooldownTimer.Elapsed += (_, _) => cooldownTimer.Stop();

            MapController = new HomeMapController();
            SwitchToController(MapController);
        }

        public override void OnViewAppearingShared(bool animated)
        {
            base.OnViewAppearingShared(animated);

            // Keeps map content clear of the bars: top is the safe inset plus the navigation bar
            // height plus 5, bottom is the safe inset plus the 74-unit button bar plus 5, e.g.
            // insets 24 and 34 with a 56 bar give 85 and 113.
            Application.MapView.ContentInsets = new EdgeInsets<float>
            {
                Top    = Environment.WindowSafeAreaInsets.Top + NavigationBarHeight + 5,
                Bottom = Environment.WindowSafeAreaInsets.Bottom + 74 + 5
            };
        }

        private void NavigationButtonsActioned(object sender, HomeNavigationButtons.ButtonActionedEventArgs e)
        {
            Log.Info($"User actioned home navigation button '{e.Label}'. Switching to that controller (if necessary).");

            ViewController controller = null;
            
            // Buttons are identified by their label text, matched against the same strings used to
            // build them in OnViewLoadedShared.
            if (e.Label == Strings.HomeNavigationButtonTours)
            {
                if (ToursController == null)
                    ToursController = new HomeToursController();
                
                controller = ToursController;
            }
            else if (e.Label == Strings.HomeNavigationButtonMap)
            {
                if (MapController == null)
                    MapController = new HomeMapController();
                
                controller = MapController;
            }
            else if (e.Label == Strings.HomeNavigationButtonPlaces)
            {
                if (PlacesController == null)
                    PlacesController = new HomePointsOfInterestController();
                
                controller = PlacesController;
            }

            SwitchToController(controller);
        }

        private void SwitchToController(ViewController newController)
        {
            // Tapping the active screen's button again changes nothing and logs no extra screen
            // view.
            if (CurrentController == newController)
                return;
            
            SwitchToControllerNative(newController);
            
            newController.View.IsHidden = false;
            
            // Hidden siblings stay attached, so each screen keeps its state between switches.
            switch (newController)
            {
                case HomeToursController     _ :
                    if (MapController              != null) MapController.View.IsHidden              = true;
                    if (PlacesController != null) PlacesController.View.IsHidden = true;
                    break;
                case HomeMapController   _ :
                    if (ToursController              != null) ToursController.View.IsHidden              = true;
                    if (PlacesController != null) PlacesController.View.IsHidden = true;
                    break;
                case HomePointsOfInterestController _:
                    if (ToursController              != null) ToursController.View.IsHidden              = true;
                    if (MapController              != null) MapController.View.IsHidden              = true;
                    break;
            }

            CurrentController = newController;
            
            (NavigationController as NavigationController)?.SetNavigationBarTheme(newController, false);
            
            // A custom title view takes precedence over the plain text title.
            if (newController.NavigationItem.TitleView != null) NavigationItem.TitleView = newController.NavigationItem.TitleView;
            else                                                NavigationItem.Title     = newController.NavigationItem.Title;

            NavigationItem.LeftBarButtonItem = newController.NavigationItem.LeftBarButtonItem;
            // When the child supplies no right button, a new info button is built on every switch
            // and wired to InfoButtonActioned.
            if (newController.NavigationItem.RightBarButtonItem != null) NavigationItem.RightBarButtonItem = newController.NavigationItem.RightBarButtonItem;
            else
            {
                NavigationItem.RightBarButtonItem = new XBarButtonItem { Image = Images.GetIcon("info", new Size(30, 30), 22, Colour.Black), AccessibilityLabel = "Info" };
                NavigationItem.RightBarButtonItem.Actioned += InfoButtonActioned;
            }
            
            // The cast throws InvalidCastException for any child that does not implement
            // IAnalyticsScreenViewProvider.
            Analytics.TrackScreenView((IAnalyticsScreenViewProvider) CurrentController);
            
            Log.Info($"Switched to child controller '{newController}'.");
        }

        private void InfoButtonActioned(object sender, EventArgs e)
        {
            // Taps within half a second of the last accepted tap are dropped.
            if (cooldownTimer.Enabled)
                //Lets keep this instance simple, just ignore taps while the cooldown is on.
                return;
            
            cooldownTimer.Start();
            
            // The page address is the configured API base URL's original text with
            // "/app-info.html" appended.
            var infoWebBrowserController = new WebBrowserController(new Uri(Environment.Settings.APIBaseUrl.OriginalString + "/app-info.html"), Strings.InfoControllerTitle);
            var modalController          = new ModalController(infoWebBrowserController);
      
            // The browser is wrapped in a modal controller and shown over this screen.
            modalController.Present(this);
        }
    }
}
