/*
 * Casts a cross-platform view to its native Android type and can configure it before returning it.
 */
using System;
using Android.Graphics.Drawables;
using Android.Views;
using WelbeBex.Graphics;
using WelbeBex.Xplat.UI.Droid;

namespace WelbeBex.Xplat.UI
{
	public static class IViewExtensions
	{
		public static TView AsNative<TView> (this IView view, ViewConfigurationDelegate<TView> configurationDelegate = null) where TView : class
		{
			var castView = view as TView;
			if (castView == null) {
				// Reports both the actual runtime type and the requested type instead of returning
				// null.
				throw new InvalidOperationException (string.Format ("View of type '{0}' could not be cast to type {1}", view.GetType (), typeof (TView)));
			}
			if (configurationDelegate != null)
				configurationDelegate (castView);
			return castView;
		}

		public static View AsNative (this IView view, ViewConfigurationDelegate<View> configurationDelegate = null)
		{
			// Shortcut for casting to the base Android View.
			return AsNative<View> (view, configurationDelegate);
		}
	}
}
