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

		/// <summary>
		/// One section unless the binder says otherwise.
		/// </summary>
		int GetSectionCount() => 1;

		/// <summary>
		/// CreateRow's row, which must be of the type the list view asks for.
		/// </summary>
		IListViewRow CreateRowWithTypeCheck(Type rowType, RowPath rowPath)
		{
			var row = CreateRow(rowType);
			if (!rowType.IsInstanceOfType(row))
				throw new InvalidOperationException($"{GetType().Name}.CreateRow gave a {row?.GetType().Name ?? "null"} for {rowPath}, not a {rowType.Name}.");
			return row;
		}

		/// <summary>
		/// Row heights are in dp.
		/// </summary>
		int GetRowHeight(RowPath rowPath) => 44;

		/// <summary>
		/// No section headers unless the binder makes them.
		/// </summary>
		IListViewSectionHeader CreateSectionHeaderWithTypeCheck(Type headerType, int section) => null;

		void BindSectionHeader(int section, IListViewSectionHeader header)
		{
		}

		int GetSectionHeaderHeight(int section) => 0;

		void OnRowActioned(RowPath rowPath)
		{
		}
		#endregion
	}
}
