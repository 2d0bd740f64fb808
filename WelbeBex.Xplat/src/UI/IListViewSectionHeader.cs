namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// A view that represents a section header in a list.
	/// </summary>
	public interface IListViewSectionHeader : IView
	{
		#region Instance properties
		/// <summary>
		/// The main text label within the header.
		/// </summary>
		ILabel TextLabel { get; }
		#endregion
	}
}
