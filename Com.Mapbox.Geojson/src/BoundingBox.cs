/*
 * Exposes the Java class com/mapbox/geojson/BoundingBox to .NET as a managed wrapper, where each
 * method forwards to its Java counterpart through JNI. All calls go through the shared _members
 * table and name the Java method by its name plus JNI signature. The static factories pack their
 * arguments into a stack array, make a static call and wrap the returned local reference as a
 * managed BoundingBox. Northeast and Southwest are virtual and have handler delegates, so Java can
 * call into managed overrides. The coordinate getters and ToJson call the Java code nonvirtually.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/BoundingBox", DoNotGenerateAcw=true)]
	public class BoundingBox : global::Java.Lang.Object, global::Java.IO.ISerializable {
		/// <summary>
		/// One instance is shared by every BoundingBox and binds this managed type to the Java
		/// class name; every method below resolves its JNI method ID through it by the __id string.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/BoundingBox", typeof (BoundingBox));

		/// <summary>
		/// Raw JNI class handle taken from the peer type, the same handle ThresholdClass reports.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			// Returning the shared table lets the Java.Lang.Object base resolve members for this
			// type rather than for the base class.
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Reports this binding's Java class handle to the Java.Lang.Object base, paired with
			// ThresholdType below.
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			// The managed type recorded in _members, that is typeof(BoundingBox).
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used to wrap an existing Java object; transfer decides whether this wrapper takes over
		/// the JNI reference or leaves it with the caller.
		/// </summary>
		protected BoundingBox (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='east' and count(parameter)=0]"
		[Register ("east", "()D", "")]
		public unsafe double East ()
		{
			// The lookup key is the Java name plus JNI signature; "()D" means no parameters and a
			// double result, and a key that does not match the Java class fails only when the call
			// is made.
			const string __id = "east.()D";
			
			// A nonvirtual call runs Java BoundingBox.east itself, even on a subclass instance;
			// null is passed because there are no arguments.
			var __rm = _members.InstanceMethods.InvokeNonvirtualDoubleMethod (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='fromCoordinates' and count(parameter)=4 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double'] and parameter[4][@type='double']]"
		[Register ("fromCoordinates", "(DDDD)Lcom/mapbox/geojson/BoundingBox;", "")]
		[global::System.ObsoleteAttribute (@"deprecated")]
		public static unsafe global::Com.Mapbox.Geojson.BoundingBox? FromCoordinates (double west, double south, double east, double north)
		{
			// "(DDDD)" means four doubles in order, so the array slots below must follow the same
			// west, south, east, north order.
			const string __id = "fromCoordinates.(DDDD)Lcom/mapbox/geojson/BoundingBox;";
			try {
				// The argument array lives on the stack only for the duration of this call, so no
				// managed allocation or cleanup is needed.
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (west);
				__args [1] = new JniArgumentValue (south);
				__args [2] = new JniArgumentValue (east);
				__args [3] = new JniArgumentValue (north);
				// The Java call returns a local reference; TransferLocalRef gives it to the new
				// wrapper, and a Java null result comes back as a null BoundingBox.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='fromCoordinates' and count(parameter)=6 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double'] and parameter[4][@type='double'] and parameter[5][@type='double'] and parameter[6][@type='double']]"
		[Register ("fromCoordinates", "(DDDDDD)Lcom/mapbox/geojson/BoundingBox;", "")]
		[global::System.ObsoleteAttribute (@"deprecated")]
		public static unsafe global::Com.Mapbox.Geojson.BoundingBox? FromCoordinates (double west, double south, double southwestAltitude, double east, double north, double northEastAltitude)
		{
			// Six doubles, with the two altitudes placed after their corners: west, south,
			// southwestAltitude, east, north, northEastAltitude.
			const string __id = "fromCoordinates.(DDDDDD)Lcom/mapbox/geojson/BoundingBox;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue (west);
				__args [1] = new JniArgumentValue (south);
				// Slot 2 is the southwest altitude, so a call such as (1, 2, 10, 3, 4, 20) reaches
				// Java as west=1, south=2, alt=10, east=3, north=4, alt=20.
				__args [2] = new JniArgumentValue (southwestAltitude);
				__args [3] = new JniArgumentValue (east);
				__args [4] = new JniArgumentValue (north);
				__args [5] = new JniArgumentValue (northEastAltitude);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/BoundingBox;", "")]
		public static unsafe global::Com.Mapbox.Geojson.BoundingBox? FromJson (string? json)
		{
			// Takes a single Java String and returns a BoundingBox parsed from it on the Java
			// side.
			const string __id = "fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/BoundingBox;";
			// Creates a Java string local reference from the managed text; it must outlive the
			// call and is deleted in the finally block.
			var native_json = JNIEnv.NewString (json);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_json);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Runs even when the Java call throws, so the string's local reference is always
				// released.
				JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='fromLngLats' and count(parameter)=4 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double'] and parameter[4][@type='double']]"
		[Register ("fromLngLats", "(DDDD)Lcom/mapbox/geojson/BoundingBox;", "")]
		public static unsafe global::Com.Mapbox.Geojson.BoundingBox? FromLngLats (double west, double south, double east, double north)
		{
			// Same argument layout and marshalling as the four-argument FromCoordinates, without
			// the Obsolete marking.
			const string __id = "fromLngLats.(DDDD)Lcom/mapbox/geojson/BoundingBox;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [4];
				__args [0] = new JniArgumentValue (west);
				__args [1] = new JniArgumentValue (south);
				__args [2] = new JniArgumentValue (east);
				__args [3] = new JniArgumentValue (north);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='fromLngLats' and count(parameter)=6 and parameter[1][@type='double'] and parameter[2][@type='double'] and parameter[3][@type='double'] and parameter[4][@type='double'] and parameter[5][@type='double'] and parameter[6][@type='double']]"
		[Register ("fromLngLats", "(DDDDDD)Lcom/mapbox/geojson/BoundingBox;", "")]
		public static unsafe global::Com.Mapbox.Geojson.BoundingBox? FromLngLats (double west, double south, double southwestAltitude, double east, double north, double northEastAltitude)
		{
			// Same six-slot order as the six-argument FromCoordinates; the altitudes again sit in
			// slots 2 and 5.
			const string __id = "fromLngLats.(DDDDDD)Lcom/mapbox/geojson/BoundingBox;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue (west);
				__args [1] = new JniArgumentValue (south);
				__args [2] = new JniArgumentValue (southwestAltitude);
				__args [3] = new JniArgumentValue (east);
				__args [4] = new JniArgumentValue (north);
				__args [5] = new JniArgumentValue (northEastAltitude);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='fromPoints' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Point'] and parameter[2][@type='com.mapbox.geojson.Point']]"
		[Register ("fromPoints", "(Lcom/mapbox/geojson/Point;Lcom/mapbox/geojson/Point;)Lcom/mapbox/geojson/BoundingBox;", "")]
		public static unsafe global::Com.Mapbox.Geojson.BoundingBox? FromPoints (global::Com.Mapbox.Geojson.Point? southwest, global::Com.Mapbox.Geojson.Point? northeast)
		{
			const string __id = "fromPoints.(Lcom/mapbox/geojson/Point;Lcom/mapbox/geojson/Point;)Lcom/mapbox/geojson/BoundingBox;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null Point is sent as IntPtr.Zero, which Java sees as null; otherwise the
				// wrapper's existing handle is passed without copying the object.
				__args [0] = new JniArgumentValue ((southwest == null) ? IntPtr.Zero : ((global::Java.Lang.Object) southwest).Handle);
				__args [1] = new JniArgumentValue ((northeast == null) ? IntPtr.Zero : ((global::Java.Lang.Object) northeast).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps both managed wrappers reachable until the Java call has returned, so their
				// handles stay valid while Java is using them.
				GC.KeepAlive (southwest);
				GC.KeepAlive (northeast);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='north' and count(parameter)=0]"
		[Register ("north", "()D", "")]
		public unsafe double North ()
		{
			// Same nonvirtual double getter pattern as East, reading the north edge.
			const string __id = "north.()D";
			
			var __rm = _members.InstanceMethods.InvokeNonvirtualDoubleMethod (__id, this, null);
			return __rm;
		}

		/// <summary>
		/// Cached delegate for the Java-to-managed bridge, created on first request and reused
		/// afterwards.
		/// </summary>
		static Delegate? cb_northeast;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute of Northeast; the runtime asks for it when it registers
		/// native methods for a managed subclass that overrides Northeast.
		/// </summary>
		static Delegate GetNortheastHandler ()
		{
			if (cb_northeast == null)
				cb_northeast = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Northeast);
			return cb_northeast;
		}

		/// <summary>
		/// Entry point when Java calls northeast on a managed peer: it wraps native__this without
		/// taking ownership, runs the managed Northeast (possibly an override) and returns the
		/// Point as a fresh local JNI handle.
		/// </summary>
		static IntPtr n_Northeast (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<Com.Mapbox.Geojson.BoundingBox> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.Northeast ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='northeast' and count(parameter)=0]"
		[Register ("northeast", "()Lcom/mapbox/geojson/Point;", "GetNortheastHandler")]
		public virtual unsafe global::Com.Mapbox.Geojson.Point? Northeast ()
		{
			const string __id = "northeast.()Lcom/mapbox/geojson/Point;";
			
			// A virtual call dispatches through Java, so an override in a Java or managed subclass
			// is honoured, unlike the nonvirtual getters.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='south' and count(parameter)=0]"
		[Register ("south", "()D", "")]
		public unsafe double South ()
		{
			// Nonvirtual double getter for the south edge, same shape as East.
			const string __id = "south.()D";
			
			var __rm = _members.InstanceMethods.InvokeNonvirtualDoubleMethod (__id, this, null);
			return __rm;
		}

		static Delegate? cb_southwest;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy caching as GetNortheastHandler, for the southwest bridge.
		/// </summary>
		static Delegate GetSouthwestHandler ()
		{
			if (cb_southwest == null)
				cb_southwest = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_Southwest);
			return cb_southwest;
		}

		static IntPtr n_Southwest (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer: the handle belongs to the calling Java frame, so the wrapper must not
			// release it.
			var __this = global::Java.Lang.Object.GetObject<Com.Mapbox.Geojson.BoundingBox> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.Southwest ());
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='southwest' and count(parameter)=0]"
		[Register ("southwest", "()Lcom/mapbox/geojson/Point;", "GetSouthwestHandler")]
		public virtual unsafe global::Com.Mapbox.Geojson.Point? Southwest ()
		{
			const string __id = "southwest.()Lcom/mapbox/geojson/Point;";
			
			// Virtual dispatch as in Northeast, so subclass overrides of southwest take effect.
			var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Point> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='toJson' and count(parameter)=0]"
		[Register ("toJson", "()Ljava/lang/String;", "")]
		public unsafe string? ToJson ()
		{
			const string __id = "toJson.()Ljava/lang/String;";
			
			// Nonvirtual call to Java toJson; GetString converts the returned Java string to
			// managed text and takes over its local reference.
			var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='typeAdapter' and count(parameter)=1 and parameter[1][@type='com.google.gson.Gson']]"
		[Register ("typeAdapter", "(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;", "")]
		public static unsafe global::GoogleGson.TypeAdapter? TypeAdapter (global::GoogleGson.Gson? gson)
		{
			const string __id = "typeAdapter.(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null Gson is passed as IntPtr.Zero, that is a Java null.
				__args [0] = new JniArgumentValue ((gson == null) ? IntPtr.Zero : ((global::Java.Lang.Object) gson).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
				// Wraps the returned Java TypeAdapter as a managed peer, taking over the local
				// reference.
				return global::Java.Lang.Object.GetObject<global::GoogleGson.TypeAdapter> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the Gson wrapper alive until the static call has finished with its handle.
				GC.KeepAlive (gson);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='BoundingBox']/method[@name='west' and count(parameter)=0]"
		[Register ("west", "()D", "")]
		public unsafe double West ()
		{
			const string __id = "west.()D";
			
			// Nonvirtual double getter for the west edge, same pattern as East, North and South.
			var __rm = _members.InstanceMethods.InvokeNonvirtualDoubleMethod (__id, this, null);
			return __rm;
		}
	}
}
