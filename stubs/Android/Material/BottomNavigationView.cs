// Stand-in for Material's bottom navigation bar: its first child is the menu view, a row with
// one item view (a FrameLayout holding the icon and the label) per menu item. A tap on an item,
// or setting SelectedItemId, raises the select or reselect event.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.Navigation
{
    public abstract class NavigationBarView : FrameLayout
    {
        public const int LabelVisibilityLabeled = 1;

        readonly MenuImpl menu;
        readonly LinearLayout menuView;
        int selectedItemId = -1;

        protected NavigationBarView(Context context) : base(context)
        {
            menuView = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            AddView(menuView, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            menu = new MenuImpl(this);
        }

        public IMenu Menu => menu;

        /// <summary>
        /// These three settings are only stored and change no item view, where Material applies
        /// them to the icons and labels.
        /// </summary>
        public int LabelVisibilityMode { get; set; }

        public ColorStateList ItemIconTintList { get; set; }

        public ColorStateList ItemTextColor { get; set; }

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public event EventHandler<ItemReselectedEventArgs> ItemReselected;

        /// <summary>
        /// Setting it acts as a tap on that item.
        /// </summary>
        public int SelectedItemId
        {
            get => selectedItemId;
            set
            {
                if (menu.FindItem(value) is MenuItemImpl item)
                    Tap(item);
            }
        }

        internal void Tap(MenuItemImpl item)
        {
            if (item.ClickListener?.OnMenuItemClick(item) == true)
                return;
            if (item.ItemId == selectedItemId)
            {
                ItemReselected?.Invoke(this, new ItemReselectedEventArgs(item));
                return;
            }
            var args = new ItemSelectedEventArgs(item);
            ItemSelected?.Invoke(this, args);
            if (args.Handled)
            {
                selectedItemId = item.ItemId;
                foreach (var other in menu.Items)
                    other.ItemView.Selected = other == item;
            }
        }

        internal void ItemsChanged()
        {
            menuView.RemoveAllViews();
            foreach (var item in menu.Items)
                menuView.AddView(item.ItemView, new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1));
            if (menu.FindItem(selectedItemId) == null)
            {
                selectedItemId = menu.Items.FirstOrDefault()?.ItemId ?? -1;
                if (menu.Items.Count > 0)
                    menu.Items[0].ItemView.Selected = true;
            }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }

            public bool Handled { get; set; } = true;
        }

        public class ItemReselectedEventArgs : EventArgs
        {
            public ItemReselectedEventArgs(IMenuItem item)
            {
                Item = item;
            }

            public IMenuItem Item { get; }
        }

        sealed class MenuImpl : Java.Lang.Object, IMenu
        {
            readonly NavigationBarView bar;

            public MenuImpl(NavigationBarView bar)
            {
                this.bar = bar;
            }

            internal List<MenuItemImpl> Items { get; } = new List<MenuItemImpl>();

            /// <summary>
            /// groupId and order are ignored and items keep the order of the calls, where Material
            /// sorts by order; there is no limit on the count either, where Material's bottom
            /// navigation throws past five items.
            /// </summary>
            public IMenuItem Add(int groupId, int itemId, int order, string title)
            {
                var item = new MenuItemImpl(bar, itemId, title);
                Items.Add(item);
                bar.ItemsChanged();
                return item;
            }

            public void Clear()
            {
                Items.Clear();
                bar.ItemsChanged();
            }

            public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);

            public IMenuItem GetItem(int index) => Items[index];

            public int Size() => Items.Count;
        }
    }

    internal sealed class MenuItemImpl : Java.Lang.Object, IMenuItem
    {
        readonly ImageView iconView;
        readonly TextView labelView;

        public MenuItemImpl(NavigationBarView bar, int itemId, string title)
        {
            ItemId = itemId;
            ItemView = new FrameLayout(bar.Context) { Clickable = true };
            iconView = new ImageView(bar.Context);
            labelView = new TextView(bar.Context) { Text = title ?? "", Gravity = GravityFlags.Center };
            ItemView.AddView(iconView, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, GravityFlags.Top | GravityFlags.CenterHorizontal));
            ItemView.AddView(labelView, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, GravityFlags.Bottom | GravityFlags.CenterHorizontal));
            ItemView.Click += (sender, e) => bar.Tap(this);
        }

        internal FrameLayout ItemView { get; }

        internal IMenuItemOnMenuItemClickListener ClickListener { get; private set; }

        public int ItemId { get; }

        public Drawable Icon => iconView.Drawable;

        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(labelView.Text);

        public IMenuItem SetTitle(string title)
        {
            labelView.Text = title ?? "";
            return this;
        }

        public IMenuItem SetTitle(Java.Lang.ICharSequence title) => SetTitle(title?.ToString());

        public IMenuItem SetIcon(Drawable icon)
        {
            iconView.SetImageDrawable(icon);
            return this;
        }

        public IMenuItem SetContentDescription(string contentDescription)
        {
            ItemView.ContentDescription = contentDescription;
            return this;
        }

        public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener)
        {
            ClickListener = menuItemClickListener;
            return this;
        }
    }
}

namespace Google.Android.Material.BottomNavigation
{
    public class BottomNavigationView : Navigation.NavigationBarView
    {
        public BottomNavigationView(Context context) : base(context)
        {
        }

        /// <summary>
        /// Only stored; no item moves, where Material shifts items when this is on.
        /// </summary>
        public bool ItemHorizontalTranslationEnabled { get; set; }
    }
}

namespace Android.Views
{
    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
        void Clear();
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        int Size();
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon);
        IMenuItem SetContentDescription(string contentDescription);
        IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener);
    }

    public interface IMenuItemOnMenuItemClickListener
    {
        bool OnMenuItemClick(IMenuItem item);
    }
}

namespace Google.Android.Material.BottomSheet
{
    /// <summary>
    /// Stand-in for Material's bottom sheet: the sheet's behaviour keeps its settings; the
    /// dialog fragment shows its content over the activity (see DialogFragment).
    /// </summary>
    public class BottomSheetBehavior : Java.Lang.Object
    {
        public const int StateExpanded = 3;

        /// <summary>
        /// These settings are only stored; changing State moves no sheet, where Material's behavior
        /// animates the sheet to the new state.
        /// </summary>
        public int State { get; set; } = 4;
        public bool FitToContents { get; set; } = true;
        public int ExpandedOffset { get; set; }
        public float HalfExpandedRatio { get; set; } = 0.5f;
    }

    public class BottomSheetDialog : global::Android.App.Dialog
    {
        public BottomSheetDialog(global::Android.Content.Context context) : base(context)
        {
        }

        public BottomSheetBehavior Behavior { get; } = new BottomSheetBehavior();
    }

    public class BottomSheetDialogFragment : AndroidX.Fragment.App.DialogFragment
    {
        public override global::Android.App.Dialog OnCreateDialog(global::Android.OS.Bundle savedInstanceState) => new BottomSheetDialog(Context);
    }
}
