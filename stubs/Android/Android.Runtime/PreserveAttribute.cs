// Stand-in for Android.Runtime.PreserveAttribute: tells the Android linker to keep a member.
// There is no linker here, so it only marks.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
