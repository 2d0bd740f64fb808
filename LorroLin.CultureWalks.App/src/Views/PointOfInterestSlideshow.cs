/*
 * A swipeable gallery of a point of interest's images, with one pager page per image id and a page
 * indicator that is shown only when there are at least two images. The constructor builds the
 * pager and indicator first, then creates one image view and one spinner per image and tags each
 * image view with its index. Pager pages are fragments that borrow these shared views by index and
 * start loading the image while the spinner runs. The constructor does not register the
 * page-change callback, so ImageChanged and indicator updates only arrive after Rebind has been
 * called.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AndroidX.ViewPager2.Adapter;
using AndroidX.ViewPager2.Widget;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using LorroLin.CultureWalks.API.Models;
using Application = LorroLin.CultureWalks.App.Application;
using AndroidApp = Android.App.Application;
using AndroidFragment = AndroidX.Fragment.App.Fragment;
using AndroidView = Android.Views.View;
using LorroLin.CultureWalks.App.Services;
using LorroLin.CultureWalks.App.Support;

namespace LorroLin.CultureWalks.App.Views
{
    internal class PointOfInterestSlideshow : XContainerView, AndroidView.IOnClickListener
    {
        #region Properties

        [Inject]
        private IEnvironment? Environment { get; set; }

        [Inject]
        private ITheme? Theme { get; set; }

        [Inject]
        private IImageService? Images { get; set; }

        /// <summary>
        /// Only the length of ImageIds is used here, and it sets the page count; ImageIds is
        /// assumed non-null everywhere.
        /// </summary>
        private PointOfInterest PointOfInterest { get; }

        private ViewPager2 ImagePager { get; set; } = null!;

        /// <summary>
        /// ImageViews and Spinners are parallel lists indexed by image position, and fragments look
        /// up their views in them by that position.
        /// </summary>
        private List<IImageView> ImageViews { get; set; } = null!;

        private List<ISpinner> Spinners { get; set; } = null!;

        private PageControl PageIndicator { get; set; } = null!;

        private PageChangeCallback PageChangeCallbackHandler { get; set; } = null!;

        private int CurrentIndex { get; set; }

        /// <summary>
        /// Raised with the index read from the tapped image view's tag.
        /// </summary>
        public event EventHandler<EventArgs>? ImageActioned;
        public event EventHandler<EventArgs>? ImageChanged;

        #endregion

        #region Constructors

        public PointOfInterestSlideshow(PointOfInterest pointOfInterest) : base(Application.Instance)
        {
            // Order matters: injection must come first, PointOfInterest must be set before
            // ConfigureViewsNative reads ImageIds, and Bind fills the view lists that fragments
            // read later.
            this.BindDependencies();
            this.PointOfInterest = pointOfInterest;
            this.ConfigureViewsNative();
            this.Bind();
        }

        #endregion

        #region Action Handlers

        public void OnClick(AndroidView? view)
        {
            // Only views tagged by BindNative carry a Java Integer; taps on any other view are
            // ignored.
            if (view?.Tag is Java.Lang.Integer imageIndex)
            {
                this.ImageActioned?.Invoke(this, new EventArgs(imageIndex.IntValue()));
            }
        }

        #endregion

        #region Actions

        private void Bind()
        {
            var imageViews = new List<IImageView>();
            var spinners = new List<ISpinner>();
            // The loop uses only the count of image ids, creating one image view and one spinner
            // per id.
            foreach (var _ in this.PointOfInterest.ImageIds!)
            {
                imageViews.Add(this.CreateView<IImageView>());
                spinners.Add(this.CreateView<ISpinner>(spinner => spinner.Colour = Colour.Black.WithAlpha(0.75)));
            }
            this.BindNative(imageViews, spinners);
        }

        /// <summary>
        /// Callers call this each time the slideshow is shown, so the pager delivers page changes
        /// to it until Unbind.
        /// </summary>
        public void Rebind()
        {
            this.ImagePager.RegisterOnPageChangeCallback(this.PageChangeCallbackHandler);
        }

        /// <summary>
        /// Callers should call this when the slideshow is hidden or discarded so the pager stops
        /// delivering page changes to it.
        /// </summary>
        public void Unbind()
        {
            this.UnbindNative();
        }

        private void OnPageChange(int newIndex)
        {
            this.OnPageChangeNative(newIndex);
            this.ImageChanged?.Invoke(this, new EventArgs(newIndex));
        }

        #endregion

        #region Native

        private void ConfigureViewsNative()
        {
            this.ImagePager = new ViewPager2(this.Context!)
            {
                Id = AndroidView.GenerateViewId(),
                Adapter = new ImagePagerAdapter(this)
            };
            // In Android layout params -1 is MATCH_PARENT and -2 is WRAP_CONTENT, so the pager
            // fills the container.
            this.AddView(this.ImagePager, -1, -1);

            this.PageChangeCallbackHandler = new PageChangeCallback(this);

            // Invisible keeps the indicator's layout space: with one image it is hidden, and with
            // three it shows three pages.
            this.PageIndicator = new PageControl(this.Context!)
            {
                NumberOfPages = PointOfInterest.ImageIds!.Length,
                Visibility = PointOfInterest.ImageIds.Length < 2 ? Android.Views.ViewStates.Invisible : Android.Views.ViewStates.Visible
            };
            // The indicator is wrap-content wide and 30dp tall, centred along the bottom edge over
            // the pager.
            this.AddView(this.PageIndicator, -2, 30.dp(), config => config.Gravity = Android.Views.GravityFlags.CenterHorizontal | Android.Views.GravityFlags.Bottom);
        }

        private void BindNative(List<IImageView> imageViews, List<ISpinner> spinners)
        {
            this.ImageViews = imageViews;
            this.Spinners = spinners;

            for (var i = 0; i < imageViews.Count; i++)
            {
                imageViews[i].AsNative(v =>
                {
                    // The tag holds the image's index, which OnClick reads back to report which
                    // image was tapped.
                    v.Tag = new Java.Lang.Integer(i);
                    v.SetOnClickListener(this);
                });
            }
        }

        private void UnbindNative()
        {
            this.ImagePager.UnregisterOnPageChangeCallback(this.PageChangeCallbackHandler);
        }

        private void OnPageChangeNative(int newIndex)
        {
            this.PageIndicator.CurrentPage = newIndex;
        }

        #endregion
        #region Adapters

        private class PageChangeCallback : ViewPager2.OnPageChangeCallback
        {
            [Weak]
            private readonly PointOfInterestSlideshow slideshow;

            public PageChangeCallback(PointOfInterestSlideshow slideshow)
            {
                this.slideshow = slideshow;
            }

            /// <summary>
            /// Forwards the selected page position to the slideshow, which updates the indicator
            /// and raises ImageChanged.
            /// </summary>
            public override void OnPageSelected(int position) => this.slideshow.OnPageChange(position);
        }

        private class ImagePagerAdapter : FragmentStateAdapter
        {
            [Weak]
            private readonly PointOfInterestSlideshow slideshow;

            /// <summary>
            /// Uses the current activity's support fragment manager and lifecycle; the casts throw
            /// InvalidCastException if that activity is not a FragmentActivity.
            /// </summary>
            public ImagePagerAdapter(PointOfInterestSlideshow slideshow) : base(((FragmentActivity)Application.Instance.Activity!).SupportFragmentManager, ((AndroidX.Core.App.ComponentActivity)Application.Instance.Activity!).Lifecycle)
            {
                this.slideshow = slideshow;
            }

            /// <summary>
            /// Matches the number of entries Bind created, so every position has an image view and
            /// a spinner.
            /// </summary>
            public override int ItemCount => this.slideshow.PointOfInterest.ImageIds!.Length;

            public override AndroidFragment CreateFragment(int position) => ImagePagerFragment.NewInstance(this.slideshow, position);
        }

        private class ImagePagerFragment : AndroidFragment
        {
            [Weak]
            private PointOfInterestSlideshow? slideshow;

            private int imageIndex;

            [Inject]
            private IImageService? Images { get; set; }

            /// <summary>
            /// Fields are set directly rather than through an arguments bundle, so a fragment
            /// instance built any other way has no slideshow, and OnCreateView then returns an
            /// empty frame.
            /// </summary>
            public static ImagePagerFragment NewInstance(PointOfInterestSlideshow slideshow, int imageIndex)
            {
                var fragment = new ImagePagerFragment();
                fragment.BindDependencies();
                fragment.slideshow = slideshow;
                fragment.imageIndex = imageIndex;
                return fragment;
            }

            public override Android.Views.View? OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup? container, Android.OS.Bundle? savedInstanceState)
            {
                Android.Widget.FrameLayout view = new Android.Widget.FrameLayout(this.Context!);
                if (this.slideshow == null)
                {
                    return view;
                }

                // The views are shared and may still sit in a frame from an earlier fragment for
                // the same page, and Android refuses to add a view that already has a parent, so
                // each one is detached before being added.
                IImageView slide = this.slideshow!.ImageViews[this.imageIndex];
                var slideNative = slide.AsNative();
                (slideNative.Parent as Android.Views.ViewGroup)?.RemoveView(slideNative);
                view.AddView(slideNative, -1, -1);

                ISpinner spinner = this.slideshow!.Spinners[this.imageIndex];
                var spinnerNative = spinner.AsNative();
                (spinnerNative.Parent as Android.Views.ViewGroup)?.RemoveView(spinnerNative);
                // The 25dp spinner is centred over the full-size image.
                view.AddView(spinnerNative, 25.dp(), 25.dp(), config => config.Gravity = Android.Views.GravityFlags.Center);

                // The load is not awaited, so the frame is returned while the image is still
                // loading.
                _ = this.LoadImage(this.imageIndex);

                return view;
            }

            private async Task LoadImage(int index)
            {
                IImageView imageView = this.slideshow!.ImageViews[index];
                ISpinner? spinner = this.slideshow!.Spinners[index];

                spinner?.Start();

                // Uses the slideshow's injected image service; the spinner is stopped only after
                // this await completes.
                await this.slideshow!.Images!.LoadPointOfInterestImageAsync(imageView, slideshow.PointOfInterest, index);

                spinner?.Stop();
            }
        }

        /// <summary>
        /// Inside the slideshow this nested type shadows System.EventArgs, and both events carry
        /// the image index in it.
        /// </summary>
        public class EventArgs : System.EventArgs
        {
            public EventArgs(int imageIndex)
            {
                this.ImageIndex = imageIndex;
            }

            public int ImageIndex { get; }
        }

        #endregion
    }
}
