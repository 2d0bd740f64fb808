/*
 * Drives the place detail screen through the running app. Each test opens a place from the Places
 * list and checks one area of the screen: its text, slideshow, gallery, audio and read-aloud
 * buttons, link and transcript sheets, linked walks or mini-map. It then goes back to the home map
 * through CloseSheet and CloseDetail, so the next test in the shared Device collection starts from
 * the same place. Find searches the top activity's shown views on the main thread, and Service
 * reads from the app's service container. Shows, Logged, Shown, TapOn, BackFrom and BackToMap come
 * in through the static import of HomeJobsTests.
 */
using System;
using System.Linq;
using Android.App;
using LorroLin.CultureWalks.App.Services;
using Xunit;
using static CultureWalks.Tests.App.HomeJobsTests;

namespace CultureWalks.Tests.App
{
    /// <summary>
    /// The point-of-interest detail's jobs, through the app as the host starts it.
    /// </summary>
    [Collection("Device")]
    public class PointOfInterestJobsTests
    {
        /// <summary>
        /// The timeout passed to this class's own waits; a wait that runs out returns false and the
        /// surrounding Assert.True fails.
        /// </summary>
        static readonly TimeSpan Patience = TimeSpan.FromSeconds(20);

        /// <summary>
        /// True once the text has left the screen, false if it is still there after Patience.
        /// </summary>
        static bool Gone(string text) => Device.WaitUntil(() => !Device.Screen().Contains(text), Patience);

        /// <summary>
        /// Takes the last match in a depth-first walk of the shown views, so a view inside an
        /// overlay added after the detail wins over one in the detail. With no match argument, any
        /// shown view of type T qualifies. Last throws when nothing matches, which fails the test.
        /// </summary>
        static T Find<T>(Func<T, bool> match = null) where T : Android.Views.View => Device.RunOnMain(() =>
            Shown(Device.TopActivity.Window.DecorView).OfType<T>().Last(v => match == null || match(v)));

        static void ScrollAndTap(string text)
        {
            // Scrolls first because the target may be below the visible part of the detail.
            Assert.True(Device.ScrollTo(text));
            Assert.True(Device.Tap(text));
        }

        /// <summary>
        /// Unlike GetRequiredService, GetService yields null for a missing registration, and that
        /// null is cast to T.
        /// </summary>
        static T Service<T>() => (T)LorroLin.CultureWalks.App.Application.Instance.Services.GetService(typeof(T));

        static void OpenPlace(string name)
        {
            AppLaunchTests.WaitForHome();
            // Places are reached through the Places tab, and the read-aloud button marks the
            // detail as fully shown.
            Assert.True(Device.Tap("Places"));
            Assert.True(Shows(name));
            Assert.True(Device.Tap(name));
            Assert.True(Shows("Play audio description"));
        }

        /// <summary>
        /// Back from the detail to the places list, then to the map.
        /// </summary>
        static void CloseDetail()
        {
            // The detail is recognised by its read-aloud button when going back from it.
            BackFrom("Play audio description");
            BackToMap();
        }

        static void CloseSheet(string shownText)
        {
            // The text passed in is what must disappear to prove the sheet closed; the tests pass
            // the close button's accessibility string.
            Assert.True(Device.Tap("Close"));
            Assert.True(Gone(shownText));
        }

        [Fact]
        public void DetailShowsAPlaceWithItsMediaLinksMapAndWalks()
        {
            OpenPlace("Old Wharf");
            var screen = Device.Screen().ToList();
            var expected = new[] { "History", "Old Wharf", "The wharf in 1870.", "At the northern end of the quay.", "Narrated by a local historian.",
                "Play audio presentation", "Transcript", "The first timber wharf stood here. Ships unloaded wool and wheat. The wharf burned in 1890.",
                "Play audio description", "Search the Dictionary of Sydney", "Find out more on the Walks page (opens in new browser)", "Harbour Stories", "Quay to Cathedral" };
            // Keeps only the expected lines found on screen and orders them by screen position.
            // Equality with the full list means every line is present and they appear in exactly
            // this order.
            Assert.Equal(expected, expected.Where(screen.Contains).OrderBy(screen.IndexOf));
            // The slideshow must have been laid out with a non-zero height.
            Assert.True(Device.RunOnMain(() => Find<LorroLin.CultureWalks.App.Views.PointOfInterestSlideshow>().Height > 0));
            // Opening the detail logs a "poi" event that names the place.
            Assert.True(Logged("poi", "poi_name", "Old Wharf"));
            CloseDetail();
        }

        [Fact]
        public void SlideshowCaptionAndDotsFollowThePageAlsoAfterTheScreenReappears()
        {
            OpenPlace("Old Wharf");
            var pager = Find<AndroidX.ViewPager2.Widget.ViewPager2>();
            var dots = Find<LorroLin.CultureWalks.App.Support.PageControl>();
            // Paging to the second image must switch the caption to that image's caption and move
            // the dots to page 1.
            Device.RunOnMain(() => pager.CurrentItem = 1);
            Assert.True(Shows("Bond store facade."));
            Assert.Equal(1, Device.RunOnMain(() => dots.CurrentPage));

            // Opening a walk and coming back makes the detail reappear. The same pager and dots
            // found before must still stay in step afterwards.
            ScrollAndTap("Quay to Cathedral");
            Assert.True(Shows("Start Walk & listen to audio guide"));
            Device.Back();
            Assert.True(Gone("Start Walk & listen to audio guide"));

            Device.RunOnMain(() => pager.CurrentItem = 0);
            Assert.True(Shows("The wharf in 1870."));
            Assert.Equal(0, Device.RunOnMain(() => dots.CurrentPage));
            CloseDetail();
        }

        [Fact]
        public void GalleryOpensAtTheTappedImagePagesWithCaptionsAndCloses()
        {
            OpenPlace("Old Wharf");
            var pager = Find<AndroidX.ViewPager2.Widget.ViewPager2>();
            Device.RunOnMain(() => pager.CurrentItem = 1);
            Assert.True(Shows("Bond store facade."));
            // The tappable image is the one whose grandparent is the slideshow's pager, that is,
            // an image on one of its pages.
            TapOn(Find<Android.Widget.ImageView>(v => v.Clickable && pager == v.Parent?.Parent));
            // The gallery opens as an activity of its own, so the wait is for the top activity to
            // change.
            Assert.True(Device.WaitUntil(() => Device.TopActivity is not LorroLin.CultureWalks.App.ApplicationActivity, Patience));
            var gallery = Find<AndroidX.ViewPager.Widget.ViewPager>();
            // The gallery must open on the tapped image, here page 1.
            Assert.Equal(1, Device.RunOnMain(() => gallery.CurrentItem));
            Assert.True(Shows("Bond store facade."));

            Device.RunOnMain(() => gallery.CurrentItem = 0);
            Assert.True(Shows("The wharf in 1870."));
            Assert.True(Logged("poi_image", "image", "1"));
            // The gallery's close button is labelled with a trailing full stop, unlike the sheets'
            // Close.
            Assert.True(Device.Tap("Close."));
            Assert.True(Device.WaitUntil(() => Device.TopActivity is LorroLin.CultureWalks.App.ApplicationActivity, Patience));
            Assert.True(Shows("Play audio description"));
            CloseDetail();

            // A place that lists its images out of id order opens the tapped one too.
            var place = Service<DataProvider>().AppData.PointsOfInterest.Single(p => p.Name == "Old Wharf");
            // The order is now image 2 then image 1, so the first page shows image 2, whose
            // caption is "Bond store facade.". The gallery must open on that image and not on
            // image 1.
            place.ImageIds = new[] { 2, 1 };
            try
            {
                OpenPlace("Old Wharf");
                // The detail is built again when reopened, so the pager is found again.
                pager = Find<AndroidX.ViewPager2.Widget.ViewPager2>();
                TapOn(Find<Android.Widget.ImageView>(v => v.Clickable && pager == v.Parent?.Parent));
                Assert.True(Device.WaitUntil(() => Device.TopActivity is not LorroLin.CultureWalks.App.ApplicationActivity, Patience));
                Assert.True(Shows("Bond store facade."));
                Assert.DoesNotContain("The wharf in 1870.", Device.Screen());
                Assert.True(Device.Tap("Close."));
                Assert.True(Device.WaitUntil(() => Device.TopActivity is LorroLin.CultureWalks.App.ApplicationActivity, Patience));
                CloseDetail();
            }
            finally
            {
                // Runs even if an assertion fails, so the shared data keeps the 1, 2 order that
                // the other tests expect.
                place.ImageIds = new[] { 1, 2 };
            }
        }

        /// <summary>
        /// Play, pause and play again with the button labelled "Play/Pause " + what; when done the
        /// label is back to Play.
        /// </summary>
        static void PlayPauseAndResume(string what, Func<bool> playing)
        {
            // Each check on playing runs at once, with no wait, so pausing and resuming have to
            // take effect by the time the tap returns. The final wait covers playback running to
            // its end and the label going back to Play.
            ScrollAndTap("Play " + what);
            Assert.True(Device.WaitUntil(playing, Patience));
            Assert.True(Device.Tap("Pause " + what));
            Assert.True(Shows("Play " + what));
            Assert.False(playing());
            Assert.True(Device.Tap("Play " + what));
            Assert.True(playing());
            Assert.True(Device.WaitUntil(() => !playing() && Device.Screen().Contains("Play " + what), Patience));
        }

        [Fact]
        public void AudioPresentationPlaysPausesResumesAndResetsWhenDone()
        {
            OpenPlace("Old Wharf");
            // Playing state is read from the registered IAudioPlayer.
            PlayPauseAndResume("audio presentation", () => Service<IAudioPlayer>().IsPlaying);
            // Both the pause and the natural end of playback are logged as audio actions.
            Assert.True(Logged("audio", "action", "Pause"));
            Assert.True(Logged("audio", "action", "Complete"));
            CloseDetail();
        }

        [Fact]
        public void TranscriptOpensInTheSheetBrowser()
        {
            OpenPlace("Old Wharf");
            ScrollAndTap("Transcript");
            // The place name shows twice once the sheet is open: once on the detail and once on
            // the sheet.
            Assert.True(Device.WaitUntil(() => Device.Screen().Count(l => l == "Old Wharf") == 2, Patience));
            // The transcript sheet's web view reports about:blank rather than a web address.
            Assert.Equal("about:blank", Device.RunOnMain(() => Find<Android.Webkit.WebView>().Url));
            CloseSheet("[Close.\n .]");
            CloseDetail();
        }

        [Fact]
        public void DescriptionIsReadAloudPausedResumedAndResetWhenDone()
        {
            OpenPlace("Old Wharf");
            PlayPauseAndResume("audio description", () => Service<ITextToSpeechService>().IsSpeaking);
            // The text read aloud is the place name, a newline, then the description.
            Assert.Equal("Old Wharf\nThe first timber wharf stood here. Ships unloaded wool and wheat. The wharf burned in 1890.", Service<ITextToSpeechService>().CurrentText);
            CloseDetail();
        }

        [Fact]
        public void NewTextIsReadFromItsFirstSentenceAfterAPausedOne()
        {
            AppLaunchTests.WaitForHome();
            var speech = Service<ITextToSpeechService>();
            var completed = new System.Threading.ManualResetEventSlim();
            // Completion is signalled through this event so the test can wait on it with a
            // timeout.
            speech.SpeakingCompleted += (s, e) => completed.Set();
            Device.RunOnMain(() => speech.InitAsync("A. This second sentence is still being spoken when it is paused.")).Wait(Patience);
            Device.RunOnMain(speech.Speak);
            // After 300 ms the short first sentence is done and the second is still being spoken
            // when the pause comes.
            System.Threading.Thread.Sleep(300);
            Device.RunOnMain(speech.PauseSpeaking);

            // New text replaces the paused text. Completion within Patience shows that it is
            // spoken through from its start.
            Device.RunOnMain(() => speech.InitAsync("Short.")).Wait(Patience);
            Device.RunOnMain(speech.Speak);
            Assert.True(completed.Wait(Patience));
        }

        [Fact]
        public void LinkButtonOpensTheInAppBrowserAndIsTracked()
        {
            OpenPlace("Old Wharf");
            ScrollAndTap("Search the Dictionary of Sydney");
            // The tap is logged as an external_link event under the button's label.
            Assert.True(Logged("external_link", "action", "Search the Dictionary of Sydney"));
            // The sheet's web view loads asynchronously, so the test waits until its address
            // becomes the link's target.
            Assert.True(Device.WaitUntil(() => Device.RunOnMain(() => Find<Android.Webkit.WebView>().Url) == "https://dictionary.example/old-wharf", Patience));
            CloseSheet("[Close.\n .]");
            CloseDetail();
        }

        [Fact]
        public void FeaturedInWalkOpensItsIntro()
        {
            OpenPlace("Old Wharf");
            ScrollAndTap("Harbour Stories");
            Assert.True(Shows("Start Walk & listen to audio guide"));
            // Opening the walk intro logs a "walks" event that names the walk.
            Assert.True(Logged("walks", "walk_name", "Harbour Stories"));
            Device.Back();
            Assert.True(Gone("Start Walk & listen to audio guide"));
            CloseDetail();
        }

        [Fact]
        public void MiniMapOpensThePlacesMapWithItsMarker()
        {
            OpenPlace("Old Wharf");
            var home = LorroLin.CultureWalks.App.Application.Instance.MapView.Map;
            // The mini-map is matched by being clickable and exactly 600 pixels high, and it must
            // have two children.
            var miniMap = Find<WelbeBex.Xplat.UI.Droid.XContainerView>(v => v.Clickable && v.Height == 200 * 3);
            Assert.True(Device.RunOnMain(() => miniMap.ChildCount == 2));
            // The mini-map sits just above the read-aloud button.
            Assert.True(Device.ScrollTo("Play audio description"));
            TapOn(miniMap);
            // The map sheet shows the place name a second time, above the detail.
            Assert.True(Device.WaitUntil(() => Device.Screen().Count(l => l == "Old Wharf") == 2, Patience));
            var map = Find<LorroLin.CultureWalks.App.Views.MapView>();
            // The sheet's map needs time to load its style, so the test waits for the point layer
            // to appear.
            Assert.True(Device.WaitUntil(() => Device.RunOnMain(() => map.Map?.Style?.GetLayer("point-detail-map-layer") != null), Patience));
            // The sheet has its own map instance and does not reuse the home map.
            Assert.NotSame(home, map.Map);
            // The sheet's camera must sit at zoom 17, to three decimals.
            Assert.Equal(17, Device.RunOnMain(() => map.Map.CameraPosition.Zoom), 3);
            CloseSheet("[Close.\n .]");
            CloseDetail();
        }
            [Fact]
        public void EachPlaceShowsTheButtonsAndCaptionsItsDataHas()
        {
            OpenPlace("Bond Store");
            var screen = Device.Screen();
            // On this place the caption and the extra info are joined by a newline into one line
            // of text.
            Assert.Contains("Bond store facade.\nOpen to the public on weekends.", screen);
            Assert.Contains("Opening hours", screen);
            // This place has no audio presentation and no Share button, so neither appears.
            Assert.DoesNotContain("Play audio presentation", screen);
            Assert.DoesNotContain("Share", screen);
            // The second image has no caption: the extra info stays alone.
            Device.RunOnMain(() => Find<AndroidX.ViewPager2.Widget.ViewPager2>().CurrentItem = 1);
            Assert.True(Shows("Open to the public on weekends."));
            CloseDetail();

            OpenPlace("Lane Mural");
            // This place's link button has a different label, and the other place's label is
            // absent.
            Assert.Contains("See more on City Art", Device.Screen());
            Assert.DoesNotContain("Search the Dictionary of Sydney", Device.Screen());
            CloseDetail();
        }

        [Fact]
        public void AFailingAudioUrlShowsTheAlertAndResetsTheButton()
        {
            OpenPlace("Customs Steps");
            // This place's audio cannot load, which brings up the error alert.
            ScrollAndTap("Play audio presentation");
            Assert.True(Shows("Unable to load audio presentation"));
            // The alert's button is in capitals; once it closes, the play button must be back to
            // its Play label.
            Assert.True(Device.Tap("CLOSE"));
            Assert.True(Gone("Unable to load audio presentation"));
            Assert.Contains("Play audio presentation", Device.Screen());
            CloseDetail();
        }
    }
}
