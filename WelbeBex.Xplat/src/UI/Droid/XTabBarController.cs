/*
 * Hosts child view controllers behind a bottom tab bar. ViewDidLoad builds a vertical layout in
 * which a content container fills the space above an XTabBar of fixed height, and each child's
 * TabBarItem becomes one tab whose index equals the child's position. Selecting a tab, whether
 * from native bar events or the SelectedIndex and SelectedController setters, swaps that child's
 * view into the container. It also drives the appearance transitions by hand, because automatic
 * forwarding is off. selectedIndex is −1 while nothing is shown, and configuration changes are
 * pushed to the tab bar and followed by a rebind of the tabs.
 */
using System;
using Android.Graphics;
using Android.Widget;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using LayoutParams = Android.Views.ViewGroup.LayoutParams;

namespace WelbeBex.Xplat.UI.Droid
{
    using System.Collections.Generic;
    using System.Linq;
    using Android.App;
    using Google.Android.Material.Navigation;

    public class XTabBarController : XViewController, ITabBarController
    {
        /// <summary>
        /// Holds only the selected child's view.
        /// </summary>
        XContainerView controllerContentView;

        XTabBar tabBar;
        /// <summary>
        /// −1 means no child view is shown yet, which SelectViewController treats as always needing
        /// a selection.
        /// </summary>
        int selectedIndex = -1;
        TabBarConfiguration tabBarConfiguration = new()
        {
            ShowsSeparator = true, BackgroundColour = Colour.White,
        };

        public XTabBarController(Activity activity) : base(activity)
        {
            this.tabBar = new XTabBar(activity);
            ConfigureTabBar(this.tabBarConfiguration);
        }

        public XTabBar TabBar => tabBar;

        /// <summary>
        /// Appearance callbacks are driven explicitly in SelectViewController instead.
        /// </summary>
        internal override bool ShouldAutomaticallyForwardAppearanceMethods => false;

        internal override void ViewDidLoad()
        {
            var activity = Activity;

            View.SetBackgroundColor(global::Android.Graphics.Color.Black);

            var topLevel = new LinearLayout(activity) { Orientation = Orientation.Vertical };
            View.AddView(topLevel, LayoutParams.MatchParent, LayoutParams.MatchParent);

            controllerContentView = new XContainerView(activity);
            topLevel.AddView(controllerContentView, new LinearLayout.LayoutParams(LayoutParams.MatchParent, 0, 1f));

            // Uses 56 dp in pixels as the fallback height, replaced by the Material design
            // dimension when the resource lookup returns a non-zero id.
            int navigationBarHeight = (int)(global::Android.Content.Res.Resources.System.DisplayMetrics.Density * 56);
            int resourceNavigationBarHeight =
                activity.Resources.GetIdentifier("design_bottom_navigation_height", "dimen", activity.PackageName);

            if (resourceNavigationBarHeight != 0)
            {
                navigationBarHeight = activity.Resources.GetDimensionPixelSize(resourceNavigationBarHeight);
            }

            // These handlers sit alongside XTabBar's own handlers on the same events.
            this.tabBar.BottomNavigationView.ItemSelected += TabBarItemSelected;
            this.tabBar.BottomNavigationView.ItemReselected += TabBarItemReselected;

            // Weight 0 with a fixed height keeps the bar's size, while the weight 1 content above
            // takes the remaining height.
            topLevel.AddView(this.tabBar, new LinearLayout.LayoutParams(LayoutParams.MatchParent, navigationBarHeight, 0f));

            base.ViewDidLoad();

            if (ChildControllers.Length > 0)
            {
                BindTabs();

                TabBar.SuppressItemActionedEvent = true; // Prevent event from firing on the first selection.
                SelectViewController(0);
                TabBar.SuppressItemActionedEvent = false;
            }
        }

        /// <summary>
        /// Does nothing when the new array equals the current children in the same order. Otherwise
        /// it detaches removed children, adopts new ones, rebuilds the tabs and shows the first
        /// tab.
        /// </summary>
        internal virtual void SetControllers(XViewController[] controllers, bool animated)
        {
            var newControllers = controllers;

            if (newControllers.SequenceEqual(ChildControllers) == false)
            {
                var removedControllers = new List<XViewController>(ChildControllers);
                // After RemoveAll this list holds the current children that are not in the new
                // set, so only those get the removal calls.
                removedControllers.RemoveAll(controller => newControllers.Contains(controller));

                foreach (var controller in removedControllers)
                {
                    controller.WillMoveToParentControllerImpl(null, false, animated);
                    controller.RemoveFromParentController();
                }

                // Children already parented here are kept as they are.
                foreach (var controller in newControllers)
                {
                    if (controller.ParentController != this)
                    {
                        AddChildControllerImpl(controller, false, animated);
                    }
                }

                BindTabs();

                // Resetting to −1 makes SelectViewController(0) act even when tab 0 was already
                // selected.
                this.selectedIndex = -1;
                SelectViewController(0);
            }
        }

        /// <summary>
        /// Rebuilds every tab from scratch in child order; each child's TabBarItem must be an
        /// XTabBarItem or the cast throws.
        /// </summary>
        void BindTabs()
        {
            if (tabBar != null)
            {
                this.tabBar.ClearItems();

                for (int controllerIndex = 0; controllerIndex < ChildControllers.Length; controllerIndex++)
                {
                    this.tabBar.AddItem((XTabBarItem)ChildControllers[controllerIndex].TabBarItem);
                }
            }
        }

        /// <summary>
        /// Acts only on the first selection or on a change of index, and only when tabIndex is
        /// below the child count; it also does nothing until ViewDidLoad has created the container.
        /// </summary>
        void SelectViewController(int tabIndex)
        {
            if (selectedIndex == -1 || tabIndex != selectedIndex)
            {
                if (tabIndex < ChildControllers.Length)
                {
                    var contentView = controllerContentView;
                    if (contentView != null)
                    {
                        // ElementAtOrDefault with −1 yields null, so the first selection has no
                        // old controller.
                        var oldController = this.ChildControllers.ElementAtOrDefault(selectedIndex);
                        var oldView = oldController?.View;

                        this.selectedIndex = tabIndex;
                        // selectedIndex is set before the native selection, so if that selection
                        // comes back through TabBarItemSelected with the same index, the guard
                        // above returns early.
                        this.tabBar.BottomNavigationView.SelectedItemId = tabIndex;

                        var newController = this.ChildControllers[this.selectedIndex];
                        var newView = newController.View;

                        if (oldView != null)
                        {
                            // Saves the old view's accessibility importance and hides its subtree
                            // from accessibility during the switch.
                            oldController.defaultImportantForAccessibility = oldView.ImportantForAccessibility;
                            oldView.ImportantForAccessibility = global::Android.Views.ImportantForAccessibility.NoHideDescendants;
                            oldController.BeginAppearanceTransition(false, false, false);
                        }

                        // PERF: Avoid needlessly replacing the existing content
                        if (contentView.ChildCount != 1 || contentView.GetChildAt(0) != newView)
                        {
                            // Clears the old view before the new one is added, so the container
                            // holds at most one child.
                            contentView.RemoveAllViews();

                            if (newView != null)
                            {
                                if (oldView != null)
                                {
                                    oldView.ImportantForAccessibility = oldController.defaultImportantForAccessibility;
                                }

                                // Appearance begins before the view is attached and ends after it,
                                // so the child sees will-appear before joining the hierarchy and
                                // did-appear once it has.
                                newController.BeginAppearanceTransition(true, false, false);
                                contentView.AddView(newView, new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent));
                                newController.EndAppearanceTransition(false);
                            }
                        }

                        // The old controller's disappearance is ended last, after the new view is
                        // in place.
                        if (oldView != null)
                        {
                            oldController.EndAppearanceTransition(false);
                        }
                    }
                }
            }
        }

        void TabBarItemSelected(object sender, NavigationBarView.ItemSelectedEventArgs e)
        {
            SelectViewController(e.Item.ItemId);
        }

        void TabBarItemReselected(object sender, NavigationBarView.ItemReselectedEventArgs e)
        {
            SelectViewController(e.Item.ItemId);
        }

        public TabBarConfiguration TabBarConfiguration => this.tabBarConfiguration;

        /// <summary>
        /// The setter casts each controller to XViewController, so other IViewController types
        /// throw.
        /// </summary>
        public virtual IViewController[] Controllers { get => ChildControllers.ToArray(); set => SetControllers(value?.Select(c => (XViewController)c).ToArray(), false); }

        /// <summary>
        /// Values at or above the child count are ignored by SelectViewController.
        /// </summary>
        public virtual int SelectedIndex { get => this.selectedIndex; set => SelectViewController(value); }

        public virtual IViewController SelectedController
        {
            get
            {
                var controllers = Controllers;
                if (this.selectedIndex >= 0 && this.selectedIndex < controllers.Length)
                {
                    return controllers[this.selectedIndex];
                }

                return null;
            }
            // Matches by reference; a controller that is not a child leaves the selection
            // unchanged.
            set
            {
                var controllers = Controllers;
                for (int index = 0; index < controllers.Length; index++)
                {
                    if (controllers[index] == value)
                    {
                        SelectViewController(index);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebinding the tabs after configuring lets the new colours and fonts reach the existing
        /// items.
        /// </summary>
        public void ConfigureTabBar(TabBarConfiguration configuration)
        {
            this.tabBarConfiguration = configuration ?? throw new ArgumentNullException(nameof(configuration));
            if (this.tabBar != null)
            {
                this.tabBar.ConfigureTabBar(configuration);
                BindTabs();
            }
        }

        /// <summary>
        /// Subscriptions go straight to the tab bar's ItemActioned, which is fired from its menu
        /// click handling.
        /// </summary>
        public event EventHandler<TabBarItemActionedEventArgs> TabBarItemActioned
        {
            add { this.TabBar.ItemActioned += value; }
            remove { this.TabBar.ItemActioned -= value; }
        }

        public override string ToString()
        {
            return $"<{GetType().FullName}, hash: {GetHashCode()}, title: '{Title}'>";
        }
    }
}
