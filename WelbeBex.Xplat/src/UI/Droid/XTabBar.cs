/*
 * Wraps a Material BottomNavigationView in a FrameLayout and keeps a list of tab items, where each
 * item's position is also its menu item id and order. Because of this, an item index, its menu id
 * and the selected item id can be swapped for one another throughout. ConfigureTabBar must run
 * first, since later binding and layout read the stored configuration. ClearItems followed by
 * AddItem rebuilds the menu, and each AddItem rebinds every tab's icon, label style and a red
 * Badge view placed inside the native item view. Select and reselect events and item state changes
 * re-run icon binding and shift badges, OnLayout applies offsets and places badges, and menu
 * clicks are passed on as ItemActioned unless suppressed.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Views;
using Android.Widget;
using Colour = WelbeBex.Xplat.UI.Colour;
using GravityFlags = Android.Views.GravityFlags;

namespace WelbeBex.Xplat.UI.Droid
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Google.Android.Material.BottomNavigation;
    using Google.Android.Material.Navigation;
    using static DroidExtensions;

    public class XTabBar : FrameLayout, global::Android.Views.IMenuItemOnMenuItemClickListener
    {
        /// <summary>
        /// The native bar fills this frame, which carries the configured background and elevation.
        /// </summary>
        BottomNavigationView nativeBar;
        TabBarConfiguration configuration;
        /// <summary>
        /// Index in this list equals the menu item's id and order, which ItemStateChanged, BindIcon
        /// and each badge's TabIndex rely on.
        /// </summary>
        readonly List<XTabBarItem> items = new List<XTabBarItem>();

        /// <summary>
        /// Both native selection events are hooked here for badge and icon updates; the controller
        /// adds its own handlers to the same events separately.
        /// </summary>
        internal XTabBar(Context context) : base(context)
        {
            nativeBar = new BottomNavigationView(context);
            nativeBar.ItemHorizontalTranslationEnabled = false;
            nativeBar.ItemSelected += TabSelected;
            nativeBar.ItemReselected += TabReselected;
            AddView(nativeBar, LayoutParams.MatchParent, LayoutParams.MatchParent);
        }

        public BottomNavigationView BottomNavigationView => nativeBar;

        /// <summary>
        /// While true, OnMenuItemClick raises no ItemActioned and returns false, so the native
        /// selection goes ahead.
        /// </summary>
        internal bool SuppressItemActionedEvent { get; set; }

        /// <summary>
        /// Stores the configuration that BindChildViews, BindIcon and OnLayout later read without a
        /// null check, so it must be called before items are added or laid out.
        /// </summary>
        internal void ConfigureTabBar(TabBarConfiguration configuration)
        {
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));

            // The colour is set on this frame and the native bar is made transparent below, so the
            // frame's colour is what shows.
            Background = configuration.BackgroundColour ?? Colour.Transparent;
            if (APILevel.AtLeast(28))
            {
                nativeBar.LabelVisibilityMode =
                    NavigationBarView.LabelVisibilityLabeled; // Force all labels to be visible.
            }

            if (APILevel.AtLeast(29))
            {
                // Elevation acts as the separator shadow: dp(4) on API 29 and up, dp(8) on 21 to
                // 28, and nothing is set below 21.
                Elevation = configuration.ShowsSeparator ? DroidExtensions.dp(4) : 0;
            }
            else if (APILevel.AtLeast(21))
            {
                Elevation = configuration.ShowsSeparator ? DroidExtensions.dp(8) : 0;
            }

            nativeBar.SetBackgroundColor(global::Android.Graphics.Color.Transparent);

            // Clearing the icon tint list keeps each icon's own pixels, so the tinting done in
            // BindIcon shows unchanged.
            nativeBar.ItemIconTintList = null;
            nativeBar.ItemTextColor = GetTabColorStateList(
                configuration.SelectedLabelColour,
                configuration.UnselectedLabelColour);
        }

        /// <summary>
        /// Badges are removed first because they are extra views inside the native item views and
        /// are not part of the menu.
        /// </summary>
        internal void ClearItems()
        {
            foreach (Badge badge in nativeBar.FindDescendants<Badge>())
            {
                ((ViewGroup)badge.Parent).RemoveView(badge);
            }

            // Unsubscribing stops old items from triggering rebinds after they leave the bar.
            foreach (XTabBarItem tab in items)
            {
                tab.StateChanged -= ItemStateChanged;
            }

            // The count is taken before clearing the list because the listener reset below walks
            // the menu by that count.
            int count = items.Count;
            items.Clear();

            for (int index = 0; index < count; index++)
            {
                // Ensure that there are no clicks lingering.
                nativeBar.Menu.GetItem(index).SetOnMenuItemClickListener(null);
            }

            nativeBar.Menu.Clear();
        }

        /// <summary>
        /// The new item's index becomes its id and order, e.g. the third item added gets id 2 and
        /// order 2.
        /// </summary>
        internal void AddItem(XTabBarItem item)
        {
            item.StateChanged += ItemStateChanged;
            items.Add(item);

            int index = items.Count - 1;
            var nativeItem = nativeBar.Menu.Add(0, index, index, "");
            nativeItem.SetTitle(item.Title ?? "");
            if (APILevel.AtLeast(26))
            {
                nativeItem.SetContentDescription(item.AccessibilityLabel);
            }

            // Clicks come back through OnMenuItemClick, which can stop the selection.
            nativeItem.SetOnMenuItemClickListener(this);

            // Every tab is rebound, not only the new one, so adding n items costs n passes over
            // the growing list.
            BindChildViews();
        }

        /// <summary>
        /// Pairs each item with the menu item and the native item view at the same index, taken as
        /// the child at that index of the bar's first child.
        /// </summary>
        void BindChildViews()
        {
            for (int index = 0; index < items.Count; index++)
            {
                var item = items[index];

                var nativeItem = nativeBar.Menu.GetItem(index);

                var view = (FrameLayout)((ViewGroup)nativeBar.GetChildAt(0)).GetChildAt(index);

                // SelectedItemId is an item id, and ids equal indices, so it names the selected
                // index; BindIcon recolours every item with that one selected.
                this.BindIcon(nativeBar.SelectedItemId, true);

                // Bind text.
                foreach (TextView textView in view.FindDescendants<TextView>().Where(view => view is not Badge))
                {
                    // Per-item colours override configured ones; nulls that remain fall back to
                    // black and half-alpha black in GetTabColorStateList.
                    textView.SetTextColor(
                        GetTabColorStateList(
                            item.SelectedLabelColour ?? configuration.SelectedLabelColour,
                            item.UnselectedLabelColour ?? configuration.UnselectedLabelColour));
                    if (configuration.LabelFont != null)
                    {
                        textView.Typeface = configuration.LabelFont.Typeface;

                        var textSize = configuration.LabelFont.Size;
                        // The font size unit picks the Android unit: dip or px explicitly, and any
                        // other unit goes through TextSize, which Android reads as scaled pixels.
                        switch (textSize.Unit)
                        {
                            case FontSizeUnit.DeviceIndependentPixels:
                                textView.SetTextSize(global::Android.Util.ComplexUnitType.Dip, textSize.Value);
                                break;
                            case FontSizeUnit.ActualPixels:
                                textView.SetTextSize(global::Android.Util.ComplexUnitType.Px, textSize.Value);
                                break;
                            default:
                                textView.TextSize = textSize.Value;
                                break;
                        }
                    }
                }

                // A badge is created once per native item view and reused on later rebinds until
                // ClearItems removes it.
                var badge = view.FindDescendant<Badge>();
                if (badge == null)
                {
                    badge = new Badge(Context);
                    view.AddView(badge, LayoutParams.WrapContent, LayoutParams.WrapContent, config =>
                                     {
                                         config.Gravity = GravityFlags.Top;
                                         config.TopMargin = DroidExtensions.dp(3);
                                     });
                }
                // TabIndex lets the selection handlers match a badge to a menu item id.
                badge.TabIndex = index;
                badge.Text = item.BadgeValue?.Trim();
                // Blank or whitespace badge text hides the badge but keeps its layout space.
                badge.Visibility = string.IsNullOrWhiteSpace(badge.Text) ? ViewStates.Invisible : ViewStates.Visible;
                // Placed without animation: the selected tab's badge sits at 0 and the others
                // dp(2) lower.
                this.NudgeBadge(badge, index == nativeBar.SelectedItemId, false);
            }
        }

        /// <summary>
        /// Runs after the base layout so the translations below land on top of the positions the
        /// native bar computed.
        /// </summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);

            if (configuration.IconVerticalOffset != 0)
            {
                // Offsets are in dp and applied through TranslationY, so they move views without
                // changing the layout.
                var imageViews = nativeBar.FindDescendants<ImageView>();
                foreach (ImageView imageView in imageViews)
                {
                    imageView.TranslationY = DroidExtensions.dp(configuration.IconVerticalOffset);
                }
            }

            if (configuration.LabelVerticalOffset != 0)
            {
                var labels = nativeBar.FindDescendants<TextView>();
                foreach (TextView label in labels)
                {
                    label.TranslationY = DroidExtensions.dp(configuration.LabelVerticalOffset);
                }
            }

            var badges = this.nativeBar.FindDescendants<Badge>();
            foreach (Badge badge in badges)
            {
                // The badge is placed from the icon siblings in its item view, taking the largest
                // left edge and the largest width.
                float horizontalLocation = 0;
                int horizontalInset = 0;
                var badgeParent = (ViewGroup)badge.Parent;
                for (int index = 0; index < badgeParent.ChildCount; index++)
                {
                    if (badgeParent.GetChildAt(index) is ImageView imageView)
                    {
                        horizontalLocation = Math.Max(horizontalLocation, imageView.GetX());
                        horizontalInset = Math.Max(horizontalInset, imageView.Width);
                    }
                }

                // Worked example: an icon at x 40 with width 24, and dp(3) equal to 9, gives 40 +
                // 24 − 9 = 55, so the badge overlaps the icon's right edge.
                badge.TranslationX = horizontalLocation + horizontalInset - DroidExtensions.dp(3);

                // Stay within view.
                if (badge.Width + badge.TranslationX > badgeParent.Width)
                {
                    // When the badge would pass the item view's right edge, it is pinned flush
                    // against that edge.
                    badge.TranslationX = badgeParent.Width - badge.Width;
                }
            }
        }

        /// <summary>
        /// Re-places every badge with animation, the badge for the chosen id at 0 and the others
        /// lower, then recolours the icons for the new selection.
        /// </summary>
        void TabSelected(object sender, NavigationBarView.ItemSelectedEventArgs e)
        {
            var badges = nativeBar.FindDescendants<Badge>();
            foreach (var badge in badges)
            {
                var selected = badge.TabIndex == e.Item.ItemId;
                e.Item.SetTitle(e.Item.TitleFormatted);
                this.NudgeBadge(badge, selected, true);
            }

            BindIcon(e.Item.ItemId, true);
        }

        /// <summary>
        /// Does the same steps as TabSelected, so reselecting a tab leaves badges and icons
        /// consistent.
        /// </summary>
        void TabReselected(object sender, NavigationBarView.ItemReselectedEventArgs e)
        {
            var badges = nativeBar.FindDescendants<Badge>();
            foreach (var badge in badges)
            {
                var selected = badge.TabIndex == e.Item.ItemId;
                e.Item.SetTitle(e.Item.TitleFormatted);
                this.NudgeBadge(badge, selected, true);
            }

            BindIcon(e.Item.ItemId, true);
        }

        /// <summary>
        /// For the tab at index when selected, uses SelectedImage or else Image, tinted with the
        /// selected colour if one is set. Every other tab, and a selected tab with no image, gets
        /// Image tinted with the unselected colour if set. A null image stays null.
        /// </summary>
        void BindIcon(int index, bool selected)
        {
            for (int itemIndex = 0; itemIndex < nativeBar.Menu.Size(); itemIndex++)
            {
                // Loops to the menu size but reads items by the same index, so the list and the
                // menu must hold the same count.
                var item = items[itemIndex];

                var menuItem = nativeBar.Menu.GetItem(itemIndex);
                Image image = null;

                if (itemIndex == index && selected)
                {
                    image = item.SelectedImage ?? item.Image;
                    if (configuration.SelectedIconColour.HasValue)
                    {
                        image = image?.TintedImage(configuration.SelectedIconColour.Value);
                    }
                }

                if (image == null)
                {
                    image = item.Image;
                    if (configuration.UnselectedIconColour.HasValue)
                    {
                        image = image?.TintedImage(configuration.UnselectedIconColour.Value);
                    }
                }

                menuItem.SetIcon(image);
            }
        }

        /// <summary>
        /// White 14sp text on a red rounded background, at least dp(20) wide, centred, with dp(5)
        /// side padding.
        /// </summary>
        class Badge : TextView
        {
            public int TabIndex;

            public Badge(Context context) : base(context)
            {
                float cornerRadius = DroidExtensions.dp(10);
                // The eight radii are x and y pairs for the four corners; with no inset the shape
                // is filled solid.
                ShapeDrawable shapeDrawable = new ShapeDrawable(new RoundRectShape(new[] { cornerRadius, cornerRadius, cornerRadius, cornerRadius, cornerRadius, cornerRadius, cornerRadius, cornerRadius }, null, null));
                shapeDrawable.Paint.Color = global::Android.Graphics.Color.ParseColor("#F44336");
                SetBackgroundDrawable(shapeDrawable);
                SetPadding(DroidExtensions.dp(5), 0, DroidExtensions.dp(5), DroidExtensions.dp(1));
                SetTextColor(global::Android.Graphics.Color.White);
                SetMinWidth(DroidExtensions.dp(20));
                Gravity = GravityFlags.Center;
                Typeface = global::Android.Graphics.Typeface.Create("sans-serif", global::Android.Graphics.TypefaceStyle.Normal);
                TextSize = 14;
            }
        }

        /// <summary>
        /// An unselected badge drops dp(2); animated moves take 100 ms through the view's property
        /// animator.
        /// </summary>
        void NudgeBadge(Badge badge, bool isSelected, bool animated)
        {
            var itemOffset = isSelected ? 0 : DroidExtensions.dp(2);
            if (animated)
            {
                badge.Animate()
                     .SetDuration(100)
                     .TranslationY(itemOffset);
            }
            else
            {
                badge.TranslationY = itemOffset;
            }
        }

        /// <summary>
        /// Rebinds the changed item's icon and title, then rebinds every tab and requests a layout
        /// so OnLayout places the badges again.
        /// </summary>
        void ItemStateChanged(object sender, XBarItem.StateChangedEventArgs e)
        {
            var item = (XTabBarItem)e.BarItem;
            // An item that is not in the list gives −1, FindItem then finds no menu item, and only
            // the full rebind runs.
            var index = items.FindIndex(i => i == item);
            var menuItem = nativeBar.Menu.FindItem(index);
            if (menuItem != null)
            {
                BindIcon(menuItem.ItemId, menuItem.ItemId == nativeBar.SelectedItemId);
                menuItem.SetTitle(item.Title);
            }

            BindChildViews();
            nativeBar.RequestLayout();
        }

        /// <summary>
        /// The checked state maps to the selected colour and any other state to the unselected one;
        /// e.g. two nulls give black when checked and black at alpha 0.5 otherwise.
        /// </summary>
        ColorStateList GetTabColorStateList(Colour? selected, Colour? unselected)
        {
            if (selected == null)
            {
                selected = Colour.Black;
            }

            if (unselected == null)
            {
                unselected = Colour.Black.WithAlpha(0.5);
            }

            return new(new[] { new[] { global::Android.Resource.Attribute.StateChecked },
                               new[] { -global::Android.Resource.Attribute.StateChecked } },
                       new[] { (int)(global::Android.Graphics.Color)selected.Value, (int)(global::Android.Graphics.Color)unselected.Value });
        }

        internal event EventHandler<TabBarItemActionedEventArgs> ItemActioned;

        /// <summary>
        /// Raises ItemActioned with the menu id as the tab index; returning PreventSelection as
        /// true tells the menu the click was handled, so the tab is not selected.
        /// </summary>
        public bool OnMenuItemClick(global::Android.Views.IMenuItem item)
        {
            if (!SuppressItemActionedEvent)
            {
                TabBarItemActionedEventArgs e = new TabBarItemActionedEventArgs(item.ItemId, false);
                ItemActioned?.Invoke(this, e);

                return e.PreventSelection;
            }

            return false;
        }
    }
}
