/*
 * Binds the Java interface ViewHelperProvider, which exposes the FastScroller.ViewHelper for a
 * view as a read-only property.
 */
using Android.Runtime;
using Java.Interop;
using Me.QuaviZo.Android.FastScroll;


namespace Me.QuaviZo.Android.FastScroll {
	[global::Android.Runtime.Register ("me/quavizo/android/fastscroll/ViewHelperProvider", "", "Me.QuaviZo.Android.FastScroll.IViewHelperProviderInvoker")]
	public interface IViewHelperProvider : IJavaObject {

		global::Me.QuaviZo.Android.FastScroll.FastScroller.IViewHelper ViewHelper {
			// The getter maps to the Java method getViewHelper, which takes no arguments and
			// returns a FastScroller$ViewHelper, the JNI name of the nested interface.
			[global::Android.Runtime.Register ("getViewHelper", "()Lme/quavizo/android/fastscroll/FastScroller$ViewHelper;", "GetGetViewHelperHandler:Me.QuaviZo.Android.FastScroll.IViewHelperProviderInvoker, AndroidFastScroll")] get;
		}

	}

}
