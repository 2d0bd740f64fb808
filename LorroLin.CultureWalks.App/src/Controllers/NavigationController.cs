/*
 * Adds extra layers under the base navigation bar: a container with a translucent background and a
 * solid-colour background, white circles behind the back and left buttons, and a badge on the left
 * button. On each push, pop or controller-list replacement, the new top ViewController's bar
 * settings decide which layers fade in or out, and the system bar theme is set to match. Outside a
 * modal, the bar moves down by the top safe-area inset, content runs up underneath it, and a
 * gradient covers the bottom inset. Pushing fades out the controller below the new top, and
 * popping fades it back in.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using LorroLin.CultureWalks.App.Icons;
using LorroLin.CultureWalks.App.Services;
using LorroLin.CultureWalks.App.Views;
using Microsoft.Extensions.Logging;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;

namespace LorroLin.CultureWalks.App.Controllers
{
    class NavigationController : XNavigationController
    {
        /// <summary>
        /// Sizes are in dp and are converted with dp() where used. Each corner radius is half the
        /// size, so the views draw as circles.
        /// </summary>
        const int BackButtonCircleSize = 40;
        const int LeftButtonCircleSize = 38;
        const int LeftButtonBadgeSize = 11;

        public NavigationController(IViewController rootViewController, bool inModal = false) : base((Android.App.Activity)Application.Instance.Activity, (XViewController)rootViewController)
        {
            this.InModal = inModal;

            // A modal gets no inset. Otherwise the top safe-area inset is converted to pixels and
            // used both as the bar's top margin and in the background height.
            var safeAreaInset = inModal ? 0 : Environment.WindowSafeAreaInsets.Top.dp();

            if (!inModal)
            {
                // The margin is only applied when the bar sits in a FrameLayout.
                if (this.NavigationBar.LayoutParameters is FrameLayout.LayoutParams navigationBarLayoutParams)
                {
                    navigationBarLayoutParams.TopMargin = safeAreaInset;
                }
            }

            // Resolves the theme's action bar size to pixels, so the background container can be
            // inset + action bar tall and still reach behind the status bar area.
            var value = new TypedValue();
            this.Activity.Theme.ResolveAttribute(global::Android.Resource.Attribute.ActionBarSize, value, true);
            var actionBarHeight = this.Activity.Resources.GetDimensionPixelSize(value.ResourceId);

            var rootLayout = (FrameLayout)this.NavigationBar.Parent;

            // Navigation bar background
            var navigationBarContainer = new FrameLayout(this.Activity);
            // Inserting at the navigation bar's own index puts the container just before the bar,
            // so the bar and its buttons draw above these backgrounds.
            rootLayout.AddView(navigationBarContainer, rootLayout.IndexOfChild(this.NavigationBar), new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, safeAreaInset + actionBarHeight));

            this.TranslucentNavBarBackground = new TranslucentView(TranslucentView.EffectMode.LiveLight);
            navigationBarContainer.AddView(this.TranslucentNavBarBackground, FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent);

            // Added after the translucent view, so it draws over it. SetNavigationBarThemeNative
            // keeps one of the two at alpha 1 and the other at 0.
            this.ColourNavBarBackground = new View(this.Activity);
            navigationBarContainer.AddView(this.ColourNavBarBackground, FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.MatchParent);

            // Back button background
            this.BackButtonCircle = new XContainerView(this.Activity);
            this.BackButtonCircle.SetBackgroundColor(Colour.White);
            // 40 / 2f gives a 20 dp radius, which makes a full circle.
            this.BackButtonCircle.SetCornerRadius(BackButtonCircleSize / 2f);
            this.BackButtonCircle.Alpha = 0;
            this.BackButtonCircle.Elevation = 8.dp();
            navigationBarContainer.AddView(this.BackButtonCircle, BackButtonCircleSize.dp(), BackButtonCircleSize.dp(), config =>
            {
                config.LeftMargin = 8.dp();
                // The circle sits 8 dp from the left and 8 dp below the top safe-area inset. This
                // inset is used even in a modal.
                config.TopMargin = (Environment.WindowSafeAreaInsets.Top + 8).dp();
            });

            // Left button background
            this.LeftButtonCircle = new XContainerView(this.Activity);
            this.LeftButtonCircle.SetBackgroundColor(Colour.White);
            this.LeftButtonCircle.SetCornerRadius(LeftButtonCircleSize / 2f);
            this.LeftButtonCircle.Alpha = 0;
            navigationBarContainer.AddView(this.LeftButtonCircle, LeftButtonCircleSize.dp(), LeftButtonCircleSize.dp(), config =>
            {
                config.LeftMargin = 12.dp();
                // Adding 9.5 to the inset before dp() keeps the fraction. The 38 dp circle then
                // sits about 1.5 dp lower than the 40 dp back circle.
                config.TopMargin = (Environment.WindowSafeAreaInsets.Top + 9.5f).dp();
            });

            // Left button badge
            this.LeftButtonBadge = new XContainerView(this.Activity);
            this.LeftButtonBadge.SetBackgroundColor(Colour.Transparent);
            this.LeftButtonBadge.SetCornerRadius(LeftButtonBadgeSize / 2f);
            this.LeftButtonBadge.Alpha = 0;
            navigationBarContainer.AddView(this.LeftButtonBadge, LeftButtonBadgeSize.dp(), LeftButtonBadgeSize.dp(), config =>
            {
                // The left circle spans 12 to 50 dp (12 + 38), and the badge spans 39 to 50 dp (39
                // + 11). So the badge's right and top edges line up with the circle's.
                config.LeftMargin = (39).dp();
                config.TopMargin = (Environment.WindowSafeAreaInsets.Top + 9.5f).dp();
            });

            // Runs after all the views exist. In a modal it also turns the separator on.
            this.ConfigureNavigationBar();

            if (!inModal)
            {
                (this.ControllerContentView.LayoutParameters as ViewGroup.MarginLayoutParams).TopMargin = 0;
            }

            if (!this.InModal)
            {
                if (Environment.WindowSafeAreaInsets.Bottom > 0)
                {
                    // Shades only the bottom inset, fading from transparent to 70% black, and is
                    // pinned by bottom gravity.
                    var bottomShadow = new View(this.Activity);
                    var colours = new int[] { (int)(Color)Colour.Transparent, (int)(Color)Colour.Black.WithAlpha(0.7) };
                    var gr = new GradientDrawable(GradientDrawable.Orientation.TopBottom, colours);
                    bottomShadow.Background = gr;
                    (this.View as FrameLayout).AddView(bottomShadow, -1, Environment.WindowSafeAreaInsets.Bottom.dp(), config =>
                    {
                        config.Gravity = GravityFlags.Bottom;
                    });
                }
            }
        }

        View TranslucentNavBarBackground { get; }
        View ColourNavBarBackground { get; }
        XContainerView BackButtonCircle { get; }
        XContainerView LeftButtonCircle { get; }
        XContainerView LeftButtonBadge { get; }

        public override void OnViewLoadedNative()
        {
            base.OnViewLoadedNative();

            this.NavigationBar.TitleCenterAligned = true;
            // Adds a full-width view as tall as the screen to the controller's root view.
            var topSpacer = new View(this.Activity);
            (this.View as ViewGroup).AddView(topSpacer, -1, Environment.ScreenHeight.dp());
        }

        public override void SetControllers(IViewController[] controllers, bool animated)
        {
            base.SetControllers(controllers, animated);

            // The bar theme follows the top controller in the new list.
            if (controllers.LastOrDefault() is ViewController vc)
            {
                this.SetNavigationBarTheme(vc, animated);
            }
        }

        public void SetNavigationBarThemeNative(ViewController controller, bool animated)
        {
            // A translucent controller gets the translucent layer; otherwise the solid-colour
            // layer is used and the other one is hidden.
            var newBar = controller.NavigationBarIsTranslucent ? this.TranslucentNavBarBackground : this.ColourNavBarBackground;
            var oldBar = controller.NavigationBarIsTranslucent ? this.ColourNavBarBackground : this.TranslucentNavBarBackground;

            if (newBar != null && oldBar != null)
            {
                // The colour is set even when the translucent layer is chosen, so a later switch
                // shows the right colour at once.
                this.ColourNavBarBackground.SetBackgroundColor(controller.NavigationBarBackgroundColour);
                // The white back circle shows only when the solid layer is chosen but its colour
                // has zero alpha. In that case the bar draws nothing behind the back arrow.
                var translucentBackButton = newBar == this.ColourNavBarBackground && controller.NavigationBarBackgroundColour.A == 0;

                if (animated)
                {
                    // Bars cross-fade over 300 ms and the back circle over 250 ms.
                    // ViewPropertyAnimator calls start on their own without Start().
                    newBar.Animate().Alpha(1).SetDuration(300);
                    oldBar.Animate().Alpha(0).SetDuration(300);
                    this.BackButtonCircle.Animate().Alpha(translucentBackButton ? 1 : 0).SetDuration(250);
                }
                else
                {
                    newBar.Alpha = 1;
                    oldBar.Alpha = 0;
                    this.BackButtonCircle.Alpha = translucentBackButton ? 1 : 0;
                }
            }

            if (this.LeftButtonCircle != null)
            {
                // The controller's flag maps to alpha 1 or 0 for the white circle behind the left
                // button.
                var leftButtonBackgroundAlpha = controller.NavigationBarLeftButtonBackgroundActive;

                if (animated)
                {
                    this.LeftButtonCircle.Animate().Alpha(leftButtonBackgroundAlpha ? 1 : 0).SetDuration(300);
                }
                else
                {
                    this.LeftButtonCircle.Alpha = leftButtonBackgroundAlpha ? 1 : 0;
                }
            }

            if (this.LeftButtonBadge != null)
            {
                // A badge tint with zero alpha hides the badge; any other alpha shows it in that
                // colour.
                this.LeftButtonBadge.BackgroundColour = controller.NavigationBarLeftButtonBadgeTintColour;
                var badgeAlpha = controller.NavigationBarLeftButtonBadgeTintColour.A > 0;

                if (animated)
                {
                    this.LeftButtonBadge.Animate().Alpha(badgeAlpha ? 1 : 0).SetDuration(300);
                }
                else
                {
                    this.LeftButtonBadge.Alpha = badgeAlpha ? 1 : 0;
                }
            }
        }

        public override void PushController(IViewController controller, bool animated)
        {
            base.PushController(controller, animated);

            if (controller is ViewController vc)
            {
                // The theme is applied after base.PushController, so the bar matches the
                // controller just pushed.
                this.SetNavigationBarTheme(vc, animated);
            }

            var controllers = this.Controllers;

            if (controllers.Length > 1)
            {
                // After the push the new controller is last, so index Length - 2 is the one now
                // covered; it fades to 0 over 500 ms.
                controllers[controllers.Length - 2].View.AsNative().Animate().SetDuration(500).Alpha(0);
            }
        }

        public override IViewController PopController(bool animated)
        {
            var controller = base.PopController(animated);
            // After base.PopController, Last() is the controller that is now on top.
            var nextController = this.Controllers.Last();

            if (nextController is ViewController vc)
            {
                this.SetNavigationBarTheme(vc, animated);
            }

            // Reverses the push fade, bringing the uncovered controller back to alpha 1 over 250
            // ms.
            this.Controllers.Last().View.AsNative().Animate().SetDuration(250).Alpha(1);

            return controller;
        }

        public NavigationBarConfiguration DefaultNavigationBarConfiguration
        {
            get
            {
                // Builds a new object on every read, so changes made in ConfigureNavigationBar do
                // not carry over to later reads.
                return new NavigationBarConfiguration
                {
                    BackgroundColour = Colour.Transparent,
                    BackButtonImage = this.Images.GetBundledImage("back_arrow_android"),
                    ButtonTintColour = this.Theme.NavigationBarButtonTintColour,
                    TitleFont = this.Theme.BoldFont(18f),
                    ShowsSeparator = false,
                };
            }
        }

        [Inject] protected ILogger Log { get; set; }
        [Inject] protected new Application Application { get; set; }
        [Inject] protected IEnvironment Environment { get; set; }
        [Inject] protected ITheme Theme { get; set; }
        [Inject] protected IImageService Images { get; set; }

        bool InModal { get; }
        public bool LeftButtonBackgroundActive { get; }
        public Colour LeftButtonBadgeTintColour { get; }

        public override void OnConstructing()
        {
            this.BindDependencies();
        }

        protected void ConfigureNavigationBar()
        {
            var config = this.DefaultNavigationBarConfiguration;
            // The separator is shown only in a modal, which overrides the default of false.
            config.ShowsSeparator = this.InModal;
            base.ConfigureNavigationBar(config);
        }

        public void SetNavigationBarTheme(ViewController controller, bool animated)
        {
            // The status bar content style is set first, then the bar layers are cross-faded with
            // the same animated flag.
            this.Environment.SetSystemBarTheme(controller.NavigationBarHasLightContent, animated);

            this.SetNavigationBarThemeNative(controller, animated);
        }
    }
}
