/*
 * Draws a centred row of dots that marks the current page. Setting NumberOfPages rebuilds one
 * PagerDot per page and reapplies the current page. Setting CurrentPage clamps the value and marks
 * only that dot as selected. Each dot's background shows the theme tint when selected and
 * translucent white otherwise.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using LorroLin.CultureWalks.App.Services;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using Color = Android.Graphics.Color;
using View = Android.Views.View;

namespace LorroLin.CultureWalks.App.Support
{
	public class PageControl : FrameLayout
	{
		public PageControl(Context context) : base(context)
		{
			SetPadding(10.dp(), 5.dp(), 10.dp(), 5.dp());

			Holder = new LinearLayout(context);
			this.AddView(Holder, -2, -2, config => config.Gravity = GravityFlags.Center);

		}

		private LinearLayout Holder { get; }

		private int numberOfPages;
		public int NumberOfPages
		{
			get => numberOfPages;
			set
			{
				// The dots are rebuilt only when the count actually changes.
				if (value != numberOfPages)
				{
					numberOfPages = value;

					Holder.RemoveAllViews();
					for (var i = 0; i < numberOfPages; ++i)
					{
						var dot = new PagerDot(Context);
						var dotLp = new LinearLayout.LayoutParams(8.dp(), 8.dp());
						dotLp.SetMargins(4.dp(), 0, 4.dp(), 0);
						Holder.AddView(dot, dotLp);
					}

					// Reapplying clamps the old page into the new range and selects a dot among
					// the new views; page 4 becomes page 2 when the count drops to 3.
					CurrentPage = currentPage;
				}
			}
		}

		private int currentPage;
		public int CurrentPage
		{
			get => currentPage;
			set
			{
				// Math.Max keeps the upper bound at least 0, so with no pages the value is 0. With
				// 5 pages, 7 becomes 4 and -1 becomes 0.
				currentPage = Math.Clamp(value, 0, Math.Max(NumberOfPages - 1, 0));

				for (var i = 0; i < Holder.ChildCount; ++i)
				{
					Holder.GetChildAt(i).Selected = (i == currentPage);
				}
			}
		}

		class PagerDot : View
		{
			public PagerDot(Context context) : base(context)
			{
				this.BindDependencies();

				var background = new StateListDrawable();
				background.AddState(new[] { Android.Resource.Attribute.StateSelected }, CreateDot(Theme.IconTintColour));
				// StateListDrawable uses the first state that matches, so the wildcard entry comes
				// last and applies only when the dot isn't selected.
				background.AddState(StateSet.WildCard.ToArray(), CreateDot(Colour.White.WithAlpha(0.75)));

				Background = background;
			}

			private Drawable CreateDot(Colour colour)
			{
				var drawable = new GradientDrawable();
				drawable.SetShape(ShapeType.Oval);
				drawable.SetCornerRadius(0);
				drawable.SetColor((Color)colour);
				return drawable;
			}

			[Inject]
			private ITheme Theme { get; set; }

			public override bool Selected
			{
				get => base.Selected;
				set
				{
					base.Selected = value;

					RequestLayout();
				}
			}
		}
	}
}
