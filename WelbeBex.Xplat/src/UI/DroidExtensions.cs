/*
 * Connects the cross-platform UI types to Android contexts. Each overload finds an Activity or
 * Context in whatever the caller holds, whether a controller, a platform or AndroidX fragment, or
 * a view. It then forwards to ViewFactory, to Activator-based controller creation, or to Alert's
 * Activity-based Open methods. Fragments must be attached so that their Activity is set.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using WelbeBex.Xplat.UI.Droid;

namespace WelbeBex.Xplat.UI {
	public static class DroidExtensions {
		public static TViewController CreateViewController<TViewController> (this Context context) where TViewController : XViewController
		{
			// Calls a public constructor of TViewController that takes the context as its only
			// argument; an exception thrown inside that constructor reaches the caller wrapped in
			// TargetInvocationException.
			return (TViewController)Activator.CreateInstance (typeof (TViewController), context);
		}

		public static TViewController CreateViewController<TViewController> (this XViewController viewController) where TViewController : XViewController
		{
			// Creates the new controller with this controller's Activity as its context.
			return viewController.Activity.CreateViewController<TViewController> ();
		}

		public static TView CreateView<TView> (this Activity activity, ViewConfigurationDelegate<TView> configurationDelegate = null) where TView : class, IView
		{
			return ViewFactory.CreateView<TView> (activity, configurationDelegate);
		}

		public static TView CreateView<TView> (this Fragment fragment, ViewConfigurationDelegate<TView> configurationDelegate = null) where TView : class, IView
		{
			return ViewFactory.CreateView<TView> (fragment.Activity, configurationDelegate);
		}

		public static TView CreateView<TView> (this AndroidX.Fragment.App.Fragment fragment, ViewConfigurationDelegate<TView> configurationDelegate = null) where TView : class, IView
		{
			return ViewFactory.CreateView<TView> (fragment.Activity, configurationDelegate);
		}
		
		public static TView CreateView<TView> (this XViewController viewController, ViewConfigurationDelegate<TView> configurationDelegate = null) where TView : class, IView
		{
			return viewController.Activity.CreateView<TView> (configurationDelegate);
		}

		/// <summary>
		/// Uses the view's own Context, which need not be an Activity.
		/// </summary>
		public static TView CreateView<TView> (this View view, ViewConfigurationDelegate<TView> configurationDelegate = null) where TView : class, IView
		{
			return ViewFactory.CreateView<TView> (view.Context, configurationDelegate);
		}

		public static void Open (this Alert alert, XViewController fromViewController)
		{
			alert.Open (fromViewController.Activity);
		}

		public static void Open (this Alert alert, Fragment fromFragment)
		{
			alert.Open (fromFragment.Activity);
		}

		public static void Open (this Alert alert, AndroidX.Fragment.App.Fragment fromFragment)
		{
			alert.Open (fromFragment.Activity);
		}

		public static void Open (this Alert alert, IViewController fromViewController)
		{
			// The controller must be an XViewController; any other implementation makes the cast
			// throw InvalidCastException.
			alert.Open ((XViewController)fromViewController);
		}

		/// <summary>
		/// Awaits and returns the integer that Alert.OpenAsync produces for the controller's
		/// Activity.
		/// </summary>
		public static async System.Threading.Tasks.Task<int> OpenAsync(this Alert alert, XViewController fromViewController) {
			return await alert.OpenAsync (fromViewController.Activity);
		}

		public static async System.Threading.Tasks.Task<int> OpenAsync (this Alert alert, Fragment fromFragment) {
			return await alert.OpenAsync (fromFragment.Activity);
		}

		public static async System.Threading.Tasks.Task<int> OpenAsync (this Alert alert, AndroidX.Fragment.App.Fragment fromFragment) {
			return await alert.OpenAsync (fromFragment.Activity);
		}

		public static async System.Threading.Tasks.Task<int> OpenAsync (this Alert alert, IViewController fromViewController) {
			// Follows the same cast rule as the synchronous IViewController overload.
			return await alert.OpenAsync ((XViewController)fromViewController);
		}
	}
}
