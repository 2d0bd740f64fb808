using System;
using System.Collections.Generic;

namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// Button item whose Actioned handlers are kept in a list that this assembly can read and
	/// invoke directly.
	/// </summary>
	public class XBarButtonItem : XBarItem, IBarButtonItem
	{
		/// <summary>
		/// Gets or sets the accessibility label for this bar button item. This is used
		/// by screen readers that accessibility assistants use.
		/// </summary>
		/// <value>The accessibility label.</value>
		public virtual string AccessibilityLabel {
			get {
				return accessibilityLabel;
			}
			set {
				accessibilityLabel = value;
				OnStateChanged ();
			}
		}

		/// <summary>
		/// Adding the same handler twice stores it twice; removing it takes out one copy.
		/// </summary>
		public event EventHandler Actioned {
			add {
				AddActionedHandler (value);
			}
			remove {
				RemoveActionedHandler (value);
			}
		}

		/// <summary>
		/// Unlike the other properties, setting this raises no StateChanged.
		/// </summary>
		public IView CustomView {
			get;
			set;
		}

		private void AddActionedHandler(EventHandler handler)
		{
			actionedHandlers.Add(handler);
		}

		private void RemoveActionedHandler(EventHandler handler)
		{
			actionedHandlers.Remove(handler);
		}

		internal readonly List<EventHandler> actionedHandlers = new List<EventHandler>();
		private string accessibilityLabel;
	}
}
