using Android.Content.Res;
using Android.Graphics.Drawables;

namespace WelbeBex.Xplat.UI.Droid
{
	/// <summary>
	/// A ripple in the highlight colour over the normal background, kept inside the background's
	/// shape by a mask.
	/// </summary>
	public class MaskedRippleDrawable : RippleDrawable
	{
		public MaskedRippleDrawable(Colour normal, Colour highlight)
			: base(ColorStateList.ValueOf(highlight), new ColorDrawable(normal), new ColorDrawable(Colour.White))
		{
		}

		public MaskedRippleDrawable(Drawable content, Colour rippleColour, int cornerRadiusPx)
			: base(ColorStateList.ValueOf(rippleColour), content, RoundedMask(cornerRadiusPx))
		{
		}

		private static Drawable RoundedMask(int cornerRadiusPx)
		{
			var mask = new GradientDrawable();
			mask.SetColor(Colour.White);
			mask.SetCornerRadius(cornerRadiusPx);
			return mask;
		}
	}
}
