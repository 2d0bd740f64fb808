// Stand-in for the JNI layer Xamarin.Android calls through (Android.Runtime.JNIEnv): there is no
// JVM, so a handle is an entry in a table of managed objects (peers, strings, arrays), and a
// method id names a Java method by its name and signature. A call on a method id runs the
// member of the target's stand-in class that carries the matching [Register] attribute.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
            Name = name;
        }

        public RegisterAttribute(string name, string signature, string connector) : this(name)
        {
            Signature = signature;
            Connector = connector;
        }

        public string Name { get; }
        public string Signature { get; }
        public string Connector { get; }
        public bool DoNotGenerateAcw { get; set; }
        public int ApiSince { get; set; }
    }

    public struct JValue
    {
        /// <summary>
        /// Carries only a reference handle; Xamarin.Android's JValue also takes int, long, bool and
        /// other primitive values.
        /// </summary>
        internal readonly IntPtr l;

        public JValue(IntPtr l)
        {
            this.l = l;
        }
    }

    public static class JNIEnv
    {
        static readonly ConcurrentDictionary<IntPtr, object> references = new ConcurrentDictionary<IntPtr, object>();
        static readonly ConcurrentDictionary<IntPtr, (Java.Lang.Class type, string name, string signature)> methods = new ConcurrentDictionary<IntPtr, (Java.Lang.Class, string, string)>();
        static long nextHandle;

        internal static IntPtr NewRef(object value)
        {
            var handle = new IntPtr(Interlocked.Increment(ref nextHandle));
            references[handle] = value;
            return handle;
        }

        static readonly ConcurrentDictionary<string, IntPtr> classes = new ConcurrentDictionary<string, IntPtr>();

        internal static IntPtr ClassHandle(string name) => classes.GetOrAdd(name, n => Java.Lang.Class.ForName(n).Handle);

        public static IntPtr NewString(string text) => text == null ? IntPtr.Zero : NewRef(text);

        public static string GetString(IntPtr value, JniHandleOwnership transfer)
        {
            var text = Target(value)?.ToString();
            if (transfer == JniHandleOwnership.TransferLocalRef)
                DeleteLocalRef(value);
            return text;
        }

        public static IntPtr ToLocalJniHandle(IJavaObject value) => value == null ? IntPtr.Zero : NewRef(Target(value.Handle));

        public static IntPtr NewArray<T>(T[] array) => array == null ? IntPtr.Zero : NewRef(array.Select(item => JavaSide.ToJava(item)).ToArray());

        internal static object Target(IntPtr handle)
            => handle == IntPtr.Zero ? null : references.TryGetValue(handle, out var value) ? value : throw new ArgumentException($"Invalid JNI handle 0x{handle:x}.");

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
        {
            // A new id comes with each call, even for a method already asked for, and nothing is
            // looked up yet: JNI fails here on an unknown method, but this waits until Invoke
            // throws MissingMethodException.
            var id = new IntPtr(Interlocked.Increment(ref nextHandle));
            methods[id] = ((Java.Lang.Class)Target(kls), name, signature);
            return id;
        }

        public static IntPtr NewArray(char[] array) => array == null ? IntPtr.Zero : NewRef(array.Clone());

        public static IntPtr NewArray(IJavaObject[] array) => array == null ? IntPtr.Zero : NewRef(array.Select(item => JavaSide.ToJava(item)).ToArray());

        public static void CopyArray(IntPtr src, char[] dest) => ((char[])Target(src)).CopyTo(dest, 0);

        /// <summary>
        /// Copies a Java array back into the managed one; elements still standing for the same
        /// Java object are kept.
        /// </summary>
        public static void CopyArray<T>(IntPtr src, T[] dest)
        {
            var source = (object[])Target(src);
            for (var i = 0; i < dest.Length && i < source.Length; i++)
            {
                if (!(dest[i] is IJavaObject peer && Target(peer.Handle) == source[i]))
                    dest[i] = (T)JavaSide.FromJava(source[i], typeof(T));
            }
        }

        public static void DeleteLocalRef(IntPtr jobject)
        {
            // A handle whose object is a Java.Lang.Object stays in the table, though JNI frees any
            // local reference passed to DeleteLocalRef.
            if (jobject != IntPtr.Zero && !(Target(jobject) is Java.Lang.Object))
            {
                references.TryRemove(jobject, out _);
            }
        }

        public static void CallVoidMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms) => Invoke(jobject, jmethod, parms);

        static object Invoke(IntPtr jobject, IntPtr jmethod, JValue[] parms)
        {
            var target = Target(jobject);
            var (_, name, signature) = methods[jmethod];
            var method = target.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetCustomAttribute<RegisterAttribute>() is RegisterAttribute r && r.Name == name && r.Signature == signature)
                ?? throw new MissingMethodException($"{target.GetType()} has no Java method {name}{signature}.");
            return method.Invoke(target, parms.Select(p => Target(p.l)).ToArray());
        }
    }
}
