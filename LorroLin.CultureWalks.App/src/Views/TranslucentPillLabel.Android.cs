/*
 * Translucent container views. TranslucentView backs its content with either a live blur of what
 * lies behind it or a static semi-transparent fill, dark or light per EffectMode, and it re-runs
 * Configure whenever Mode or CornerRadius changes. Its BlurView is created on first attach,
 * targeting the nearest ancestor marked ITranslucentViewRoot or else the activity's content view,
 * and it is kept as child 0 so it draws beneath everything else. TranslucentPillLabel adds one
 * padded, centred label whose 80%-opacity text colour follows the mode, and it clips itself to an
 * outline rounded at half its height.
 */
#nullable disable
namespace LorroLin.CultureWalks.App.Views
{
    using Android.Graphics;
    using Android.Views;
    using Android.Widget;
    using LorroLin.CultureWalks.App.Support;
    using EightBitLab.BlurView;
    using WelbeBex.Xplat.UI;
    using WelbeBex.Xplat.UI.Droid;
    using DroidExtensions = WelbeBex.Xplat.UI.Droid.DroidExtensions;
    using ITheme = Services.ITheme;

    internal class TranslucentPillLabel : TranslucentView
    {
        private void ConfigureNative()
        {
            // Clipping to the outline set in OnLayout makes the label and blur follow the rounded
            // shape.
            this.ClipToOutline = true;
            
            this.Label.AsNative(v => this.AddView(v, -2, -2, config =>
            {
                v.SetPadding(DroidExtensions.dp(this.SidePadding), 0, DroidExtensions.dp(this.SidePadding), 0);
                config.Gravity = GravityFlags.Center;
            }));
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            // The radius is half the laid-out height and is recomputed on every layout, so the
            // ends stay round when the height changes; for example, 24 px tall gives 12.
            this.OutlineProvider = new RoundRectOutlineProvider((bottom - top) / 2);
            base.OnLayout(changed, left, top, right, bottom);
        }

        public int SidePadding { get; set; } = 10;
        
        public TranslucentPillLabel(EffectMode effectMode) : base(effectMode)
        {
            this.BindDependencies();

            this.Label = this.CreateView<ILabel>();
            
            this.Configure();
        }

        [Inject] private ITheme Theme { get; set; }

        public ILabel Label { get; }

        public new EffectMode Mode
        {
            get => base.Mode;
            set
            {
                base.Mode = value;
                // The base setter reconfigures the fill but does not touch the text, so the label
                // colour is recomputed here with the same rule Configure uses.
                this.Label.TextColour = (value == EffectMode.LiveDark || value == EffectMode.StaticDark ? this.Theme.TextLightColour : this.Theme.TextDarkColour).WithAlpha(0.8);
            }
        }

        public string Text
        {
            get => this.Label.Text;
            set => this.Label.Text = value;
        }

        public Font Font
        {
            get => this.Label.Font;
            set => this.Label.Font = value;
        }

        private void Configure()
        {
            this.Label.Font = this.Theme.MediumFont(11);
            // This uses the mode passed to the base constructor, because base.Mode is already set
            // by the time this constructor body runs.
            this.Label.TextColour = (this.Mode == EffectMode.LiveDark || this.Mode == EffectMode.StaticDark ? this.Theme.TextLightColour : this.Theme.TextDarkColour).WithAlpha(0.8);
            this.ConfigureNative();
        }
    }

    internal class TranslucentView : XContainerView
    {
        private float cornerRadius;
        private EffectMode mode;
        private BlurView BlurView { get; set; }

        private void ConfigureNative()
        {
            // ViewGroups skip onDraw by default, and this flag turns drawing back on.
            this.SetWillNotDraw(false);

            // Before the first attach BlurView is null, so the ?. calls do nothing and live modes
            // get no tint until OnAttachedToWindow creates the blur.
            if (this.Mode == EffectMode.LiveLight || this.Mode == EffectMode.LiveDark)
            {
                this.BlurView?.SetBlurEnabled(true);
                // Live modes tint the blur with 50% black or 70% white.
                this.BlurView?.SetOverlayColor((Color)(this.Mode == EffectMode.LiveDark ? Colour.Black.WithAlpha(0.5) : Colour.White.WithAlpha(0.7)));
            }
            else
            {
                this.BlurView?.SetBlurEnabled(false);
                // Writes the inherited background through base. because this class hides
                // BackgroundColour with its own property.
                base.BackgroundColour = this.Mode == EffectMode.LiveDark || this.Mode == EffectMode.StaticDark ? Colour.Black.WithAlpha(0.5) :  Colour.White.WithAlpha(0.7);
            }
        }
        
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            
            // This check makes a re-attach reuse the existing blur view instead of adding a second
            // one.
            if (this.BlurView is null)
            {
                ViewGroup blurTargetView = null;

                IViewParent parent;
                // Walks up the parent chain and stops at the first ancestor implementing
                // ITranslucentViewRoot.
                for (parent = this.Parent; parent is not null; parent = parent.Parent)
                {
                    if (parent is ITranslucentViewRoot)
                    {
                        blurTargetView = (ViewGroup)parent;
                        break;
                    }
                }

                if (blurTargetView is null)
                {
                    // The fallback casts Context to Activity, which the constructor supplies from
                    // Application.Instance.Activity; any other context would make the cast throw.
                    var rootView = ((Android.App.Activity)this.Context).Window.DecorView;
                    blurTargetView = (ViewGroup)rootView.FindViewById(Android.Resource.Id.Content);
                }

                var overlayColor = this.Mode == EffectMode.LiveDark || this.Mode == EffectMode.StaticDark ? Colour.Black.WithAlpha(0.5) : Colour.White.WithAlpha(0.7);
                this.BlurView = new BlurView(this.Context);
                // Blur radius 25 with auto-update is set, and blur is enabled only for live modes;
                // in static modes the view stays present but disabled beneath the static fill.
                this.BlurView
                    .SetupWith(blurTargetView)
                    .SetBlurAlgorithm(new RenderScriptBlur(this.Context))
                    .SetBlurRadius(25f)
                    .SetOverlayColor((Color)overlayColor)
                    .SetBlurAutoUpdate(true)
                    .SetBlurEnabled(this.Mode == EffectMode.LiveLight || this.Mode == EffectMode.LiveDark);
                // Index 0 with MATCH_PARENT (-1) in both directions puts the blur behind all other
                // children and makes it fill this view.
                this.AddView(this.BlurView, 0, new FrameLayout.LayoutParams(-1, -1));
            }
        }
        
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);
            // Children added after attach can push the blur off index 0, so on layout it is moved
            // back to the bottom.
            if (this.BlurView is not null && this.IndexOfChild(this.BlurView) != 0)
            {
                this.RemoveView(this.BlurView);
                this.AddView(this.BlurView, 0, new FrameLayout.LayoutParams(-1, -1));
            }
        }
        
        public TranslucentView(EffectMode mode) : base(Application.Instance.Activity)
        {
            this.BindDependencies();
            // The mode is stored in the field directly so that Configure runs only once, below,
            // rather than through the Mode setter as well.
            this.mode = mode;
            
            this.Configure();
        }

        [Inject] private ITheme Theme { get; set; }

        public new EffectMode Mode
        {
            get => mode;
            set
            {
                this.mode = value;
                this.Configure();
            }
        }

        public new float CornerRadius
        {
            get => this.cornerRadius;
            set
            {
                cornerRadius = value;
                this.Configure();
            }
        }

        public Colour BackgroundColour { get; set; }

        public enum EffectMode
        {
            LiveDark,
            LiveLight,
            StaticDark,
            StaticLight
        }
        
        private void Configure()
        {
            // Both setters funnel through here, so a change to either the radius or the mode
            // reapplies both.
            this.SetCornerRadius(this.CornerRadius);
            this.ConfigureNative();
        }
    }
}
