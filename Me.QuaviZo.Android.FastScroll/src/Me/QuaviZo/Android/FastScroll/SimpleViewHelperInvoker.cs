/*
 * Lets managed code call the abstract members of a Java SimpleViewHelper object. Each override
 * builds a key from the Java method name and its JNI signature. It passes that key to the shared
 * _members table, which invokes the method on the wrapped Java object. Integer arguments are
 * packed into a stack buffer. Object arguments travel as raw JNI handles, with null sent as
 * IntPtr.Zero, and their wrappers are kept reachable until the call returns. With DoNotGenerateAcw
 * set, no Java callable wrapper is emitted for this type.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Me.QuaviZo.Android.FastScroll;
using Android.Content;
using Android.Graphics;

namespace Me.QuaviZo.Android.FastScroll {
	[global::Android.Runtime.Register ("me/quavizo/android/fastscroll/SimpleViewHelper", DoNotGenerateAcw=true)]
	internal class SimpleViewHelperInvoker : global::Me.QuaviZo.Android.FastScroll.SimpleViewHelper {

		/// <summary>
		/// Created once and shared by every instance; it binds the Java class name to this invoker
		/// type for method lookup.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("me/quavizo/android/fastscroll/SimpleViewHelper", typeof (SimpleViewHelperInvoker));
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// Reports the managed peer type recorded in _members, which is this invoker.
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer states whether the new wrapper takes over
		/// ownership of the handle.
		/// </summary>
		public SimpleViewHelperInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
		}
		#pragma warning disable 1591

		protected unsafe override int ScrollX {
			[global::Android.Runtime.Register ("getScrollX", "()I", "GetGetScrollXHandler")]
			get {
				const string __id = "getScrollX.()I";


				try {
					// The key "getScrollX.()I" describes a method with no arguments and an int
					// result. The abstract invoke dispatches virtually, so the implementation of
					// the Java object's own class runs.
					return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
				} finally {
				}
			}
		}

		[global::Android.Runtime.Register ("computeVerticalScrollOffset", "()I", "GetComputeVerticalScrollOffsetHandler")]
		protected unsafe override int ComputeVerticalScrollOffset ()
		{
			const string __id = "computeVerticalScrollOffset.()I";


			try {
				return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			} finally {
			}
		}

		[global::Android.Runtime.Register ("computeVerticalScrollRange", "()I", "GetComputeVerticalScrollRangeHandler")]
		protected unsafe override int ComputeVerticalScrollRange ()
		{
			const string __id = "computeVerticalScrollRange.()I";


			try {
				return _members.InstanceMethods.InvokeAbstractInt32Method (__id, this, null);
			} finally {
			}
		}

		[global::Android.Runtime.Register ("scrollTo", "(II)V", "GetScrollTo_IIHandler")]
		protected unsafe override void ScrollTo (int p0, int p1)
		{
			const string __id = "scrollTo.(II)V";


			try {
				// Two slots, filled in the order of the (II) signature: p0 first, then p1. The
				// buffer lives only for the duration of this call.
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
			}
		}

		[global::Android.Runtime.Register ("superDraw", "(Landroid/graphics/Canvas;)V", "GetSuperDraw_Landroid_graphics_Canvas_Handler")]
		protected unsafe override void SuperDraw (global::Android.Graphics.Canvas? p0)
		{
			const string __id = "superDraw.(Landroid/graphics/Canvas;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null canvas becomes IntPtr.Zero, which Java receives as null; otherwise the
				// Java handle of the wrapper is passed.
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
				// Keeps the canvas wrapper alive until the Java call has finished, so the handle
				// passed above stays valid throughout.
				global::System.GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("superOnInterceptTouchEvent", "(Landroid/view/MotionEvent;)Z", "GetSuperOnInterceptTouchEvent_Landroid_view_MotionEvent_Handler")]
		protected unsafe override bool SuperOnInterceptTouchEvent (global::Android.Views.MotionEvent? p0)
		{
			const string __id = "superOnInterceptTouchEvent.(Landroid/view/MotionEvent;)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// The Java boolean result is returned directly to the caller.
				return _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
			} finally {
				global::System.GC.KeepAlive (p0);
			}
		}

		[global::Android.Runtime.Register ("superOnScrollChanged", "(IIII)V", "GetSuperOnScrollChanged_IIIIHandler")]
		protected unsafe override void SuperOnScrollChanged (int p0, int p1, int p2, int p3)
		{
			const string __id = "superOnScrollChanged.(IIII)V";


			try {
				// Four int slots, matching the (IIII) signature in the same order as p0 to p3.
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (p0);
				__args [1] = new JniArgumentValue (p1);
				__args [2] = new JniArgumentValue (p2);
				__args [3] = new JniArgumentValue (p3);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __args);
			} finally {
			}
		}

		[global::Android.Runtime.Register ("superOnTouchEvent", "(Landroid/view/MotionEvent;)Z", "GetSuperOnTouchEvent_Landroid_view_MotionEvent_Handler")]
		protected unsafe override bool SuperOnTouchEvent (global::Android.Views.MotionEvent? p0)
		{
			const string __id = "superOnTouchEvent.(Landroid/view/MotionEvent;)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// Same null handling as in SuperOnInterceptTouchEvent: a missing event is sent to
				// Java as a null reference.
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				return _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __args);
			} finally {
				// Keeps the event wrapper reachable until the Java call has returned.
				global::System.GC.KeepAlive (p0);
			}
		}

		#pragma warning restore 1591
	}
}
