/*
 * Sends app analytics events to Firebase Analytics, and does nothing when the
 * FirebaseAnalyticsEnabled setting is off. Each event type maps to a Firebase event name, and
 * types without a name are skipped. The custom data of each event is logged and then copied into a
 * Bundle of string parameters under the same keys. Screen views are built as ordinary events with
 * two custom keys. Errors are caught per event and again around the loop, so tracking never throws
 * to the caller.
 */
namespace LorroLin.CultureWalks.App.Services;

using Android.App;
using Android.OS;
using LorroLin.CultureWalks.App.Models;
using Firebase.Analytics;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

public class FirebaseAnalyticsService : IAnalyticsService
{
    public FirebaseAnalyticsService(ILogger<FirebaseAnalyticsService> logger,
        ISettings settings)
    {
        Log = logger;
        Settings = settings;
        // The Firebase instance is taken from the application context once, when the service is
        // constructed.
        Analytics = FirebaseAnalytics.GetInstance(Application.Context);
    }

    private ILogger Log { get; }

    private ISettings Settings { get; }

    private FirebaseAnalytics Analytics { get; }

    /// <summary>
    /// Copies one custom-data entry into the bundle as a string; a key not found in the event
    /// leaves the bundle unchanged.
    /// </summary>
    private void AddCustomDataAsParameter(AnalyticsEvent evt,
        string sourceKey, Bundle parameters, string targetKey)
    {
        if (!Settings.FirebaseAnalyticsEnabled)
        {
            return;
        }

        if (evt.CustomData.TryGetValue(sourceKey, out var value))
        {
            parameters.PutString(targetKey, value);
        }
    }

    private string GetNameForEventType(AnalyticsEventType eventType)
    {
        // Unmapped types give null, which TrackEvents treats as "do not send".
        return eventType switch
        {
            AnalyticsEventType.ScreenView => "screenview",
            AnalyticsEventType.DeepLink => "deep_link",
            AnalyticsEventType.Message => "message",
            AnalyticsEventType.WalkImage => "walk_image",
            AnalyticsEventType.PointOfInterestImage => "poi_image",
            AnalyticsEventType.Map => "map",
            AnalyticsEventType.MapChangeView => "map_change_view",
            AnalyticsEventType.Walks => "walks",
            AnalyticsEventType.PointOfInterest => "poi",
            AnalyticsEventType.ExternalLink => "external_link",
            AnalyticsEventType.Audio => "audio",
            AnalyticsEventType.SocialShare => "social_share",
            AnalyticsEventType.Featured => "featured",
            AnalyticsEventType.Community => "community",
            AnalyticsEventType.Filter => "filter",
            _ => null
        };
    }

    /// <summary>
    /// Each read returns a new array of the campaign query keys.
    /// </summary>
    public string[] DeepLinkTags => new string[]
    {
        "utm_campaign", "utm_source",
        "utm_medium", "utm_content", "utm_term"
    };

    public void TrackScreenView(string screenName, string className)
    {
        if (!Settings.FirebaseAnalyticsEnabled)
        {
            return;
        }

        // The screen name and class travel as custom data under "screenname" and "screenclass".
        TrackEvents(new AnalyticsEvent(AnalyticsEventType.ScreenView,
            new()
            {
                ["screenname"] = screenName,
                ["screenclass"] = className
            }));
    }

    public void TrackEvents(params AnalyticsEvent[] events)
    {
        if (!Settings.FirebaseAnalyticsEnabled)
        {
            return;
        }

        // The inner try isolates each event, so one failing event does not stop the rest; the
        // outer try also covers failures in the loop itself.
        try
        {
            foreach (var evt in events)
            {
                try
                {
                    var name = GetNameForEventType(evt.Type);
                    if (name != null)
                    {
                        // Gives lines such as " - screenname = Home" joined by newlines, used only
                        // for the debug log.
                        var parametersString = string.Join("\n",
                            evt.CustomData.Select(i => " - " + i.Key + " = " + i.Value));
                        Log.Debug($"Tracking event type '{evt.Type}', name '{name}', " +
                                  $"params: {parametersString}.");
                        var parameters = new Bundle();
                        foreach (var customData in evt.CustomData)
                        {
                            // Source and target keys are the same, so parameter names match the
                            // custom-data keys.
                            AddCustomDataAsParameter(evt, customData.Key, parameters, customData.Key);
                        }

                        Analytics.LogEvent(name, parameters);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error($"TrackEvents failed for event {evt?.Type}.", ex);
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error("TrackEvents failed.", ex);
        }
    }
}
