/*
 * Keeps a static map from each Activity to the view controller whose view forms its content, and
 * wraps attaching and removing that view in appearance transitions.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using WelbeBex.Xplat.UI.Droid;

namespace WelbeBex.Xplat.UI
{
	internal class XActivityController
	{
		internal static void SetContentController (Activity activity, XViewController viewController, ViewGroup parentView)
		{
			// Setting a controller again for the same activity replaces the stored one.
			activities [activity] = viewController;

			viewController.BeginAppearanceTransition (true, false);
			
			// With a parent, the view becomes its child and fills it when the view has no layout
			// parameters yet. Without a parent, it becomes the activity's whole content view.
			if (parentView != null) {
				// Below works as expected only with child of another ViewGroup
				if (viewController.View.LayoutParameters != null)
					parentView.AddView (viewController.View);
				else
					parentView.AddView (viewController.View, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			} else {
				activity.SetContentView (viewController.View);
			}

			viewController.EndAppearanceTransition ();
		}

		internal static XViewController GetContentController (Activity activity)
		{
			XViewController viewController = null;
			activities.TryGetValue (activity, out viewController);
			return viewController;
		}

		internal static void RemoveContentController (Activity activity)
		{
			var viewController = GetContentController (activity);
			
			// Does nothing when no controller is recorded; otherwise the controller is disposed
			// and the activity's entry is dropped.
			if (viewController != null) {
				viewController.BeginAppearanceTransition (false, false, true);
				viewController.EndAppearanceTransition ();
				viewController.Dispose (true);
				activities.Remove (activity);
			}
		}
		
		private static readonly Dictionary<Activity, XViewController> activities = new Dictionary<Activity, XViewController> ();
	}
}
