/*
 * Binds the Java interface PopupTextProvider, whose getPopupText maps an int to the text shown in
 * a popup.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Me.QuaviZo.Android.FastScroll;


namespace Me.QuaviZo.Android.FastScroll {
	[global::Android.Runtime.Register ("me/quavizo/android/fastscroll/PopupTextProvider", "", "Me.QuaviZo.Android.FastScroll.IPopupTextProviderInvoker")]
	public interface IPopupTextProvider : IJavaObject {

		/// <summary>
		/// The signature (I)Ljava/lang/String; means one int argument and a String result.
		/// </summary>
		[global::Android.Runtime.Register ("getPopupText", "(I)Ljava/lang/String;", "GetGetPopupText_IHandler:Me.QuaviZo.Android.FastScroll.IPopupTextProviderInvoker, AndroidFastScroll")]
		string GetPopupText (int p0);

	}

}
