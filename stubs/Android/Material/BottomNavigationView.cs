// Stand-in for Material's bottom navigation bar: a menu of items shown as a row of tappable
// tabs (title, icon and content description kept), with the selected item and the
// select/reselect events a tap or SelectedItemId raises.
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
    public abstract class NavigationBarView : LinearLayout
    {
        public const int LabelVisibilityLabeled = 1;

        readonly MenuImpl menu;
        int selectedItemId = -1;

        protected NavigationBarView(Context context) : base(context)
        {
            Orientation = Orientation.Horizontal;
            menu = new MenuImpl(this);
        }

        public IMenu Menu => menu;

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
                    other.TabView.Selected = other == item;
            }
        }

        internal void ItemsChanged()
        {
            RemoveAllViews();
            foreach (var item in menu.Items)
                AddView(item.TabView, new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1));
            if (menu.FindItem(selectedItemId) == null)
            {
                selectedItemId = menu.Items.FirstOrDefault()?.ItemId ?? -1;
                if (menu.Items.Count > 0)
                    menu.Items[0].TabView.Selected = true;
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
        readonly TextView tabView;

        public MenuItemImpl(NavigationBarView bar, int itemId, string title)
        {
            ItemId = itemId;
            tabView = new TextView(bar.Context) { Text = title ?? "", Clickable = true, Gravity = GravityFlags.Center };
            tabView.Click += (sender, e) => bar.Tap(this);
        }

        internal TextView TabView => tabView;

        internal IMenuItemOnMenuItemClickListener ClickListener { get; private set; }

        public int ItemId { get; }

        public Drawable Icon { get; private set; }

        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(tabView.Text);

        public IMenuItem SetTitle(string title)
        {
            tabView.Text = title ?? "";
            return this;
        }

        public IMenuItem SetTitle(Java.Lang.ICharSequence title) => SetTitle(title?.ToString());

        public IMenuItem SetIcon(Drawable icon)
        {
            Icon = icon;
            return this;
        }

        public IMenuItem SetContentDescription(string contentDescription)
        {
            tabView.ContentDescription = contentDescription;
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
