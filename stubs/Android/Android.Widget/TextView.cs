// Stand-in for android.widget.TextView and the widgets built on it (EditText, Button,
// CompoundButton, Switch). Text is measured with the real font: a view wraps its words to the
// width it is given, up to MaxLines, and sizes itself to the lines.
using System;
using System.Collections.Generic;
using TextChangedEventArgs = Android.Text.TextChangedEventArgs;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        float textSizePx;
        Typeface typeface = Typeface.Default;
        ColorStateList textColors = ColorStateList.ValueOf(Color.Black);
        int maxLines = int.MaxValue;
        List<string> lines = new List<string>();

        public TextView(Context context) : base(context)
        {
            textSizePx = TypedValue.ApplyDimension(ComplexUnitType.Sp, 14, Resources.System.DisplayMetrics);
        }

        public string Text
        {
            get => text;
            set
            {
                var before = text;
                text = value ?? "";
                RequestLayout();
                OnTextChanged(new Java.Lang.String(text), 0, before.Length, text.Length);
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before.Length, text.Length));
            }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        protected virtual void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter)
        {
        }

        public string Hint { get; set; }

        /// <summary>
        /// Read in pixels; set in scaled pixels (sp), as on Android.
        /// </summary>
        public virtual float TextSize
        {
            get => textSizePx;
            set => SetTextSize(ComplexUnitType.Sp, value);
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            textSizePx = TypedValue.ApplyDimension(unit, size, Resources.System.DisplayMetrics);
            RequestLayout();
        }

        public virtual Typeface Typeface
        {
            get => typeface;
            set
            {
                typeface = value ?? Typeface.Default;
                RequestLayout();
            }
        }

        /// <summary>
        /// For any style other than Normal this stub drops tf and uses the sans-serif family in
        /// that style, while Android applies the style to tf's own family.
        /// </summary>
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = style == TypefaceStyle.Normal ? tf : Typeface.Create("sans-serif", style);

        public virtual void SetTextColor(Color color) => textColors = ColorStateList.ValueOf(color);

        public void SetTextColor(ColorStateList colors) => textColors = colors;

        public ColorStateList TextColors => textColors;

        /// <summary>
        /// Only Selected decides the state looked up here, while Android resolves the colour
        /// against the view's full drawable state, such as pressed, focused or disabled.
        /// </summary>
        public int CurrentTextColor => textColors.GetColorForState(Selected ? new[] { 16842913 } : new int[0], textColors.DefaultColor);

        public ColorStateList HintTextColors { get; private set; }

        public void SetHintTextColor(Color color) => HintTextColors = ColorStateList.ValueOf(color);

        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;

        /// <summary>
        /// Stored only: lines are never cut short with an ellipsis here, as Android would do.
        /// </summary>
        public TextUtils.TruncateAt Ellipsize { get; set; }

        public InputTypes InputType { get; set; } = InputTypes.ClassText;

        public Text.Method.ITransformationMethod TransformationMethod { get; set; }

        public int MaxLines => maxLines;

        public void SetMaxLines(int maxLines)
        {
            this.maxLines = maxLines;
            RequestLayout();
        }

        public void SetSingleLine(bool singleLine) => SetMaxLines(singleLine ? 1 : int.MaxValue);

        public void SetMinWidth(int minPixels) => MinimumWidth = minPixels;

        /// <summary>
        /// Does nothing in this stub, while Android adds add pixels to each line and multiplies its
        /// height by mult.
        /// </summary>
        public void SetLineSpacing(float add, float mult)
        {
        }

        /// <summary>
        /// Does nothing here, while Android draws a shadow behind the text.
        /// </summary>
        public void SetShadowLayer(float radius, float dx, float dy, Color color)
        {
        }

        Paint TextPaint => new Paint(PaintFlags.AntiAlias) { TextSize = textSizePx, Color = new Color(CurrentTextColor) };

        Paint MeasuringPaint()
        {
            var paint = TextPaint;
            paint.SetTypeface(typeface);
            return paint;
        }

        /// <summary>
        /// The text broken into lines no wider than width, words kept whole where they fit.
        /// </summary>
        List<string> BreakLines(Paint paint, float width) =>
            Android.Text.StaticLayout.BreakLines(paint, TransformationMethod is Text.Method.PasswordTransformationMethod ? new string('•', text.Length) : text, width, maxLines);

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var paint = MeasuringPaint();
            var available = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified
                ? float.MaxValue
                : MeasureSpec.GetSize(widthMeasureSpec) - PaddingLeft - PaddingRight;
            lines = BreakLines(paint, available);
            var textWidth = 0f;
            foreach (var line in lines)
                textWidth = Math.Max(textWidth, paint.MeasureText(line));
            var width = (int)Math.Ceiling(Math.Min(textWidth, available)) + PaddingLeft + PaddingRight;
            var height = (int)Math.Ceiling(lines.Count * paint.FontSpacing) + PaddingTop + PaddingBottom;
            SetMeasuredDimension(ResolveSize(Math.Max(width, SuggestedMinimumWidth), widthMeasureSpec), ResolveSize(Math.Max(height, SuggestedMinimumHeight), heightMeasureSpec));
        }

        /// <summary>
        /// Lines are always drawn from the top left, ignoring Gravity, and Hint is never drawn for
        /// empty text, while Android honours both.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            var paint = MeasuringPaint();
            var y = PaddingTop - paint.Ascent();
            foreach (var line in BreakLines(paint, Width - PaddingLeft - PaddingRight))
            {
                canvas.DrawText(line, PaddingLeft, y, paint);
                y += paint.FontSpacing;
            }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = true;
            Clickable = true;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
            Focusable = true;
        }
    }

    /// <summary>
    /// A click toggles it; CheckedChange is raised whenever Checked changes, by click or in code.
    /// </summary>
    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            return true;
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : System.EventArgs
    {
        public TextChangedEventArgs(string text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public string Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}
