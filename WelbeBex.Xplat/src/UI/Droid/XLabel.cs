/*
 * Android text label implementing ILabel on top of TextView, set up by default as one line with
 * end ellipsis, left and middle alignment, black text and a transparent background. Alignment is
 * kept as two separate values and merged into one Gravity whenever either changes. Text colour and
 * a lazily built Font are cached in fields so their getters can answer in cross-platform types.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace WelbeBex.Xplat.UI.Droid
{
	public class XLabel : TextView, ILabel
	{
		private HorizontalGravity horizontalGravity;
		private VerticalGravity verticalGravity;
		private Font font;
		private Android.Graphics.Color textColor;
		public XLabel(Context context) : base(context)
		{
			BackgroundColour = Colour.Transparent; 
			MaximumLines = 1;
			LineTruncationMode = LineTruncation.Ellipsis;
			HorizontalGravity = HorizontalGravity.Left; 
			VerticalGravity = VerticalGravity.Middle;
			TextColour = Colour.Black;
			// Setting base.TextSize skips the override, so no Font is built during construction.
			base.TextSize = 14;
		}

		/// <summary>
		/// The colour is stored because the TextColour getter reads this field, not the view.
		/// </summary>
		public override void SetTextColor(Android.Graphics.Color color)
		{
			textColor = color;
			base.SetTextColor(color);
		}

		public override float TextSize { 
			get => base.TextSize;
			set {
				// Keeps the cached Font's size in step; reading Font here first builds one from
				// the current typeface and size if none exists.
				Font.Size = value; //(Xplat conversion)
				base.TextSize = value;
			}
		}
		public override Typeface Typeface {
			get => base.Typeface;
			set {
				Font.Typeface = value; //(Xplat conversion)
				base.Typeface = value;
			}
		}

		private void BindGravity()
		{
			GravityFlags hgrav;
			switch (horizontalGravity)
			{
				case HorizontalGravity.Centre: hgrav = GravityFlags.CenterHorizontal; break;
				case HorizontalGravity.Right: hgrav = GravityFlags.Right; break;
				case HorizontalGravity.Left:
				default: hgrav = GravityFlags.Left; break;
			}

			GravityFlags vgrav;
			switch (verticalGravity)
			{
				case VerticalGravity.Top: vgrav = GravityFlags.Top; break;
				case VerticalGravity.Bottom: vgrav = GravityFlags.Bottom; break;
				case VerticalGravity.Middle:
				default: vgrav = GravityFlags.CenterVertical; break;
			}
			// Example: Centre with Bottom gives CenterHorizontal | Bottom; any other values fall
			// back to Left and CenterVertical.
			base.Gravity = hgrav | vgrav;
		}
		/// <summary>
		/// The maximum amount of lines before text truncates.
		/// Setting a value below 1 represents no limit
		/// </summary>
		public int MaximumLines {
			get
			{
				// int.MaxValue is the stored form of no limit. Example: setting 0 or -3 stores
				// int.MaxValue and reads back as 0, while 2 stays 2.
				var max = base.MaxLines;
				if (max == int.MaxValue)
					max = 0;
				return max;
			}
			set
			{
				if (value < 1)
					value = int.MaxValue;
				SetMaxLines(value);
			}
		}
		/// <summary>
		/// The truncation behaviour used when the text bounds are above the rect
		/// </summary>
		public LineTruncation LineTruncationMode { 
			get
			{
				if (Ellipsize == null)
					return LineTruncation.Clip;
				else
					return LineTruncation.Ellipsis;
			}
			set
			{
				if(value == LineTruncation.Clip)
					Ellipsize = null;
				else
					Ellipsize = Android.Text.TextUtils.TruncateAt.End;
			}
		}

		public HorizontalGravity HorizontalGravity {
			get => horizontalGravity; 
			set
			{
				horizontalGravity = value;
				BindGravity();
			}
		}
		public VerticalGravity VerticalGravity {
			get => verticalGravity; 
			set
			{
				verticalGravity = value;
				BindGravity();
			}
		}

		public Font Font {
			get
			{
				if (font == null)
					font = new Font(Typeface, TextSize);
				return font;
			}
			set {
				font = value;
				// A null value only clears the cache: typeface and size stay as they are, and the
				// next read rebuilds a Font from them.
				if(value != null)
				{
					Typeface = value;
					// The unit decides how Size.Value is applied: dp and px go straight to
					// SetTextSize with that unit, and any other unit goes through the TextSize
					// property, which also writes it into the Font.
					switch(value.Size.Unit)
					{
						case FontSizeUnit.DeviceIndependentPixels:
							SetTextSize(ComplexUnitType.Dip, value.Size.Value);
							break;
						case FontSizeUnit.ActualPixels:
							SetTextSize(ComplexUnitType.Px, value.Size.Value);
							break;
						default:
							TextSize = value.Size.Value;
							break;
					}
				}
			}
		}

		public Colour TextColour
		{
			get => textColor;
			set => SetTextColor(value);
		}

		/// <summary>
		/// The inset padding around the label, in device independent units.
		/// </summary>
		public EdgeInsets Padding {
			get
			{
				// Reads use the system display density, not the view's context. Pixel padding is
				// divided by that density and rounded; example: density 3 and 10 px of left
				// padding give 3.33, so Left is 3.
				var res = Android.Content.Res.Resources.System;
				var metrics = res.DisplayMetrics;

				var scale = metrics.Density;
				return new EdgeInsets(
					(int)Math.Round(PaddingLeft / scale),
					(int)Math.Round(PaddingTop / scale),
					(int)Math.Round(PaddingRight / scale),
					(int)Math.Round(PaddingBottom / scale)
				);
			}
			set
			{
				SetPadding(
					value.Left.dp(),
					value.Top.dp(),
					value.Right.dp(),
					value.Bottom.dp()
				);
			}
		}
		public bool IsHidden {
			get => Visibility != ViewStates.Visible;
			set
			{
				Visibility = value ? ViewStates.Gone : ViewStates.Visible;
			}
		}

		string ILabel.Text { 
			get => base.Text;
			set => base.Text = value;
		}

		public float WidthFloat => Width;
		public float HeightFloat => Height;
		public Colour BackgroundColour
		{
			get => Background as ColorDrawable ?? Colour.Transparent;
			set => Background = value;
		}

		public virtual void ConfigureDefaults()
		{

		}
		int IView.Width => Width;
		int IView.Height => Height;
	}
}
