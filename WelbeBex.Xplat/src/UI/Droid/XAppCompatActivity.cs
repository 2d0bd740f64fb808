using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using WelbeBex.Xplat.UI;
using Environment = Android.OS.Environment;

namespace WelbeBex.Xplat.UI.Droid {
	/// <summary>
	/// Should be subclassed from for use within all Activities when using the UI layers
	/// to provide basic setup (such as setting the content of the Activity as the
	/// XActivityController and raising back press events).
	/// </summary>
	public abstract class XAppCompatActivity : AppCompatActivity {
		public XViewController ContentController => XActivityController.GetContentController(this);

		protected void SetContentController(XViewController viewController) {
			this.SetContentController(viewController, parentView: null);
		}
		protected void SetContentController(XViewController viewController, ViewGroup parentView) {
			XActivityController.SetContentController(this, viewController, parentView);
		}

		protected override void OnDestroy() {
			base.OnDestroy();

			// Runs after base.OnDestroy so the controller registered for this activity is dropped
			// once the activity is gone and is not kept mapped to it.
			XActivityController.RemoveContentController(this);
		}
		public event EventHandler<BackPressedEventArgs> BackPressed;

		public override void OnBackPressed() {
			var args = new BackPressedEventArgs();
			BackPressed?.Invoke(this, args);
			// If any subscriber sets Handled, the default back behaviour is skipped. With no
			// subscribers, the base behaviour always runs.
			if(!args.Handled)
				base.OnBackPressed();
		}


		public override void OnTrimMemory([GeneratedEnum] TrimMemory level) {
			base.OnTrimMemory(level);

			// Runs at every trim level, so the bundle cache is cleared on any memory-pressure
			// callback.
			Image.PurgeBundleCache();
		}
	}
}
