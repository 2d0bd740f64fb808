/*
 * Adapts a delegate to Android's click-listener interface, handing the clicked view to the action.
 */
namespace LorroLin.CultureWalks.App.Support
{
	public class OnClickListener : Java.Lang.Object, Android.Views.View.IOnClickListener
	{
		private Action<Android.Views.View> action;

		public OnClickListener(Action<Android.Views.View> action)
		{
			this.action = action;
		}

		public void OnClick(Android.Views.View v)
		{
			action?.Invoke(v);
		}
	}
}
