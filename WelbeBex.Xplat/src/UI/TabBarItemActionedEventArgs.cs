/*
 * Event data that gives the actioned tab's index, fixed when the args are built, and a
 * PreventSelection flag that handlers can set.
 */
using System;

namespace WelbeBex.Xplat.UI
{
	public class TabBarItemActionedEventArgs : EventArgs
	{
		internal TabBarItemActionedEventArgs (int itemIndex, bool preventSelection)
		{
			ItemIndex = itemIndex;
			PreventSelection = preventSelection;
		}

		public int ItemIndex { get; private set; }

		public bool PreventSelection { get; set; }
	}
}
