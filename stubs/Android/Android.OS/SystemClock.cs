// Stand-in for android.os.SystemClock: milliseconds since the process started.
namespace Android.OS
{
    public static class SystemClock
    {
        static readonly System.Diagnostics.Stopwatch uptime = System.Diagnostics.Stopwatch.StartNew();

        public static long UptimeMillis() => uptime.ElapsedMilliseconds;
    }
}
