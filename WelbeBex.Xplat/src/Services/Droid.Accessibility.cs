/*
 * Makes views readable by the platform screen reader. The IView extensions unwrap to the native
 * Android view. Adding accessibility first hides the view and all its descendants, then exposes
 * only the view itself, with a content description built from a label and an action hint. Custom
 * hints pass through one static field that SetHint sets and GetHint consumes.
 */
using System;
using Android.App;
using Android.Views;
using Android.Views.Accessibility;
using WelbeBex.Xplat.UI;

namespace WelbeBex.Xplat.Services
{
	public static class AccessibilityActionExtensions
	{
		/// <summary>
		/// This field is shared by every AccessibilityAction value and every thread, so only one
		/// pending custom hint exists at a time.
		/// </summary>
		private static string customHint = null;

		public static AccessibilityAction SetHint(this AccessibilityAction action, string hint)
		{
			customHint = hint;
			return action;
		}

		public static string GetHint(this AccessibilityAction action)
		{
			// Reading clears the field, so a hint is used once. A second view added with Custom
			// and no new SetHint call gets a null hint.
			string hint = customHint;
			customHint = null;
			return hint;
		}
	}

    public static class AccessibilityService
    {
        public static void AddAccessibility(this IView view, string label = null, AccessibilityAction action = AccessibilityAction.Default)
		{
			view.AsNative().AddAccessibilityNative(label, action);
		}

		public static void RemoveAccessibility(this IView view)
		{
			view.AsNative().RemoveAccessibilityNative();
		}

		public static void SetAccessibilityFocus(this IView view)
		{
			view.AsNative().SetAccessibilityFocusNative();
		}

		public static void AddAccessibilityNative(this View nativeView, string label = null, AccessibilityAction action = AccessibilityAction.Default)
		{
            // The whole subtree is hidden, then only this view is set back to Auto. The children
            // stay hidden, so the screen reader announces the view as a single element using the
            // description below.
            nativeView.RemoveAccessibilityNative();
            nativeView.ImportantForAccessibility = ImportantForAccessibility.Auto;
			nativeView.ContentDescription = $"{label}.\n {GetHintString(action)}.";
		}

        /// <summary>
        /// Removes accessibility from this view and all of its descendants.
        /// </summary>
        /// <param name="nativeView">The view to remove accessibility from.</param>
		public static void RemoveAccessibilityNative(this View nativeView)
		{
            nativeView.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            if (nativeView is ViewGroup group)
			{
				for (int i = 0; i < group.ChildCount; i++)
				{
					View child = group.GetChildAt(i);
                    child.RemoveAccessibilityNative();
				}
			}
		}

        /// <summary>
        /// Sends a focus accessibility event for the <paramref name="nativeView"/>.
        /// </summary>
        /// <param name="nativeView">The view that should receive focus.</param>
		public static void SetAccessibilityFocusNative(this View nativeView)
		{
			nativeView.SendAccessibilityEvent(EventTypes.ViewFocused);
		}

		public static bool IsVoiceOverRunning(Application application)
		{
			if (application.GetSystemService(Android.Content.Context.AccessibilityService) is AccessibilityManager accessibilityManager)
			{
				// Touch exploration is the mode the platform screen reader turns on. When the
				// service lookup yields no AccessibilityManager, the answer is false.
				return accessibilityManager.IsTouchExplorationEnabled;
			}

			return false;
		}

		private static string GetHintString(AccessibilityAction action)
		{
			switch (action)
			{
				case AccessibilityAction.None:
				case AccessibilityAction.Default:
					return "";
				case AccessibilityAction.Activate:
					return "Double tap to activate.";
				case AccessibilityAction.Select:
					return "Double tap to select.";
				case AccessibilityAction.Dismiss:
					return "Double tap to dismiss.";
				case AccessibilityAction.Custom:
					return AccessibilityActionExtensions.GetHint(action);
				default:
					return null;
			}
		}
	}
}
