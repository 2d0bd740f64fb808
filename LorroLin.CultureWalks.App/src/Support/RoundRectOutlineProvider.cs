/*
 * Outlines a view as a rounded rectangle the size of the view, using a fixed corner radius, for
 * clipping or shadows.
 */
using Android.Graphics;
using Android.Views;

namespace LorroLin.CultureWalks.App.Support
{
	internal class RoundRectOutlineProvider : ViewOutlineProvider
	{
		public RoundRectOutlineProvider(float cornerRadius)
		{
			CornerRadius = cornerRadius;
		}

		public float CornerRadius { get; }
		
		public override void GetOutline(View view, Outline outline)
		{
			if (view is not null && outline is not null)
			{
				outline.SetRoundRect(0, 0, view.Width, view.Height, CornerRadius);
			}
		}
	}
}
