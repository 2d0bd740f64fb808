/*
 * Binds the Java generic interface Predicate<T>. Because Java erases T, Test receives every value
 * as Java.Lang.Object.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Me.QuaviZo.Android.FastScroll;


namespace Me.QuaviZo.Android.FastScroll {
	[global::Android.Runtime.Register ("me/quavizo/android/fastscroll/Predicate", "", "Me.QuaviZo.Android.FastScroll.IPredicateInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T"})]
	public interface IPredicate : IJavaObject {

		// The signature (Ljava/lang/Object;)Z takes one Object and returns a Java boolean.
		[global::Android.Runtime.Register ("test", "(Ljava/lang/Object;)Z", "GetTest_Ljava_lang_Object_Handler:Me.QuaviZo.Android.FastScroll.IPredicateInvoker, AndroidFastScroll")]
		bool Test (global::Java.Lang.Object p0);

	}

}
