/*
 * Registers a resolver so that the Android runtime's TypeManager can map Java classes in the
 * package "me/quavizo/android/fastscroll" to managed types. RegisterPackages hands TypeManager
 * that package prefix together with a converter delegate. When TypeManager calls the converter,
 * the mapping table is built on first use, and Lookup turns the matched managed type name into a
 * Type with Type.GetType. A class with no entry resolves to null.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Interop {
	internal class __TypeRegistrations {

		/// <summary>
		/// Filled lazily by the converter; each entry has the form "javaName:ManagedName", for
		/// example
		/// "me/quavizo/android/fastscroll/FastScroller:Me.QuaviZo.Android.FastScroll.FastScroller".
		/// </summary>
		private static string[] package_me_quavizo_android_fastscroll_mappings;

		public static void RegisterPackages()
		{
			// The prefix array and the converter array are paired by index, so each package needs
			// its converter at the same position.
			TypeManager.RegisterPackages(
					new string[]{"me/quavizo/android/fastscroll"},
					new Converter<string, Type>[]{new Converter<string, Type>(lookup_me_quavizo_android_fastscroll_package)});
		}

		private static Type Lookup (string[] mappings, string javaType)
		{
			string t = TypeManager.LookupTypeMapping (mappings, javaType);
			// No mapping for this Java name, so null is returned and Type.GetType is never called
			// with null.
			if (t == null) {
				return null;
			}
			return Type.GetType (t);
		}

		private static Type lookup_me_quavizo_android_fastscroll_package (string klass)
		{
			// Building the table on demand keeps the array out of memory until TypeManager first
			// asks about this package.
			if (package_me_quavizo_android_fastscroll_mappings == null) {
				package_me_quavizo_android_fastscroll_mappings = new string[]{"me/quavizo/android/fastscroll/BuildConfig:Me.QuaviZo.Android.FastScroll.BuildConfig", "me/quavizo/android/fastscroll/DefaultAnimationHelper:Me.QuaviZo.Android.FastScroll.DefaultAnimationHelper", "me/quavizo/android/fastscroll/FastScrollNestedScrollView:Me.QuaviZo.Android.FastScroll.FastScrollNestedScrollView", "me/quavizo/android/fastscroll/FastScrollScrollView:Me.QuaviZo.Android.FastScroll.FastScrollScrollView", "me/quavizo/android/fastscroll/FastScrollWebView:Me.QuaviZo.Android.FastScroll.FastScrollWebView", "me/quavizo/android/fastscroll/FastScroller:Me.QuaviZo.Android.FastScroll.FastScroller", "me/quavizo/android/fastscroll/FastScrollerBuilder:Me.QuaviZo.Android.FastScroll.FastScrollerBuilder", "me/quavizo/android/fastscroll/FixItemDecorationRecyclerView:Me.QuaviZo.Android.FastScroll.FixItemDecorationRecyclerView", "me/quavizo/android/fastscroll/FixOnItemTouchListenerRecyclerView:Me.QuaviZo.Android.FastScroll.FixOnItemTouchListenerRecyclerView", "me/quavizo/android/fastscroll/PopupStyles:Me.QuaviZo.Android.FastScroll.PopupStyles", "me/quavizo/android/fastscroll/SimpleViewHelper:Me.QuaviZo.Android.FastScroll.SimpleViewHelper"};
			}
			return Lookup (package_me_quavizo_android_fastscroll_mappings, klass);
		}
	}
}
