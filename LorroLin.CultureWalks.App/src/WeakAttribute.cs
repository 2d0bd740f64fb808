using System;

namespace LorroLin.CultureWalks.App
{
    /// <summary>
    /// Marks a field that refers back to an owner. The garbage collector already breaks such
    /// cycles on Android, so the mark changes nothing at run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class WeakAttribute : Attribute
    {
    }
}
