/*
 * A vertical scroll view that registers itself as its own scroll listener and raises DidScroll
 * with the vertical offset converted from pixels by the injected screen density.
 */
#nullable disable
namespace LorroLin.CultureWalks.App.Views
{
    using System;
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using Services;

    internal class VerticalScrollView : ScrollView, View.IOnScrollChangeListener
    {
        /// <summary>
        /// Built on the application context rather than an activity.
        /// </summary>
        public VerticalScrollView() : base(Android.App.Application.Context)
        {
            this.BindDependencies();
            this.SetOnScrollChangeListener(this);
        }

        public void OnScrollChange(View v, int scrollX, int scrollY, int oldScrollX, int oldScrollY)
        {
            // Only scrollY is reported, divided by density; for example, 300 px at density 2 gives
            // an offset of 150.
            this.DidScroll?.Invoke(this, new VerticalScrollViewEventArgs(scrollY / this.Environment.ScreenDensity));
        }

        public event EventHandler<VerticalScrollViewEventArgs> DidScroll;

        [Inject] private IEnvironment Environment { get; set; }

        public class VerticalScrollViewEventArgs : EventArgs
        {
            public VerticalScrollViewEventArgs(float offset)
            {
                this.Offset = offset;
            }

            public float Offset { get; }
        }
    }
}
