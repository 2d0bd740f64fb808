// Stand-in for android.content.Intent and android.os.Bundle: an intent names an action or an
// activity class and carries extras.
using System;
using System.Collections.Generic;

namespace Android.Content
{
    public class Intent : Java.Lang.Object
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// packageContext is ignored and the component is kept as the type itself, not as a package
        /// and class name as on Android.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string Action { get; private set; }

        public string Type { get; private set; }

        public Android.Net.Uri Data { get; set; }

        internal Type Component { get; }

        /// <summary>
        /// Always a bundle, even with no extras; Android's getExtras gives null until an extra is
        /// added.
        /// </summary>
        public Android.OS.Bundle Extras { get; } = new Android.OS.Bundle();

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        /// <summary>
        /// Data is kept, while Android's setType clears any data set before.
        /// </summary>
        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras.PutString(name, value);
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            Extras.PutInt(name, value);
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras.PutParcelable(ExtraIntent, target);
            chooser.Extras.PutString(ExtraTitle, title);
            return chooser;
        }

        public string GetStringExtra(string name) => Extras.GetString(name);

        public int GetIntExtra(string name, int defaultValue) => Extras.GetInt(name, defaultValue);
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value) => values[key] = value;

        public void PutInt(string key, int value) => values[key] = value;

        public void PutParcelable(string key, Java.Lang.Object value) => values[key] = value;

        public Java.Lang.Object GetParcelable(string key) => values.TryGetValue(key, out var value) ? value as Java.Lang.Object : null;

        public string GetString(string key) => values.TryGetValue(key, out var value) ? value as string : null;

        public int GetInt(string key) => GetInt(key, 0);

        public int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var value) && value is int number ? number : defaultValue;

        public bool ContainsKey(string key) => values.ContainsKey(key);
    }
}
