/*
 * Lets a screen report its analytics name, with the class name defaulting to the runtime type's
 * name.
 */
namespace LorroLin.CultureWalks.App.Models
{
    public interface IAnalyticsScreenViewProvider
    {
        string ScreenName { get; }
        string ClassName => GetType().Name;
    }
}
