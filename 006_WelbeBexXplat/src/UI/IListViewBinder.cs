namespace WelbeBex.Xplat.UI
{
	using System;

	/// <summary>
	/// Provides data to a <see cref="IListView"/>. Typically your binder will be a ListViewController subclass.
	/// </summary>
	public interface IListViewBinder
	{
		#region Instance members

		/// <summary>
		/// Invoked by the list view to obtain the number of rows in a given section.
		/// </summary>
		int GetRowCount(int section);

		/// <summary>
		/// Invoked by the ListView when it needs to create a new view for a list row.
		/// </summary>
		IListViewRow CreateRow(Type rowType);

		/// <summary>
		/// Invoked by the ListView when a row needs to be bound, i.e Populated by the app.
		/// </summary>
		void BindRow(RowPath rowPath, IListViewRow row);
		#endregion
	}
}
