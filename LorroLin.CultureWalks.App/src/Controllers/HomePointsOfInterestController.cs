/*
 * Shows a list of points of interest, narrowed by tour type and sorted in natural order, with a
 * fast-scroll letter popup and a filter popover. OnViewLoadedShared creates the list, the popover
 * and the first filtered array, and wires the filter events. OnViewLoadedNative then uses that
 * list and popover, so it relies on the shared setup having run first. A filter choice sets
 * TourTypeFilter, BuildData rebuilds PointsOfInterest from it, and the list reloads through the
 * binder members that read the same array. Tapping a row logs an analytics event and pushes a
 * detail screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Controllers;
using LorroLin.CultureWalks.App.Models;
using LorroLin.CultureWalks.App.Services;
using LorroLin.CultureWalks.App.Views;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Xamarin.Essentials;
using WelbeBex.Xplat;
using WelbeBex.Xplat.Extensions;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using Me.QuaviZo.Android.FastScroll;
using AndroidX.Core.Util;

namespace LorroLin.CultureWalks.App.Controllers
{
    internal class HomePointsOfInterestController : ViewController, IListViewBinder, IAnalyticsScreenViewProvider
    {
        /// <summary>
        /// Extra space in dp below the last row, added on top of the bottom safe-area inset and the
        /// fixed 74 dp.
        /// </summary>
        const int BottomPadding = 16;

        public override void OnViewLoadedNative()
        {
            base.OnViewLoadedNative();

            ListView.AsNative<XListView>((v) =>
            {
                // One provider object serves as both the popup text source and the popup style
                // callback.
                var popupProvider = new PopupProvider(this);

                new FastScrollerBuilder(v)
                    .SetPopupTextProvider(popupProvider)
                    .SetThumbDrawable(Activity.Resources.GetDrawable(Resource.Drawable.scroll_thumb_drawable, null))
                    .SetTrackDrawable(Activity.Resources.GetDrawable(Resource.Drawable.scroll_track_drawable, null))
                    .SetPopupStyle(popupProvider)
                    .Build();

                // The top padding puts the first row below the translucent navigation bar. The
                // bottom padding keeps the last row clear of the bottom inset.
                v.SetPadding(
                    0,
                    Environment.WindowSafeAreaInsets.Top.dp() + NavigationBarHeight.dp(),
                    0,
                    Environment.WindowSafeAreaInsets.Bottom.dp() + 74.dp() + BottomPadding.dp()
                    );
                // Lets rows scroll into the padded areas instead of being cut off at the padding
                // edge.
                v.ClipToPadding = false;

                // -1 for both width and height makes the list match its parent's size.
                View.AddView(v, -1, -1);
            });

            FilterPopover.AsNative((v) =>
            {
                View.AddView(v, -1, -1, (config) =>
                {
                    // Starts the popover just below the navigation bar, matching the list's top
                    // padding.
                    config.TopMargin = (Environment.WindowSafeAreaInsets.Top + NavigationBarHeight).dp();
                });
            });
        }

        public override bool NavigationBarIsTranslucent => true;
        public override bool NavigationBarHasLightContent => false;
        /// <summary>
        /// Re-read whenever SetNavigationBarTheme runs, which OnFilterVisibilityChanged triggers
        /// when the popover shows or hides.
        /// </summary>
        public override bool NavigationBarLeftButtonBackgroundActive => FilterPopover.IsVisible;
        /// <summary>
        /// The badge takes the selected tour type's colour string. The fixed fallback is used only
        /// while TourTypeFilter is null.
        /// </summary>
        public override Colour NavigationBarLeftButtonBadgeTintColour => Colour.FromString(TourTypeFilter?.Colour ?? "#00000000");

        IListView ListView { get; set; }
        HomeFilterPopover FilterPopover { get; set; }
        TourType TourTypeFilter { get; set; }

        public override void OnViewLoadedShared()
        {
            base.OnViewLoadedShared();

            View.BackgroundColour = Theme.MainBackgroundColour;

            NavigationItem.LeftBarButtonItem = new XBarButtonItem {
                Image = Images.GetIcon("filter", new Size(30, 30), 22, Colour.Black),
                AccessibilityLabel = "Filter"
            };
            NavigationItem.LeftBarButtonItem.Actioned += FilterButtonActioned;

            NavigationItem.TitleView = CreateView<IContainerView>();

            // Runs before the list is created, so GetRowCount already has the filtered array when
            // the list first asks.
            BuildData();

            ListView = CreateView<HomePointOfInterestList>((v) => {
                v.BackgroundColour = View.BackgroundColour;
                v.HideRowSeparators = true;
                v.Binder = this;
            });

            // The popover starts with Alpha set to 0 and is shown through Toggle.
            FilterPopover = new HomeFilterPopover { Alpha = 0 };
            FilterPopover.Actioned += OnFilterChanged;
            FilterPopover.VisibilityChanged += OnFilterVisibilityChanged;
        }

        void BuildData()
        {
            // An Id of 0 means no filter. For example, a null filter gives 0 and keeps every
            // point, while a filter with Id 3 keeps only points whose DefaultTourTypeId is 3.
            var tourTypeId = TourTypeFilter?.Id ?? 0;
            // The natural-sort comparer orders "Stop 2" before "Stop 10". GetPopupText depends on
            // this order to show the right letter.
            PointsOfInterest = Data.AppData.PointsOfInterest
                    .Where(i => tourTypeId == 0 || i.DefaultTourTypeId == tourTypeId)
                    .OrderBy(i => i.Name, new NaturalSortStringComparer(StringComparison.CurrentCultureIgnoreCase))
                    .ToArray();
        }

        void FilterButtonActioned(object? sender, EventArgs e)
        {
            FilterPopover.Toggle(true);
        }

        void OnFilterChanged(object? sender, HomeFilterPopover.ButtonActionedEventArgs e)
        {
            var navigation = NavigationController as NavigationController;
            var button = (TourTypeButton)sender;
            // A button whose tour type Id is 0 or less clears the filter, which BuildData then
            // treats as all types.
            TourTypeFilter = button.TourType.Id > 0 ? button.TourType : null;

            // Refreshes the navigation bar so the badge tint follows the new filter.
            navigation?.SetNavigationBarTheme(this, true);

            ApplyFilter();
        }

        void OnFilterVisibilityChanged(object sender, EventArgs e)
        {
            var navigation = NavigationController as NavigationController;
            navigation?.SetNavigationBarTheme(this, true);
        }

        void ApplyFilter()
        {
            Log.Info("User filtered tours map by '" + (TourTypeFilter?.ShortName ?? "All") + "' tour type.");

            // The array has to be replaced before the list is notified. Otherwise the row count
            // and bound rows would still come from the old filter.
            BuildData();
            ListView.NotifyDataChanged();

            // Track filter selection
            if (TourTypeFilter != null)
            {
                // Only a specific tour type is tracked. Clearing the filter back to all types
                // sends no event.
                Analytics.TrackEvents(
                    new AnalyticsEvent(AnalyticsEventType.Filter,
                        new Dictionary<string, string> {
                            {"tag_group", "Type" },
                            {"tag", TourTypeFilter.ShortName },
                            {"screenname", ScreenName },
                            {"screenclass", GetType().Name },
                        })
                );
            }
        }

        void PointOfInterestActioned(PointOfInterest pointOfInterest)
        {
            // Analytics
            Analytics.TrackEvents(
                new AnalyticsEvent(AnalyticsEventType.PointOfInterest,
                    new Dictionary<string, string> {
                        {"action", "POIs tiles" },
                        {"poi_name", pointOfInterest.Name },
                        {"screenname", "Points of Interest" },
                        {"screenclass", GetType().Name },
                    })
                );

            var pointOfInterestDetailController = new PointOfInterestDetailController(pointOfInterest, null);
            NavigationController.PushController(pointOfInterestDetailController, true);
        }

        #region IListViewBinder

        public string ScreenName => "Home - Points of Interest";

        PointOfInterest[] PointsOfInterest { get; set; } = Array.Empty<PointOfInterest>();

        /// <summary>
        /// The section argument is ignored, so every section reports the full array length.
        /// </summary>
        public int GetRowCount(int section) => PointsOfInterest.Length;

        /// <summary>
        /// rowType is ignored, so every row is a HomePointOfInterestRow. BindRow casts to this
        /// type.
        /// </summary>
        public IListViewRow CreateRow(Type rowType)
        {
            var row = CreateView<HomePointOfInterestRow>();
            return row;
        }

        public void BindRow(RowPath rowPath, IListViewRow row)
        {
            // The row index goes straight into the current array, so it must match the array
            // BuildData last produced.
            var pointOfInterest = PointsOfInterest[rowPath.Row];
            // The tour type is looked up per row by the point's default tour type, so the row can
            // be styled even when no filter is set.
            var tourType = Data.GetTourType(pointOfInterest.DefaultTourTypeId);
            ((HomePointOfInterestRow)row).SetPointOfInterest(pointOfInterest, tourType);
        }

        /// <summary>
        /// Every row has the same fixed height of 65, whatever its content.
        /// </summary>
        public int GetRowHeight(RowPath rowPath) => 65;

        public void OnRowActioned(RowPath rowPath)
        {
            var pointOfInterest = PointsOfInterest[rowPath.Row];
            PointOfInterestActioned(pointOfInterest);
        }

        #endregion

        #region PopupProvider

        class PopupProvider : Java.Lang.Object, IPopupTextProvider, IConsumer
        {
            /// <summary>
            /// Both GetPopupText and Accept dereference this field, so they need the controller to
            /// still exist when the scroller calls them.
            /// </summary>
            [Weak] HomePointsOfInterestController controller;

            public PopupProvider(HomePointsOfInterestController controller)
            {
                this.controller = controller;
            }

            /// <summary>
            /// Returns the first character of the name in the row at the scroll position, so the
            /// popup letter matches the natural-sort order of the current list. Throws if a name is
            /// empty, and reads the array as rebuilt by the latest BuildData call. The position
            /// counts the list's section header, so it is turned into a row first; the header gives
            /// the first row's letter.
            /// </summary>
            public string GetPopupText(int position) => controller.PointsOfInterest[Math.Max(0, controller.ListView.AsNative<XListView>().RowPathFromPosition(position).Row)].Name.Substring(0, 1);

            /// <summary>
            /// The scroller passes in its popup view. Only a TextView is styled, and any other
            /// object is left unchanged.
            /// </summary>
            public void Accept(Java.Lang.Object obj)
            {
                if (obj is TextView popup)
                {
                    var boldFont = controller.Theme.BoldFont(16);
                    popup.Background = controller.Activity.Resources.GetDrawable(Resource.Drawable.scroll_popup_drawable, null);
                    popup.SetTextColor(Colour.White);
                    popup.Typeface = boldFont.Typeface;
                    // The null-forgiving operator assumes the bold font always carries a size.
                    popup.TextSize = boldFont.Size!.Value;
                    popup.Gravity = GravityFlags.Center;
                }
            }
        }
        #endregion
    }
}
