// Stand-in for the platform's android.R ids used by the code, with the platform's values, and
// android.util.StateSet.
using System.Collections.Generic;

namespace Android
{
    public sealed class Resource
    {
        public sealed class Attribute
        {
            public const int StateEnabled = 16842910;
            public const int StateChecked = 16842912;
            public const int StateSelected = 16842913;
            public const int StatePressed = 16842919;
            public const int ActionBarSize = 16843499;
        }

        public sealed class Id
        {
            public const int Content = 16908290;
        }
    }
}

namespace Android.Util
{
    public static class StateSet
    {
        public static IList<int> WildCard { get; } = new int[0];
    }
}
