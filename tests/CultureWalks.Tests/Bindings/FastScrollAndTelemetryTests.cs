/*
 * Drives three Android library bindings through their managed APIs and checks the results on the
 * Java-side objects. The fast-scroll test lays out a list inside a frame, touches the scroller's
 * track and records which position the popup text provider is asked for. The telemetry tests run a
 * network interceptor twice over a fixed-size response and send crashes through a reporter. They
 * then reach the underlying Java objects through JNIEnv.Target on the wrapper's handle to read
 * counters and recorded events.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Com.Mapbox.Android.Telemetry;
using Com.Mapbox.Android.Telemetry.Metrics.Network;
using Me.QuaviZo.Android.FastScroll;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using Xunit;

namespace CultureWalks.Tests.Bindings
{
    /// <summary>
    /// The fast-scroll and telemetry bindings, run through the JNI stand-in against their
    /// libraries' Java side.
    /// </summary>
    public class FastScrollAndTelemetryTests
    {
        /// <summary>
        /// Binder that reports ten rows for any section and labels each row with its index, giving
        /// the list a fixed row count for the scroller to map touches onto.
        /// </summary>
        class Rows : IListViewBinder
        {
            public int GetRowCount(int section) => 10;
            public IListViewRow CreateRow(Type rowType) => new XListViewRow(Application.Context);
            public void BindRow(RowPath rowPath, IListViewRow row) => row.TextLabel.Text = "Row " + rowPath.Row;
        }

        /// <summary>
        /// Serves as both the popup text provider and the popup style consumer. It records each
        /// position it is asked for and keeps the popup view it is handed, so the test can read
        /// that view's text and visibility.
        /// </summary>
        class Letters : Java.Lang.Object, IPopupTextProvider, AndroidX.Core.Util.IConsumer
        {
            public List<int> Asked { get; } = new List<int>();
            public TextView Styled { get; private set; }

            public string GetPopupText(int position)
            {
                Asked.Add(position);
                // Maps a position to a letter by offset from 'A': position 10 gives 'A' + 10,
                // which is 'K'.
                return ((char)('A' + position)).ToString();
            }

            public void Accept(Java.Lang.Object popup) => Styled = (TextView)popup;
        }

        [Fact]
        public void FastScrollerAsksForThePopupTextOfTheDraggedPosition()
        {
            var list = new XListView(Application.Context) { Binder = new Rows() };
            var frame = new FrameLayout(Application.Context);
            frame.AddView(list, 600, 1100);
            var letters = new Letters();

            // The built scroller is not kept; the test reaches it only through touches dispatched
            // to the frame after layout.
            new FastScrollerBuilder(list).SetPopupTextProvider(letters).SetPopupStyle(letters).Build();
            frame.Measure(View.MeasureSpec.MakeMeasureSpec(600, MeasureSpecMode.Exactly), View.MeasureSpec.MakeMeasureSpec(1100, MeasureSpecMode.Exactly));
            frame.Layout(0, 0, 600, 1100);
            // A press at x 590 of a 600-wide frame lands at the right edge, where the scroller's
            // track is expected. At y 1000 of 1100, the assertions expect it to resolve to
            // position 10.
            frame.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 590, 1000, MetaKeyStates.None));

            Assert.Equal(new[] { 10 }, letters.Asked);
            Assert.NotNull(letters.Styled);
            Assert.Equal("K", letters.Styled.Text);
            Assert.Equal(ViewStates.Visible, letters.Styled.Visibility);

            // After the finger lifts, a press at 100, 50, well away from the right edge, must not
            // ask for popup text again, so Asked keeps its single entry.
            frame.DispatchTouchEvent(MotionEvent.Obtain(0, 10, MotionEventActions.Up, 590, 1000, MetaKeyStates.None));
            frame.DispatchTouchEvent(MotionEvent.Obtain(0, 20, MotionEventActions.Down, 100, 50, MetaKeyStates.None));
            Assert.Single(letters.Asked);
        }

        /// <summary>
        /// Chain that returns a 200 response with a 1234-byte body for whatever request it is
        /// given.
        /// </summary>
        class Chain : Java.Lang.Object, Square.OkHttp3.IInterceptorChain
        {
            readonly Square.OkHttp3.Request request = new Square.OkHttp3.Request("http://127.0.0.1/tiles");

            public Square.OkHttp3.Request Request() => request;

            public Square.OkHttp3.Response Proceed(Square.OkHttp3.Request request) => new Square.OkHttp3.Response(request, 200, new Square.OkHttp3.ResponseBody(new byte[1234]));
        }

        [Fact]
        public void NetworkUsageInterceptorPassesTheResponseOnAndCountsIt()
        {
            var collector = new NetworkUsageMetricsCollector(Application.Context);
            var interceptor = new NetworkUsageInterceptor(collector);

            var response = interceptor.Intercept(new Chain());
            interceptor.Intercept(new Chain());

            Assert.Equal(200, response.Code);
            Assert.Equal(1234, response.Body.ContentLength());
            // Two intercepts of 1234 bytes each must total 2468. The count is read from the
            // Java-side collector found through the managed wrapper's handle.
            Assert.Equal(2468, ((JavaLibraries.Telemetry.NetworkUsageMetricsCollector)Android.Runtime.JNIEnv.Target(collector.Handle)).ReceivedBytes);
        }

        [Fact]
        public void CrashReporterSendsACrashEventThroughTelemetry()
        {
            var telemetry = new MapboxTelemetry(Application.Context, "token", "CultureWalks/1.0");
            // The reporter gets a set of names to match against. Below, only the first throwable,
            // whose message contains one of them, is expected to be reported.
            var reporter = new MapboxCrashReporter(telemetry, "com.mapbox.mapboxsdk", "9.7.1", new HashSet<string> { "com.mapbox", "LorroLin" });

            Assert.True(reporter.ReportError(new Java.Lang.Throwable("LorroLin map failed"), new Dictionary<string, string> { ["screen"] = "Map" }));
            Assert.False(reporter.ReportError(new Java.Lang.Throwable("elsewhere")));

            // A single recorded event shows that the rejected report sent nothing, and that the
            // extra "screen" entry was merged into the crash event's fields.
            var events = ((JavaLibraries.Telemetry.MapboxTelemetry)Android.Runtime.JNIEnv.Target(telemetry.Handle)).Events;
            var crash = Assert.Single(events);
            Assert.Equal("mobile.crash", crash["event"]);
            Assert.Equal("9.7.1", crash["sdkVersion"]);
            Assert.Equal("Map", crash["screen"]);
            Assert.Contains("LorroLin map failed", (string)crash["stackTrace"]);
        }
    }
}
