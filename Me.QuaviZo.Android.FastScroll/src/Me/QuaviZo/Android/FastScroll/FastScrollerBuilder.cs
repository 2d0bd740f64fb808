/*
 * Binds the Java FastScrollerBuilder, a fluent builder that attaches a fast scroller to a
 * ViewGroup. A caller constructs it with the view, chains the setters for popup text provider,
 * thumb and track drawables and popup style, each returning the builder that Java hands back, and
 * finally calls Build for a FastScroller wrapper. Every call packs its arguments as JNI values,
 * invokes the Java method by name and signature through the shared member table and wraps the
 * returned reference. A null argument reaches Java as a null reference.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Me.QuaviZo.Android.FastScroll {

	// Metadata.xml XPath class reference: path="/api/package[@name='me.quavizo.android.fastscroll']/class[@name='FastScrollerBuilder']"
	[global::Android.Runtime.Register ("me/quavizo/android/fastscroll/FastScrollerBuilder", DoNotGenerateAcw=true)]
	public class FastScrollerBuilder : global::Java.Lang.Object {
		/// <summary>
		/// Shared JNI lookups for the Java class named here; it must agree with the Register
		/// attribute on the class.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("me/quavizo/android/fastscroll/FastScrollerBuilder", typeof (FastScrollerBuilder));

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
		/// Used when an existing Java builder is wrapped; transfer says whether this wrapper owns
		/// the reference.
		/// </summary>
		protected FastScrollerBuilder (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='me.quavizo.android.fastscroll']/class[@name='FastScrollerBuilder']/constructor[@name='FastScrollerBuilder' and count(parameter)=1 and parameter[1][@type='android.view.ViewGroup']]"
		[Register (".ctor", "(Landroid/view/ViewGroup;)V", "")]
		public unsafe FastScrollerBuilder (global::Android.Views.ViewGroup view) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Constructor signature: one ViewGroup in, nothing back.
			const string __id = "(Landroid/view/ViewGroup;)V";

			// A non-zero handle means the Java object already exists for this wrapper, so a second
			// one is not created.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null view is passed as IntPtr.Zero, which Java sees as null.
				__args [0] = new JniArgumentValue ((view == null) ? IntPtr.Zero : ((global::Java.Lang.Object) view).Handle);
				// Allocates the Java object; the runtime type is passed rather than the declared
				// one, so a managed subclass is accounted for.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
				// Takes ownership of the returned local reference; the handle has to be set before
				// FinishCreateInstance runs the Java constructor on it.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor with the view argument.
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			} finally {
				// Keeps the view's wrapper alive until Java has used its handle; without it the
				// garbage collector could reclaim the wrapper during the call.
				global::System.GC.KeepAlive (view);
			}
		}

		[Register ("setPopupTextProvider", "(Lme/quavizo/android/fastscroll/PopupTextProvider;)Lme/quavizo/android/fastscroll/FastScrollerBuilder;", "")]
		public unsafe global::Me.QuaviZo.Android.FastScroll.FastScrollerBuilder SetPopupTextProvider (global::Me.QuaviZo.Android.FastScroll.IPopupTextProvider? p0)
		{
			// The signature's return type is the builder itself, which is what lets calls be
			// chained.
			const string __id = "setPopupTextProvider.(Lme/quavizo/android/fastscroll/PopupTextProvider;)Lme/quavizo/android/fastscroll/FastScrollerBuilder;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null provider is passed as Java null.
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				// Returns a JNI local reference to the builder that Java gave back.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				// Wraps that reference and takes it over; the ! asserts the result is not null.
				return global::Java.Lang.Object.GetObject<global::Me.QuaviZo.Android.FastScroll.FastScrollerBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps the provider's wrapper alive until the Java call has finished with its
				// handle.
				global::System.GC.KeepAlive (p0);
			}
		}

		[Register ("setThumbDrawable", "(Landroid/graphics/drawable/Drawable;)Lme/quavizo/android/fastscroll/FastScrollerBuilder;", "")]
		public unsafe global::Me.QuaviZo.Android.FastScroll.FastScrollerBuilder SetThumbDrawable (global::Android.Graphics.Drawables.Drawable? p0)
		{
			// Same call pattern as SetPopupTextProvider, with a Drawable for the scroller thumb.
			const string __id = "setThumbDrawable.(Landroid/graphics/drawable/Drawable;)Lme/quavizo/android/fastscroll/FastScrollerBuilder;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Me.QuaviZo.Android.FastScroll.FastScrollerBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps the drawable's wrapper alive for the duration of the call.
				global::System.GC.KeepAlive (p0);
			}
		}

		[Register ("setTrackDrawable", "(Landroid/graphics/drawable/Drawable;)Lme/quavizo/android/fastscroll/FastScrollerBuilder;", "")]
		public unsafe global::Me.QuaviZo.Android.FastScroll.FastScrollerBuilder SetTrackDrawable (global::Android.Graphics.Drawables.Drawable? p0)
		{
			// Same pattern again, with a Drawable for the track.
			const string __id = "setTrackDrawable.(Landroid/graphics/drawable/Drawable;)Lme/quavizo/android/fastscroll/FastScrollerBuilder;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Me.QuaviZo.Android.FastScroll.FastScrollerBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps the drawable's wrapper alive for the duration of the call.
				global::System.GC.KeepAlive (p0);
			}
		}

		[Register ("setPopupStyle", "(Landroidx/core/util/Consumer;)Lme/quavizo/android/fastscroll/FastScrollerBuilder;", "")]
		public unsafe global::Me.QuaviZo.Android.FastScroll.FastScrollerBuilder SetPopupStyle (global::AndroidX.Core.Util.IConsumer? p0)
		{
			// Takes an AndroidX Consumer; the signature names the androidx.core.util interface.
			const string __id = "setPopupStyle.(Landroidx/core/util/Consumer;)Lme/quavizo/android/fastscroll/FastScrollerBuilder;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::Me.QuaviZo.Android.FastScroll.FastScrollerBuilder> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
			} finally {
				// Keeps the consumer's wrapper alive for the duration of the call.
				global::System.GC.KeepAlive (p0);
			}
		}

		[Register ("build", "()Lme/quavizo/android/fastscroll/FastScroller;", "")]
		public virtual unsafe global::Me.QuaviZo.Android.FastScroll.FastScroller Build ()
		{
			// No parameters, and the result is the Java FastScroller type.
			const string __id = "build.()Lme/quavizo/android/fastscroll/FastScroller;";
			// Null is passed for the argument array since there is nothing to send.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			// Wraps the returned reference as a FastScroller, taking over the local reference.
			return global::Java.Lang.Object.GetObject<global::Me.QuaviZo.Android.FastScroll.FastScroller> (__rm.Handle, JniHandleOwnership.TransferLocalRef)!;
		}
	}
}
