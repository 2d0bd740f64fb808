using System.Collections.Generic;
using AndroidView = Android.Views.View;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Animation;
using Activity = Android.App.Activity;

using System;
using System.Diagnostics;

namespace WelbeBex.Xplat.UI.Droid
{
    /// <summary>
    /// Android controller that owns a lazily created container view, appearance callbacks, child
    /// controllers and modal presentation over the activity's content view.
    /// </summary>
    public class XViewController : IViewController, IDisposable
    {
        public XViewController(Activity activity)
        {
            // Runs before the activity reference is stored, so an OnConstructing override cannot
            // reach Activity.
            OnConstructing();

            // Held weakly so the controller does not keep the activity alive; Activity returns
            // null once the activity is collected or after Dispose.
            this.activityRef = new WeakReference<Activity>(activity);
        }

        /// <summary>
        /// Creates a view in the controller's activity, for subclasses that build their views.
        /// </summary>
        protected TView CreateView<TView>(ViewConfigurationDelegate<TView> configurationDelegate = null) where TView : class, IView
        {
            return ViewFactory.CreateView<TView>(Activity, configurationDelegate);
        }

        public Activity? Activity
        {
            get
            {
                Activity? activity = null;
                activityRef?.TryGetTarget(out activity);

                return activity;
            }
        }

        /// <summary>
        /// Indicates whether <see cref="View"/> property has already been loaded.
        /// </summary>
        internal bool IsViewLoaded => view != null;

        /// <summary>
        /// Controller's managed view. Triggers <see cref="LoadView"/> if needed.
        /// </summary>
        public XContainerView View
        {
            get
            {
                if (IsViewLoaded)
                {
                    return view!;
                }

                // The first read loads the view and then runs ViewDidLoad, so the load callbacks
                // run on first access, which may come from a transition or a presentation.
                LoadView();
                ViewDidLoad();

                return view!;
            }
        }

        internal XViewController[] ChildControllers
        {
            // Returns a copy, so the children can be iterated while child transitions change the
            // list.
            get => childControllers.ToArray();
            set
            {
                childControllers.Clear();
                childControllers.AddRange(value);
            }
        }

        internal virtual bool ShouldAutomaticallyForwardAppearanceMethods => true;

        internal virtual void LoadView()
        {
            // Create default view.
            view = new XContainerView(Activity!);
            view.SetBackgroundColor(Color.Transparent);
            // Marking the container clickable stops touches from reaching views underneath, such
            // as the presenter's content during a modal presentation.
            view.Clickable = true;
        }

        internal virtual void ViewDidLoad()
        {
            // Set first, because the appearance and unload callbacks below run only after a load.
            viewDidLoad = true;

            OnViewLoadedShared();
            OnViewLoadedNative();

            OnAfterViewLoadedShared();
            OnAfterViewLoadedNative();
        }

        internal virtual void ViewWillAppear(bool animated)
        {
            if (viewDidLoad == true)
            {
                OnViewAppearingShared(animated);
                OnViewAppearingNative(animated);
            }
        }

        internal virtual void ViewDidAppear(bool animated)
        {
            if (viewDidLoad == true)
            {
                OnViewAppearedShared(animated);
                OnViewAppearedNative(animated);
            }
        }

        internal virtual void ViewWillDisappear(bool animated)
        {
            if (viewDidLoad == true)
            {
                OnViewDisappearingShared(animated);
                OnViewDisappearingNative(animated);
            }
        }

        internal virtual void ViewDidDisappear(bool animated)
        {
            if (viewDidLoad == true)
            {
                OnViewDisappearedShared(animated);
                OnViewDisappearedNative(animated);
            }
        }

        internal virtual void ViewDidUnload()
        {
            if (viewDidLoad == true)
            {
                OnViewUnloadedShared();
                OnViewUnloadedNative();
            }
        }

        internal void AddChildControllerImpl(XViewController childController, bool viewAppearing, bool animated)
        {
            // The transition starts before the child is listed, so a parent-level transition does
            // not also forward to it. The matching end comes from DidMoveToParentController.
            childController.WillMoveToParentControllerImpl(this, viewAppearing, animated);
            childControllers.Add(childController);
            childController.ParentController = this;
        }

        internal virtual void WillMoveToParentControllerImpl(XViewController? parentController, bool viewAppearing, bool animated)
        {
            // When moving child to a parent controller:
            // - If view appearing, start transition and forward appearance methods.
            if (viewAppearing == true)
            {
                // Allow transitions to forward appearance methods.
                BeginAppearanceTransition(parentController != null, animated);
            }
        }

        internal virtual void DidMoveToParentController(XViewController? parentController)
        {
            EndAppearanceTransition();
        }

        internal void RemoveFromParentController()
        {
            // Throws if the controller has no live parent.
            var parent = ((XViewController?)ParentController)!;
            parent.childControllers.Remove(this);
            parentControllerRef = null;
            // Calling DidMoveToParentController ends a transition begun by the caller; with none
            // in progress it does nothing.
            DidMoveToParentController(null);
        }

        public virtual void BeginAppearanceTransition(bool isAppearing, bool animated, bool forceAutomaticallyForwardAppearanceMethods = false)
        {
            // A fresh transition, or one that reverses direction, restarts the count at 1 and
            // fires the will-callbacks; a repeat in the same direction only increments. Example:
            // begin(appear) twice, then begin(disappear), leaves the count at 1 and fires
            // will-appear, then will-disappear.
            if (appearanceTransitionStack == 0 ||
                appearanceTransitionStack > 0 && viewIsAppearing != isAppearing)
            {
                appearanceTransitionStack = 1;
                appearanceTransitionIsAnimated = animated;
                viewIsAppearing = isAppearing;

                if (ShouldAutomaticallyForwardAppearanceMethods || forceAutomaticallyForwardAppearanceMethods)
                {
                    // Forward transition begin to child controllers.
                    foreach (var childController in ChildControllers)
                    {
                        // Only children whose views are loaded are forwarded, so this does not
                        // force children to load.
                        if (childController.IsViewLoaded)
                        {
                            childController.BeginAppearanceTransition(isAppearing, animated);
                        }
                    }
                }

                if (viewIsAppearing)
                {
                    // Trigger view load if needed.
                    var dummy = View;
                    dummy = default;

                    ViewWillAppear(appearanceTransitionIsAnimated);
                }
                else
                {
                    ViewWillDisappear(appearanceTransitionIsAnimated);
                }
            }
            else
            {
                appearanceTransitionStack++;
            }
        }

        /// <summary>
        /// Decrements appearance transition stack indication. If the transition stack hits
        /// zero, the view appearance transition finished.
        /// </summary>
        public virtual void EndAppearanceTransition(bool forceAutomaticallyForwardAppearanceMethods = false)
        {
            // Extra ends with no open transition are ignored, so the count never drops below zero.
            if (appearanceTransitionStack > 0)
            {
                appearanceTransitionStack--;

                // Only the last end in a nested series fires the did-callback, using the direction
                // and animation flag of the most recent restart.
                if (appearanceTransitionStack == 0)
                {
                    if (ShouldAutomaticallyForwardAppearanceMethods || forceAutomaticallyForwardAppearanceMethods)
                    {
                        // Forward transition end to child controllers.
                        foreach (var childController in ChildControllers)
                        {
                            if (childController.IsViewLoaded)
                            {
                                childController.EndAppearanceTransition();
                            }
                        }
                    }

                    if (viewIsAppearing)
                    {

                        ViewDidAppear(appearanceTransitionIsAnimated);
                    }
                    else
                    {

                        ViewDidDisappear(appearanceTransitionIsAnimated);
                    }
                }
            }
        }

        IContainerView IViewController.View => View;

        #region Members

        /// <summary>
        /// Activity to which this controller is associated with.
        /// </summary>
        private WeakReference<Activity>? activityRef;

        private WeakReference<XNavigationController>? navigationControllerRef;

        /// <summary>
        /// 'tabBarItem' property value.
        /// </summary>
        private XTabBarItem? tabBarItem;

        /// <summary>
        /// 'navigationItem' property value.
        /// </summary>
        private XNavigationItem? navigationItem;

        /// <summary>
        /// 'parentViewController' property backing field.
        /// </summary>
        private WeakReference<XViewController>? parentControllerRef;

        /// <summary>
        /// 'presentingViewController' property backing field.
        /// </summary>
        private WeakReference<IViewController>? presentingControllerRef;

        /// <summary>
        /// 'presentedViewController' property backing field.
        /// </summary>
        private XViewController? presentedController;

        /// <summary>
        /// Managed view for this controller.
        /// </summary>
        private XContainerView? view;

        /// <summary>
        /// Indicates whether 'viewDidLoad' was called on this controller.
        /// </summary>
        private bool viewDidLoad;

        /// <summary>
        /// 'title' property backing field.
        /// </summary>
        private string? title;

        /// <summary>
        /// Tracks begin/end appearance transitions. A stack value of zero
        /// indicates that we are not currently in a transition. A value
        /// of one indicates that we are in the first transition transaction.
        /// A value greater than one indicates that we have re-entered a
        /// transition. The value will always be greater than or equal to zero.
        /// </summary>
        private int appearanceTransitionStack;

        /// <summary>
        /// Indicates whether the appearance transition is animated.
        /// </summary>
        private bool appearanceTransitionIsAnimated;

        /// <summary>
        /// Tracks which appearance transition method is being called.
        /// If false, then the `viewWillDisappear` method is invoked, otherwise
        /// the `viewWillAppear` method is invoked.
        /// </summary>
        private bool viewIsAppearing;

        /// <summary>
        /// Child view controllers directly under this controller.
        /// </summary>
        private readonly List<XViewController> childControllers = new List<XViewController>();

        /// <summary>
        /// Timing for show/dismiss controller animations.
        /// </summary>
        private const int PresentAnimationDuration = 300;

        /// <summary>
        /// Set while a present or dismiss is running; further requests are dropped, not queued,
        /// until the completion clears it.
        /// </summary>
        private bool isUpdating;
        /// <summary>
        /// The view's accessibility mode saved at presentation so dismissal can restore it;
        /// presenting again before a dismissal overwrites it.
        /// </summary>
        internal ImportantForAccessibility defaultImportantForAccessibility;

        #endregion

        #region Public API

        /// <summary>
        /// Abstract title property.
        /// </summary>
        public virtual string? Title
        {
            get
            {
                return title;
            }
            set
            {
                // Writes through to the navigation item only if one exists; the tab bar item
                // copies Title only when it is first created.
                if (value != title)
                {
                    title = value;
                    if (navigationItem != null)
                    {
                        navigationItem.Title = value;
                    }
                }
            }
        }

        /// <summary>
        /// Abstract tabBarItem property.
        /// </summary>
        public virtual ITabBarItem TabBarItem
        {
            get
            {
                if (tabBarItem == null)
                {
                    // Create new tab bar item.
                    tabBarItem = new XTabBarItem
                    {
                        Title = Title,
                    };
                }

                return tabBarItem;
            }
        }

        /// <summary>
        /// Abstract navigationItem property.
        /// </summary>
        public virtual INavigationItem NavigationItem
        {
            get
            {
                if (navigationItem == null)
                {
                    // Create new navigation item.
                    navigationItem = new XNavigationItem
                    {
                        Title = Title,
                    };
                }

                return navigationItem;
            }
        }

        /// <summary>
        /// Find the closest tab bar controller from hierarchy.
        /// Returns "null" if no result found.
        /// </summary>
        public virtual ITabBarController? TabBarController
        {
            get
            {
                XViewController? current = null;
                // The walk starts at the parent, so a tab bar controller never finds itself.
                parentControllerRef?.TryGetTarget(out current);

                while (current != null && !(current is XTabBarController))
                {
                    current = current.ParentController as XViewController;
                }

                return current as XTabBarController;
            }
        }

        /// <summary>
        /// Find the closest navigation controller from hierarchy.
        /// Returns "null" if no result found.
        /// </summary>
        public virtual INavigationController? NavigationController
        {
            get
            {
                // Use cached version if possible.
                if (navigationControllerRef != null && navigationControllerRef.TryGetTarget(out var navigationControllerTarget))
                {
                    return navigationControllerTarget;
                }

                XViewController? current = null;
                parentControllerRef?.TryGetTarget(out current);

                while (current != null && !(current is XNavigationController))
                {
                    current = current.ParentController as XViewController;
                }

                return current as XNavigationController;
            }
            // A value that is not an XNavigationController stores a weak reference to null, which
            // sends lookups back to the parent walk.
            internal set => navigationControllerRef = new WeakReference<XNavigationController>(value is XNavigationController navigationController ? navigationController : null!);
        }

        /// <summary>
        /// Controller at some level of heirarchy that manages this instance. Weak reference
        /// to avoid retain cycle.
        /// </summary>
        public virtual IViewController? ParentController
        {
            get
            {
                XViewController? viewController = null;
                parentControllerRef?.TryGetTarget(out viewController);
                return viewController;
            }
            private set
            {
                // Used to detach as well: RemoveFromParentController clears this field directly.
                parentControllerRef = new WeakReference<XViewController>(value is XViewController viewController ? viewController : null!);
            }
        }

        /// <summary>
        /// Presented view controller.
        /// </summary>
        public virtual IViewController? PresentedController
        {
            get
            {
                return presentedController;
            }
        }

        /// <summary>
        /// Controller that presented this controller.
        /// </summary>
        public virtual IViewController? PresentingController
        {
            get
            {
                // Test local value first.
                IViewController? value = null;
                presentingControllerRef?.TryGetTarget(out value);

                // Pull value from navigation controller if needed.
                if (value == null)
                {
                    // Falls back to the navigation and tab bar containers, so a screen inside a
                    // presented container can find the presenter that dismisses it.
                    value = this.NavigationController?.PresentingController;
                }

                // Pull value from tab bar if needed.
                if (value == null)
                {
                    value = this.TabBarController?.PresentingController;
                }

                return value;
            }
            internal set => presentingControllerRef = new WeakReference<IViewController>(value);
        }

        /// <summary>
        /// Determines whether a tab bar is hidden or not when pushed via a navigation controller.
        /// </summary>
        public virtual bool HidesBottomBarWhenPushed { get; set; }

        #endregion

        #region Overrideable Methods

        /// <summary>
        /// Called just after constructing this instance. Allows subclass to perform custom local setup.
        /// </summary>
        public virtual void OnConstructing()
        {
            Log.Trace($"OnConstructing: {this}");
        }



        /// <summary>
        /// Override for platform-independent support to perform custom code 
        /// for when the view instance is loaded into memory.
        /// </summary>
        public virtual void OnViewLoadedShared()
        {
            Log.Trace($"OnViewLoadedShared: {this}");
        }

        /// <summary>
        /// Override for platform-specific support to perform custom code 
        /// for when the view instance is loaded into memory.
        /// </summary>
        public virtual void OnViewLoadedNative()
        {
            Log.Trace($"OnViewLoadedNative: {this}");
        }

        /// <summary>
        /// Override for platform-independent support to perform custom code
        /// after when the view instance is loaded into memory.
        /// </summary>
        public virtual void OnAfterViewLoadedShared()
        {
            Log.Trace($"OnAfterViewLoadedShared: {this}");
        }

        /// <summary>
        /// Override for platform-specific support to perform custom code 
        /// after when the view instance is loaded into memory.
        /// </summary>
        public virtual void OnAfterViewLoadedNative()
        {
            Log.Trace($"OnAfterViewLoadedNative: {this}");
        }

        /// <summary>
        /// Override for platform-independent support to perform
        /// custom code for when the view will show. This method
        /// is called right before 'OnViewAppearingNative().'
        /// </summary>
        /// <param name="animated"></param>
        public virtual void OnViewAppearingShared(bool animated)
        {
            Log.Trace($"OnViewAppearingShared: {this}");
        }

        /// <summary>
        /// Override for platform specific support to perform
        /// custom code for when the view will show.
        /// </summary>
        /// <param name="animated"></param>
        public virtual void OnViewAppearingNative(bool animated)
        {
            Log.Trace($"OnViewAppearingNative: {this}");
        }

        /// <summary>
        /// Override for platform-independent support to perform
        /// custom code for when the view has showed. This method
        /// is called right before 'OnViewAppearedNative().'
        /// </summary>
        /// <param name="animated"></param>
        public virtual void OnViewAppearedShared(bool animated)
        {
            Log.Trace($"OnViewAppearedShared: {this}");
        }

        /// <summary>
        /// Override for platform specific support to perform
        /// custom code for when the view has showed.
        /// </summary>
        /// <param name="animated"></param>
        public virtual void OnViewAppearedNative(bool animated)
        {
            Log.Trace($"OnViewAppearedNative: {this}");
        }

        /// <summary>
        /// Override for platform-independent support to perform
        /// custom code for when the view will dismiss. This method
        /// is called right before 'OnViewDisappearingNative().'
        /// </summary>
        /// <param name="animated"></param>
        public virtual void OnViewDisappearingShared(bool animated)
        {
            Log.Trace($"OnViewDisappearingShared: {this}");
        }

        /// <summary>
        /// Override for platform specific support to perform
        /// custom code for when the view will dismiss.
        /// </summary>
        /// <param name="animated"></param>
        public virtual void OnViewDisappearingNative(bool animated)
        {
            Log.Trace($"OnViewDisappearingNative: {this}");
        }

        /// <summary>
        /// Override for platform-independent support to perform
        /// custom code for when the view has dismissed. This method
        /// is called right before 'OnViewDisappearedNative().'
        /// </summary>
        /// <param name="animated"></param>
        public virtual void OnViewDisappearedShared(bool animated)
        {
            Log.Trace($"OnViewDisappearedShared: {this}");
        }

        /// <summary>
        /// Override for platform specific support to perform
        /// custom code for when the view has dimissed.
        /// </summary>
        /// <param name="animated"></param>
        public virtual void OnViewDisappearedNative(bool animated)
        {
            Log.Trace($"OnViewDisappearedNative: {this}");
        }

        /// <summary>
        /// Override for platform-independent support to perform custom code
        /// when the view is about to be unloaded from memory.  This method
        /// is called right before 'OnViewUnloadedNative().'
        /// </summary>
        public virtual void OnViewUnloadedShared()
        {
            Log.Trace($"OnViewUnloadedShared: {this}");
        }

        /// <summary>
        /// Override for platform specific support to perform custom code
        /// when the view is about to be unloaded from memory.
        /// </summary>
        public virtual void OnViewUnloadedNative()
        {
            Log.Trace($"OnViewUnloadedNative: {this}");
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Present some view controller.
        /// </summary>
        /// <param name="controllerToPresent">Controller to present.</param> 
        public virtual void PresentController(IViewController controllerToPresent, bool animated, Action? completion = null)
        {
            // debounce
            if (isUpdating)
            {
                return;
            }
            // Accessibility is saved before the view is hidden from it. The presenter's view must
            // already be loaded, or this throws.
            isUpdating = true;

            // accessibility
            defaultImportantForAccessibility = view!.ImportantForAccessibility;
            view.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            if (NavigationController is XNavigationController xnavController && xnavController != null)
            {
                xnavController.NavigationBar.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
            }

            // Only XViewController instances can be presented; any other IViewController fails
            // this cast.
            XViewController controller = (XViewController)controllerToPresent;
            controller.PresentingController = this;

            // The presented view is added on top of the activity's content root, so it overlays
            // everything this controller shows.
            var contentView = (ViewGroup)Activity!.FindViewById(Android.Resource.Id.Content)!;

            var controllerView = (AndroidView)controllerToPresent.View;
            // Appearing callbacks are called directly rather than through
            // BeginAppearanceTransition, so the presented controller's transition count is not
            // changed.
            controller.OnViewAppearingShared(animated);
            controller.OnViewAppearingNative(animated);
            contentView.AddView(controllerView);

            var complete = new Action(() =>
            {
                controller.OnViewAppearedShared(animated);
                controller.OnViewAppearedNative(animated);

                completion?.Invoke();
                isUpdating = false;
            });

            if (animated)
            {
                controllerView.Alpha = 0f;
                // Starts 100 dp lower and fully transparent, then slides up and fades in over
                // PresentAnimationDuration ms.
                controllerView.TranslationY = DroidExtensions.dp(100);

                var animation = new AnimatorSet();
                animation.SetDuration(PresentAnimationDuration);

                animation.Play(ObjectAnimator.OfFloat(controllerView, "alpha", 1f))
                    .With(ObjectAnimator.OfFloat(controllerView, "translationY", 0));

                animation.AnimationEnd += (_, _) => { complete(); };
                animation.Start();
            }
            else
            {
                controllerView.Alpha = 1f;
                controllerView.TranslationY = 0;
                complete();
            }

            // Set after the animation starts but before it ends, so presentedController is already
            // assigned when complete runs later. In the non-animated case complete runs first.
            presentedController = controller;
        }

        /// <summary>
        /// Dismiss a view controller. If 'presentedViewController' is
        /// null, then we ask some higher level object to dismiss us.
        /// </summary>
        /// <param name="animated">Indicates whether the presentation and
        /// transition should be animated.</param>
        /// <param name="completion">Control flow bridge to allow user
        /// code after animation completion.</param>
        public virtual void DismissController(bool animated, Action? completion = null)
        {
            if (isUpdating)
            {
                return;
            }

            var presentedController = this.presentedController;
            if (presentedController == null)
            {
                // We don't have a presented controller, so elevate up.
                PresentingController?.DismissController(animated, completion);

                // accessibility
                if (PresentingController?.View is AndroidView parentAndroidView)
                {
                    parentAndroidView.ImportantForAccessibility = ((XViewController)PresentingController).defaultImportantForAccessibility;
                    if (PresentingController.NavigationController is XNavigationController xnavController && xnavController != null)
                    {
                        xnavController.NavigationBar.ImportantForAccessibility = parentAndroidView.ImportantForAccessibility;
                    }
                }
            }
            else
            {
                // accessibility
                if (view != null)
                {
                    view.ImportantForAccessibility = defaultImportantForAccessibility;
                }
                if (NavigationController is XNavigationController xnavController && xnavController != null)
                {
                    xnavController.NavigationBar.ImportantForAccessibility = defaultImportantForAccessibility;
                }

                // We have a presented controller, so dismiss that controller.
                var visibleController = presentedController;

                if (presentedController is XNavigationController presentedAsNavigationController)
                {
                    // For a presented navigation controller, the top screen also gets the
                    // disappear and unload callbacks, because its visible content is that top
                    // screen.
                    visibleController = (XViewController)presentedAsNavigationController.TopController!;
                }

                var controllerView = presentedController!.View;
                if (controllerView != null)
                {
                    isUpdating = true;

                    var complete = new Action(() =>
                    {
                        (controllerView.Parent as ViewGroup)?.RemoveView(controllerView);

                        presentedController.OnViewDisappearedShared(animated);
                        presentedController.OnViewDisappearedNative(animated);

                        presentedController.OnViewUnloadedShared();
                        presentedController.OnViewUnloadedNative();

                        // @note  We perform unified framework callbacks so that
                        //        clients can avoid attaching different functions 
                        //        to the same events.
                        if (visibleController != presentedController)
                        {
                            visibleController?.OnViewDisappearedShared(animated);
                            visibleController?.OnViewDisappearedNative(animated);

                            visibleController?.OnViewUnloadedShared();
                            visibleController?.OnViewUnloadedNative();
                        }

                        presentedController.PresentingController = null;

                        // This clears only the captured local; the field is cleared on the next
                        // line.
                        presentedController = null!;
                        this.presentedController = null;

                        completion?.Invoke();
                        isUpdating = false;
                    });

                    presentedController.OnViewDisappearingShared(animated);
                    presentedController.OnViewDisappearingNative(animated);

                    if (visibleController != presentedController)
                    {
                        visibleController?.OnViewDisappearingShared(animated);
                        visibleController?.OnViewDisappearingNative(animated);
                    }

                    if (animated)
                    {
                        // Mirrors the presentation: fades out while sliding 100 dp down, then
                        // removes the view when the animation ends.
                        controllerView.Alpha = 1f;

                        var animation = new AnimatorSet();
                        animation.SetDuration(PresentAnimationDuration);

                        animation.Play(ObjectAnimator.OfFloat(controllerView, "alpha", 0f))
                            .With(ObjectAnimator.OfFloat(controllerView, "translationY", DroidExtensions.dp(100)));

                        animation.AnimationEnd += (_, _) => { complete(); };
                        animation.Start();
                    }
                    else
                    {
                        complete();
                    }
                }
            }
        }

        /// <summary>
        /// Add a child view controller.
        /// </summary>
        /// <param name="childController"></param>
        public virtual void AddChildController(IViewController childController)
        {
            // Called as if this view is appearing, so the child starts an appearance transition
            // that stays open until DidMoveToParentController is called.
            AddChildControllerImpl((XViewController)childController, true, false);
        }

        public virtual void DidMoveToParentController(IViewController parentController)
        {
            DidMoveToParentController((XViewController)parentController);
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Runs at most once. Unload callbacks run only when disposing is true, but children are
        /// disposed in both cases and are not removed from the list.
        /// </summary>
        internal void Dispose(bool disposing)
        {
            Log.Debug($"Dispose({disposing}): {this}");

            if (!disposed)
            {
                if (disposing)
                {
                    ViewDidUnload();
                }

                foreach (var childController in childControllers)
                {
                    childController.Dispose(disposing);
                }

                view = null;
                // After this, View and Activity must not be used; loading the view again would
                // fail on the null activity.
                activityRef = null;

                disposed = true;
            }
        }

        /// <summary>
        /// <see cref="IDisposable"/> interface.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

        private bool disposed;
        #endregion
        public override string ToString()
        {
            return $"<{GetType().FullName}, hash: {GetHashCode()}, title: '{Title}'>";
        }
    }
}
