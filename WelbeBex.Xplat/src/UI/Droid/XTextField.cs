/*
 * An Android EditText that serves as a text field and view, keeping its styling values (border,
 * corner radius, background, gravity, font, text and hint colours) in fields and pushing them to
 * the native widget. Each border or background setter rebuilds the whole background from all
 * current values, so they can be set in any order. The Font, TextSize and Typeface members keep
 * the cached Font and the native size and typeface in step, whichever one is changed. Every text
 * edit is reported through TextChanged with the full current text.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using System;
using System.Runtime.CompilerServices;
using GravityFlags = Android.Views.GravityFlags;
using ViewStates = Android.Views.ViewStates;
using AndroidView = Android.Views.View;

namespace WelbeBex.Xplat.UI.Droid
{
    public class XTextField : Android.Widget.EditText, ITextField, IView
    {
        private float borderWidth;
        private Colour borderColour;
        private float cornerRadius;
        private Colour backgroundColour;
        private HorizontalGravity horizontalGravity;
        private VerticalGravity verticalGravity;
        private Font font;
        private Colour textColour;
        private Colour? placeholderTextColour;
        private bool isMultiLine;

        public XTextField(Context context) : base(context)
        {
            // The defaults are a single line, 12dp of side padding and vertically centred text;
            // IsMultiLine and the gravity properties can replace them later.
            SetMaxLines(1);
            SetSingleLine(true);
            SetPadding(DroidExtensions.dp(12), 0, DroidExtensions.dp(12), 0);
            Gravity = GravityFlags.CenterVertical;
            BorderWidth = 1f;
            BorderColour = Colour.Black;
            BackgroundColour = Colour.White;
            Font = new Font(Typeface.Default, 16f);
            TextColour = Colour.Black;
            // While no placeholder colour has been set, the hint follows the text colour at half
            // alpha.
            SetHintTextColor(TextColour.WithAlpha(0.5));
            SetBackgroundDrawable();
        }

        /// <summary>
        /// Merges both gravity axes into one flag set, so changing one axis keeps the other; for
        /// example Centre with Bottom gives CenterHorizontal | Bottom. Any other value falls back
        /// to Left or CenterVertical.
        /// </summary>
        private void BindGravity()
        {
            var horizontalGravityFlags = horizontalGravity switch
            {
                HorizontalGravity.Centre => GravityFlags.CenterHorizontal,
                HorizontalGravity.Right => GravityFlags.Right,
                _ => GravityFlags.Left,
            };

            var verticalGravityFlags = verticalGravity switch
            {
                VerticalGravity.Top => GravityFlags.Top,
                VerticalGravity.Bottom => GravityFlags.Bottom,
                _ => GravityFlags.CenterVertical,
            };

            Gravity = horizontalGravityFlags | verticalGravityFlags;
        }

        public float WidthFloat => Width;
        public float HeightFloat => Height;

        public Colour BackgroundColour
        {
            get => backgroundColour;
            set
            {
                backgroundColour = value;
                SetBackgroundDrawable();
            }
        }

        /// <summary>
        /// Hiding uses Invisible rather than Gone, so the field keeps its layout space; the getter
        /// also treats Gone as hidden.
        /// </summary>
        public bool IsHidden
        {
            get => Visibility != ViewStates.Visible;
            set => Visibility = value ? ViewStates.Invisible : ViewStates.Visible;
        }

        public float BorderWidth
        {
            get => borderWidth;
            set
            {
                borderWidth = value;
                SetBackgroundDrawable();
            }
        }

        public Colour BorderColour
        {
            get => borderColour;
            set
            {
                borderColour = value;
                SetBackgroundDrawable();
            }
        }

        public float CornerRadius
        {
            get => cornerRadius;
            set
            {
                cornerRadius = value;
                SetBackgroundDrawable();
            }
        }

        public HorizontalGravity HorizontalGravity
        {
            get
            {
                return horizontalGravity;
            }
            set
            {
                horizontalGravity = value;
                BindGravity();
            }
        }

        public VerticalGravity VerticalGravity
        {
            get
            {
                return verticalGravity;
            }
            set
            {
                verticalGravity = value;
                BindGravity();
            }
        }

        /// <summary>
        /// With no font set, the getter builds one from the current typeface and text size. The
        /// setter picks the Android size unit from the font's size unit and uses the plain TextSize
        /// setter for any other unit.
        /// </summary>
        public Font Font
        {
            get
            {
                if (font == null)
                {
                    font = new Font(Typeface, TextSize);
                }

                return font;
            }
            set
            {
                font = value;
                base.Typeface = value;

                switch (value.Size.Unit)
                {
                    case FontSizeUnit.DeviceIndependentPixels:
                        SetTextSize(Android.Util.ComplexUnitType.Dip, value.Size.Value);
                        break;

                    case FontSizeUnit.ActualPixels:
                        SetTextSize(Android.Util.ComplexUnitType.Px, value.Size.Value);
                        break;

                    default:
                        base.TextSize = value.Size.Value;
                        break;
                }
            }
        }

        /// <summary>
        /// The native colour is set through base.SetTextColor because the overridden SetTextColor
        /// calls back into this property.
        /// </summary>
        public Colour TextColour
        {
            get => textColour;
            set
            {
                textColour = value;
                base.SetTextColor(value);
                if (placeholderTextColour == null)
                {
                    SetHintTextColor(value.WithAlpha(0.5));
                }
            }
        }

        /// <summary>
        /// Returns Transparent when no colour was set explicitly, not the half-alpha hint colour
        /// derived from TextColour.
        /// </summary>
        public Colour PlaceholderTextColour
        {
            get
            {
                return placeholderTextColour ?? Colour.Transparent;
            }

            set
            {
                placeholderTextColour = value;
                SetHintTextColor(value);
            }

        }

        public string PlaceholderText
        {
            get => base.Hint;
            set => base.Hint = value;
        }

        /// <summary>
        /// Only turning multi-line on changes gravity, replacing it with Top alone, which drops any
        /// horizontal gravity; turning it off leaves gravity as it is.
        /// </summary>
        public bool IsMultiLine
        {
            get => isMultiLine;
            set
            {
                isMultiLine = value;
                SetSingleLine(!isMultiLine);
                if (isMultiLine)
                {

                    Gravity = isMultiLine ? GravityFlags.Top : GravityFlags.CenterVertical;
                }
            }
        }

        public bool IsMasked
        {
            get
            {
                // True only when InputType is exactly the text password type; any other flag
                // combined with it reads as unmasked.
                return InputType == (InputTypes.ClassText | InputTypes.TextVariationPassword);
            }
            set
            {
                // Masking sets the password input type and hides characters through
                // PasswordTransformationMethod; unmasking restores plain text, adding the
                // multi-line flag when IsMultiLine is set.
                if (value)
                {
                    InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
                    TransformationMethod = new PasswordTransformationMethod();
                }
                else
                {
                    InputType = InputTypes.ClassText | (isMultiLine ? InputTypes.TextFlagMultiLine : (InputTypes)0);
                    TransformationMethod = null;
                }
            }
        }

        public virtual void ConfigureDefaults() { }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// Builds a new GradientDrawable from the current field values on every call; a corner
        /// radius or border width of zero or less skips that part. For example, BorderWidth 1 gives
        /// a stroke of dp(1).
        /// </summary>
        private void SetBackgroundDrawable()
        {
            var backgroundDrawable = new GradientDrawable();
            backgroundDrawable.SetColor((Color)BackgroundColour);

            if (CornerRadius > 0)
            {
                backgroundDrawable.SetCornerRadius(DroidExtensions.dp(CornerRadius));
            }

            if (BorderWidth > 0)
            {
                backgroundDrawable.SetStroke(DroidExtensions.dp(BorderWidth), BorderColour);
            }

            Background = backgroundDrawable;
        }

        /// <summary>
        /// Routes native colour changes through TextColour, so the stored field and the derived
        /// hint colour stay current.
        /// </summary>
        public override void SetTextColor(Color color)
        {
            TextColour = color;
        }

        /// <summary>
        /// Also updates the size held in Font; reading Font here may create it first from the
        /// current typeface and size.
        /// </summary>
        public override float TextSize
        {
            get => base.TextSize;
            set
            {
                Font.Size = (FontSizeValue)value;
                base.TextSize = value;
            }
        }

        /// <summary>
        /// Keeps Font.Typeface in step with the native typeface, as TextSize does for size.
        /// </summary>
        public override Typeface Typeface
        {
            get => base.Typeface;
            set
            {
                Font.Typeface = value;
                base.Typeface = value;
            }
        }

        /// <summary>
        /// The changed range is ignored; handlers receive the whole current text.
        /// </summary>
        protected override void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
            TextChanged?.Invoke(this, new TextChangedEventArgs(Text));
        }

        #region ITextField
        string ITextField.Text
        {
            get => Text;
            set => Text = value;
        }
        #endregion

        #region IView
        int IView.Width => Width;
        int IView.Height => Height;
        #endregion
    }

}
