// Stand-in for java.lang.Class: names the Java class of a peer type, taken from its [Register]
// attribute (the managed name where there is none).
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace Java.Lang
{
    public sealed class Class : Object
    {
        static readonly ConcurrentDictionary<Type, Class> classes = new ConcurrentDictionary<Type, Class>();

        Class(Type type)
        {
            Type = type;
            Name = type.GetCustomAttribute<Android.Runtime.RegisterAttribute>(false)?.Name ?? type.FullName;
        }

        internal Type Type { get; }

        public string Name { get; }

        internal static Class ForType(Type type) => classes.GetOrAdd(type, t => new Class(t));
    }
}
