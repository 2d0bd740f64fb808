/*
 * Base class for the app's screens, whose own content sits transparently over a shared map view
 * held by the Application. OnConstructing binds the injected services, and the constructor creates
 * a container view that is added to the native root once the view loads. Touches the container
 * does not handle are passed on to the map. Subclasses describe their navigation bar through the
 * abstract and virtual properties, and map editor screens choose which style layers show each time
 * they appear.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.AppCompat.App;
using LorroLin.CultureWalks.App.Models;
using LorroLin.CultureWalks.App.Services;
using Microsoft.Extensions.Logging;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using Color = WelbeBex.Xplat.UI.Colour;

namespace LorroLin.CultureWalks.App.Controllers
{
    internal abstract class ViewController : XViewController
    {
        #region Variables

        /// <summary>
        /// Content container created in the constructor and exposed through View, so subclasses
        /// place their content here rather than on the native root.
        /// </summary>
        private XContainerView view;

        #endregion

        #region Properties

        [Inject]
        protected ILogger Log { get; set; }

        [Inject]
        protected Application Application { get; set; }

        [Inject]
        protected IEnvironment Environment { get; set; }

        [Inject]
        protected ITheme Theme { get; set; }

        [Inject]
        protected DataProvider Data { get; set; }

        [Inject]
        protected IImageService Images { get; set; }

        [Inject]
        protected IShareService ShareService { get; set; }

        [Inject]
        protected IAnalyticsService Analytics { get; set; }

        #endregion

        #region Constructores

        /// <summary>
        /// The base is bound to the activity held by Application.Instance, so that instance must
        /// exist before any controller is constructed.
        /// </summary>
        public ViewController() : base(Application.Instance.Activity)
        {
            view = new MapViewTouchPassingView(Activity, this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds the content container to the native root with -1 for width and height, Android's
        /// match-parent value, so it covers the whole screen area above the map.
        /// </summary>
        public override void OnViewLoadedNative()
        {
            base.OnViewLoadedNative();

            ((ViewGroup)base.View).AddView(view, -1, -1);
        }

        #endregion

        #region XViewController Overrides

        /// <summary>
        /// Hides the base View, so code using this class's View works with the transparent
        /// container and not the native root.
        /// </summary>
        public XContainerView View
        {
            get { return view; }
        }

        public abstract bool NavigationBarIsTranslucent { get; }

        public virtual Color NavigationBarBackgroundColour => Color.Transparent;

        public abstract bool NavigationBarHasLightContent { get; }

        public virtual bool NavigationBarLeftButtonBackgroundActive => false;

        public virtual Color NavigationBarLeftButtonBadgeTintColour => Color.Transparent;

        /// <summary>
        /// Resolves the theme's action bar size attribute to pixels, then divides by screen
        /// density; for example 168 pixels at density 3 gives a height of 56.
        /// </summary>
        public float NavigationBarHeight
        {
            get
            {
                TypedValue typedValue = new TypedValue();
                Activity.Theme.ResolveAttribute(Android.Resource.Attribute.ActionBarSize, typedValue, true);
                return Activity.Resources.GetDimensionPixelSize(typedValue.ResourceId) / Environment.ScreenDensity;
            }
        }

        public virtual bool MapViewEditor => false;

        public virtual MapCamera MapCamera => null;

        public virtual string[] MapLayerIdentifiers { get; } = Array.Empty<string>();

        /// <summary>
        /// Fills the [Inject] properties above; members that use Log, Theme, Data, Images and the
        /// other services rely on this having run.
        /// </summary>
        public override void OnConstructing()
        {
            ExtensionsAndUtilities.BindDependencies(this);
        }

        public override void OnViewLoadedShared()
        {
            base.OnViewLoadedShared();

            // A transparent root lets the shared map behind the screen show through.
            base.View.BackgroundColour = Color.Transparent;
        }

        public override void OnViewAppearingShared(bool animated)
        {
            base.OnViewAppearingShared(animated);

            // Only editor screens change layers, and only once both the map and its style exist.
            // Each layer is shown exactly when its identifier is in MapLayerIdentifiers, so the
            // default empty array hides every layer.
            if (MapViewEditor && Application.MapView != null && Application.MapView.Style != null)
            {
                var identifiers = MapLayerIdentifiers;
                foreach (var layer in Application.MapView.Style.Layers)
                {
                    layer.Visible = identifiers.Contains(layer.Identifier);
                }
            }
        }

        #endregion

        /// <summary>
        /// Content container that acts as its own touch listener and hands touches it does not
        /// consume to the application's map view.
        /// </summary>
        private class MapViewTouchPassingView : XContainerView, View.IOnTouchListener
        {
            #region Variables

            [Weak]
            private ViewController controller;

            #endregion

            #region Constructores

            public MapViewTouchPassingView(global::Android.App.Activity activity, ViewController controller) : base (activity) 
            {
                this.controller = controller;

                SetOnTouchListener(this);
            }

            #endregion

            #region View.IOnTouchListener Implementation

            /// <summary>
            /// The container's own handling runs first and only an unhandled event reaches the map,
            /// so interactive content placed over the map keeps its touches.
            /// </summary>
            public bool OnTouch(View v, MotionEvent e)
            {
                bool handled = base.OnTouchEvent(e);
                if (!handled)
                {
                    handled = controller.Application.MapView.OnTouchEvent(e);
                }
                return handled;
            }

            #endregion
        }

    }
}
