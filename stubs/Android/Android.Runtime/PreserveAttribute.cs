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

namespace Android.Runtime
{
    /// <summary>
    /// Marks a parameter, property or return value whose int is a bound Java enum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
