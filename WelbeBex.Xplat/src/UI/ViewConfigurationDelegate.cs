/*
 * Callback that configures a view; `in` lets base-type handlers serve derived views.
 */
namespace WelbeBex.Xplat.UI
{
	public delegate void ViewConfigurationDelegate<in TView>( TView view ) where TView : class;
}
