namespace WelbeBex.Xplat.UI
{
	using System.Collections.Generic;

	/// <summary>
	/// A list view that displays multiple inputs in a scrollable list format.
	/// </summary>
	public interface IListView : IView
	{
		#region Instance properties

		/// <summary>
		/// The object that provides data to this list view instance.
		/// </summary>
		IListViewBinder Binder { get; set; }

		/// <summary>
		/// Whether or not to hide row separators by default.
		/// </summary>
		bool HideRowSeparators { get; set; }

		/// <summary>
		/// The colour to use when drawing row separators, if the UI framework supports configurable row separator styling.
		/// </summary>
		Colour RowSeparatorColour { get; set; }

		/// <summary>
		/// An array of ListViewRow instances that are currently visible on screen.
		/// </summary>
		List<IListViewRow> VisibleRows { get; }

		/// <summary>
		/// A view that can be used as a content header for a list row. This will be at the top of the entire list of rows.
		/// </summary>
		IView HeaderView { get; set; }
		/// <summary>
		/// A view that can be used as a content footer for a list row. This will be at the bottom of the entire of the list of rows.
		/// </summary>
		IView FooterView { get; set; }
		#endregion

		#region Instance methods

		/// <summary>
		/// Invoked to force the list to refresh all row data from the list data source.
		/// This may cause visible rows to be recreated.
		/// </summary>
		void NotifyDataChanged();

		/// <summary>
		/// Retrives the first visible ListViewRow found at a specified index path, or nil if there isn't one.
		/// </summary>
		IListViewRow GetRowAtPath(RowPath rowPath);

		#endregion
	}
}
