/*
 * Android button that shows an icon and a text label over a styled background. It sits in a
 * FrameLayout whose first child, a disabled XTextButton, supplies the background, border, corners
 * and highlight colours that several properties forward to. BindLayout takes the icon view and the
 * label out of their containers. It then re-adds them to a RelativeLayout or a LinearLayout chosen
 * by Alignment. Every setter that changes placement calls it. OnTouchEvent swaps in the highlight
 * colour and icon while pressed, and raises Actioned on release.
 */
namespace WelbeBex.Xplat.UI.Droid
{
    using System;
    using Android.Content;
    using Android.Views;
    using Android.Widget;

    public class XIconTextButton : FrameLayout, IIconTextButton
    {
        /// <summary>
        /// Held separately from the label so OnTouchEvent can restore it after a highlight.
        /// </summary>
        Colour textColour = Colour.Black;
        XTextButton fillButton;
        RelativeLayout relativeLayout;
        LinearLayout linearLayout;
        XImageView iconView;
        XLabel textLabel;

        IconTextButtonAlignment alignment;
        Image icon;
        Image highlightedIcon;

        int iconHorizontalPositionAdjustment;
        int textHorizontalPositionAdjustment;

        public XIconTextButton(Context context) : base(context)
        {
            // Lets children moved by TranslationX draw outside this view's bounds instead of being
            // cut off.
            this.SetClipChildren(false);
            this.SetClipToPadding(false);

            // We can use a text button as a base.
            this.Clickable = true;
            fillButton = new XTextButton(context);
            fillButton.Enabled = false;
            // Added first with -1, -1 (match parent), so it fills the button and is drawn beneath
            // the containers added later.
            this.AddView(fillButton, -1, -1);

            textLabel = new XLabel(context);
            // Label and icon start Gone and non-clickable; the Text and Icon setters make them
            // visible, and touches fall through to this view's OnTouchEvent.
            textLabel.Visibility = ViewStates.Gone;
            textLabel.Clickable = false;
            textLabel.Id = View.GenerateViewId();
            iconView = new XImageView(context);
            iconView.Visibility = ViewStates.Gone;
            iconView.Clickable = false;
            iconView.Id = View.GenerateViewId();
            BindLayout();
        }

        /// <summary>
        /// Safe to call repeatedly. Both containers are emptied first, so the icon and label are
        /// never attached to two parents. A container is created only the first time its alignment
        /// is used, then stays attached and is reused.
        /// </summary>
        void BindLayout()
        {
            linearLayout?.RemoveAllViews();
            relativeLayout?.RemoveAllViews();

            // Adjustments are stored as ints and passed through dp() on every rebind, so changing
            // one takes effect here.
            iconView.TranslationX = iconHorizontalPositionAdjustment.dp();
            textLabel.TranslationX = textHorizontalPositionAdjustment.dp();

            switch (Alignment)
            {
                case IconTextButtonAlignment.LeftIconCentredText:
                case IconTextButtonAlignment.RightIconCentredText:
                    if (relativeLayout == null)
                    {
                        relativeLayout = new RelativeLayout(Context);
                        relativeLayout.Clickable = false;
                        this.AddView(relativeLayout, -1, -1);
                    }

                    // -2, -2 is wrap content. The icon is centred vertically and pinned to one
                    // edge; the opposite edge rule is removed because the same params object may
                    // still carry it from a prior alignment.
                    relativeLayout.AddView(iconView, -2, -2, (RelativeLayout.LayoutParams config) =>
                    {
                        config.AddRule(LayoutRules.CenterVertical);
                        if (Alignment == IconTextButtonAlignment.LeftIconCentredText)
                        {
                            config.AddRule(LayoutRules.AlignParentLeft);
                            config.RemoveRule(LayoutRules.AlignParentRight);
                        }
                        else
                        {
                            config.AddRule(LayoutRules.AlignParentRight);
                            config.RemoveRule(LayoutRules.AlignParentLeft);
                        }
                    });

                    int inset = 0;
                    if (iconView.Image != null)
                    {
                        // Integer division. For example, an icon width of 24 with an adjustment of
                        // 4 gives an inset of 14, applied to both sides. The equal padding keeps
                        // the label centred while widening its box by the icon's width.
                        inset = (iconView.Image.Width + iconHorizontalPositionAdjustment) / 2;
                    }
                    textLabel.SetPadding(inset.dp(), 0, inset.dp(), 0);
                    relativeLayout.AddView(textLabel, -2, -2, (RelativeLayout.LayoutParams config) =>
                    {
                        config.AddRule(LayoutRules.CenterInParent);
                    });
                break;

                case IconTextButtonAlignment.CentredIconAndText:
                    if (linearLayout == null)
                    {
                        linearLayout = new LinearLayout(Context);
                        linearLayout.Clickable = false;
                        // The linear container wraps its content and is centred in the frame, so
                        // the icon and label move together as one centred group.
                        this.AddView(linearLayout, -2, -2, (FrameLayout.LayoutParams config) =>
                        {
                            config.Gravity = GravityFlags.Center;
                        });
                    }

                    // Icon is added before the label, so it sits to the left of the text in the
                    // default horizontal orientation; the empty lambdas keep the default params.
                    linearLayout.AddView(iconView, -2, -2, (LinearLayout.LayoutParams config) =>
                    {
                    });
                    linearLayout.AddView(textLabel, -2, -2, (LinearLayout.LayoutParams config) =>
                    {
                    });
                break;
            }
        }

        /// <summary>
        /// Press-type actions apply the highlight colour only if it differs from the normal colour,
        /// and the highlight icon only if one is set. Release-type actions restore both. Always
        /// returns true, so this view consumes every touch sequence, even when disabled.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                case MotionEventActions.HoverEnter:
                case MotionEventActions.ButtonPress:
                    if (HighlightedTextColour != TextColour)
                    {
                        textLabel.TextColour = this.HighlightedTextColour;
                    }
                    if (highlightedIcon != null)
                    {
                        iconView.Image = highlightedIcon;
                    }
                break;

                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                case MotionEventActions.Outside:
                case MotionEventActions.HoverExit:
                case MotionEventActions.ButtonRelease:
                    textLabel.TextColour = this.TextColour;
                    iconView.Image = icon;

                    // Only a real Up while enabled fires Actioned; Cancel, Outside and hover or
                    // button releases only restore the look.
                    if (e.Action == MotionEventActions.Up && this.Enabled)
                    {
                        ButtonActioned(this, EventArgs.Empty);
                    }
                break;
            }

            return true;
        }

        void ButtonActioned(object sender, EventArgs e)
        {
            this.Actioned?.Invoke(this, e);
        }

        public virtual Image Icon
        {
            get { return icon; }
            set
            {
                // Stored as the normal icon, which release-type touch events restore. The rebind
                // is needed because the centred-text inset depends on the image width.
                icon = value;
                iconView.Image = value;
                iconView.Visibility = value == null ? ViewStates.Gone : ViewStates.Visible;
                BindLayout();
            }
        }

        public virtual Image HighlightedIcon
        {
            get { return highlightedIcon; }
            // No rebind: this image is only swapped in during a press.
            set { highlightedIcon = value; }
        }

        public virtual IconTextButtonAlignment Alignment
        {
            get { return alignment; }
            set
            {
                alignment = value;
                BindLayout();
            }
        }

        public int IconHorizontalPositionAdjustment
        {
            get { return iconHorizontalPositionAdjustment; }
            set
            {
                iconHorizontalPositionAdjustment = value;
                BindLayout();
            }
        }

        public int TextHorizontalPositionAdjustment
        {
            get { return textHorizontalPositionAdjustment; }
            set
            {
                textHorizontalPositionAdjustment = value;
                BindLayout();
            }
        }

        public float BorderWidth
        {
            get { return fillButton.BorderWidth; }
            set { fillButton.BorderWidth = value; }
        }

        public Colour BorderColour
        {
            get { return fillButton.BorderColour; }
            set { fillButton.BorderColour = value; }
        }

        public float CornerRadius
        {
            get { return fillButton.CornerRadius; }
            set { fillButton.CornerRadius = value; }
        }

        public Colour HighlightedBackgroundColour
        {
            get { return fillButton.HighlightedBackgroundColour; }
            set { fillButton.HighlightedBackgroundColour = value; }
        }

        /// <summary>
        /// Kept on fillButton, but read here by OnTouchEvent for the label's pressed colour.
        /// </summary>
        public Colour HighlightedTextColour
        {
            get { return fillButton.HighlightedTextColour; }
            set { fillButton.HighlightedTextColour = value; }
        }

        public virtual bool IsEnabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }

        public event EventHandler Actioned;

        public Colour TextColour
        {
            get
            {
                return textColour;
            }
            set
            {
                // Updates both the restore value and the label immediately.
                textColour = value;
                textLabel.TextColour = value;
            }
        }

        public Font Font
        {
            get { return textLabel.Font; }
            set { textLabel.Font = value; }
        }

        public string Text
        {
            get { return textLabel.Text; }
            set
            {
                textLabel.Text = value;
                // Null or whitespace text hides the label, and the rebind keeps the layout in step
                // with that.
                textLabel.Visibility =  string.IsNullOrWhiteSpace(value) ? ViewStates.Gone : ViewStates.Visible;
                BindLayout();
            }
        }

        public bool IsHidden
        {
            // Invisible also reads as hidden here, but setting true always uses Gone, which
            // removes the button from layout.
            get { return this.Visibility != ViewStates.Visible; }
            set { this.Visibility = value ? ViewStates.Gone : ViewStates.Visible; }
        }

        public float WidthFloat
        {
            // Size comes from fillButton, which matches this view's size through its -1, -1
            // layout.
            get { return this.fillButton.WidthFloat; }
        }

        public float HeightFloat
        {
            get { return this.fillButton.HeightFloat; }
        }

        public Colour BackgroundColour
        {
            get { return this.fillButton.BackgroundColour; }
            set { this.fillButton.BackgroundColour = value; }
        }

        public virtual void ConfigureDefaults()
        {
            // Not needed.
        }

        /// <summary>
        /// Explicit IView members forward to the Android View width and height.
        /// </summary>
        int IView.Width => base.Width;
        int IView.Height => base.Height;
    }
}
