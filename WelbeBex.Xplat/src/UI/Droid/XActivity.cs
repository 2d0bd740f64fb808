using System;
using Android.App;

namespace WelbeBex.Xplat.UI.Droid
{
	/// <summary>
	/// The plain-Activity twin of XAppCompatActivity: back presses are offered to BackPressed
	/// first, and go on to the default behaviour unless a handler marks them Handled.
	/// </summary>
	public abstract class XActivity : Activity
	{
		public event EventHandler<BackPressedEventArgs> BackPressed;

		public override void OnBackPressed()
		{
			var args = new BackPressedEventArgs();
			BackPressed?.Invoke(this, args);
			if (!args.Handled)
				base.OnBackPressed();
		}
	}
}
