// Stand-in for android.util.Log: the device's log is standard error, one line a message with
// its priority letter and tag, as logcat shows it.
namespace Android.Util
{
    public static class Log
    {
        static readonly object gate = new object();

        static int Write(char priority, string tag, string msg)
        {
            lock (gate) System.Console.Error.WriteLine($"{priority}/{tag}: {msg}");
            return 0;
        }

        public static int Verbose(string tag, string msg) => Write('V', tag, msg);
        public static int Debug(string tag, string msg) => Write('D', tag, msg);
        public static int Info(string tag, string msg) => Write('I', tag, msg);
        public static int Warn(string tag, string msg) => Write('W', tag, msg);
        public static int Error(string tag, string msg) => Write('E', tag, msg);
    }
}
