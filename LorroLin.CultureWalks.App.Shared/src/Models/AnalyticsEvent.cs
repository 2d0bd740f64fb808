/*
 * Describes one analytics event as a category plus free-form string key/value pairs, which callers
 * build and pass to the analytics service.
 */
using System.Collections.Generic;

namespace LorroLin.CultureWalks.App.Models
{
    public enum AnalyticsEventType
    {
        ScreenView,
        DeepLink,
        Message,
        WalkImage,
        PointOfInterestImage,
        Map,
        MapChangeView,
        Walks,
        PointOfInterest,
        ExternalLink,
        Audio,
        SocialShare,
        Featured,
        Community,
        Filter,
    }

    public class AnalyticsEvent
    {
        /// <summary>
        /// Entries are copied into the event's own dictionary, so later edits to the caller's
        /// dictionary do not change the event; null leaves it empty.
        /// </summary>
        public AnalyticsEvent(AnalyticsEventType type, Dictionary<string, string>? customData = null)
        {
            Type = type;

            if (customData != null)
            {
                foreach (var kvp in customData)
                    CustomData.Add(kvp.Key, kvp.Value);
            }
        }

        public AnalyticsEventType Type { get; }

        public Dictionary<string, string> CustomData { get; } = new Dictionary<string, string>();
    }
}
