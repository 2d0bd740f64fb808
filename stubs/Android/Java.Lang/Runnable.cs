// Stand-in for java.lang.Runnable, Runtime and the Java exception base types.
using System;

namespace Java.Lang
{
    public interface IRunnable
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        readonly Action handler;

        public Runnable(Action handler)
        {
            this.handler = handler;
        }

        public void Run() => handler();
    }

    public class Runtime : Object
    {
        static readonly Runtime runtime = new Runtime();

        public static Runtime GetRuntime() => runtime;

        public int AvailableProcessors() => Environment.ProcessorCount;
    }

    public class Throwable : System.Exception, Android.Runtime.IJavaObject
    {
        IntPtr handle;

        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public IntPtr Handle => handle != IntPtr.Zero ? handle : (handle = Android.Runtime.JNIEnv.NewRef(this));

        /// <summary>
        /// Does nothing here, where in Xamarin.Android disposing a throwable releases the reference
        /// to its Java object.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// A .NET exception as a Java throwable, keeping its message and stack trace text.
        /// </summary>
        public static Throwable FromException(System.Exception e) => e as Throwable ?? new Throwable(e.Message, e);
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class IllegalStateException : Exception
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message)
        {
        }
    }

    public class EOFException : IOException
    {
        public EOFException(string message) : base(message)
        {
        }
    }
}

namespace Java.Lang
{
    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message)
        {
        }
    }
}
