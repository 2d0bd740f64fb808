// Stand-in for java.lang.Class: names the Java class of a peer type, taken from its [Register]
// attribute (the managed name where there is none).
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace Java.Lang
{
    public sealed class Class : Object
    {
        static readonly ConcurrentDictionary<string, Class> classes = new ConcurrentDictionary<string, Class>();

        Class(string name)
        {
            Name = name;
        }

        public string Name { get; }

        internal static Class ForType(Type type)
            => ForName(type.GetCustomAttribute<Java.Interop.JavaClassAttribute>()?.Name ?? type.GetCustomAttribute<Android.Runtime.RegisterAttribute>(false)?.Name ?? type.FullName);

        public static Class FromType(Type type) => ForType(type);

        internal static Class ForName(string name) => classes.GetOrAdd(name, n => new Class(n));
    }
}
