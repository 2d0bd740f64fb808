// The Java side of the JNI stand-in: it finds a Java class's managed stand-in by the class name
// ([JavaClass]), runs the member that answers a method id ([JavaMethod], or [Register] with the
// same name and signature), and turns values between what the Java side holds (stand-in
// objects, strings, boxed primitives, lists and maps) and what the managed side asks for
// (binding peers, Java.Lang boxes, JavaList views).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Java.Interop;

namespace Android.Runtime
{
    internal static class JavaSide
    {
        static readonly ConcurrentDictionary<string, Type> javaClasses = new ConcurrentDictionary<string, Type>();
        static readonly ConcurrentDictionary<string, Type> peerTypes = new ConcurrentDictionary<string, Type>();
        const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// The Java classes installed with the app are in the JavaLibraries stand-in, loaded
        /// here when nothing has loaded it yet.
        /// </summary>
        static JavaSide()
        {
            try { Assembly.Load(new AssemblyName("JavaLibraries")); }
            catch (System.IO.FileNotFoundException) { }
        }

        static IEnumerable<Type> LoadedTypes() => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic)
            .SelectMany(a =>
            {
                try { return a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
            });

        static Type Find(ConcurrentDictionary<string, Type> cache, string name, Func<Type, bool> matches)
        {
            if (cache.TryGetValue(name, out var found))
                return found;
            found = LoadedTypes().FirstOrDefault(matches);
            if (found != null)
                cache[name] = found;
            return found;
        }

        internal static Type JavaClass(string name) => Find(javaClasses, name, t => t.GetCustomAttribute<JavaClassAttribute>()?.Name == name)
            ?? throw new Java.Lang.ClassNotFoundException(name);

        /// <summary>
        /// The binding's peer type for a Java class: the Java.Lang.Object subclass registered
        /// under its name.
        /// </summary>
        static Type PeerType(string name) => TypeManager.Lookup(name) ?? Find(peerTypes, name, t => typeof(Java.Lang.Object).IsAssignableFrom(t)
            && t.GetCustomAttribute<JavaClassAttribute>() == null
            && t.GetCustomAttribute<RegisterAttribute>(false)?.Name == name);

        static string JavaName(Type type) => type.GetCustomAttribute<JavaClassAttribute>()?.Name ?? type.GetCustomAttribute<RegisterAttribute>(false)?.Name;

        static bool Answers(MemberInfo member, string id)
            => member.GetCustomAttributes<JavaMethodAttribute>().Any(a => a.Id == id)
            || member.GetCustomAttribute<RegisterAttribute>() is RegisterAttribute r && r.Signature != null && r.Name + "." + r.Signature == id;

        /// <summary>
        /// Runs a Java method: on the target (an instance method) or, with no target, on the named
        /// class (a static method or, for "&lt;init&gt;", a constructor).
        /// </summary>
        internal static object Call(object target, string className, string id, object[] args)
        {
            MethodBase method;
            if (target != null)
            {
                method = target.GetType().GetMethods(Members).FirstOrDefault(m => !m.IsStatic && Answers(m, id))
                    ?? target.GetType().GetInterfaces().SelectMany(i => i.GetMethods()).FirstOrDefault(m => Answers(m, id));
            }
            else
            {
                var type = JavaClass(className);
                method = id.StartsWith("<init>.")
                    ? type.GetConstructors(Members).FirstOrDefault(c => Answers(c, id))
                    : type.GetMethods(Members).FirstOrDefault(m => m.IsStatic && Answers(m, id));
            }
            if (method == null)
                throw new Java.Lang.NoSuchMethodError($"{target?.GetType().FullName ?? className}.{id}");
            var parameters = method.GetParameters();
            var converted = args.Select((a, i) => Fit(a, parameters[i].ParameterType)).ToArray();
            try
            {
                return method is ConstructorInfo constructor ? constructor.Invoke(converted) : method.Invoke(target, converted);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        static object Fit(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(value switch
                {
                    Java.Lang.Number number => number.DoubleValue(),
                    Java.Lang.Boolean flag => flag.BooleanValue,
                    _ => value,
                }, type);
            return FromJava(value, type);
        }

        /// <summary>
        /// The arguments a method id's signature says the JNI argument array holds.
        /// </summary>
        internal static unsafe object[] Arguments(string id, JniArgumentValue* args)
        {
            var signature = id.Substring(id.IndexOf('(') + 1, id.IndexOf(')') - id.IndexOf('(') - 1);
            var values = new List<object>();
            for (var i = 0; i < signature.Length; i++)
            {
                var arg = args[values.Count];
                switch (signature[i])
                {
                    case 'Z': values.Add(arg.z); break;
                    case 'B': values.Add(arg.b); break;
                    case 'C': values.Add(arg.c); break;
                    case 'S': values.Add(arg.s); break;
                    case 'I': values.Add(arg.i); break;
                    case 'J': values.Add(arg.j); break;
                    case 'F': values.Add(arg.f); break;
                    case 'D': values.Add(arg.d); break;
                    default:
                        while (signature[i] == '[')
                            i++;
                        if (signature[i] == 'L')
                            i = signature.IndexOf(';', i);
                        values.Add(JNIEnv.Target(arg.l));
                        break;
                }
            }
            return values.ToArray();
        }

        internal static JniObjectReference Reference(object value) => value == null ? default : new JniObjectReference(JNIEnv.NewRef(value));

        /// <summary>
        /// A Java-side value as the managed type asks for it.
        /// </summary>
        internal static object FromJava(object value, Type type)
        {
            if (value == null)
                return null;
            if (type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return value.ToString();
            switch (value)
            {
                case bool flag:
                    return new Java.Lang.Boolean(flag);
                case char character:
                    return new Java.Lang.Character(character);
                case int number:
                    return new Java.Lang.Integer(number);
                case long number:
                    return new Java.Lang.Long(number);
                case float number:
                    return new Java.Lang.Float(number);
                case double number:
                    return new Java.Lang.Double(number);
                case string text:
                    return new Java.Lang.String(text);
                case IList list when type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(IList<>) || type.GetGenericTypeDefinition() == typeof(JavaList<>) || type.GetGenericTypeDefinition() == typeof(ICollection<>) || type.GetGenericTypeDefinition() == typeof(IEnumerable<>)):
                    return Activator.CreateInstance(typeof(JavaList<>).MakeGenericType(type.GetGenericArguments()[0]), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { list }, null);
            }
            var peerType = JavaName(value.GetType()) is string name ? PeerType(name) : null;
            if (peerType == null || !type.IsAssignableFrom(peerType))
                peerType = !type.IsInterface && !type.IsAbstract ? type : LoadedTypes().FirstOrDefault(t => t.Name == type.Name.TrimStart('I') + "Invoker" || t.Name == type.Name + "Invoker") ?? type;
            var constructor = peerType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null)
                ?? throw new InvalidCastException($"No peer of type {type.FullName} can stand for a {value.GetType().FullName}.");
            return constructor.Invoke(new object[] { JNIEnv.NewRef(value), JniHandleOwnership.TransferLocalRef });
        }

        /// <summary>
        /// A managed value as the Java side holds it: the Java object behind a peer, the value in
        /// a box, and lists and maps of such values.
        /// </summary>
        internal static object ToJava(object value)
        {
            switch (value)
            {
                case null:
                    return null;
                case string text:
                    return text;
                case Java.Lang.String text:
                    return text.ToString();
                case Java.Lang.Boolean flag:
                    return flag.BooleanValue;
                case Java.Lang.Number number:
                    return number.DoubleValue();
                case Java.Lang.Object peer:
                    return JNIEnv.Target(peer.Handle);
                case IDictionary map:
                    return map.Keys.Cast<object>().ToDictionary(k => ToJava(k), k => ToJava(map[k]));
                case IEnumerable items:
                    return items.Cast<object>().Select(ToJava).ToList();
                default:
                    return value;
            }
        }
    }

    /// <summary>
    /// Maps Java class names to the managed types that bind them, package by package.
    /// </summary>
    public static class TypeManager
    {
        static readonly List<(string package, Converter<string, Type> lookup)> packages = new List<(string, Converter<string, Type>)>();

        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups)
        {
            lock (TypeManager.packages)
                TypeManager.packages.AddRange(packages.Zip(lookups));
        }

        internal static Type Lookup(string javaClass)
        {
            lock (packages)
                return packages.Where(p => javaClass.StartsWith(p.package + "/")).Select(p => p.lookup(javaClass)).FirstOrDefault(t => t != null);
        }

        /// <summary>
        /// The managed type name a "java/Class:Managed.Type" mapping gives the Java class.
        /// </summary>
        public static string LookupTypeMapping(string[] mappings, string javaType)
            => mappings.FirstOrDefault(m => m.StartsWith(javaType + ":"))?.Substring(javaType.Length + 1);
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
        TransferGlobalRef = 2,
        DoNotRegister = 16,
    }

    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }

    public class XAPeerMembers : JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType)
        {
        }
    }

    /// <summary>
    /// A managed view of a Java list; its items are turned into T as they are read.
    /// </summary>
    public class JavaList<T> : IList<T>
    {
        readonly IList list;

        internal JavaList(IList list)
        {
            this.list = list;
        }

        /// <summary>
        /// The transfer argument is ignored, so the handle is never released, unlike
        /// Xamarin.Android's JavaList, which takes ownership of a TransferLocalRef handle.
        /// </summary>
        public static IList<T> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
            => JNIEnv.Target(handle) is IList list ? new JavaList<T>(list) : null;

        public static IntPtr ToLocalJniHandle(IList<T> items) => items == null ? IntPtr.Zero : JNIEnv.NewRef(JavaSide.ToJava(items));

        public T this[int index]
        {
            get => (T)JavaSide.FromJava(list[index], typeof(T));
            set => list[index] = JavaSide.ToJava(value);
        }

        public int Count => list.Count;
        public bool IsReadOnly => false;
        public void Add(T item) => list.Add(JavaSide.ToJava(item));
        public void Clear() => list.Clear();
        public bool Contains(T item) => IndexOf(item) >= 0;
        public void CopyTo(T[] array, int arrayIndex) => this.ToList().CopyTo(array, arrayIndex);
        public IEnumerator<T> GetEnumerator() => Enumerable.Range(0, list.Count).Select(i => this[i]).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public int IndexOf(T item) => list.IndexOf(JavaSide.ToJava(item));
        public void Insert(int index, T item) => list.Insert(index, JavaSide.ToJava(item));
        public bool Remove(T item)
        {
            var index = IndexOf(item);
            if (index >= 0)
                list.RemoveAt(index);
            return index >= 0;
        }
        public void RemoveAt(int index) => list.RemoveAt(index);
    }

    public static class JavaList
    {
        public static IntPtr ToLocalJniHandle(IList items) => items == null ? IntPtr.Zero : JNIEnv.NewRef(JavaSide.ToJava(items));
    }

    /// <summary>
    /// Offers only conversion to a handle; Xamarin.Android's JavaSet&lt;T&gt; is also a collection
    /// class that wraps a Java set.
    /// </summary>
    public static class JavaSet<T>
    {
        public static IntPtr ToLocalJniHandle(ICollection<T> items) => items == null ? IntPtr.Zero : JNIEnv.NewRef(new HashSet<object>(items.Select(i => JavaSide.ToJava(i))));
    }

    public static class JavaDictionary<TKey, TValue>
    {
        public static IntPtr ToLocalJniHandle(IDictionary<TKey, TValue> map) => map == null ? IntPtr.Zero : JNIEnv.NewRef(JavaSide.ToJava(map));

        /// <summary>
        /// Returns a managed copy, so later changes on either side are not seen by the other;
        /// Xamarin.Android returns a JavaDictionary that reads and writes the Java map itself. The
        /// transfer argument is ignored.
        /// </summary>
        public static IDictionary<TKey, TValue> FromJniHandle(IntPtr handle, JniHandleOwnership transfer)
            => JNIEnv.Target(handle) is IDictionary map
                ? map.Keys.Cast<object>().ToDictionary(k => (TKey)JavaSide.FromJava(k, typeof(TKey)), k => (TValue)JavaSide.FromJava(map[k], typeof(TValue)))
                : null;
    }

    public static class Extensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject
            => instance == null ? null : Java.Lang.Object.GetObject<T>(instance.Handle, JniHandleOwnership.DoNotTransfer);
    }

    /// <summary>
    /// Java code calls managed overrides through these delegates; with the stand-in, Java-side
    /// code calls the managed members directly, so the delegate is kept as it is.
    /// </summary>
    public static class JNINativeWrapper
    {
        /// <summary>
        /// Exceptions thrown by the delegate pass straight out, whereas Xamarin.Android's wrapper
        /// catches them and hands them to its unhandled-exception handling.
        /// </summary>
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }
}

namespace Java.Lang
{
    /// <summary>
    /// Derives straight from System.Exception rather than Java.Lang.Throwable as in
    /// Xamarin.Android, so a catch of Throwable does not see it; NoSuchMethodError below is the
    /// same.
    /// </summary>
    public class ClassNotFoundException : Exception
    {
        public ClassNotFoundException(string message) : base(message)
        {
        }
    }

    public class NoSuchMethodError : Exception
    {
        public NoSuchMethodError(string message) : base(message)
        {
        }
    }

    public sealed class Character : Object
    {
        public Character(char value)
        {
            CharValue = value;
        }

        /// <summary>
        /// A property here; Xamarin.Android's Java.Lang.Character has a CharValue() method instead.
        /// </summary>
        public char CharValue { get; }

        public override string ToString() => CharValue.ToString();
    }
}

namespace Java.IO
{
    public interface ISerializable : Android.Runtime.IJavaObject
    {
    }
}
