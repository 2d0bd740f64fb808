/*
 * Shows a tour's stops as a strip of equal-width items inside a horizontal scroll view over a
 * translucent dark background, with a distance label drawn between each pair of neighbouring
 * stops. The constructor calls Configure, which binds dependencies, looks up the tour's stop
 * references in app data, sizes the view array and creates the background, then calls
 * ConfigureNative to build the layout. Touches on the scroll view are consumed without scrolling
 * it. ScrollView, ContentWidth and ContentItemWidth are public for callers. Tapping an item raises
 * ItemActioned with the index stored in that item's Tag.
 */
using System;
using System.Linq;
using LorroLin.CultureWalks.API.Models;
using Microsoft.Extensions.Logging;
using WelbeBex.Graphics;
using static System.Math;
using static LorroLin.CultureWalks.ExtensionsAndUtilities;
using static LorroLin.CultureWalks.App.Services.IImageServiceExtensions;

namespace LorroLin.CultureWalks.App.Views
{
    using static LorroLin.CultureWalks.App.ExtensionsAndUtilities;
    using static WelbeBex.Xplat.App.Droid.AndroidExtensions;
    using static WelbeBex.Xplat.UI.DroidExtensions;

    class TourLinearOverview : XContainerView, Android.Views.View.IOnClickListener
    {
        [Inject] ILogger Log { get; set; }
        [Inject] IEnvironment Environment { get; set; }
        [Inject] ITheme Theme { get; set; }
        [Inject] DataProvider Data { get; set; }

        Tour Tour { get; set; }
        PointOfInterest[] PointsOfInterest { get; set; }
        PointOfInterestView[] PointOfInterestViews { get; set; }

        public event EventHandler<ActionedEventArgs> ItemActioned;
        TranslucentView BackgroundView { get; set; }

        /// <summary>
        /// Both widths are set in ConfigureNative. contentWidth grows by one item width for each
        /// stop.
        /// </summary>
        private int contentWidth;
        private int itemWidth;

        public TourLinearOverview(Tour tour, Android.Content.Context context) : base(context)
        {
            Configure(tour);
        }

        public Android.Widget.HorizontalScrollView ScrollView { get; set; }

        public const int ViewHeight = 70;

        public int ContentWidth { get { return contentWidth; } }
        public int ContentItemWidth { get { return itemWidth; } }

        /// <summary>
        /// Requires Configure to have filled PointsOfInterest and PointOfInterestViews first. A
        /// second call would add the views again and keep adding to contentWidth.
        /// </summary>
        public void ConfigureNative()
        {
            // add background view
            BackgroundView.AsNative(v => AddView(v, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

            var context = Context;

            // add the scroll view
            ScrollView = new CustomScrollView(Context);
            ScrollView.HorizontalScrollBarEnabled = false;
            ScrollView.OverScrollMode = Android.Views.OverScrollMode.Never;
            // With clipping off, items in the side padding are still drawn, so the neighbours of
            // the centred item stay visible.
            ScrollView.SetClipToPadding(false);

            AddView(ScrollView, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            // add a frame layout to hold distance labels and item layouts
            var containerLayout = new Android.Widget.FrameLayout(context);
            ScrollView.AddView(containerLayout);

            // add distance label layout
            var distanceLabelLayout = new Android.Widget.LinearLayout(context);
            // Both linear layouts sit in the same FrameLayout with no offsets, so the distance row
            // overlaps the top of the item row.
            containerLayout.AddView(distanceLabelLayout);

            // add item layout
            var itemLayout = new Android.Widget.LinearLayout(context);
            containerLayout.AddView(itemLayout);

            // itemWidth is 37.5% of the width. For a width of 1080 that is 405, and the side
            // padding below is (1080 - 405) / 2 = 337 on each side, which centres the first item
            // when the scroll is at 0.
            var width = Environment.ScreenWidth.dp();
            itemWidth = (int)Round(width * 0.375f);

            // center scroll view over screen
            ScrollView.SetPadding((width - itemWidth) / 2, 0, (width - itemWidth) / 2, 0);

            // add distance padding to container layout
            distanceLabelLayout.SetPadding(itemWidth / 2, 0, 0, 0);

            // The distance row starts half an item in, so a label of itemWidth added at step i
            // spans from the centre of item i-1 to the centre of item i. With itemWidth 405, the
            // label for i = 1 covers 202 to 607.
            for (var i = 0; i < PointsOfInterest.Length; i++)
            {
                var pointOfInterest = PointsOfInterest[i];

                var poiView = new PointOfInterestView(context);
                // Tag holds the index, which OnClick casts back to int.
                poiView.Tag = i;
                // Stops get ids 1000 + i and distance labels 2000 + i, so traversal order can be
                // set between them.
                poiView.Id = 1000 + i; //used for distance labels accessibility ordering

                // The numeral is left empty when durations are hidden or the tour has no
                // waypoints.
                poiView.OrdinalLabel.Text = (Tour.HideDurationDistance || Tour.Waypoints.Length == 0) ? null : (i + 1).ToString();
                poiView.NameLabel.Text = pointOfInterest.Name;

                poiView.SetOnClickListener(this);

                itemLayout.AddView(poiView, itemWidth, ViewGroup.LayoutParams.MatchParent);
                PointOfInterestViews[i] = poiView;

                // With 5 stops and itemWidth 405, contentWidth ends at 2025.
                contentWidth += itemWidth;

                // The first stop has nothing to its left, so n stops get n - 1 distance labels.
                if (i > 0)
                {
                    // Gets the distance from the previous stop to the next one, i.e. the stop at
                    // index i.
                    var distance = Data.GetDistanceToNextPointOfInterest(PointsOfInterest, PointsOfInterest[i - 1]);

                    this.CreateView<DistanceLabel>(v =>
                    {
                        // Hiding only makes the text transparent. The label still takes its space
                        // and draws its connector lines.
                        v.HideDurationDistance = Tour.HideDurationDistance || Tour.Waypoints.Length == 0;
                        v.Text = DisplayDistance(distance, Environment.UsesMetricUnits, Environment.DecimalSeparator);

                        distanceLabelLayout.AddView(v, itemWidth, 18.dp(), config =>
                        {
                            config.TopMargin = 11.dp();
                        });

                        v.Id = 2000 + i;

                        // A screen reader therefore visits the previous stop, then this distance,
                        // then this stop.
                        v.AccessibilityTraversalBefore = poiView.Id;
                        v.AccessibilityTraversalAfter = PointOfInterestViews[i - 1].Id;
                    });
                }
            }
        }

        /// <summary>
        /// OnTouchEvent returns true without calling the base method, so every touch is consumed
        /// and dragging or flinging never scrolls the view.
        /// </summary>
        class CustomScrollView : Android.Widget.HorizontalScrollView
        {
            public CustomScrollView(Android.Content.Context context) : base(context) { }

            // don't allow any scroll movement
            public override bool OnTouchEvent(Android.Views.MotionEvent e)
            {
                return true;
            }
        }

        /// <summary>
        /// Each item stacks a marker image, a numeral centred over the marker, and the stop name
        /// below it.
        /// </summary>
        class PointOfInterestView : XContainerView
        {
            [Inject] ITheme Theme { get; set; }
            [Inject] IImageService Images { get; set; }

            public IImageView MarkerView { get; }
            public ILabel OrdinalLabel { get; }
            public ILabel NameLabel { get; }

            void ConfigureNative()
            {
                MarkerView.AsNative<XImageView>(v =>
                {
                    this.AddView(v, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, config =>
                    {
                        config.Gravity = Android.Views.GravityFlags.CenterHorizontal;
                        config.TopMargin = 6.dp();
                    });

                    // The numeral is nested inside the marker callback because it is sized to the
                    // marker image's pixel dimensions, which makes it overlay the marker exactly.
                    OrdinalLabel.AsNative(v2 =>
                    {
                        this.AddView(v2, v.Image.PixelWidth, v.Image.PixelHeight, config =>
                        {
                            config.Gravity = Android.Views.GravityFlags.CenterHorizontal;
                            config.TopMargin = 5f.dp();
                        });
                    });
                });

                NameLabel.AsNative(v =>
                {
                    this.AddView(v, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, config =>
                    {
                        config.Gravity = Android.Views.GravityFlags.CenterHorizontal;
                        // The name starts 40 below the top of the item, below the marker, which
                        // starts at 6.
                        config.TopMargin = 40.dp();
                    });
                });
            }

            public PointOfInterestView(Android.Content.Context context) : base(context)
            {
                this.BindDependencies();

                MarkerView = CreateView<IImageView>(v =>
                {
                    v.Image = Images.GetBundledImage("linear_overview_marker_inactive");
                });

                OrdinalLabel = CreateView<ILabel>(v =>
                {
                    v.Font = Theme.BoldFont(9);
                    v.TextColour = Theme.TextLightColour;
                    v.HorizontalGravity = HorizontalGravity.Centre;
                });

                NameLabel = CreateView<ILabel>(v =>
                {
                    v.Font = Theme.MediumFont(10);
                    v.TextColour = Theme.TextLightColour;
                    v.HorizontalGravity = HorizontalGravity.Centre;
                    v.VerticalGravity = VerticalGravity.Top;
                    // Names wrap to at most two lines, and longer names end with an ellipsis.
                    v.MaximumLines = 2;
                    v.LineTruncationMode = LineTruncation.Ellipsis;
                });

                ConfigureNative();
            }
        }

        /// <summary>
        /// Draws a thin line on each side of the text and a dark pill behind the text, then lets
        /// the base class draw the text on top.
        /// </summary>
        class DistanceLabel : XLabel
        {
            [Inject] ITheme Theme { get; set; }

            private Android.Graphics.Paint paint;

            void ConfigureNative()
            {
                paint = new Android.Graphics.Paint(Android.Graphics.PaintFlags.AntiAlias);
                paint.SetStyle(Android.Graphics.Paint.Style.Fill);
                // The paint copies Typeface and TextSize once, so MeasureText matches the label's
                // font as set at construction.
                paint.SetTypeface(Typeface);
                paint.TextSize = TextSize;
            }

            private bool _hideDurationDistance;
            public bool HideDurationDistance
            {
                get
                {
                    return _hideDurationDistance;
                }
                set
                {
                    _hideDurationDistance = value;
                    // Hidden text becomes transparent. OnDraw also drops the pill and lengthens
                    // the lines.
                    TextColour = value ? Colour.Transparent : Theme.TextLightColour;
                }
            }

            public DistanceLabel(Android.Content.Context context) : base(context)
            {
                this.BindDependencies();

                HorizontalGravity = HorizontalGravity.Centre;
                Font = Theme.RegularFont(10);
                TextColour = Theme.TextLightColour;

                // This must follow the Font assignment above so the paint picks up that typeface
                // and size.
                ConfigureNative();
            }

            protected override void OnDraw(Android.Graphics.Canvas canvas)
            {
                // With Width 405, pillMargin 20 and textWidth 60, each line is (405 - (20 + 14 +
                // 60 + 14 + 20)) / 2 = 138.5. When hidden, it is (405 - 40) / 2 = 182.5, so the
                // two lines meet in the middle.
                var textWidth = HideDurationDistance ? 0f : paint.MeasureText(Text);
                var pillMargin = 20.dpf();
                var width = 0f;

                if (HideDurationDistance)
                {
                    width = (Width - (pillMargin + pillMargin)) / 2;
                }
                else
                {
                    width = (Width - (pillMargin + 14.dpf() + textWidth + 14.dpf() + pillMargin)) / 2;
                }

                var height = 2.dpf();
                var y = (Height - height) / 2;

                paint.SetARGB(0x33, 0xff, 0xff, 0xff);
                var leftRect = new XRectangleF(pillMargin, y, width, height);
                canvas.DrawRoundRect(leftRect, height / 2, height / 2, paint);

                // The right line mirrors the left one, ending pillMargin before the right edge.
                var rightRect = new XRectangleF(Width - (width + pillMargin), y, width, height);
                canvas.DrawRoundRect(rightRect, height / 2, height / 2, paint);

                if (!HideDurationDistance)
                {
                    paint.SetARGB(0x33, 0x00, 0x00, 0x00);
                    // The pill adds 8 on each side of the text, which leaves a gap of 6 on each
                    // side before the lines, because the lines stop 14 from the text.
                    var pillWidth = textWidth + 16.dpf();
                    var labelPillBackRect = new XRectangleF((Width - pillWidth) / 2, 0, pillWidth, Height);
                    canvas.DrawRoundRect(labelPillBackRect, Height / 2f, Height / 2f, paint);
                }

                // The text is drawn last so it appears above the pill.
                base.OnDraw(canvas);
            }
        }

        public void OnClick(Android.Views.View view)
        {
            // Tag was set to the item's index in ConfigureNative.
            ItemActioned?.Invoke(this, new ActionedEventArgs((int)view.Tag));
        }

        public class ActionedEventArgs : EventArgs
        {
            public ActionedEventArgs(int pointOfInterestIndex)
            {
                PointOfInterestIndex = pointOfInterestIndex;
            }

            public int PointOfInterestIndex { get; }
        }

        void Configure(Tour tour)
        {
            this.BindDependencies();

            Tour = tour;
            // Keeps the tour's own order. Single throws if an id matches no stop or more than one
            // stop in app data.
            PointsOfInterest = tour.PointsOfInterest.Select(i => Data.AppData.PointsOfInterest.Single(ii => ii.Id == i.PointOfInterestId)).ToArray();
            // The array is filled item by item in the ConfigureNative loop.
            PointOfInterestViews = new PointOfInterestView[PointsOfInterest.Length];

            BackgroundView = new TranslucentView(TranslucentView.EffectMode.LiveDark);

            ConfigureNative();
        }
    }
}
