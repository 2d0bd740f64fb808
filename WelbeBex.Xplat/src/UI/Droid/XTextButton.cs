/*
 * A label-based button whose background drawable is rebuilt whenever the border, corner,
 * background or highlight settings change. With ripple highlight on, the background is a ripple
 * over a rounded shape; otherwise it is a pressed/normal state list of two rounded shapes. The
 * wanted text colour is kept apart from the colour the base label shows, so a disabled button
 * shows it at half alpha. Touches swap in an optional highlighted text colour. Clicks are exposed
 * as Actioned.
 */
using System.Linq;
using Colour = WelbeBex.Xplat.UI.Colour;
using Font = WelbeBex.Xplat.UI.Font;

namespace WelbeBex.Xplat.UI.Droid
{
    using System;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Util;
    using Android.Views;
    using static DroidExtensions;

    public class XTextButton : XLabel, ITextButton
    {
        bool useRippleHighlight;
        float borderWidth;
        Colour borderColour;
        float cornerRadius;
        Colour highlightedBackgroundColour = Colour.Transparent;
        Colour backgroundColour;
        /// <summary>
        /// Tells SetBackgroundDrawable to use highlightedBackgroundColour instead of a colour
        /// derived from the background.
        /// </summary>
        bool highlightedBackgroundColourSet;
        Colour textColour;
        Colour? highlightedTextColour;

        /// <summary>
        /// UseRippleHighlight is set first because its setter does not rebuild the background,
        /// while each later setter rebuilds it and reads that flag.
        /// </summary>
        public XTextButton(Context context) : base(context)
        {
            this.UseRippleHighlight = true;
            this.BackgroundColour = Colour.White;
            this.HighlightedBackgroundColour = Colour.FromRGB(200, 200, 200);
            this.BorderWidth = 1;
            this.BorderColour = Colour.Black;
            this.Gravity = GravityFlags.Center;

            this.Font = new(Typeface.DefaultBold, 16);
            this.TextColour = Colour.Black;
        }

        /// <summary>
        /// Press actions show the highlighted text colour only when one was set; release actions
        /// restore textColour, at half alpha when disabled. The event still goes to the base
        /// handler, which produces the click.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            if (Enabled)
            {
                switch (e.Action)
                {
                    case MotionEventActions.Down:
                    case MotionEventActions.HoverEnter:
                    case MotionEventActions.ButtonPress:
                        if (Enabled && highlightedTextColour.HasValue)
                        {
                            base.TextColour = highlightedTextColour.Value;
                        }

                        break;
                    case MotionEventActions.Up:
                    case MotionEventActions.Cancel:
                    case MotionEventActions.Outside:
                    case MotionEventActions.HoverExit:
                    case MotionEventActions.ButtonRelease:
                        base.TextColour = Enabled ? textColour : textColour.WithAlpha(0.5);
                        break;
                }
            }

            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Forced to false below API 21; because changing it does not rebuild the background, it
        /// takes effect on the next setter that does.
        /// </summary>
        public virtual bool UseRippleHighlight
        {
            get => this.useRippleHighlight;
            set => this.useRippleHighlight = value && APILevel.AtLeast(21);
        }

        public virtual float BorderWidth { get => borderWidth; set { borderWidth = value; SetBackgroundDrawable(); } }

        public virtual Colour BorderColour { get => borderColour; set { borderColour = value; SetBackgroundDrawable(); } }

        public virtual float CornerRadius { get => cornerRadius; set { cornerRadius = value; SetBackgroundDrawable(); } }

        public virtual Colour HighlightedBackgroundColour { get => highlightedBackgroundColour; set { highlightedBackgroundColour = value; highlightedBackgroundColourSet = true; SetBackgroundDrawable(); } }

        /// <summary>
        /// Reads as Transparent while unset, but in that case touches leave the text colour
        /// unchanged.
        /// </summary>
        public virtual Colour HighlightedTextColour { get => highlightedTextColour ?? Colour.Transparent; set { highlightedTextColour = value; } }

        /// <summary>
        /// Reassigning TextColour applies the half-alpha rule for the new enabled state.
        /// </summary>
        public virtual bool IsEnabled
        {
            get => Enabled;
            set
            {
                Enabled = value;
                TextColour = TextColour;
            }
        }

        public event EventHandler Actioned { add { Click += value; } remove { Click -= value; } }

        /// <summary>
        /// The stored colour stays full; e.g. black on a disabled button shows as black at alpha
        /// 0.5, and the full colour returns when the button is enabled again.
        /// </summary>
        public virtual Colour TextColour
        {
            get => this.textColour;
            set
            {
                this.textColour = value;
                base.TextColour = this.Enabled ? this.textColour : this.textColour.WithAlpha(0.5);
            }
        }

        public virtual Colour BackgroundColour { get => backgroundColour; set { backgroundColour = value; SetBackgroundDrawable(); } }

        /// <summary>
        /// Uses the explicit highlight colour if one was set, else a contrasting black or white for
        /// the ripple, else a darker shade of the background.
        /// </summary>
        void SetBackgroundDrawable()
        {
            var actualHightlightedActionColour = highlightedBackgroundColourSet
                                                     ? highlightedBackgroundColour
                                                     : useRippleHighlight
                                                         ? backgroundColour.ContrastingBlackOrWhite()
                                                         : backgroundColour.DarkerShade();

            var normal = new GradientDrawable();
            normal.SetColor((int)(Color)backgroundColour);
            normal.SetCornerRadius(DroidExtensions.dp(CornerRadius));
            normal.SetStroke(DroidExtensions.dp(BorderWidth), BorderColour);

            Drawable background;

            if (useRippleHighlight)
            {
                // The ripple is masked to the same corner radius as the normal shape, so it does
                // not spill past the rounded corners.
                var highlight = new MaskedRippleDrawable(normal, actualHightlightedActionColour, DroidExtensions.dp(CornerRadius));
                background = highlight;
            }
            else
            {
                var highlighted = new GradientDrawable();
                highlighted.SetColor((int)(Color)actualHightlightedActionColour);
                highlighted.SetCornerRadius(DroidExtensions.dp(CornerRadius));
                highlighted.SetStroke(DroidExtensions.dp(BorderWidth), BorderColour);

                var background_list_drawable = new StateListDrawable();
                // A state list uses its first matching entry, so the pressed state must come
                // before the wildcard catch-all.
                background_list_drawable.AddState(new[] { Android.Resource.Attribute.StatePressed }, highlighted);
                background_list_drawable.AddState(StateSet.WildCard.ToArray(), normal);

                background = background_list_drawable;
            }

            Background = background;
        }

        string ITextButton.Text { get => Text; set => Text = value; }

        /// <summary>
        /// Explicit interface members expose the view's current pixel size, which is 0 before
        /// layout.
        /// </summary>
        int IView.Width => Width;

        int IView.Height => Height;
    }
}
