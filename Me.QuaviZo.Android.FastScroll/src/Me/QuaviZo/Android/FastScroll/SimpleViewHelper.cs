/*
 * Binds the abstract Java class SimpleViewHelper, which implements FastScroller.IViewHelper, so a
 * managed subclass can supply the view operations a fast scroller needs. Each abstract member
 * carries a Register attribute naming the Java method, its JNI signature and a connector name the
 * runtime uses to route Java calls into the managed override. The members cover the horizontal
 * scroll position, vertical scroll offset and range, scrollTo, and pass-through calls for drawing,
 * touch interception, scroll changes and touch handling.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Me.QuaviZo.Android.FastScroll {

	// Metadata.xml XPath class reference: path="/api/package[@name='me.quavizo.android.fastscroll']/class[@name='SimpleViewHelper']"
	[global::Android.Runtime.Register ("me/quavizo/android/fastscroll/SimpleViewHelper", DoNotGenerateAcw=true)]
	public abstract class SimpleViewHelper : global::Java.Lang.Object, global::Me.QuaviZo.Android.FastScroll.FastScroller.IViewHelper {
		/// <summary>
		/// Shared JNI lookups for the Java class named here.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("me/quavizo/android/fastscroll/SimpleViewHelper", typeof (SimpleViewHelper));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when a Java object of a subclass is wrapped for .NET.
		/// </summary>
		protected SimpleViewHelper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Bound to Java getScrollX with signature "()I", no arguments and an int result, exposed
		/// as a read-only property.
		/// </summary>
		protected abstract int ScrollX {
			[Register ("getScrollX", "()I", "GetGetScrollXHandler")] get;
		}

		/// <summary>
		/// "()I": no arguments, int result.
		/// </summary>
		[Register ("computeVerticalScrollOffset", "()I", "GetComputeVerticalScrollOffsetHandler")]
		protected abstract int ComputeVerticalScrollOffset ();

		/// <summary>
		/// Same shape as ComputeVerticalScrollOffset: no arguments, int result.
		/// </summary>
		[Register ("computeVerticalScrollRange", "()I", "GetComputeVerticalScrollRangeHandler")]
		protected abstract int ComputeVerticalScrollRange ();

		/// <summary>
		/// "(II)V": two ints in, nothing back.
		/// </summary>
		[Register ("scrollTo", "(II)V", "GetScrollTo_IIHandler")]
		protected abstract void ScrollTo (int p0, int p1);

		/// <summary>
		/// The Canvas parameter is nullable in the binding.
		/// </summary>
		[Register ("superDraw", "(Landroid/graphics/Canvas;)V", "GetSuperDraw_Landroid_graphics_Canvas_Handler")]
		protected abstract void SuperDraw (global::Android.Graphics.Canvas? p0);

		/// <summary>
		/// "Z" in the signature is the boolean result.
		/// </summary>
		[Register ("superOnInterceptTouchEvent", "(Landroid/view/MotionEvent;)Z", "GetSuperOnInterceptTouchEvent_Landroid_view_MotionEvent_Handler")]
		protected abstract bool SuperOnInterceptTouchEvent (global::Android.Views.MotionEvent? p0);

		/// <summary>
		/// "(IIII)V": four ints in, nothing back.
		/// </summary>
		[Register ("superOnScrollChanged", "(IIII)V", "GetSuperOnScrollChanged_IIIIHandler")]
		protected abstract void SuperOnScrollChanged (int p0, int p1, int p2, int p3);

		/// <summary>
		/// Takes a possibly null MotionEvent and returns a boolean.
		/// </summary>
		[Register ("superOnTouchEvent", "(Landroid/view/MotionEvent;)Z", "GetSuperOnTouchEvent_Landroid_view_MotionEvent_Handler")]
		protected abstract bool SuperOnTouchEvent (global::Android.Views.MotionEvent? p0);
	}
}
