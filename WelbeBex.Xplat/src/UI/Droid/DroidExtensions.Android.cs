/*
 * Extension helpers for Android layout code: they convert dp and sp units to whole pixels, add a
 * child with new layout parameters that a caller can adjust before the child is attached, and
 * search a view tree for views of a given type. The unit converters read the system display
 * metrics, not the metrics of any one context. FindDescendant builds the full list through
 * FindDescendants and returns its first entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace WelbeBex.Xplat.UI.Droid
{
	public static class DroidExtensions
	{
		/// <summary>
		/// Multiplies by the display density and rounds to a whole pixel; at density 1.5, 3.dp()
		/// gives 4.5, which Math.Round takes to the even neighbour 4.
		/// </summary>
		public static int dp (this int dips)
		{
			return (int)Math.Round (TypedValue.ApplyDimension (ComplexUnitType.Dip, dips, Android.Content.Res.Resources.System.DisplayMetrics));
		}

		public static int dp (this float dips)
		{
			return (int)Math.Round (TypedValue.ApplyDimension (ComplexUnitType.Dip, dips, Android.Content.Res.Resources.System.DisplayMetrics));
		}

		/// <summary>
		/// Works like dp but also applies the user's font scale, so text sizes follow that setting.
		/// </summary>
		public static int sp (this int sips)
		{
			return (int)Math.Round (TypedValue.ApplyDimension (ComplexUnitType.Sp, sips, Android.Content.Res.Resources.System.DisplayMetrics));
		}

		public static int sp (this float sips)
		{
			return (int)Math.Round (TypedValue.ApplyDimension (ComplexUnitType.Sp, sips, Android.Content.Res.Resources.System.DisplayMetrics));
		}

		public static void AddView (this FrameLayout frameLayout, View view, int width, int height, Action<FrameLayout.LayoutParams> configurator = null)
		{
			var lp = new FrameLayout.LayoutParams (width, height);
			if (configurator != null)
				configurator (lp);
			frameLayout.AddView (view, lp);
		}

		public static void AddView (this LinearLayout linearLayout, View view, int width, int height, Action<LinearLayout.LayoutParams> configurator = null)
		{
			// Passes a weight of 0, so the child gets no share of spare space.
			linearLayout.AddView (view, width, height, 0f, configurator);
		}

		public static void AddView (this LinearLayout linearLayout, View view, int width, int height, float weight, Action<LinearLayout.LayoutParams> configurator = null)
		{
			var lp = new LinearLayout.LayoutParams (width, height, weight);
			if (configurator != null)
				configurator (lp);
			linearLayout.AddView (view, lp);
		}

		/// <summary>
		/// The view is added first so the parent fills in layout parameters of its own kind. Those
		/// are then resized, passed to the configurator and reassigned so the changes take effect.
		/// TLayoutParams must be the type the parent generates.
		/// </summary>
		public static void AddView<TLayoutParams> (this ViewGroup viewGroup, View view, int width, int height, Action<TLayoutParams> configurator) where TLayoutParams : ViewGroup.LayoutParams
		{
			viewGroup.AddView (view);
			var lp = view.LayoutParameters as TLayoutParams;
			lp.Width = width;
			lp.Height = height;
			if (configurator != null)
				configurator (lp);
			view.LayoutParameters = lp;
		}

		public static TView FindDescendant<TView> (this ViewGroup viewGroup) where TView : View
		{
			return viewGroup.FindDescendants<TView> ().FirstOrDefault ();
		}

		public static List<TView> FindDescendants<TView> (this ViewGroup viewGroup) where TView : View
		{
			var descendants = new List<TView> ();

			Action<ViewGroup> finder = null;
			finder = parent => {
				// Walks depth first in child order; a child that already matches is collected, and
				// its own children are not searched.
				for (int i = 0; i < parent.ChildCount; i++) {
					var child = parent.GetChildAt (i);
					if (child is TView)
						descendants.Add ((TView)child);
					else if (child is ViewGroup)
						finder ((ViewGroup)child);
				}
			};
			finder (viewGroup);

			return descendants;
		}
	}
}
