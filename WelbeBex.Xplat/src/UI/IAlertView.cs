/*
 * Internal contract exposing only whether an alert is currently open.
 */
namespace WelbeBex.Xplat.UI
{
	interface IAlertView
    {
		#region Class members

		#region Instance members
		bool IsOpen { get; }

		#endregion
		#endregion
    }
}
