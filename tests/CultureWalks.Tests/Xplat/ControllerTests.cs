/*
 * Shows controllers in an activity started on the test device and acts on them as a user would: it
 * taps, presses back and reads the screen's text. Start builds the content on the main thread and
 * waits for idle, so lifecycle callbacks have run before any assertion. Each test finishes its
 * activity at the end. RecordingController logs every lifecycle callback it gets and adds a
 * "<title> body" text, which shows whether it is on screen. The tests cover lifecycle order,
 * presenting and dismissing, navigation push and pop, tab switching, list binding with row taps,
 * and alerts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using Xunit;

namespace CultureWalks.Tests.Xplat
{
    /// <summary>
    /// Controllers shown in a started activity, with taps and back presses as the device gives
    /// them. The device has one screen, so these run one at a time.
    /// </summary>
    [Collection("Device")]
    public class ControllerTests
    {
        /// <summary>
        /// SetContentController is only reachable from inside the activity, so this public wrapper
        /// lets the tests call it.
        /// </summary>
        public class ControllerActivity : XAppCompatActivity
        {
            public void Show(XViewController controller) => SetContentController(controller);
        }

        class RecordingController : XViewController
        {
            public RecordingController(Activity activity, string title) : base(activity)
            {
                Title = title;
            }

            public List<string> Calls { get; } = new List<string>();

            public override void OnViewLoadedNative()
            {
                Calls.Add("loaded");
                // The body text is added when the view loads, so it appears on screen only while
                // this controller's view is shown.
                View.AddView(new TextView(Activity) { Text = Title + " body" });
            }

            public override void OnViewAppearingNative(bool animated) => Calls.Add("appearing");
            public override void OnViewAppearedNative(bool animated) => Calls.Add("appeared");
            public override void OnViewDisappearingNative(bool animated) => Calls.Add("disappearing");
            public override void OnViewDisappearedNative(bool animated) => Calls.Add("disappeared");
        }

        static ControllerActivity Start(Func<ControllerActivity, XViewController> content)
        {
            var activity = Device.StartActivity<ControllerActivity>();
            // The factory runs on the main thread because it creates views.
            Device.RunOnMain(() => activity.Show(content(activity)));
            Device.WaitForIdle();
            return activity;
        }

        static void Finish(Activity activity)
        {
            // Finishing the activity is what makes the shown controller disappear. Waiting for
            // idle lets those callbacks finish before the test reads Calls.
            Device.RunOnMain(activity.Finish);
            Device.WaitForIdle();
        }

        [Fact]
        public void ControllerHearsItsLifecycleOnceEachInOrder()
        {
            RecordingController controller = null;
            var activity = Start(a => controller = new RecordingController(a, "Home"));

            Assert.Contains("Home body", Device.Screen());
            Finish(activity);

            // Each callback appears exactly once, from loading through to the activity finishing.
            Assert.Equal(new[] { "loaded", "appearing", "appeared", "disappearing", "disappeared" }, controller.Calls);
        }

        [Fact]
        public void PresentedControllerCoversItsPresenterUntilDismissed()
        {
            RecordingController home = null;
            var activity = Start(a => home = new RecordingController(a, "Home"));
            var modal = new RecordingController(activity, "Modal");

            // The modal is presented from home, so home records it as its presented controller.
            Device.RunOnMain(() => home.PresentController(modal, true));
            Device.WaitForIdle();
            Assert.Same(modal, home.PresentedController);
            Assert.Contains("Modal body", Device.Screen());
            Assert.Contains("appeared", modal.Calls);

            Device.RunOnMain(() => modal.DismissController(true));
            Device.WaitForIdle();
            Assert.Null(home.PresentedController);
            Assert.DoesNotContain("Modal body", Device.Screen());
            Assert.Contains("Home body", Device.Screen());
            // Dismissing ends the modal's lifecycle, so disappeared is its last recorded call.
            Assert.Equal("disappeared", modal.Calls.Last());
            Finish(activity);
        }

        [Fact]
        public void NavigationControllerPushesAndGoesBack()
        {
            XNavigationController navigation = null;
            var activity = Start(a => navigation = new XNavigationController(a, new RecordingController(a, "Walks")));
            var intro = new RecordingController(activity, "Old Town");

            // The root controller has no up button. It appears only once a second controller is
            // pushed.
            Assert.DoesNotContain("[Navigate up.]", Device.Screen());
            Device.RunOnMain(() => navigation.PushController(intro, false));
            Device.WaitForIdle();
            Assert.Contains("Old Town", Device.Screen());
            Assert.Contains("[Navigate up.]", Device.Screen());
            Assert.Same(intro, navigation.TopController);

            // Tap returns true when it found and tapped the text. Going up pops the top
            // controller, leaving only the root.
            Assert.True(Device.Tap("Navigate up."));
            Assert.Single(navigation.Controllers);
            Assert.Equal("disappeared", intro.Calls.Last());
            Assert.Contains("Walks", Device.Screen());

            Device.RunOnMain(() =>
            {
                navigation.PushController(new RecordingController(activity, "Stop 1"), false);
                navigation.PushController(new RecordingController(activity, "Stop 2"), false);
            });
            // RunOnMain returns the delegate's value. PopToRootController returns the controllers
            // it removed, here Stop 1 and Stop 2.
            var popped = Device.RunOnMain(() => navigation.PopToRootController(false));
            Assert.Equal(2, popped.Length);
            Assert.Single(navigation.Controllers);
            Finish(activity);
        }

        [Fact]
        public void TabBarControllerSwapsTheChildOnATap()
        {
            XTabBarController tabs = null;
            RecordingController walks = null, places = null;
            var activity = Start(a =>
            {
                tabs = new XTabBarController(a);
                // The array order is the tab order, and the first tab starts out selected.
                tabs.Controllers = new IViewController[] { walks = new RecordingController(a, "Walks"), places = new RecordingController(a, "Places") };
                return tabs;
            });
            Assert.Equal(0, tabs.SelectedIndex);
            Assert.Contains("Walks body", Device.Screen());

            Assert.True(Device.Tap("Places"));

            Assert.Equal(1, tabs.SelectedIndex);
            Assert.Contains("Places body", Device.Screen());
            Assert.DoesNotContain("Walks body", Device.Screen());
            // Switching tabs takes the old child's view away, so its lifecycle ends with
            // disappeared.
            Assert.Equal("disappeared", walks.Calls.Last());
            Finish(activity);
        }

        class PlacesBinder : IListViewBinder
        {
            public List<RowPath> Actioned { get; } = new List<RowPath>();

            public int GetSectionCount() => 2;
            /// <summary>
            /// Two rows in section 0 and one in section 1 give rows 0.0, 0.1 and 1.0.
            /// </summary>
            public int GetRowCount(int section) => section == 0 ? 2 : 1;
            /// <summary>
            /// The row type is ignored; every row is the same plain row.
            /// </summary>
            public IListViewRow CreateRow(Type rowType) => new XListViewRow(Application.Context);
            public void BindRow(RowPath rowPath, IListViewRow row) => row.TextLabel.Text = $"Place {rowPath.Section}.{rowPath.Row}";
            public void OnRowActioned(RowPath rowPath) => Actioned.Add(rowPath);
        }

        [Fact]
        public void ListViewBindsSectionsAndRowsAndReportsATap()
        {
            var binder = new PlacesBinder();
            var activity = Start(a =>
            {
                var controller = new XViewController(a);
                controller.View.AddView(ViewFactory.CreateView<IListView>(a, l => l.Binder = binder).AsNative());
                return controller;
            });

            // Only texts starting with "Place" are kept, so the order checked is the order the
            // rows appear on screen.
            Assert.Equal(new[] { "Place 0.0", "Place 0.1", "Place 1.0" }, Device.Screen().Where(s => s.StartsWith("Place")));
            Assert.True(Device.Tap("Place 1.0"));
            // RowPath is compared by value, so a new RowPath(1, 0) matches the one reported by the
            // tap.
            Assert.Equal(new[] { new RowPath(1, 0) }, binder.Actioned);
            Finish(activity);
        }

        [Fact]
        public void AlertStaysOpenUntilAButtonIsTapped()
        {
            var activity = Start(a => new XViewController(a));
            var retried = false;

            // The string "Cancel" becomes an Alert.Button by conversion.
            Device.RunOnMain(() => new Alert
            {
                Mode = AlertMode.Failure,
                Title = "Error",
                Message = "The walks could not be loaded.",
                PrimaryButton = new Alert.Button { Label = "Retry", Handler = () => retried = true },
                SecondaryButtons = new Alert.Button[] { "Cancel" },
            }.Open(activity));
            Device.WaitForIdle();

            var screen = Device.Screen();
            Assert.True(Alert.HasOpenAlert);
            Assert.Contains("Error", screen);
            Assert.Contains("The walks could not be loaded.", screen);
            // Button labels appear in upper case on screen, so taps and checks use "RETRY" and
            // "CANCEL".
            Assert.Contains("RETRY", screen);
            Assert.Contains("CANCEL", screen);

            // A back press leaves the alert open.
            Device.Back();
            Assert.True(Alert.HasOpenAlert);

            // Tapping the primary button runs its handler and closes the alert.
            Assert.True(Device.Tap("RETRY"));
            Assert.True(retried);
            Assert.False(Alert.HasOpenAlert);
            Finish(activity);
        }
    }
}
