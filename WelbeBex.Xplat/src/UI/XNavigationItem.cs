/*
 * Holds a navigation bar's title, title view and left and right button items. Every setter stores
 * the value and raises the internal StateChanged event carrying this item, even if the value did
 * not change. Changes made inside an assigned button item do not raise this event; only
 * reassigning the property does.
 */
using System;

namespace WelbeBex.Xplat.UI
{
	public class XNavigationItem : INavigationItem
	{
		public virtual string Title {
			get {
				return title;
			}
			set {
				title = value;
				OnStateChanged ();
			}
		}
		
		public virtual IBarButtonItem LeftBarButtonItem {
			get {
				return leftBarButtonItem;
			}
			set {
				leftBarButtonItem = value;
				OnStateChanged ();
			}
		}
		
		public virtual IBarButtonItem RightBarButtonItem {
			get {
				return rightBarButtonItem;
			}
			set {
				rightBarButtonItem = value;
				OnStateChanged ();
			}
		}

		public virtual IView TitleView {
			get {
				return titleView;
			}
			set {
				titleView = value;
				OnStateChanged ();
			}
		}

		internal void OnStateChanged ()
		{
			StateChanged?.Invoke (this, new StateChangedEventArgs (this));
		}

		internal class StateChangedEventArgs : EventArgs
		{
			public StateChangedEventArgs (XNavigationItem navigationItem)
			{
				this.NavigationItem = navigationItem;
			}

			public XNavigationItem NavigationItem { get; private set; }
		}

		internal event EventHandler<StateChangedEventArgs> StateChanged;
		private string title;
		private IBarButtonItem leftBarButtonItem;
		private IBarButtonItem rightBarButtonItem;
		private IView titleView;
	}
}
