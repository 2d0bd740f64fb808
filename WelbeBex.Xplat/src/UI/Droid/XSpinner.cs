/*
 * Wraps Android's progress widgets as the framework's spinner, progress bar and slider. Progress
 * and slider values run from 0 to 1 and are stored as a whole number of steps out of 10000, so
 * each value is rounded to the nearest ten-thousandth. Hiding uses Gone, so a hidden control takes
 * no room in its layout. A background that is not a plain colour drawable reads back as
 * transparent.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace WelbeBex.Xplat.UI.Droid
{
	/// <summary>
	/// An indeterminate progress wheel that shows only while it spins: Start shows it, Stop
	/// hides it.
	/// </summary>
	public class XSpinner : ProgressBar, ISpinner
	{
		private Colour colour = Colour.Black;

		public XSpinner(Context context) : base(context)
		{
			Indeterminate = true;
			// Starts hidden, so a new spinner is stopped until Start is called.
			Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// The getter returns the stored colour, not one read back from the tint list.
		/// </summary>
		public Colour Colour {
			get => colour;
			set {
				colour = value;
				IndeterminateTintList = ColorStateList.ValueOf(value);
			}
		}

		public bool IsSpinning => Visibility == ViewStates.Visible;

		public void Start() => Visibility = ViewStates.Visible;

		public void Stop() => Visibility = ViewStates.Gone;

		/// <summary>
		/// Shares Visibility with Start and Stop, so setting IsHidden to false also makes
		/// IsSpinning true.
		/// </summary>
		public bool IsHidden {
			get => Visibility != ViewStates.Visible;
			set => Visibility = value ? ViewStates.Gone : ViewStates.Visible;
		}
		public float WidthFloat => Width;
		public float HeightFloat => Height;
		public Colour BackgroundColour {
			get => Background as ColorDrawable ?? Colour.Transparent;
			set => Background = value;
		}

		public virtual void ConfigureDefaults()
		{
			Colour = Colour.Black;
		}
		int IView.Width => Width;
		int IView.Height => Height;
	}

	/// <summary>
	/// A horizontal bar showing progress from 0 to 1.
	/// </summary>
	public class XProgressBar : ProgressBar, IProgressBar
	{
		private const int Steps = 10000;

		public XProgressBar(Context context) : base(context)
		{
			Indeterminate = false;
			Max = Steps;
		}

		public float Progress {
			// base.Progress is the widget's whole-number position; for example, 4200 of 10000
			// reads as 0.42.
			get => (float)base.Progress / Steps;
			set => SetProgress(value, false);
		}

		/// <summary>
		/// The value is clamped and then rounded: 1.5 gives 10000, -0.2 gives 0, and 0.33333 gives
		/// 3333, which reads back as 0.3333.
		/// </summary>
		public void SetProgress(float progress, bool animated) => SetProgress((int)System.Math.Round(System.Math.Clamp(progress, 0, 1) * Steps), animated);

		public bool IsHidden {
			get => Visibility != ViewStates.Visible;
			set => Visibility = value ? ViewStates.Gone : ViewStates.Visible;
		}
		public float WidthFloat => Width;
		public float HeightFloat => Height;
		public Colour BackgroundColour {
			get => Background as ColorDrawable ?? Colour.Transparent;
			set => Background = value;
		}

		public virtual void ConfigureDefaults()
		{
		}
		int IView.Width => Width;
		int IView.Height => Height;
	}

	/// <summary>
	/// A slider from 0 to 1. ValueChanged tells a user's drag from a change made in code.
	/// </summary>
	public class XSlider : SeekBar, ISlider
	{
		private const int Steps = 10000;

		public XSlider(Context context) : base(context)
		{
			Max = Steps;
			// Raised both for drags and for SetValue; FromUser tells them apart, and Value is
			// already converted to the 0 to 1 range.
			ProgressChanged += (sender, e) => ValueChanged?.Invoke(this, new SliderValueChangedEventArgs(Value, e.FromUser));
		}

		public event System.EventHandler<SliderValueChangedEventArgs> ValueChanged;

		public float Value {
			get => (float)Progress / Steps;
			set => SetValue(value, false);
		}

		public void SetValue(float value, bool animated) => SetProgress((int)System.Math.Round(System.Math.Clamp(value, 0, 1) * Steps), animated);

		public bool IsHidden {
			get => Visibility != ViewStates.Visible;
			set => Visibility = value ? ViewStates.Gone : ViewStates.Visible;
		}
		public float WidthFloat => Width;
		public float HeightFloat => Height;
		public Colour BackgroundColour {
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
