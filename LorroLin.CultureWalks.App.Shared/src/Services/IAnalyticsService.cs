/*
 * Contract for recording analytics events and screen views; the default overload takes a provider
 * and forwards its screen name and class name to the string overload.
 */
using LorroLin.CultureWalks.App.Models;

namespace LorroLin.CultureWalks.App.Services
{
    public interface IAnalyticsService
    {
        string[] DeepLinkTags { get; }

        void TrackEvents(params AnalyticsEvent[] events);

        void TrackScreenView(string screenName, string className);

        void TrackScreenView(IAnalyticsScreenViewProvider screenViewProvider)
            => TrackScreenView(screenViewProvider.ScreenName, screenViewProvider.ClassName);
    }
}
