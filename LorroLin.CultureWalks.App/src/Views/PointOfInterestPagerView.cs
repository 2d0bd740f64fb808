/*
 * Shows a tour's points of interest as horizontally paged cards inside a bottom sheet that the
 * user can drag, fling or tap to resize. PointOfInterestPagerView extends ResizableSheet and hosts
 * a ViewPager whose adapter builds one fragment per point of interest; each fragment wraps its
 * detail controller's view in a ResizableSheetCard. Touches are split three ways: those inside the
 * active card's scroll view go to that view, vertical drags go to the sheet's pan logic, and the
 * rest go to the pager. ResizableSheet keeps its position as a top offset in dp from its parent
 * and raises PositionChanged, which the cards use to update their drag handles.
 */
using System.Linq;
using System.Collections.Generic;
using AndroidX.ViewPager.Widget;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Controllers;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Content;
using Android.Views;
using LorroLin.CultureWalks.App.Services;
using WelbeBex.Graphics;
using WelbeBex.Graphics.Icons.FontAwesome;
using Android.Widget;
using Color = Android.Graphics.Color;
using Microsoft.Extensions.Logging;
using WelbeBex.Xplat.UI.Droid;
using System;
using WelbeBex.Xplat.UI;
using ViewPager = AndroidX.ViewPager.Widget.ViewPager;

namespace LorroLin.CultureWalks.App.Views
{
    class PointOfInterestPagerView : ResizableSheet, AndroidX.ViewPager.Widget.ViewPager.IOnPageChangeListener
    {
        /// <summary>
        /// Carries the index of the page now shown and the page shown before it, taken from the
        /// last index this view recorded.
        /// </summary>
        public class PageChangedEventArgs : EventArgs
        {
            public PageChangedEventArgs(int newPageIndex, int previousPageIndex)
            {
                NewPageIndex = newPageIndex;
                PreviousPageIndex = previousPageIndex;
            }

            public int NewPageIndex { get; }
            public int PreviousPageIndex { get; }
        }

        /// <summary>
        /// Raised from OnPageScrollStateChanged when the pager's current item differs from the last
        /// recorded index.
        /// </summary>
        public event EventHandler<PageChangedEventArgs> PageChanged;

        /// <summary>
        /// Each page added to this pager has clipping turned off, so card shadows and margins can
        /// draw outside the page bounds.
        /// </summary>
        class ViewPager : AndroidX.ViewPager.Widget.ViewPager
        {
            public ViewPager(Context context) : base(context) { }

            public override void AddView(Android.Views.View child, int index, ViewGroup.LayoutParams @params)
            {
                base.AddView(child, index, @params);

                switch (child)
                {
                    case ViewGroup viewGroup:
                        viewGroup.SetClipChildren(false);
                        viewGroup.SetClipToPadding(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Space between pages, also used as the side padding of each card's outer frame.
        /// </summary>
        public const int PageMargin = 10;

        /// <summary>
        /// Starts at 0, the pager's first item, so no event is raised until the page actually
        /// moves.
        /// </summary>
        int currentActivePageIndex;

        [Weak]
        ViewController parentController;

        ViewPager Pager { get; set; }

        /// <summary>
        /// Creates the pager after the constructor has set PointsOfInterest and Tour, which the
        /// adapter reads when it counts and builds pages. OffscreenPageLimit of 1 keeps one page on
        /// each side of the current one alive.
        /// </summary>
        void ConfigureNative()
        {
            SetClipChildren(false);
            SetClipToPadding(false);
            SetClipToPadding(false);

            var activity = Application.Instance.Activity;

            Pager = new ViewPager(activity);
            Pager.Id = Android.Views.View.GenerateViewId();
            Pager.SetClipChildren(false);
            Pager.SetClipToPadding(false);
            // dp() scales the margin to pixels here; GetPageWidth below uses PageMargin as it
            // stands.
            Pager.PageMargin = PageMargin.dp();
            Pager.OverScrollMode = OverScrollMode.Never;
            Pager.OffscreenPageLimit = 1;
            Pager.Adapter = new ViewPagerAdapter(this, activity.SupportFragmentManager);
            Pager.SetOnPageChangeListener(this);

            // -1 for both sizes makes the pager fill this sheet, so each fragment's container has
            // this view as its parent.
            AddView(Pager, -1, -1);
        }

        /// <summary>
        /// Compares raw screen coordinates with the view's position on screen, so the view can sit
        /// anywhere in the hierarchy. The bounds are strict: for a view at y 100 with height 200, y
        /// 100 and y 300 count as outside and y 150 as inside.
        /// </summary>
        bool IsPointInsideView(float x, float y, Android.Views.View view)
        {
            int[] location = new int[2];
            view.GetLocationOnScreen(location);

            var viewX = location[0];
            var viewY = location[1];

            var result =
                x > viewX && x < viewX + view.Width &&
                y > viewY && y < viewY + view.Height;

            return result;
        }

        /// <summary>
        /// Touches are sent to one of three places: the active card's scroll view, the sheet's own
        /// pan handling, or the pager's horizontal paging.
        /// </summary>
        public override bool OnInterceptTouchEvent(Android.Views.MotionEvent evt)
        {
            // ActiveFragment is the one the adapter last received in SetPrimaryItem; it may be
            // null before any page is primary, and the null checks then skip this test.
            var currentFragment = ((ViewPagerAdapter)Pager.Adapter).ActiveFragment;
            var scrollView = currentFragment?.Controller?.ScrollView;

            if (scrollView != null && IsPointInsideView(evt.RawX, evt.RawY, scrollView))
            {
                // Let the child view handle all events if the user is
                // touching within the scroll view in the active fragment.
                return false;
            }

            // Down is forwarded to OnTouchEvent so the sheet records its pan start point and time;
            // once a later Move is intercepted, the sheet's pan continues from that baseline.
            if (evt.Action == Android.Views.MotionEventActions.Down)
            {
                isVerticalMove = false;
                initialX = evt.GetX();
                initialY = evt.GetY();
                OnTouchEvent(evt);
            }
            else if (evt.Action == Android.Views.MotionEventActions.Move)
            {
                // A move counts as vertical when it has travelled further in Y than in X since
                // Down, e.g. dx 5 and dy 12. The flag then stays set until the next Down.
                if (Math.Abs(evt.GetY() - initialY) > Math.Abs(evt.GetX() - initialX))
                {
                    isVerticalMove = true;
                }
            }

            if (isVerticalMove)
            {
                // Returning true takes the gesture away from the pager, so the sheet resizes
                // instead of paging.
                return true;
            }

            return base.OnInterceptTouchEvent(evt);
        }

        private bool isVerticalMove;

        private float initialX;

        private float initialY;

        void ScrollToPageNative(int page, bool animated)
        {
            // The listener methods below report the resulting page change, with or without
            // animation.
            Pager.SetCurrentItem(page, animated);
        }

        public void OnPageScrollStateChanged(int state)
        {
            // The change is detected by comparing against the last known page, so an index change
            // raises PageChanged once, when the page is selected or the scroll state changes.
            var page = Pager.CurrentItem;
            if (page != currentActivePageIndex)
            {
                PageChanged?.Invoke(this, new PageChangedEventArgs(page, currentActivePageIndex));
            }

            currentActivePageIndex = page;
        }

        /// <summary>
        /// Reports the horizontal scroll as a fraction of the total scrollable width. For example,
        /// with a 1000px pager and 5 points, the divisor is 5000 - 1000 = 4000, so ScrollX 2000
        /// gives 0.5.
        /// </summary>
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            if (Scrolled is not null)
            {
                var totalWidth = Pager.Width * PointsOfInterest.Length;
                var percent = (float)Pager.ScrollX / (float)(totalWidth - Pager.Width);
                Scrolled(this, new ScrolledEventArgs(percent));
            }
        }

        public void OnPageSelected(int position)
        {
            // A jump without animation changes no scroll state, so the page change is raised here
            // too; the state isn't read.
            OnPageScrollStateChanged(0);
        }

        /// <summary>
        /// Both arrays must be set before ConfigureNative, because the adapter reads them through
        /// this view.
        /// </summary>
        public PointOfInterestPagerView(ViewController parentController, PointOfInterest[] pointsOfInterest, Tour tour)
        {
            this.parentController = parentController;
            PointsOfInterest = pointsOfInterest;
            this.Tour = tour;

            ConfigureNative();
        }

        ViewController ParentController => parentController;

        PointOfInterest[] PointsOfInterest { get; }

        Tour Tour { get; }

        /// <summary>
        /// Takes effect through OnPageSelected and OnPageScrollStateChanged, which raise
        /// PageChanged.
        /// </summary>
        public void ScrollToPage(int page, bool animated)
        {
            ScrollToPageNative(page, animated);
        }

        /// <summary>
        /// The pager state adapter builds fragments on demand and may destroy and recreate them as
        /// pages move out of and back into the offscreen limit.
        /// </summary>
        class ViewPagerAdapter : FragmentStatePagerAdapter
        {
            [Weak]
            PointOfInterestPagerView pagerView;

            int pageCount = -1;

            /// <summary>
            /// Tracks the fragments this adapter has created and not yet destroyed: GetItem adds
            /// each one and DestroyItem removes it.
            /// </summary>
            public List<PointOfInterestDetailFragment> LoadedFragments { get; private set; } = new List<PointOfInterestDetailFragment>();

            public ViewPagerAdapter(PointOfInterestPagerView pagerView, FragmentManager fragmentManager) : base(fragmentManager)
            {
                // Runs before Environment, an [Inject] property, is read in GetPageWidth.
                ExtensionsAndUtilities.BindDependencies(this);
                this.pagerView = pagerView;
            }

            [Inject]
            IEnvironment Environment { get; set; }

            /// <summary>
            /// Set by SetPrimaryItem and read by the outer view's touch interception to find the
            /// scroll view to defer to.
            /// </summary>
            public PointOfInterestDetailFragment ActiveFragment { get; private set; }

            /// <summary>
            /// Only ids are passed on; the fragment looks up the full records itself in OnCreate.
            /// </summary>
            public override Fragment GetItem(int position)
            {
                var poi = pagerView.PointsOfInterest[position];
                var instance = PointOfInterestDetailFragment.NewInstance(poi.Id, pagerView.Tour.Id);
                LoadedFragments.Add(instance);
                return instance;
            }

            public override int Count => pagerView.PointsOfInterest.Length;

            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object obj)
            {
                this.LoadedFragments.Remove((PointOfInterestDetailFragment)obj);

                base.DestroyItem(container, position, obj);
            }

            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            {
                var poi = pagerView.PointsOfInterest[position];
                return new Java.Lang.String(poi.Name);
            }

            /// <summary>
            /// Each page is slightly narrower than the pager so the next card shows at the edge.
            /// For a ScreenWidth of 400, (400 - 10) / 400 gives 0.975 of the pager width.
            /// </summary>
            public override float GetPageWidth(int position)
            {
                return (Environment.ScreenWidth - (float)PageMargin) / Environment.ScreenWidth;
            }

            public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object obj)
            {
                // The cast to object makes this a reference comparison, so the property changes
                // only when the pager hands over a different fragment.
                if ((object)obj != this.ActiveFragment)
                {
                    this.ActiveFragment = (PointOfInterestDetailFragment)obj;
                }
                
                base.SetPrimaryItem(container, position, obj);
            }
        }

        /// <summary>
        /// One page of the pager: a card holding a point of interest's detail controller, whose
        /// lifecycle follows this fragment's view.
        /// </summary>
        class PointOfInterestDetailFragment : Fragment
        {            
            /// <summary>
            /// Puts the ids in the argument bundle rather than in fields, so OnCreate can read them
            /// again when the fragment manager recreates the fragment.
            /// </summary>
            public static PointOfInterestDetailFragment NewInstance(int pointOfInterestId, int tourId)
            {
                PointOfInterestDetailFragment instance = new PointOfInterestDetailFragment();

                var arguments = new Bundle();
                arguments.PutInt("poiId", pointOfInterestId);
                arguments.PutInt("tourId", tourId);

                instance.Arguments = arguments;

                return instance;
            }

            [Inject]
            DataProvider Data { get; set; }

            PointOfInterest PointOfInterest { get; set; }

            Tour Tour { get; set; }

            public PointOfInterestDetailController Controller { get; set; }

            public override void OnCreate(Bundle? savedInstanceState)
            {
                // Runs before Data, an [Inject] property, is used below.
                ExtensionsAndUtilities.BindDependencies(this);

                base.OnCreate(savedInstanceState);
                
                // Single throws if no entry, or more than one entry, has the id, so both ids must
                // exist exactly once in the loaded app data.
                PointOfInterest = Data.AppData.PointsOfInterest.Single(i => i.Id == this.Arguments.GetInt("poiId"));
                Tour = Data.AppData.Tours.Single(i => i.Id == this.Arguments.GetInt("tourId"));
            }

            public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
            {
                // The last stop is found by comparing it with the final entry of the tour's list,
                // not by its page position.
                var isLastPointOfInterest = PointOfInterest.Id == Tour.PointsOfInterest.Last().PointOfInterestId;

                var outerView = new FrameLayout(container!.Context);
                outerView.SetClipChildren(false);
                outerView.SetClipToPadding(false);
                // Every card gets the margin on its left except the last, which gets it on the
                // right instead, so the final card stays inset from the screen edge.
                outerView.SetPadding(isLastPointOfInterest ? 0 : PageMargin.dp(), 0, isLastPointOfInterest ? PageMargin.dp() : 0, 0);

                // The container is the pager, whose parent is the outer pager view, added in
                // ConfigureNative; the card ties its drag handle to that sheet.
                var card = new ResizableSheetCard((PointOfInterestPagerView)container.Parent);
                card.Elevation = 32.dp();
                outerView.AddView(card, -1, -1);
                
                // A new controller is made each time the view is created, so one created earlier
                // is replaced when the pager rebuilds this page.
                this.Controller = new PointOfInterestDetailController(PointOfInterest, Tour);

                // Read through XViewController, as the modal does, so the controller's view is loaded.
                var controllerView = ((XViewController)this.Controller).View;
                // Below the card's drag handle, which stays visible and takes its taps.
                card.AddView(controllerView, 0, new ViewGroup.LayoutParams(-1, -1));

                // The appearing and appeared callbacks run straight away, shared before native,
                // because the card is shown as soon as the pager attaches it.
                this.Controller.OnViewAppearingShared(false);
                this.Controller.OnViewAppearingNative(false);
                this.Controller.OnViewAppearedShared(false);
                this.Controller.OnViewAppearedNative(false);

                return outerView;
            }

            /// <summary>
            /// Ends the controller's lifecycle in the same shared-then-native order it began, then
            /// unloads it, before the fragment view goes.
            /// </summary>
            public override void OnDestroyView()
            {
                this.Controller.OnViewDisappearingShared(false);
                this.Controller.OnViewDisappearingNative(false);
                this.Controller.OnViewDisappearedShared(false);
                this.Controller.OnViewDisappearedNative(false);
                this.Controller.OnViewUnloadedShared();

                base.OnDestroyView();
            }
        }

        /// <summary>
        /// Raised on every pager scroll callback with the fraction computed in OnPageScrolled.
        /// </summary>
        public event EventHandler<ScrolledEventArgs> Scrolled;

        /// <summary>
        /// Percent runs from 0 at the first page to 1 at the last.
        /// </summary>
        public class ScrolledEventArgs : EventArgs
        {
            public ScrolledEventArgs(float percent)
            {
                Percent = percent;
            }

            public float Percent { get; }
        }
    }

    /// <summary>
    /// A white rounded card with a tappable handle at its top centre; the handle's image and
    /// accessibility label follow the sheet's position.
    /// </summary>
    class ResizableSheetCard : XContainerView
    {
        /// <summary>
        /// Width and height of the drag handle in dp.
        /// </summary>
        public const int DragHandleSize = 40;

        [Weak]
        ResizableSheet sheet;

        /// <summary>
        /// Puts the handle at its native size, centred horizontally at the top of the card.
        /// </summary>
        void ConfigureNative()
        {
            DragHandle.AsNative(v =>
                this.AddView(v, DragHandleSize.dp(), DragHandleSize.dp(), config =>
                {
                    config.Gravity = GravityFlags.CenterHorizontal;
                })
            );
        }

        [Inject]
        public IImageService Images { get; set; }

        public ResizableSheetCard(ResizableSheet sheet) : base(sheet.Context)
        {
            this.sheet = sheet;

            // Colours, corner radius and tint are set before SheetPositionChanged first runs, as
            // the handler needs the tint and the DragHandle it creates.
            BackgroundColour = WelbeBex.Xplat.UI.Colour.White;
            this.SetCornerRadius(20.0f);
            this.DragHandleActionHandler = new(sheet);

            this.DragHandle = this.CreateView<IImageButton>(v =>
            {
                v.ScaleMode = ImageScaleMode.AspectFit;
                v.Actioned += this.DragHandleActionHandler.Handle;
            });
            this.DragHandleTintColour = Colour.Black.WithAlpha(0.3);


            ConfigureNative();

            this.sheet.PositionChanged += SheetPositionChanged;
            // Runs the handler once by hand so the handle has an image before the sheet moves.
            SheetPositionChanged(this.sheet, new ResizableSheet.PositionChangedEventArgs(ResizableSheet.Position.Between));
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            var sheet = this.sheet;
            if (sheet is null) return;

            // Removing before adding means a card that is already subscribed from its constructor,
            // or is attached again, is never subscribed twice.
            sheet.PositionChanged -= SheetPositionChanged;
            sheet.PositionChanged += SheetPositionChanged;
        }

        protected override void OnDetachedFromWindow()
        {
            var sheet = this.sheet;
            // A card taken off the window stops following the sheet until it is attached again.
            if (sheet is not null) sheet.PositionChanged -= SheetPositionChanged;

            base.OnDetachedFromWindow();
        }

        CardDragHandleActionHandler DragHandleActionHandler { get; }

        /// <summary>
        /// Toggles the sheet on a tap of the handle.
        /// </summary>
        class CardDragHandleActionHandler
        {
            [Weak]
            ResizableSheet sheet;

            public CardDragHandleActionHandler(ResizableSheet sheet)
            {
                this.sheet = sheet;
            }

            public void Handle(object sender, EventArgs e)
            {
                var sheet = this.sheet;
                if (sheet is null) return;

                // MinimumTop is the smallest top offset, which is the tallest sheet. Any position
                // other than fully open opens it; a fully open sheet is shrunk.
                if (sheet.CurrentTop != sheet.MinimumTop)
                {
                    sheet.Maximise();
                }
                else
                    sheet.Minimise();
            }
        }

        public ResizableSheet Sheet => this.sheet;

        public IImageButton DragHandle { get; }

        public Colour DragHandleTintColour { get; set; }

        /// <summary>
        /// Maximised shows a downward handle labelled for minimising, Minimised an upward one
        /// labelled for maximising, and any other position a plain handle labelled for minimising.
        /// </summary>
        private void SheetPositionChanged(object sender, ResizableSheet.PositionChangedEventArgs e)
        {
            switch (e.Position)
            {
                case ResizableSheet.Position.Maximised:
                    this.DragHandle.Image = Images.GetBundledImage("sheet_handle_down");
                    DragHandle.SetAccessibilityLabel(LorroLin.CultureWalks.App.Strings.AccessibilityLabelTourSheetDragHandleMinimise);
                    break;
                case ResizableSheet.Position.Minimised:
                    this.DragHandle.Image = Images.GetBundledImage("sheet_handle_up");
                    DragHandle.SetAccessibilityLabel(LorroLin.CultureWalks.App.Strings.AccessibilityLabelTourSheetDragHandleMaximise);
                    break;
                default:
                    this.DragHandle.Image = Images.GetBundledImage("sheet_handle");
                    DragHandle.SetAccessibilityLabel(LorroLin.CultureWalks.App.Strings.AccessibilityLabelTourSheetDragHandleMinimise);
                    break;
            }

            // The chosen bundled image is replaced by a copy tinted with DragHandleTintColour,
            // which the constructor sets to 30% black.
            DragHandle.Image = DragHandle.Image.TintedImage(DragHandleTintColour);
        }
    }

    /// <summary>
    /// A bottom-anchored view whose top edge sits at a given dp offset from its parent's top, set
    /// by changing its height. Touch drags move the top between MinimumTop and MaximumTop and end
    /// in a fling, a snap, or staying where released.
    /// </summary>
    class ResizableSheet : XContainerView
    {
        /// <summary>
        /// Maximised is the tallest sheet, at MinimumTop; Minimised is the shortest, at MaximumTop.
        /// </summary>
        public enum Position
        {
            Maximised,
            Minimised,
            Between
        }

        public ResizableSheet() : base(Android.App.Application.Context)
        {
            // Dependencies are bound first, because HandlePositionChange uses Log and
            // ConfigureNative uses Environment.
            ExtensionsAndUtilities.BindDependencies(this);
            HandlePositionChange(ResizableSheet.Position.Between);

            ConfigureNative();
        }

        [Inject]
        public ILogger Log { get; set; }

        [Inject]
        public IEnvironment Environment { get; set; }

        /// <summary>
        /// Distance in dp from either end within which a released drag snaps to that end.
        /// </summary>
        public int SnapThreshold { get; set; } = 75;

        /// <summary>
        /// The top offset in dp is the parent height minus the sheet height. For example, with
        /// density 2, a 1600px parent and a 600px sheet, it is 1000px, or 500dp.
        /// </summary>
        private int CurrentTopNative => (int)Math.Round(ToDp(GetParentHeight() - LayoutParameters.Height));

        void ConfigureNative()
        {
            screenDensity = Environment.ScreenDensity;
        }

        public int MinimumTop { get; set; }

        public int MaximumTop { get; set; }

        public int CurrentTop
        {
            get => CurrentTopNative;
            set => SetCurrentTop(value, false);
        }

        /// <summary>
        /// Without animation the position events are raised here around the change; with animation
        /// the animation's end handler raises the final one.
        /// </summary>
        public void SetCurrentTop(int top, bool animated)
        {
            if (!animated) StartedResizing();

            SetNewSizeNative(top, animated);

            if (!animated) FinishedResizing();
        }

        /// <summary>
        /// newTopPoints is in dp and is changed to pixels. The height is parent height minus top,
        /// and bottom gravity keeps the sheet anchored to the parent's bottom edge.
        /// </summary>
        void SetNewSizeNative(int newTopPoints, bool animated)
        {
            var newTop = ToPx(newTopPoints);
            if (animated)
            {
                var animation = new HeightAnimation(this, newTop);
                EventHandler<Android.Views.Animations.Animation.AnimationEndEventArgs> handler = null;
                // The handler removes itself, so each animation reports the finished resize only
                // once.
                handler = (sender, e) =>
                {
                    animation.AnimationEnd -= handler;
                    FinishedResizing();
                };
                animation.AnimationEnd += handler;
                animation.Duration = 300L;
                StartAnimation(animation);
            }
            else
            {
                // The cast needs the sheet to sit in a FrameLayout, or it throws.
                var parameters = (FrameLayout.LayoutParams)LayoutParameters;
                parameters.Height = GetParentHeight() - newTop;
                parameters.Gravity = GravityFlags.Bottom;
                LayoutParameters = parameters;
            }
        }

        /// <summary>
        /// Before layout, or with no parent, the height is 0 or missing, so the screen height below
        /// the top safe area inset is used instead, converted to pixels.
        /// </summary>
        int GetParentHeight()
        {
            var parent = (Android.Views.View)Parent;
            if (parent != null && parent.Height > 0) return parent.Height;

            return this.ToPx(this.Environment.ScreenHeight - this.Environment.WindowSafeAreaInsets.Top);
        }

        /// <summary>
        /// Moves the sheet's height from its value at construction to the height that puts its top
        /// at newTop, with accelerate-decelerate easing.
        /// </summary>
        class HeightAnimation : Android.Views.Animations.Animation
        {
            readonly Android.Views.View view;
            readonly int parentHeight;
            readonly int fromHeight;
            readonly int toHeight;

            public HeightAnimation(Android.Views.View view, int newTop)
            {
                this.view = view;
                // The parent height is read once here, so a parent resized during the animation is
                // not seen.
                this.parentHeight = ((Android.Views.View)view.Parent).Height;
                this.fromHeight = view.LayoutParameters.Height;
                this.toHeight = parentHeight - newTop;
                Interpolator = new Android.Views.Animations.AccelerateDecelerateInterpolator();
            }

            protected override void ApplyTransformation(float interpolatedTime, Android.Views.Animations.Transformation t)
            {
                // The change at time 0 is skipped because it would repeat the starting height.
                if (interpolatedTime > 0.0f)
                {
                    var parameters = (FrameLayout.LayoutParams)view.LayoutParameters;

                    // Both branches give the same straight interpolation. For example, from 600 to
                    // 1000 at time 0.5 the height is 800.
                    if (fromHeight < toHeight)
                        parameters.Height = (int)(fromHeight + ((toHeight - fromHeight) * interpolatedTime));
                    else
                        parameters.Height = (int)(fromHeight - ((fromHeight - toHeight) * interpolatedTime));

                    view.LayoutParameters = parameters;
                }
            }

            /// <summary>
            /// True tells the animation system that this animation changes the view's layout.
            /// </summary>
            public override bool WillChangeBounds()
            {
                return true;
            }
        }

        /// <summary>
        /// Raised by HandlePositionChange: Between when a resize starts, then the end position it
        /// reached.
        /// </summary>
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// Raised on each drag move with the clamped top in dp, before the new size is applied.
        /// </summary>
        public event EventHandler<ResizedEventArgs> Resized;

        public class ResizedEventArgs : EventArgs
        {
            public ResizedEventArgs(int top)
            {
                Top = top;
            }

            public int Top { get; }
        }

        public class PositionChangedEventArgs : EventArgs
        {
            public PositionChangedEventArgs(Position position)
            {
                Position = position;
            }

            public Position Position { get; }
        }

        private void StartedResizing()
        {
            HandlePositionChange(ResizableSheet.Position.Between);
        }

        /// <summary>
        /// The top is compared with both ends, so MaximumTop reports Minimised and MinimumTop
        /// reports Maximised; any other value reports Between.
        /// </summary>
        private void FinishedResizing()
        {
            if (CurrentTop == MaximumTop)
                HandlePositionChange(ResizableSheet.Position.Minimised);
            else if (CurrentTop == MinimumTop)
                HandlePositionChange(ResizableSheet.Position.Maximised);
            else
                HandlePositionChange(ResizableSheet.Position.Between);
        }

        float screenDensity;

        /// <summary>
        /// Down stops any running height animation and records the start point. Move turns the
        /// change in raw Y per event into a velocity in dp/s: for example, 20px over 16ms at
        /// density 2 is 10dp, giving 625 dp/s. Other actions, such as Cancel, are not handled.
        /// </summary>
        public override bool OnTouchEvent(Android.Views.MotionEvent e)
        {
            if (e.Action == Android.Views.MotionEventActions.Down)
            {
                this.ClearAnimation();
                this.panLastWindowY = e.RawY;
                this.panLastEventTime = e.EventTime;
                OnPanStart(ToDp(e.GetY()));
                return true;
            }
            else if (e.Action == Android.Views.MotionEventActions.Move)
            {
                // Top plus the local Y gives the finger's position in the parent's coordinates, in
                // pixels.
                var sheetParentTouchY = Top + e.GetY();
                var dy = e.RawY - this.panLastWindowY;
                var dt = e.EventTime - this.panLastEventTime;
                var velocity = ToDp(dy) / dt * 1000;
                OnPanMove(ToDp(sheetParentTouchY), velocity, e.EventTime);
                this.panLastWindowY = e.RawY;
                this.panLastEventTime = e.EventTime;
                return true;
            }
            else if (e.Action == Android.Views.MotionEventActions.Up)
            {
                OnPanEnd();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Keeps the fraction when changing pixels to dp, as CurrentTopNative needs before it
        /// rounds.
        /// </summary>
        private float ToDp(int pixels)
        {
            return (float)pixels / this.screenDensity;
        }

        /// <summary>
        /// Rounds to a whole number of dp, though the result is returned as a float.
        /// </summary>
        private float ToDp(float pixels)
        {
            return (int)Math.Round(pixels / this.screenDensity);
        }

        private int ToPx(float dips)
        {
            return (int)Math.Round(dips * this.screenDensity);
        }

        /// <summary>
        /// A ring of the last five move velocities; zero entries are treated as empty when
        /// averaging.
        /// </summary>
        readonly float[] panVelocityBuffer = new float[5];
        int panVelocityBufferIndex;
        float panStartSheetTouchY;
        long panLastEventTime;
        float panLastWindowY;
        /// <summary>
        /// Holds the timestamp of the last move, on the MotionEvent clock, compared with uptime in
        /// OnPanEnd.
        /// </summary>
        long panLastMoveMilliseconds;
        bool panInProgress;

        /// <summary>
        /// Stores where inside the sheet the finger landed, in dp, and clears the velocity samples
        /// from any earlier pan.
        /// </summary>
        void OnPanStart(float sheetTouchY)
        {
            this.panStartSheetTouchY = sheetTouchY;
            this.panLastMoveMilliseconds = 0L;
            for (var index = 0; index < this.panVelocityBuffer.Length; index++)
            {
                this.panVelocityBuffer[index] = 0.0f;
            }
            Log.Trace($"Pan started, panStartSheetY = {panStartSheetTouchY}");
        }

        void OnPanMove(float sheetParentTouchY, float velocity, long eventTimestampMilliseconds)
        {
            // The first move of a pan raises Between; later moves only resize.
            if (!this.panInProgress) this.StartedResizing();
            this.panInProgress = true;
            this.panLastMoveMilliseconds = eventTimestampMilliseconds;
            this.panVelocityBuffer[this.panVelocityBufferIndex] = velocity;
            this.panVelocityBufferIndex = (this.panVelocityBufferIndex + 1) % this.panVelocityBuffer.Length;

            Log.Trace($"Pan moving, velocity = {velocity} dp/s");
            // The top follows the finger, minus the grab offset from OnPanStart. For example,
            // grabbed 30dp below the top with the finger at 430dp, the top is 400dp, then clamped
            // between MinimumTop and MaximumTop.
            var newTop = (int)Math.Clamp(Math.Round(sheetParentTouchY - panStartSheetTouchY), MinimumTop, MaximumTop);
            Resized?.Invoke(this, new ResizedEventArgs(newTop));
            SetNewSizeNative(newTop, false);
        }

        /// <summary>
        /// Picks the release behaviour: a fling opens or shrinks fully, a release near either end
        /// snaps to it, and anything else stays where it was dropped.
        /// </summary>
        void OnPanEnd()
        {
            this.panInProgress = false;

            var velocity = 0.0f;
            var buffer = new System.Text.StringBuilder();
            Log.Debug("Pan ended. Velocity buffer:");
            var samples = 0;
            for (var i = 0; i != this.panVelocityBuffer.Length; i++)
            {
                if (this.panVelocityBuffer[i] != 0)
                {
                    velocity += this.panVelocityBuffer[i];
                    samples++;
                    Log.Debug($"\t{this.panVelocityBuffer[i]:f3}");
                }
            }
            // The average uses only the non-zero samples, so slots not filled in this pan don't
            // pull it down.
            velocity /= samples;
            Log.Debug($"Velocity average: {velocity:f3}");
            // Uses the same uptime clock as MotionEvent.EventTime. After a pan with no move,
            // panLastMoveMilliseconds is still 0, so the pause is very long and the fling branch
            // is skipped.
            var moveToEndTime = GetUptimeMillisecondsNative() - this.panLastMoveMilliseconds;
            Log.Debug($"Pause time: {moveToEndTime} ms");
            Log.Debug(buffer);

            // A fling is a release within 100ms of the last move above 500 dp/s. A negative
            // velocity means an upward drag, which opens the sheet.
            if (moveToEndTime < 100 && Math.Abs(velocity) > 500) // unit is dp/s
            {
                if (velocity < 0)
                    Maximise();
                else
                    Minimise();

                return;
            }

            var currentTop = this.CurrentTop;
            // A release within SnapThreshold of an end snaps to it. For example, with MinimumTop
            // 100 a top of 160 is 60 away, under 75, and maximises. A top exactly at an end falls
            // through to the else branch.
            if (currentTop != MinimumTop && (currentTop - MinimumTop) < SnapThreshold)
                Maximise();
            else if (currentTop != MaximumTop && (MaximumTop - currentTop) < SnapThreshold)
                Minimise();
            else
            {
                // Re-applies the current top without animation, which raises Between and then the
                // final position.
                SetCurrentTop(currentTop, false);
                FinishedResizing();
            }
        }

        /// <summary>
        /// Animates the top to MaximumTop, the shortest sheet; the animation's end handler reports
        /// the new position.
        /// </summary>
        public void Minimise()
        {
            SetNewSizeNative(MaximumTop, true);
        }

        /// <summary>
        /// Animates the top to MinimumTop, the tallest sheet.
        /// </summary>
        public void Maximise()
        {
            SetNewSizeNative(MinimumTop, true);
        }

        long GetUptimeMillisecondsNative()
        {
            return Android.OS.SystemClock.UptimeMillis();
        }

        /// <summary>
        /// Logs the new position, then tells subscribers such as the cards' drag handles.
        /// </summary>
        void HandlePositionChange(Position newPosition)
        {
            Log.Debug($"Position changed to {newPosition}");
            PositionChanged?.Invoke(this, new PositionChangedEventArgs(newPosition));
        }
    }
}
