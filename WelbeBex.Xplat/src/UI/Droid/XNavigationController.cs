using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;

namespace WelbeBex.Xplat.UI.Droid
{
	/// <summary>
	/// A stack of controllers under a navigation bar. The top controller's view is shown in
	/// ControllerContentView, above the views of the controllers beneath it, and the bar shows
	/// its navigation item with a back button while there is a controller to go back to. The
	/// bar's back button pops the top controller.
	/// </summary>
	public class XNavigationController : XViewController, INavigationController
	{
		readonly XNavigationBar navigationBar;
		XContainerView controllerContentView;
		NavigationBarConfiguration navigationBarConfiguration = new NavigationBarConfiguration ();
		bool isPopping;
		bool isShown;

		public XNavigationController (Activity activity, XViewController rootController) : base (activity)
		{
			navigationBar = new XNavigationBar (activity);
			navigationBar.ShouldPopItem = (bar, item) => isPopping || PopController (true) == null;
			ConfigureNavigationBar (navigationBarConfiguration);
			SetControllers (new IViewController[] { rootController }, false);
		}

		public XNavigationBar NavigationBar => navigationBar;

		public XContainerView ControllerContentView {
			get {
				var dummy = View;
				return controllerContentView;
			}
		}

		public NavigationBarConfiguration NavigationBarConfiguration => navigationBarConfiguration;

		public virtual IViewController[] Controllers {
			get => ChildControllers.ToArray ();
			set => SetControllers (value, false);
		}

		public IViewController TopController => ChildControllers.LastOrDefault ();

		internal override bool ShouldAutomaticallyForwardAppearanceMethods => false;

		internal override void ViewDidLoad ()
		{
			var barHeight = (int)(Android.Content.Res.Resources.System.DisplayMetrics.Density * 56);
			controllerContentView = new XContainerView (Activity);
			View.AddView (controllerContentView, new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent) { TopMargin = barHeight });
			View.AddView (navigationBar, new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, barHeight) { Gravity = GravityFlags.Top });
			base.ViewDidLoad ();
		}

		// The navigation controller's own appearance is passed on to its top controller only, and
		// the stack's views are loaded and shown then. The hooks are used, not the transition, so
		// a controller that shows this one by calling its hooks (a modal sheet) shows the stack too.
		public override void OnViewAppearingShared (bool animated)
		{
			base.OnViewAppearingShared (animated);
			isShown = true;
			((XViewController)TopController)?.BeginAppearanceTransition (true, animated);
			AddControllerViews ();
		}

		public override void OnViewAppearedShared (bool animated)
		{
			base.OnViewAppearedShared (animated);
			((XViewController)TopController)?.EndAppearanceTransition ();
		}

		public override void OnViewDisappearingShared (bool animated)
		{
			base.OnViewDisappearingShared (animated);
			isShown = false;
			((XViewController)TopController)?.BeginAppearanceTransition (false, animated);
		}

		public override void OnViewDisappearedShared (bool animated)
		{
			base.OnViewDisappearedShared (animated);
			((XViewController)TopController)?.EndAppearanceTransition ();
		}

		void AddControllerViews ()
		{
			foreach (var controller in ChildControllers) {
				if (controller.View.Parent != ControllerContentView)
					ControllerContentView.AddView (controller.View, new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			}
		}

		public void ConfigureNavigationBar (NavigationBarConfiguration configuration)
		{
			navigationBarConfiguration = configuration ?? throw new ArgumentNullException (nameof (configuration));
			navigationBar.Configure (configuration);
		}

		/// <summary>
		/// Replaces the stack: controllers no longer in it leave, new ones join, and the new top
		/// controller's view is shown. While this controller is not shown, the controllers are
		/// only listed: their views are loaded and the top appears when this controller appears.
		/// </summary>
		public virtual void SetControllers (IViewController[] controllers, bool animated)
		{
			var newControllers = controllers.Cast<XViewController> ().ToArray ();
			var oldTop = isShown ? (XViewController)TopController : null;
			var newTop = isShown ? newControllers.LastOrDefault () : null;
			var contentView = ControllerContentView;

			if (oldTop != null && oldTop != newTop)
				oldTop.BeginAppearanceTransition (false, animated);
			foreach (var controller in ChildControllers.Where (c => !newControllers.Contains (c))) {
				controller.WillMoveToParentControllerImpl (null, false, animated);
				if (controller.IsViewLoaded)
					contentView.RemoveView (controller.View);
				controller.RemoveFromParentController ();
			}
			foreach (var controller in newControllers.Where (c => c.ParentController != this)) {
				AddChildControllerImpl (controller, false, animated);
				controller.NavigationController = this;
			}
			ChildControllers = newControllers;

			navigationBar.Items = newControllers.Select (c => (XNavigationItem)c.NavigationItem).ToArray ();
			if (newTop != null && newTop != oldTop)
				newTop.BeginAppearanceTransition (true, animated);
			if (isShown)
				AddControllerViews ();
			if (newTop != null && newTop != oldTop)
				newTop.EndAppearanceTransition ();
			if (oldTop != null && oldTop != newTop)
				oldTop.EndAppearanceTransition ();
		}

		public virtual void PushController (IViewController controller, bool animated)
		{
			var pushed = (XViewController)controller;
			var oldTop = (XViewController)TopController;

			oldTop?.BeginAppearanceTransition (false, animated);
			AddChildControllerImpl (pushed, false, animated);
			pushed.NavigationController = this;
			navigationBar.PushNavigationItem ((XNavigationItem)pushed.NavigationItem, animated);

			pushed.BeginAppearanceTransition (true, animated);
			ControllerContentView.AddView (pushed.View, new FrameLayout.LayoutParams (ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			pushed.EndAppearanceTransition ();
			pushed.DidMoveToParentController (this);
			oldTop?.EndAppearanceTransition ();
		}

		/// <summary>
		/// Removes the top controller and shows the one beneath; the root controller is never
		/// popped, and null comes back then.
		/// </summary>
		public virtual IViewController PopController (bool animated)
		{
			var controllers = ChildControllers;
			if (controllers.Length < 2)
				return null;
			var popped = controllers[controllers.Length - 1];
			var newTop = controllers[controllers.Length - 2];

			isPopping = true;
			navigationBar.PopNavigationItem (animated);
			isPopping = false;

			popped.WillMoveToParentControllerImpl (null, false, animated);
			popped.BeginAppearanceTransition (false, animated);
			newTop.BeginAppearanceTransition (true, animated);
			ControllerContentView.RemoveView (popped.View);
			popped.RemoveFromParentController ();
			popped.EndAppearanceTransition ();
			newTop.EndAppearanceTransition ();
			return popped;
		}

		public virtual IViewController[] PopToRootController (bool animated)
			=> ChildControllers.Length > 0 ? PopToController (ChildControllers[0], animated) : new IViewController[0];

		/// <summary>
		/// Pops until the given controller is on top; the popped controllers come back, top first.
		/// </summary>
		public virtual IViewController[] PopToController (IViewController controller, bool animated)
		{
			var popped = new List<IViewController> ();
			if (!ChildControllers.Contains (controller))
				return popped.ToArray ();
			while (TopController != controller && PopController (animated) is IViewController poppedController)
				popped.Add (poppedController);
			return popped.ToArray ();
		}
	}
}
