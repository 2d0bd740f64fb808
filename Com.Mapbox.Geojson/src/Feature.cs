/*
 * Wraps a Java GeoJSON feature so .NET code can create, query and edit it through JNI, while the
 * managed side holds no copy of the feature's data. Every method follows one path: it converts
 * arguments to JNI values, calls the Java method named by a name-plus-signature string through the
 * shared _members table, and wraps any returned local reference as a managed object or string.
 * Arguments become JNI values this way: Java strings via JNIEnv.NewString, wrapper objects by
 * their Handle, and null as IntPtr.Zero. Static FromGeometry and FromJson overloads create
 * features, and instance methods read or change geometry, id, bounding box and properties on the
 * Java object. Java strings created here are deleted in finally blocks, and wrapper arguments are
 * kept alive with GC.KeepAlive until the Java call returns.
 */
using System;
using System.Text;
using Android.Runtime;
using Java.Interop;

namespace Com.Mapbox.Geojson
{
	// Metadata.xml XPath class reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']"
	[global::Android.Runtime.Register ("com/mapbox/geojson/Feature", DoNotGenerateAcw=true)]
	public sealed class Feature : global::Java.Lang.Object, global::Com.Mapbox.Geojson.IGeoJson, global::Android.Runtime.IJavaObject, global::Java.IO.ISerializable {
		/// <summary>
		/// Per-type JNI lookup table for the Java class named in this string, shared by every
		/// instance and static call below; the name must match the Java class exactly or method
		/// lookups fail.
		/// </summary>
		private static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/mapbox/geojson/Feature", typeof (Feature));
		/// <summary>
		/// Raw JNI handle of the Java class, read from _members rather than looked up again; it is
		/// a class reference, not a handle to any feature instance.
		/// </summary>
		internal static new IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Hands the base Java.Lang.Object the same lookup table these methods use, so base-class
		/// calls and the wrappers here resolve against one Java class.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType both point back at this binding's own Java class and
		/// managed type; because the class is sealed, no managed subclass can supply a different
		/// pair.
		/// </summary>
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
		/// The only constructor, and it is internal: it adopts an existing Java reference, and
		/// transfer tells the base class whether it now owns that handle. Managed callers get
		/// features from FromGeometry, FromJson or from Java calls that return one.
		/// </summary>
		internal Feature (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='addBooleanProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Boolean']]"
		[Register ("addBooleanProperty", "(Ljava/lang/String;Ljava/lang/Boolean;)V", "")]

		public unsafe void AddBooleanProperty (string? key, global::Java.Lang.Boolean? value)
		{
			// Creates a Java string local reference for the key; the finally block frees it, and
			// that block runs even when the Java call throws.
			IntPtr native_key = JNIEnv.NewString (key);
			// Method name plus JNI signature; _members uses the pair to find the exact Java
			// overload, so it must stay identical to the Register attribute above.
			const string __id = "addBooleanProperty.(Ljava/lang/String;Ljava/lang/Boolean;)V";
			try {
				// The argument buffer lives on the stack and disappears when the method returns;
				// slots must follow the signature order, key first, then value.
				var __a = stackalloc JniArgumentValue [2];
				__a [0] = new JniArgumentValue (native_key);
				// A null value is sent as a zero handle, which Java receives as null. Otherwise
				// the wrapper's own handle is passed and is not released here, because the wrapper
				// still owns it.
				__a [1] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				// Resolves the method on the Java object's own class and calls it, so the property
				// is written into the Java feature, with nothing stored on the managed side.
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __a);
			} finally {
				// Deletes only the key reference created above; the value's handle is left to its
				// wrapper.
				JNIEnv.DeleteLocalRef (native_key);
				// Keeps the managed wrapper reachable until after the call, so it cannot be
				// collected and release its handle while Java is still using it.
				GC.KeepAlive (value);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='addCharacterProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Character']]"
		[Register ("addCharacterProperty", "(Ljava/lang/String;Ljava/lang/Character;)V", "")]
		public unsafe void AddCharacterProperty (string? key, global::Java.Lang.Character? value)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			const string __id = "addCharacterProperty.(Ljava/lang/String;Ljava/lang/Character;)V";
			try {
				var __a = stackalloc JniArgumentValue [2];
				__a [0] = new JniArgumentValue (native_key);
				// Same null-to-zero-handle rule as the Boolean overload; what Java receives is a
				// Java Character object, not a .NET char.
				__a [1] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __a);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
				GC.KeepAlive (value);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='addNumberProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Number']]"
		[Register ("addNumberProperty", "(Ljava/lang/String;Ljava/lang/Number;)V", "")]
		public unsafe void AddNumberProperty (string? key, global::Java.Lang.Number? value)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			const string __id = "addNumberProperty.(Ljava/lang/String;Ljava/lang/Number;)V";
			try {
				var __a = stackalloc JniArgumentValue [2];
				__a [0] = new JniArgumentValue (native_key);
				// Any Java Number subclass fits this slot, for example an Integer or a Double
				// wrapper, and its handle is passed unchanged.
				__a [1] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __a);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
				GC.KeepAlive (value);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='addProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='com.google.gson.JsonElement']]"
		[Register ("addProperty", "(Ljava/lang/String;Lcom/google/gson/JsonElement;)V", "")]
		public unsafe void AddProperty (string? key, global::GoogleGson.JsonElement? value)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			const string __id = "addProperty.(Ljava/lang/String;Lcom/google/gson/JsonElement;)V";
			try {
				var __a = stackalloc JniArgumentValue [2];
				__a [0] = new JniArgumentValue (native_key);
				// Takes a ready-made Gson JsonElement, so a nested object or array can be attached
				// under one key in a single call.
				__a [1] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __a);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
				GC.KeepAlive (value);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='addStringProperty' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("addStringProperty", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe void AddStringProperty (string? key, string? value)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			// Both key and value become fresh Java strings here, so no wrapper needs GC.KeepAlive;
			// instead, the finally block deletes both local references.
			IntPtr native_value = JNIEnv.NewString (value);
			const string __id = "addStringProperty.(Ljava/lang/String;Ljava/lang/String;)V";
			try {
				var __a = stackalloc JniArgumentValue [2];
				__a [0] = new JniArgumentValue (native_key);
				__a [1] = new JniArgumentValue (native_value);
				_members.InstanceMethods.InvokeAbstractVoidMethod (__id, this, __a);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
				JNIEnv.DeleteLocalRef (native_value);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='bbox' and count(parameter)=0]"
		[Register ("bbox", "()Lcom/mapbox/geojson/BoundingBox;", "")]
		public unsafe global::Com.Mapbox.Geojson.BoundingBox? Bbox ()
		{
			const string __id = "bbox.()Lcom/mapbox/geojson/BoundingBox;";
			// A getter with no parameters passes null in place of an argument buffer.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// TransferLocalRef lets the returned wrapper take over the local reference. A Java
			// null comes back as a zero handle, and the result is then null.
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.BoundingBox> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='fromGeometry' and count(parameter)=1 and parameter[1][@type='com.mapbox.geojson.Geometry']]"
		[Register ("fromGeometry", "(Lcom/mapbox/geojson/Geometry;)Lcom/mapbox/geojson/Feature;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Feature? FromGeometry (global::Com.Mapbox.Geojson.IGeometry? geometry)
		{
			// Static call: no instance is passed, and the method is resolved on the Java class
			// itself through StaticMethods.
			const string __id = "fromGeometry.(Lcom/mapbox/geojson/Geometry;)Lcom/mapbox/geojson/Feature;";
			try {
				var __a = stackalloc JniArgumentValue [1];
				// The interface is cast to Java.Lang.Object to reach its handle, so a geometry
				// object that is not Java-backed fails this cast with an InvalidCastException
				// before any Java call is made.
				__a [0] = new JniArgumentValue (geometry == null ? IntPtr.Zero : ((global::Java.Lang.Object) geometry).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __a);
				// The new Java feature is wrapped here; its local reference is owned by the
				// returned object from now on.
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Keeps the geometry's wrapper alive through the Java call, because only its
				// handle, not the object itself, was placed in the buffer.
				GC.KeepAlive (geometry);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='fromGeometry' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Geometry'] and parameter[2][@type='com.google.gson.JsonObject']]"
		[Register ("fromGeometry", "(Lcom/mapbox/geojson/Geometry;Lcom/google/gson/JsonObject;)Lcom/mapbox/geojson/Feature;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Feature? FromGeometry (global::Com.Mapbox.Geojson.IGeometry? geometry, global::GoogleGson.JsonObject? properties)
		{
			const string __id = "fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/google/gson/JsonObject;)Lcom/mapbox/geojson/Feature;";
			try {
				var __a = stackalloc JniArgumentValue [2];
				__a [0] = new JniArgumentValue (geometry == null ? IntPtr.Zero : ((global::Java.Lang.Object) geometry).Handle);
				// Adds a properties object to the one-argument form; a null properties argument is
				// sent to Java as null.
				__a [1] = new JniArgumentValue (properties == null ? IntPtr.Zero : ((global::Java.Lang.Object) properties).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __a);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (geometry);
				GC.KeepAlive (properties);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='fromGeometry' and count(parameter)=3 and parameter[1][@type='com.mapbox.geojson.Geometry'] and parameter[2][@type='com.google.gson.JsonObject'] and parameter[3][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromGeometry", "(Lcom/mapbox/geojson/Geometry;Lcom/google/gson/JsonObject;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Feature;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Feature? FromGeometry (global::Com.Mapbox.Geojson.IGeometry? geometry, global::GoogleGson.JsonObject? properties, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			const string __id = "fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/google/gson/JsonObject;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Feature;";
			try {
				var __a = stackalloc JniArgumentValue [3];
				__a [0] = new JniArgumentValue (geometry == null ? IntPtr.Zero : ((global::Java.Lang.Object) geometry).Handle);
				__a [1] = new JniArgumentValue (properties == null ? IntPtr.Zero : ((global::Java.Lang.Object) properties).Handle);
				// Slot three carries a bounding box, which the Java side receives alongside the
				// geometry and properties.
				__a [2] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __a);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (geometry);
				GC.KeepAlive (properties);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='fromGeometry' and count(parameter)=3 and parameter[1][@type='com.mapbox.geojson.Geometry'] and parameter[2][@type='com.google.gson.JsonObject'] and parameter[3][@type='java.lang.String']]"
		[Register ("fromGeometry", "(Lcom/mapbox/geojson/Geometry;Lcom/google/gson/JsonObject;Ljava/lang/String;)Lcom/mapbox/geojson/Feature;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Feature? FromGeometry (global::Com.Mapbox.Geojson.IGeometry? geometry, global::GoogleGson.JsonObject? properties, string? id)
		{
			// The id string is converted before the try. The finally block deletes its local
			// reference, while geometry and properties are only kept alive, since their handles
			// belong to their wrappers.
			IntPtr native_id = JNIEnv.NewString (id);
			const string __id = "fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/google/gson/JsonObject;Ljava/lang/String;)Lcom/mapbox/geojson/Feature;";
			try {
				var __a = stackalloc JniArgumentValue [3];
				__a [0] = new JniArgumentValue (geometry == null ? IntPtr.Zero : ((global::Java.Lang.Object) geometry).Handle);
				__a [1] = new JniArgumentValue (properties == null ? IntPtr.Zero : ((global::Java.Lang.Object) properties).Handle);
				// The id uses the newly created string reference, not a wrapper handle, which is
				// why it needs no KeepAlive.
				__a [2] = new JniArgumentValue (native_id);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __a);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_id);
				GC.KeepAlive (geometry);
				GC.KeepAlive (properties);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='fromGeometry' and count(parameter)=4 and parameter[1][@type='com.mapbox.geojson.Geometry'] and parameter[2][@type='com.google.gson.JsonObject'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromGeometry", "(Lcom/mapbox/geojson/Geometry;Lcom/google/gson/JsonObject;Ljava/lang/String;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Feature;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Feature? FromGeometry (global::Com.Mapbox.Geojson.IGeometry? geometry, global::GoogleGson.JsonObject? properties, string? id, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			IntPtr native_id = JNIEnv.NewString (id);
			const string __id = "fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/google/gson/JsonObject;Ljava/lang/String;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Feature;";
			try {
				// Four slots in signature order: geometry, properties, id, bbox; swapping id and
				// bbox would no longer match the declared signature.
				var __a = stackalloc JniArgumentValue [4];
				__a [0] = new JniArgumentValue (geometry == null ? IntPtr.Zero : ((global::Java.Lang.Object) geometry).Handle);
				__a [1] = new JniArgumentValue (properties == null ? IntPtr.Zero : ((global::Java.Lang.Object) properties).Handle);
				__a [2] = new JniArgumentValue (native_id);
				__a [3] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __a);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_id);
				GC.KeepAlive (geometry);
				GC.KeepAlive (properties);
				// Every wrapper argument gets its own KeepAlive here, so none can be collected
				// before the static call finishes.
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='fromGeometry' and count(parameter)=2 and parameter[1][@type='com.mapbox.geojson.Geometry'] and parameter[2][@type='com.mapbox.geojson.BoundingBox']]"
		[Register ("fromGeometry", "(Lcom/mapbox/geojson/Geometry;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Feature;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Feature? FromGeometry (global::Com.Mapbox.Geojson.IGeometry? geometry, global::Com.Mapbox.Geojson.BoundingBox? bbox)
		{
			// Overload for a geometry with a bounding box but with no properties and no id.
			const string __id = "fromGeometry.(Lcom/mapbox/geojson/Geometry;Lcom/mapbox/geojson/BoundingBox;)Lcom/mapbox/geojson/Feature;";
			try {
				var __a = stackalloc JniArgumentValue [2];
				__a [0] = new JniArgumentValue (geometry == null ? IntPtr.Zero : ((global::Java.Lang.Object) geometry).Handle);
				__a [1] = new JniArgumentValue (bbox == null ? IntPtr.Zero : ((global::Java.Lang.Object) bbox).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __a);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				GC.KeepAlive (geometry);
				GC.KeepAlive (bbox);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='fromJson' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("fromJson", "(Ljava/lang/String;)Lcom/mapbox/geojson/Feature;", "")]
		public static unsafe global::Com.Mapbox.Geojson.Feature? FromJson (string? json)
		{
			// The JSON text is handed to Java as one string, so all parsing happens in Java. Any
			// Java exception it raises propagates out of InvokeObjectMethod after the finally
			// block deletes the string.
			IntPtr native_json = JNIEnv.NewString (json);
			const string __id = "fromJson.(Ljava/lang/String;)Lcom/mapbox/geojson/Feature;";
			try {
				var __a = stackalloc JniArgumentValue [1];
				__a [0] = new JniArgumentValue (native_json);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __a);
				return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.Feature> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_json);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='geometry' and count(parameter)=0]"
		[Register ("geometry", "()Lcom/mapbox/geojson/Geometry;", "")]
		public unsafe global::Com.Mapbox.Geojson.IGeometry? Geometry ()
		{
			const string __id = "geometry.()Lcom/mapbox/geojson/Geometry;";
			// Asks for the IGeometry interface, so GetObject wraps whatever concrete Java geometry
			// the feature holds behind that interface.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return global::Java.Lang.Object.GetObject<global::Com.Mapbox.Geojson.IGeometry> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='getBooleanProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getBooleanProperty", "(Ljava/lang/String;)Ljava/lang/Boolean;", "")]
		public unsafe global::Java.Lang.Boolean? GetBooleanProperty (string? key)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			const string __id = "getBooleanProperty.(Ljava/lang/String;)Ljava/lang/Boolean;";
			try {
				var __a = stackalloc JniArgumentValue [1];
				__a [0] = new JniArgumentValue (native_key);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __a);
				// Returns the Java Boolean wrapper, not a .NET bool, so callers must check for
				// null before reading its value.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='getCharacterProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getCharacterProperty", "(Ljava/lang/String;)Ljava/lang/Character;", "")]
		public unsafe global::Java.Lang.Character? GetCharacterProperty (string? key)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			const string __id = "getCharacterProperty.(Ljava/lang/String;)Ljava/lang/Character;";
			try {
				var __a = stackalloc JniArgumentValue [1];
				__a [0] = new JniArgumentValue (native_key);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __a);
				// As with the Boolean getter, the result is a nullable Java Character object.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Character> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='getNumberProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getNumberProperty", "(Ljava/lang/String;)Ljava/lang/Number;", "")]
		public unsafe global::Java.Lang.Number? GetNumberProperty (string? key)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			const string __id = "getNumberProperty.(Ljava/lang/String;)Ljava/lang/Number;";
			try {
				var __a = stackalloc JniArgumentValue [1];
				__a [0] = new JniArgumentValue (native_key);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __a);
				// The result is a Java Number, and the caller picks the conversion, for example
				// IntValue or DoubleValue.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Number> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='getProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getProperty", "(Ljava/lang/String;)Lcom/google/gson/JsonElement;", "")]
		public unsafe global::GoogleGson.JsonElement? GetProperty (string? key)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			const string __id = "getProperty.(Ljava/lang/String;)Lcom/google/gson/JsonElement;";
			try {
				var __a = stackalloc JniArgumentValue [1];
				__a [0] = new JniArgumentValue (native_key);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __a);
				// Returns the raw Gson element for the key, with no type conversion, wrapped over
				// whatever Java returns.
				return global::Java.Lang.Object.GetObject<global::GoogleGson.JsonElement> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='getStringProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getStringProperty", "(Ljava/lang/String;)Ljava/lang/String;", "")]
		public unsafe string? GetStringProperty (string? key)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			const string __id = "getStringProperty.(Ljava/lang/String;)Ljava/lang/String;";
			try {
				var __a = stackalloc JniArgumentValue [1];
				__a [0] = new JniArgumentValue (native_key);
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __a);
				// Converts the returned Java string to a .NET string and releases the local
				// reference in the same step.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='hasNonNullValueForProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("hasNonNullValueForProperty", "(Ljava/lang/String;)Z", "")]
		public unsafe bool HasNonNullValueForProperty (string? key)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			const string __id = "hasNonNullValueForProperty.(Ljava/lang/String;)Z";
			try {
				var __a = stackalloc JniArgumentValue [1];
				__a [0] = new JniArgumentValue (native_key);
				// The answer comes back as a JNI primitive boolean, so there is no reference to
				// wrap or delete.
				var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __a);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='hasProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("hasProperty", "(Ljava/lang/String;)Z", "")]
		public unsafe bool HasProperty (string? key)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			const string __id = "hasProperty.(Ljava/lang/String;)Z";
			try {
				var __a = stackalloc JniArgumentValue [1];
				__a [0] = new JniArgumentValue (native_key);
				// As with HasNonNullValueForProperty, Java answers directly; nothing is cached
				// here, so each call crosses JNI again.
				var __rm = _members.InstanceMethods.InvokeAbstractBooleanMethod (__id, this, __a);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='id' and count(parameter)=0]"
		[Register ("id", "()Ljava/lang/String;", "")]
		public unsafe string? Id ()
		{
			const string __id = "id.()Ljava/lang/String;";
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// GetString with TransferLocalRef turns the Java id into a .NET string and frees the
			// reference; a Java null id yields null.
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='properties' and count(parameter)=0]"
		[Register ("properties", "()Lcom/google/gson/JsonObject;", "")]
		public unsafe global::GoogleGson.JsonObject? Properties ()
		{
			const string __id = "properties.()Lcom/google/gson/JsonObject;";
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			// Wraps whatever JsonObject Java returns for the feature's properties; no managed copy
			// is kept by this class.
			return global::Java.Lang.Object.GetObject<global::GoogleGson.JsonObject> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='removeProperty' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("removeProperty", "(Ljava/lang/String;)Lcom/google/gson/JsonElement;", "")]
		public unsafe global::GoogleGson.JsonElement? RemoveProperty (string? key)
		{
			IntPtr native_key = JNIEnv.NewString (key);
			const string __id = "removeProperty.(Ljava/lang/String;)Lcom/google/gson/JsonElement;";
			try {
				var __a = stackalloc JniArgumentValue [1];
				__a [0] = new JniArgumentValue (native_key);
				// Removal happens on the Java feature, and this call returns whatever element Java
				// hands back for the key.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, __a);
				return global::Java.Lang.Object.GetObject<global::GoogleGson.JsonElement> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_key);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='toJson' and count(parameter)=0]"
		[Register ("toJson", "()Ljava/lang/String;", "")]
		public unsafe string? ToJson ()
		{
			const string __id = "toJson.()Ljava/lang/String;";
			// Serialization runs entirely in Java; the resulting text reaches .NET as a string,
			// which FromJson can later turn back into a feature.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='type' and count(parameter)=0]"
		[Register ("type", "()Ljava/lang/String;", "")]
		public unsafe string? Type ()
		{
			const string __id = "type.()Ljava/lang/String;";
			// Type is read from the Java object on every call, as a string, through the same
			// GetString conversion as Id.
			var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
			return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.mapbox.geojson']/class[@name='Feature']/method[@name='typeAdapter' and count(parameter)=1 and parameter[1][@type='com.google.gson.Gson']]"
		[Register ("typeAdapter", "(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;", "")]
		public static unsafe global::GoogleGson.TypeAdapter? TypeAdapter (global::GoogleGson.Gson? gson)
		{
			const string __id = "typeAdapter.(Lcom/google/gson/Gson;)Lcom/google/gson/TypeAdapter;";
			try {
				var __a = stackalloc JniArgumentValue [1];
				// A Gson instance from the caller is passed by handle, or as Java null when gson
				// is null.
				__a [0] = new JniArgumentValue (gson == null ? IntPtr.Zero : ((global::Java.Lang.Object) gson).Handle);
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __a);
				// The returned Java adapter is wrapped as a Gson TypeAdapter that owns its local
				// reference.
				return global::Java.Lang.Object.GetObject<global::GoogleGson.TypeAdapter> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// Holds the Gson wrapper alive until the static call has returned, for the same
				// reason as the feature factories above.
				GC.KeepAlive (gson);
			}
		}

	}
}
