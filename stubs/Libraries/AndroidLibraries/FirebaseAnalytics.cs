// Stand-in for Firebase Analytics (an analytics service, not rebuilt): logged events are kept
// in order, with their parameters, and sent nowhere.
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        static readonly FirebaseAnalytics instance = new FirebaseAnalytics();
        readonly List<(string Name, Bundle Parameters)> loggedEvents = new List<(string, Bundle)>();

        public static FirebaseAnalytics GetInstance(Context context) => instance;

        public IReadOnlyList<(string Name, Bundle Parameters)> LoggedEvents
        {
            get
            {
                lock (loggedEvents) return loggedEvents.ToArray();
            }
        }

        public void LogEvent(string name, Bundle parameters)
        {
            lock (loggedEvents) loggedEvents.Add((name, parameters));
        }
    }
}
