using System;
using System.Linq;
using static CultureWalks.Tests.App.HomeJobsTests;
using Android.App;
using Android.Content;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Services;
using Xunit;

namespace CultureWalks.Tests.App
{
    /// <summary>
    /// The walk jobs (intro, share, walking a tour, directions), through the app as the host
    /// starts it.
    /// </summary>
    [Collection("Device")]
    public class WalkJobsTests
    {
        /// <summary>
        /// Harbour Stories' introduction, used both to confirm its intro is open and to leave it
        /// again.
        /// </summary>
        const string HarbourIntroduction = "A short loop around the old harbour, where the city began.";
        /// <summary>
        /// The default start label; one walk keeps it and another replaces it with its own.
        /// </summary>
        const string StartLabel = "Start Walk & listen to audio guide";

        /// <summary>
        /// The running app's DataProvider, taken from its services, so the tests read the same
        /// tours the app shows.
        /// </summary>
        static DataProvider Data => (DataProvider)LorroLin.CultureWalks.App.Application.Instance.Services.GetService(typeof(DataProvider));

        /// <summary>
        /// Single fails the test if no tour, or more than one, has this name.
        /// </summary>
        static Tour Walk(string name) => Data.AppData.Tours.Single(t => t.Name == name);

        /// <summary>
        /// Home must be reached first so the Walks tab exists to tap; the walk is scrolled into
        /// view before it is tapped, and the test then waits for shownText.
        /// </summary>
        static void OpenIntro(string name, string shownText)
        {
            AppLaunchTests.WaitForHome();
            Assert.True(Device.Tap("Walks"));
            Assert.True(Shows(name));
            Assert.True(Device.ScrollTo(name));
            Assert.True(Device.Tap(name));
            Assert.True(Shows(shownText));
        }

        /// <summary>
        /// Leaves the intro and returns to the map, which is where OpenIntro's next call expects to
        /// start.
        /// </summary>
        static void CloseIntro(string shownText)
        {
            BackFrom(shownText);
            BackToMap();
        }

        /// <summary>
        /// The filter of the walk's large numbered marker layer, which shows the current stop.
        /// </summary>
        static string LargeMarkerFilter(Tour walk) => Device.RunOnMain(() =>
            ((Com.Mapbox.Mapboxsdk.Style.Layers.SymbolLayer)LorroLin.CultureWalks.App.Application.Instance.MapView.Style.NativeObject
                .GetLayer($"CultureWalks-tour-{walk.Id}-points-ordinal-layer-large"))?.Filter?.ToString());

        /// <summary>
        /// Polls for up to 20 s until the large marker filter matches this stop, with the id quoted
        /// as a string: for id 7 it expects ["==",["get","PointOfInterestId"],"7"].
        /// </summary>
        static bool Highlighted(Tour walk, int pointOfInterestId) =>
            Device.WaitUntil(() => LargeMarkerFilter(walk) == $"[\"==\",[\"get\",\"PointOfInterestId\"],\"{pointOfInterestId}\"]", TimeSpan.FromSeconds(20));

        [Fact]
        public void IntroShowsTheWalkAndItsStopsAndLoadsTheDirections()
        {
            OpenIntro("Harbour Stories", HarbourIntroduction);
            var screen = Device.Screen();
            // Bracketed entries are content descriptions: each stop gives its number, name and the
            // distance to the next stop, and the last stop says the walk ends there.
            foreach (var shown in new[] { "History", "Harbour Stories", "Convicts, ships and sandstone", "10 min", "639 m",
                "Start at the old wharf, follow the quay south to the bond store and finish at the customs steps.",
                "[1. Old Wharf. 383 m.]", "[2. Bond Store. 186 m.]", "[3. Customs Steps. You're at the end of the walk.]", StartLabel })
            {
                Assert.Contains(shown, screen);
            }
            Assert.True(Logged("screenview", "screenname", "Walk Landing - Harbour Stories Convicts, ships and sandstone"));
            // The directions are fetched after the intro opens, so the test polls the cache until
            // it holds at least one entry.
            Assert.True(Device.WaitUntil(() => Data.GetCachedTourDirectionsAsync(Walk("Harbour Stories").Id)?.Length > 0, TimeSpan.FromSeconds(20)));
            CloseIntro(HarbourIntroduction);
        }

        [Fact]
        public void IntroHidesThePillsWhenTheWalkSaysSoAndUsesTheWalksOwnStartLabel()
        {
            // This walk hides its pills, so its duration is absent, and it keeps the default start
            // label.
            OpenIntro("Quay to Cathedral", "From the water to the bells.");
            Assert.DoesNotContain("15 min", Device.Screen());
            Assert.Contains(StartLabel, Device.Screen());
            CloseIntro("From the water to the bells.");

            // This walk shows its pills but has its own start label in place of the default.
            OpenIntro("Laneway Art", "Small works hidden in the city's lanes.");
            Assert.Contains("Start the art walk", Device.Screen());
            Assert.DoesNotContain(StartLabel, Device.Screen());
            Assert.Contains("10 min", Device.Screen());
            CloseIntro("Small works hidden in the city's lanes.");
        }

        /// <summary>
        /// A finger drawn slowly from one point to another over half a second.
        /// </summary>
        static void Drag(float fromX, float fromY, float toX, float toY) => Device.RunOnMain(() =>
        {
            var decor = Device.TopActivity.Window.DecorView;
            var now = Android.OS.SystemClock.UptimeMillis();
            // Down at time 0, a Move at 250 ms halfway along, a Move at 500 ms at the end, then Up
            // there; for a drag from y 400 to 100, the middle Move is at y 250.
            foreach (var (action, part) in new[] { (Android.Views.MotionEventActions.Down, 0f), (Android.Views.MotionEventActions.Move, 0.5f), (Android.Views.MotionEventActions.Move, 1f), (Android.Views.MotionEventActions.Up, 1f) })
                decor.DispatchTouchEvent(Android.Views.MotionEvent.Obtain(now, now + (long)(500 * part), action, fromX + (toX - fromX) * part, fromY + (toY - fromY) * part, Android.Views.MetaKeyStates.None));
        });

        /// <summary>
        /// The y of the stop pager in window coordinates, used as the point where drags on the
        /// sheet begin.
        /// </summary>
        static int SheetTopInWindow() => Device.RunOnMain(() =>
        {
            var location = new int[2];
            Shown(Device.TopActivity.Window.DecorView).OfType<LorroLin.CultureWalks.App.Views.PointOfInterestPagerView>().Single().GetLocationInWindow(location);
            return location[1];
        });

        [Fact]
        public void AWalkStepsThroughItsStopsByOverviewMapAndSwipeWithDirectionsOnEachCard()
        {
            OpenIntro("Harbour Stories", HarbourIntroduction);
            var walk = Walk("Harbour Stories");
            // Turns the walk's stop entries into their points of interest, in walk order.
            var stop = walk.PointsOfInterest.Select(p => Data.AppData.PointsOfInterest.Single(i => i.Id == p.PointOfInterestId)).ToArray();
            Assert.True(Device.Tap(StartLabel));
            Assert.True(Shows("Head south along the quay for 200 m"));
            Assert.True(Logged("screenview", "screenname", "Walk Poi - Harbour Stories Convicts, ships and sandstone, Old Wharf"));
            Assert.True(Highlighted(walk, stop[0].Id));
            var style = LorroLin.CultureWalks.App.Application.Instance.MapView.Style;
            bool WalkLayersShown() => Device.RunOnMain(() => new[] { $"CultureWalks-tour-route-layer-{walk.Id}", $"CultureWalks-tour-{walk.Id}-points-ordinal-layer-small" }.All(id => style.GetLayer(id).Visible));
            Assert.True(WalkLayersShown());
            // Every stop must fall within the horizontal range checked here while the walk is
            // shown.
            foreach (var s in stop)
                Assert.InRange(OnMap(s.Latitude, s.Longitude).X, 0, 1080);

            // The second card is off the screen to the right; the overview strip shows every stop.
            Assert.True(Device.Tap("Bond Store"));
            Assert.True(Highlighted(walk, stop[1].Id));
            Assert.True(Logged("poi", "poi_number", "2"));
            // The overview strip follows the pager, bringing the second stop to the middle.
            var (scrolled, itemWidth) = Device.RunOnMain(() => Shown(Device.TopActivity.Window.DecorView).OfType<LorroLin.CultureWalks.App.Views.TourLinearOverview>().Single() is var overview
                ? (overview.ScrollView.ScrollX, overview.ContentItemWidth) : default);
            // A 5% margin either side of one item width: an item 200 wide allows a scroll of 190
            // to 210.
            Assert.InRange(scrolled, itemWidth * 0.95, itemWidth * 1.05);
            // The card tells this walk's own context and description for the stop, and the way on.
            var screen = Device.Screen();
            foreach (var shown in new[] { "Walk 200 m south along the quay.", "On this walk: the bond store as the colony's customs house.", "Continue south for 180 m" })
                Assert.Contains(shown, screen);
            // The card shows this walk's own text for the stop, and not the stop's general
            // description.
            Assert.DoesNotContain(stop[1].Description, screen);

            // The handle maximises the sheet from where it starts, then minimises it.
            int SheetTop() => Device.RunOnMain(() => Shown(Device.TopActivity.Window.DecorView).OfType<LorroLin.CultureWalks.App.Views.PointOfInterestPagerView>().Single().CurrentTop);
            // A smaller top is higher in the window, so maximising lowers the value and minimising
            // raises it.
            var startTop = SheetTop();
            // The label reads "maximised" before both taps: the second tap is made right after the
            // first, and the test only waits for the label to read "minimised" after that.
            Assert.True(Device.Tap("Toggle the walk viewer size. Currently maximised."));
            Device.WaitUntilSettled(TimeSpan.FromSeconds(5));
            Assert.True(SheetTop() < startTop);
            Assert.True(Device.Tap("Toggle the walk viewer size. Currently maximised."));
            Assert.True(Shows("[Toggle the walk viewer size. Currently minimised.]"));
            Assert.True(SheetTop() > startTop);
            // Dragged up slowly by 100 dp, the sheet stays where it is let go.
            var minimisedTop = SheetTop();
            // Both SheetTopInWindow calls run before the drag, so the start and the end are
            // measured from the same sheet position, 300 pixels apart.
            Drag(100, SheetTopInWindow() + 20, 100, SheetTopInWindow() - 280);
            // The sheet must stay within 2 pixels of where the drag left it.
            Assert.InRange(SheetTop(), minimisedTop - 102, minimisedTop - 98);

            var customsSteps = OnMap(stop[2].Latitude, stop[2].Longitude);
            // A tap on the third stop's map position selects it the same way as the strip and the
            // swipe do.
            Device.TapAt(customsSteps.X, customsSteps.Y);
            Assert.True(Highlighted(walk, stop[2].Id));
            // The home map under the walk takes no part in the tap.
            Device.WaitUntilSettled(TimeSpan.FromSeconds(5));
            // While the walk is shown, its layers are visible and the home marker layer is hidden.
            Assert.True(WalkLayersShown() && !Device.RunOnMain(() => style.GetLayer("CultureWalks-home-tours-small-marker-layer").Visible));

            var swipeY = SheetTopInWindow() + 100;
            // Swiping right across the sheet moves back one card, from the third stop to the
            // second.
            Drag(200, swipeY, 900, swipeY);
            Assert.True(Highlighted(walk, stop[1].Id));

            // Back to the intro, then straight to the last stop: the walk's map layers are reused.
            BackFrom("[Toggle the walk viewer size. Currently maximised.]");
            Assert.True(Shows("[3. Customs Steps. You're at the end of the walk.]"));
            Assert.True(Device.ScrollTo("3. Customs Steps. You're at the end of the walk."));
            // Taps the third stop from the intro's list, which opens the walk at that stop.
            Assert.True(Device.Tap("3. Customs Steps."));
            Assert.True(Highlighted(walk, stop[2].Id));
            // The large marker layer shows again, which it could not do unless the walk's layers
            // are reused.
            Assert.True(Device.WaitUntil(() => LorroLin.CultureWalks.App.Application.Instance.MapView.Style.GetLayer($"CultureWalks-tour-{walk.Id}-points-ordinal-layer-large").Visible, TimeSpan.FromSeconds(20)));
            BackFrom("[Toggle the walk viewer size. Currently maximised.]");

            // A walk that lists no stops still opens.
            var stops = walk.PointsOfInterest;
            // The walk is the app's own shared object, so its stops are put back even if an
            // assertion fails.
            try
            {
                walk.PointsOfInterest = Array.Empty<TourPointOfInterest>();
                Assert.True(Device.Tap(StartLabel));
                // The walk screen counts as open once the start label is gone and the up button is
                // shown.
                Assert.True(Device.WaitUntil(() => !Device.Screen().Contains(StartLabel) && Device.Screen().Contains("[Navigate up.]"), TimeSpan.FromSeconds(20)));
                Device.WaitUntilSettled(TimeSpan.FromSeconds(5));
                Device.Back();
                Assert.True(Shows(StartLabel));
            }
            finally
            {
                walk.PointsOfInterest = stops;
            }
            CloseIntro(HarbourIntroduction);
        }

        [Fact]
        public void SharingAWalkOffersItsShareLinkWithItsNameAsSubject()
        {
            OpenIntro("Harbour Stories", HarbourIntroduction);
            // The intents started so far are counted, so the share can be detected as the next
            // intent.
            var before = Device.StartedIntents.Count;
            Assert.True(Device.Tap("Share"));
            Assert.True(Device.WaitUntil(() => Device.StartedIntents.Count > before, TimeSpan.FromSeconds(20)));
            var chooser = Device.StartedIntents.Last();
            Assert.Equal(Intent.ActionChooser, chooser.Action);
            Assert.Equal(LorroLin.CultureWalks.App.Strings.ShareTourPrompt, chooser.GetStringExtra(Intent.ExtraTitle));
            // The chooser carries the actual send intent in its ExtraIntent extra.
            var send = (Intent)chooser.Extras.GetParcelable(Intent.ExtraIntent);
            Assert.Equal(Intent.ActionSend, send.Action);
            Assert.Equal(Data.GetTourShareUrl(Walk("Harbour Stories")), send.GetStringExtra(Intent.ExtraText));
            Assert.Equal("Harbour Stories", send.GetStringExtra(Intent.ExtraSubject));

            // A stop card shares its walk too.
            Assert.True(Device.Tap(StartLabel));
            Assert.True(Shows("Head south along the quay for 200 m"));
            before = Device.StartedIntents.Count;
            // The card's Share may lie below what is shown, so it is scrolled to before the tap.
            Assert.True(Device.ScrollTo("Share"));
            Assert.True(Device.Tap("Share"));
            Assert.True(Device.WaitUntil(() => Device.StartedIntents.Count > before, TimeSpan.FromSeconds(20)));
            Assert.Equal(Data.GetTourShareUrl(Walk("Harbour Stories")), ((Intent)Device.StartedIntents.Last().Extras.GetParcelable(Intent.ExtraIntent)).GetStringExtra(Intent.ExtraText));
            // The share from a stop card is logged with the stop's name.
            Assert.True(Logged("walks", "poi_name", "Old Wharf"));
            BackFrom("Head south along the quay for 200 m");
            CloseIntro(HarbourIntroduction);
        }
    }
}
