namespace WelbeBex.Xplat.UI
{
	/// <summary>
	/// A plain view that holds other views.
	/// </summary>
	public interface IContainerView : IView
	{
	}
}
