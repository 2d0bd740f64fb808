// Stand-in for Java.Interop's peer members, as generated JNI bindings call them. There is no JVM:
// a JNI reference is an entry in the handle table (Android.Runtime.JNIEnv), the Java class is a
// managed stand-in marked [JavaClass], and a method id "name.(signature)" runs the stand-in's
// member marked with the same [JavaMethod] id (see JavaSide).
using System;
using Android.Runtime;

namespace Java.Interop
{
    public interface IJavaPeerable
    {
        JniObjectReference PeerReference { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class JavaTypeParametersAttribute : Attribute
    {
        public JavaTypeParametersAttribute(string[] typeParameters)
        {
            TypeParameters = typeParameters;
        }

        public string[] TypeParameters { get; }
    }

    /// <summary>
    /// Marks a managed stand-in of a Java class (not an Android API).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public JavaClassAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// Marks the member of a Java class stand-in that answers a method id, "name.(signature)";
    /// constructors answer "&lt;init&gt;.(signature)".
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = true)]
    public sealed class JavaMethodAttribute : Attribute
    {
        public JavaMethodAttribute(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public struct JniObjectReference
    {
        public JniObjectReference(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }

        public bool IsValid => Handle != IntPtr.Zero;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit)]
    public struct JniArgumentValue
    {
        [System.Runtime.InteropServices.FieldOffset(0)] internal bool z;
        [System.Runtime.InteropServices.FieldOffset(0)] internal sbyte b;
        [System.Runtime.InteropServices.FieldOffset(0)] internal char c;
        [System.Runtime.InteropServices.FieldOffset(0)] internal short s;
        [System.Runtime.InteropServices.FieldOffset(0)] internal int i;
        [System.Runtime.InteropServices.FieldOffset(0)] internal long j;
        [System.Runtime.InteropServices.FieldOffset(0)] internal float f;
        [System.Runtime.InteropServices.FieldOffset(0)] internal double d;
        [System.Runtime.InteropServices.FieldOffset(0)] internal IntPtr l;

        public JniArgumentValue(bool value) : this() => z = value;
        public JniArgumentValue(sbyte value) : this() => b = value;
        public JniArgumentValue(char value) : this() => c = value;
        public JniArgumentValue(short value) : this() => s = value;
        public JniArgumentValue(int value) : this() => i = value;
        public JniArgumentValue(long value) : this() => j = value;
        public JniArgumentValue(float value) : this() => f = value;
        public JniArgumentValue(double value) : this() => d = value;
        public JniArgumentValue(IntPtr value) : this() => l = value;
        public JniArgumentValue(JniObjectReference value) : this() => l = value.Handle;
    }

    public class JniType
    {
        internal JniType(string name)
        {
            Name = name;
            PeerReference = new JniObjectReference(JNIEnv.ClassHandle(name));
        }

        public string Name { get; }

        public JniObjectReference PeerReference { get; }
    }

    public class JniPeerMembers
    {
        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerType = new JniType(jniPeerTypeName);
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
        }

        public JniType JniPeerType { get; }

        public Type ManagedPeerType { get; }

        public JniInstanceMethods InstanceMethods { get; }

        public JniStaticMethods StaticMethods { get; }

        public sealed unsafe class JniInstanceMethods
        {
            readonly JniPeerMembers members;

            internal JniInstanceMethods(JniPeerMembers members)
            {
                this.members = members;
            }

            /// <summary>
            /// Self must be a Java.Lang.Object, whose Handle names the target; the real members
            /// take any IJavaPeerable through its PeerReference.
            /// </summary>
            object Call(string id, IJavaPeerable self, JniArgumentValue* args)
                => JavaSide.Call(JNIEnv.Target(((Java.Lang.Object)self).Handle), members.JniPeerType.Name, id, JavaSide.Arguments(id, args));

            public JniObjectReference InvokeAbstractObjectMethod(string id, IJavaPeerable self, JniArgumentValue* args) => JavaSide.Reference(Call(id, self, args));
            public JniObjectReference InvokeVirtualObjectMethod(string id, IJavaPeerable self, JniArgumentValue* args) => JavaSide.Reference(Call(id, self, args));
            /// <summary>
            /// Nonvirtual calls dispatch the same way as virtual ones here, while real JNI
            /// nonvirtual calls run the declaring class's method and skip overrides.
            /// </summary>
            public JniObjectReference InvokeNonvirtualObjectMethod(string id, IJavaPeerable self, JniArgumentValue* args) => JavaSide.Reference(Call(id, self, args));
            public void InvokeAbstractVoidMethod(string id, IJavaPeerable self, JniArgumentValue* args) => Call(id, self, args);
            public void InvokeVirtualVoidMethod(string id, IJavaPeerable self, JniArgumentValue* args) => Call(id, self, args);
            public void InvokeNonvirtualVoidMethod(string id, IJavaPeerable self, JniArgumentValue* args) => Call(id, self, args);
            public bool InvokeAbstractBooleanMethod(string id, IJavaPeerable self, JniArgumentValue* args) => (bool)Call(id, self, args);
            public bool InvokeVirtualBooleanMethod(string id, IJavaPeerable self, JniArgumentValue* args) => (bool)Call(id, self, args);
            public int InvokeAbstractInt32Method(string id, IJavaPeerable self, JniArgumentValue* args) => Convert.ToInt32(Call(id, self, args));
            public int InvokeVirtualInt32Method(string id, IJavaPeerable self, JniArgumentValue* args) => Convert.ToInt32(Call(id, self, args));
            public double InvokeAbstractDoubleMethod(string id, IJavaPeerable self, JniArgumentValue* args) => Convert.ToDouble(Call(id, self, args));
            public double InvokeVirtualDoubleMethod(string id, IJavaPeerable self, JniArgumentValue* args) => Convert.ToDouble(Call(id, self, args));
            public double InvokeNonvirtualDoubleMethod(string id, IJavaPeerable self, JniArgumentValue* args) => Convert.ToDouble(Call(id, self, args));

            /// <summary>
            /// Makes the Java object a new peer stands for: an instance of the peer type's Java
            /// class, made by its constructor of that signature.
            /// </summary>
            public JniObjectReference StartCreateInstance(string constructorSignature, Type type, JniArgumentValue* args)
            {
                var id = "<init>." + constructorSignature;
                return JavaSide.Reference(JavaSide.Call(null, members.JniPeerType.Name, id, JavaSide.Arguments(id, args)));
            }

            /// <summary>
            /// Empty: StartCreateInstance has already run the constructor, and its type argument is
            /// ignored, so a managed subclass gets an instance of the peer type's own Java class.
            /// </summary>
            public void FinishCreateInstance(string constructorSignature, IJavaPeerable self, JniArgumentValue* args)
            {
            }
        }

        public sealed unsafe class JniStaticMethods
        {
            readonly JniPeerMembers members;

            internal JniStaticMethods(JniPeerMembers members)
            {
                this.members = members;
            }

            object Call(string id, JniArgumentValue* args) => JavaSide.Call(null, members.JniPeerType.Name, id, JavaSide.Arguments(id, args));

            public JniObjectReference InvokeObjectMethod(string id, JniArgumentValue* args) => JavaSide.Reference(Call(id, args));
            public void InvokeVoidMethod(string id, JniArgumentValue* args) => Call(id, args);
            public bool InvokeBooleanMethod(string id, JniArgumentValue* args) => (bool)Call(id, args);
            public int InvokeInt32Method(string id, JniArgumentValue* args) => Convert.ToInt32(Call(id, args));
            public double InvokeDoubleMethod(string id, JniArgumentValue* args) => Convert.ToDouble(Call(id, args));
        }
    }
}
