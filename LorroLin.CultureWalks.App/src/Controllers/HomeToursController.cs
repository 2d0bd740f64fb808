/*
 * Builds the home screen's tour grid inside a vertical scroll view. The grid has a large feature
 * card, a horizontally scrolling row of tour-type filter buttons, and two columns of small tour
 * cards. OnViewLoadedNative creates the scroll view. OnAfterViewLoadedShared then calls the
 * filter-aware BindViews with no filter and isFirstLoad true. That call picks the feature tour,
 * builds the cards and buttons, and passes them to the layout BindViews, which creates the
 * container hierarchy once and fills the columns. Tapping a type button reselects the buttons and
 * rebinds only the columns, fading the old cards out and the new ones in. Tapping a card records
 * an analytics event and pushes that tour's intro screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Animation;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Controllers;
using LorroLin.CultureWalks.App.Models;
using LorroLin.CultureWalks.App.Services;
using LorroLin.CultureWalks.App.Views;
using Microsoft.Extensions.Logging;
using WelbeBex.Graphics.Icons.FontAwesome;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;

namespace LorroLin.CultureWalks.App.Controllers
{
    internal class HomeToursController : ViewController, IAnalyticsScreenViewProvider
    {
        /// <summary>
        /// Filled only on first load and reused afterwards, so a refilter keeps the same buttons
        /// and selection state.
        /// </summary>
        private TourTypeButton[] TourTypeButtons { get; set; } = Array.Empty<TourTypeButton>();

        /// <summary>
        /// Created in OnViewLoadedNative; it gets its single child, the grid container, on the
        /// first bind.
        /// </summary>
        private ScrollView scrollView;

        /// <summary>
        /// Both columns are created only on the first bind and reused later, so a bind with
        /// isFirstLoad false needs an earlier first load.
        /// </summary>
        private FrameLayout leftColumn;
        private FrameLayout rightColumn;

        /// <summary>
        /// Set on first load only; on later rebinds its Tour becomes the feature tour again, so the
        /// same tour stays out of the filtered columns.
        /// </summary>
        private TourCard boundFeatureTourCard;

        /// <summary>
        /// Used in dp as the vertical gap between stacked cards, the grid's side padding, the
        /// feature card's side margins and the columns' bottom margin.
        /// </summary>
        private const int ColumnSpacing = 19;

        private const int FeatureTourCardYOffset = 34;

        private const int TourTypeButtonsXMargin = 24;
        private const int TourTypeButtonsYMargin = 30;
        private const int TourTypeButtonSpacing = 6;

        /// <summary>
        /// Pushes the right column 30 dp lower than the left one.
        /// </summary>
        private const int RightTourCardColumnYOffset = 30;

        // MARK: - Event Handlers

        private int debugModeTapCount = 0;

        /// <summary>
        /// The title click handler counts taps toward the five-tap debug toggle in SetDebugMode.
        /// </summary>
        public override void OnViewLoadedNative()
        {
            base.OnViewLoadedNative();

            // Tap title to enable debug mode.
            NavigationItem.TitleView.AsNative(v => v.Click += (b, e) => SetDebugMode());

            this.scrollView = new ScrollView(Activity)
            {
                SmoothScrollingEnabled = true,
            };

            // The top padding adds the safe-area inset to the navigation bar height, so the
            // content starts below the translucent bar. The bottom padding leaves the safe-area
            // inset plus 74 dp.
            this.scrollView.SetPadding(0,
                Environment.WindowSafeAreaInsets.Top.dp() + base.NavigationBarHeight.dp(),
                0,
                Environment.WindowSafeAreaInsets.Bottom.dp() + 74.dp());

            // With clipping off, the content still draws inside the padding while scrolling
            // instead of being cut at the padded edges.
            this.scrollView.SetClipToPadding(false);

            this.View.AddView(this.scrollView, LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
        }

        /// <summary>
        /// Builds the container hierarchy only when isFirstLoad is true. Every call then rebinds
        /// both card columns into the columns stored by the first load.
        /// </summary>
        private void BindViews(TourCard featureTourCard, TourTypeButton[] tourTypeButtons, TourCard[] leftTourCards, TourCard[] rightTourCards, bool isFirstLoad)
        {
            void BindTourColumnCards(FrameLayout column, TourCard[] cards)
            {
                // A column that already has children is being reloaded by a filter change, so its
                // cards are animated rather than swapped at once.
                var animateForReload = column.ChildCount > 0;

                if (animateForReload)
                {
                    const int duration = 400;

                    // The old children are snapshotted first, so the fade-out targets only them
                    // and not the new cards added below.
                    var removals = new List<View>();

                    for (var i = 0; i < column.ChildCount; i++)
                    {
                        removals.Add(column.GetChildAt(i));
                    }

                    // Each old card fades to 0 over 400 ms, and CardAnimatorListener detaches it
                    // when the fade ends. Old and new cards overlap briefly in the FrameLayout.
                    removals.ForEach(c => c
                        .Animate()
                        .SetDuration(duration)
                        .Alpha(0)
                        .SetListener(new CardAnimatorListener(c)));
                }

                var cardHeight = TourCard.HeightForMode(TourCard.SizeMode.Small);

                for (var i = 0; i < cards.Length; i++)
                {
                    var card = cards[i];

                    // New cards start transparent on a reload so they can fade in; on the first
                    // bind they are shown at once.
                    card.Alpha = (animateForReload ? 0 : 1);

                    column.AddView(card, LinearLayout.LayoutParams.MatchParent, cardHeight.dp(), config =>
                    {
                        // A FrameLayout stacks children at the same origin, so each card is placed
                        // by its top margin. Card i sits at i*(cardHeight+19); for i = 2 that is
                        // 2*cardHeight+38, converted to dp.
                        config.TopMargin = (i * cardHeight + i * ColumnSpacing).dp();
                    });
                }

                if (animateForReload)
                {
                    foreach (var card in cards)
                    {
                        // The fade-in takes 250 ms, shorter than the 400 ms fade-out of the cards
                        // it replaces.
                        card.Animate().SetDuration(250).Alpha(1);
                    }
                }
            }

            // first load only
            if (isFirstLoad)
            {
                var tourGridContain = new LinearLayout(Activity)
                {
                    Orientation = Orientation.Vertical
                };

                scrollView.AddView(tourGridContain, LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

                // The large feature card spans the width less 19 dp on each side, 34 dp below the
                // top of the grid.
                tourGridContain.AddView(featureTourCard,
                    LinearLayout.LayoutParams.MatchParent,
                    TourCard.HeightForMode(TourCard.SizeMode.Large).dp(),
                    config =>
                    {
                        config.TopMargin = FeatureTourCardYOffset.dp();
                        config.LeftMargin = config.RightMargin = ColumnSpacing.dp();
                    });

                // The button row scrolls sideways so it can be wider than the screen; its
                // scrollbars are hidden.
                var xHorizontalScrollview = new HorizontalScrollView(Activity)
                {
                    SmoothScrollingEnabled = true,
                    HorizontalScrollBarEnabled = false,
                    VerticalScrollBarEnabled = false
                };

                // The button row has a fixed 36 dp height, 30 dp below the feature card.
                tourGridContain.AddView(xHorizontalScrollview,
                    LinearLayout.LayoutParams.MatchParent,
                    36.dp(),
                    config => { config.TopMargin = TourTypeButtonsYMargin.dp(); });

                var tourTypeButtonsContainer = new LinearLayout(Activity)
                {
                    Orientation = Orientation.Horizontal
                };

                tourTypeButtonsContainer.SetPadding(
                    TourTypeButtonsXMargin.dp(),
                    0,
                    TourTypeButtonsXMargin.dp(),
                    0);

                xHorizontalScrollview.AddView(tourTypeButtonsContainer, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);

                for (var i = 0; i < tourTypeButtons.Length; i++)
                {
                    var btn = tourTypeButtons[i];

                    // The first button gets no left margin and every later one gets 6 dp, so the
                    // spacing appears only between buttons.
                    tourTypeButtonsContainer.AddView(btn, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent,
                    config =>
                    {
                        if (i > 0)
                        {
                            config.LeftMargin = TourTypeButtonSpacing.dp();
                        }
                    });
                }

                var tourCardsContain = new LinearLayout(Activity)
                {
                    Orientation = Orientation.Horizontal
                };

                // Holds the two columns side by side, inset 19 dp at the sides and 30 dp at the
                // top.
                tourCardsContain.SetPadding(ColumnSpacing.dp(), 30.dp(), ColumnSpacing.dp(), 0);

                tourGridContain.AddView(tourCardsContain, LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);

                leftColumn = new FrameLayout(Activity);
                rightColumn = new FrameLayout(Activity);

                // The equal 0.5 weights split the width between the columns; the 9 dp margins on
                // either side of the middle give an 18 dp gap.
                tourCardsContain.AddView(leftColumn,
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent,
                    config =>
                    {
                        config.Weight = 0.5f;
                        config.RightMargin = 9.dp();
                        config.BottomMargin = ColumnSpacing.dp();
                    });

                tourCardsContain.AddView(rightColumn,
                    LinearLayout.LayoutParams.MatchParent,
                    LinearLayout.LayoutParams.WrapContent,
                    config =>
                    {
                        config.Weight = 0.5f;
                        config.TopMargin = RightTourCardColumnYOffset.dp();
                        config.LeftMargin = 9.dp();
                        config.BottomMargin = ColumnSpacing.dp();
                    });
            }

            // Both columns are rebound on every call, including the first.
            BindTourColumnCards(leftColumn, leftTourCards);
            BindTourColumnCards(rightColumn, rightTourCards);
        }

        // MARK: - Life-cycle

        // The home controller should not display a navigation bar behind its content.
        public override bool NavigationBarIsTranslucent => true;

        // Use dark content for the navigation bar.
        public override bool NavigationBarHasLightContent => false;

        /// <summary>
        /// Sets the background and the black-tinted logo title. If debug mode is on, it shows an
        /// alert offering to turn it off.
        /// </summary>
        public override void OnViewLoadedShared()
        {
            base.OnViewLoadedShared();

            View.BackgroundColour = Theme.MainBackgroundColour;

            NavigationItem.TitleView = CreateView<IImageView>(v =>
            {
                v.Image = WelbeBex.Xplat.UI.Image.FromBundle("cos_logo").TintedImage(WelbeBex.Xplat.UI.Colour.Black);
            });

            if (Environment.Settings.DebugModeEnabled)
            {
                // Show an alert that debug mode is enabled.
                var alert = new Alert();
                alert.Title = "Debug Mode Enabled";
                alert.Message = "The app is running in Debug mode.";

                alert.PrimaryButton = "OK";
                alert.SecondaryButtons = new Alert.Button[] { "Disable" };

                // Button index 1 is treated as Disable here; closing with it flips the setting
                // through ToggleDebugMode, while other buttons leave it on.
                alert.Closed = button =>
                {
                    if (button == 1)
                    {
                        ToggleDebugMode();
                    }
                };

                alert.Open(this);
            }
        }

        /// <summary>
        /// The first bind runs with no filter, which also selects the All Tours button.
        /// </summary>
        public override void OnAfterViewLoadedShared()
        {
            base.OnAfterViewLoadedShared();

            BindViews(tourTypeFilter: null, isFirstLoad: true);
        }

        // We pass this value in to determine what tour type we should filter the Home screen by. This will
        // be null on the home screen by default and filter out the feature tour to be bound elsewhere.
        private void BindViews(TourType tourTypeFilter, bool isFirstLoad)
        {
            // Works on a copy, so removing and filtering here never changes Data.AppData.Tours.
            var tours = Data.AppData.Tours.ToList();

            // With no featured tour, a random tour is picked using a fresh Guid as the sort key on
            // first load; refilters reuse the tour on the feature card. First() throws when there
            // are no tours at all.
            var featureTour = boundFeatureTourCard?.Tour ?? tours.FirstOrDefault(i => i.IsFeatured) ?? tours.OrderBy(_ => Guid.NewGuid()).First();
            tours.Remove(featureTour);

            // apply filter for tour type, if any, and remove the feature tour from the list so it is not duplicated.
            if (tourTypeFilter != null)
            {
                // Keeps only the tours whose TypeId equals the chosen type's Id.
                tours.RemoveAll(i => i.TypeId != tourTypeFilter.Id);
            }

            // Only types that still have a tour in the list get a button; the feature tour has
            // already been removed, so its type alone does not count.
            var tourTypeIds = tours.Select(i => i.TypeId).ToHashSet();

            // Figure out what tour types are represented in the tours.
            var tourTypes = Data.AppData.TourTypes
                .Where(i => tourTypeIds.Contains(i.Id))
                .ToList();

            // insert the `All Tours` static tour type
            tourTypes.Insert(0, new TourType()
            {
                Id = -1,
                LongName = Strings.AllToursButtonDescription,
                ShortName = Strings.AllToursButtonLabel,
                Colour = Theme.TextDarkColour.ToARGBHexString()
            });

            // The card's Actioned handler is set to TourCardActioned, like the small cards.
            var featureTourCard = new TourCard(featureTour, TourCard.SizeMode.Large);
            featureTourCard.Actioned = TourCardActioned;

            // first load only
            if (isFirstLoad)
            {
                // On first load this card becomes the one whose tour is reused as the feature tour
                // on every later rebind.
                boundFeatureTourCard = featureTourCard;

                // create the tour-type buttons
                TourTypeButtons = tourTypes
                    .Select(i =>
                    {
                        // Every button shares one handler, which tells the buttons apart by the
                        // sender.
                        var button = new TourTypeButton(i);
                        button.Actioned += TourTypeButtonActioned;
                        return button;
                    })
                    .ToArray();
            }

            // The tours alternate between the columns by list position. With five tours, indices
            // 0, 2 and 4 go left and 1 and 3 go right.
            var leftCards = tours
                .Where((_, i) => i % 2 == 0)
                .Select(i =>
                {
                    var card = new TourCard(i, TourCard.SizeMode.Small);
                    card.Actioned = TourCardActioned;
                    return card;
                })
                .ToArray();

            var rightCards = tours
                .Where((_, i) => i % 2 == 1)
                .Select(i =>
                {
                    var card = new TourCard(i, TourCard.SizeMode.Small);
                    card.Actioned = TourCardActioned;
                    return card;
                })
                .ToArray();

            BindViews(featureTourCard, TourTypeButtons, leftCards, rightCards, isFirstLoad);

            // default filter to `All Tours` button
            if (tourTypeFilter == null)
            {
                // The All Tours entry was inserted at index 0, so the first button is it. The
                // selection is made only for an unfiltered bind.
                this.TourTypeButtons.First().IsSelected = true;
            }
        }

        /// <summary>
        /// Marks only the tapped button as selected, by reference comparison, then rebinds with its
        /// type.
        /// </summary>
        private void TourTypeButtonActioned(object sender, EventArgs e)
        {
            var button = (TourTypeButton)sender;

            foreach (var b in this.TourTypeButtons)
            {
                b.IsSelected = ReferenceEquals(b, button);
            }

            ApplyFilter(button.TourType);
        }

        private void ApplyFilter(TourType tourType)
        {
            // The Id <= 0 test below catches the All Tours entry, whose Id is -1, and rebinds with
            // no filter.
            Log.Info($"User filtered tours grid by '{tourType.ShortName}' tour type.");

            // Note: anything that is not `All Tours` is a filter.
            this.BindViews(tourType.Id <= 0 ? null : tourType, isFirstLoad: false);
        }

        private void TourCardActioned(TourCard tourCard)
        {
            // Sends the tapped tour's name with the screen's class name before opening the tour.
            this.Analytics.TrackEvents(new AnalyticsEvent(AnalyticsEventType.Walks, new Dictionary<string, string>
            {
                ["action"] = "Walk tiles",
                ["poi_name"] = tourCard.Tour.Name,
                ["screenname"] = "Walks",
                ["screenclass"] = this.GetType().Name
            }));

            // Opens the tour's intro screen with animation.
            var tourController = new TourIntroController(tourCard.Tour);
            this.NavigationController.PushController(tourController, true);
        }

        // MARK: Debug

        private void SetDebugMode()
        {
            // The counter is never reset, so only the fifth title tap toggles debug mode and later
            // taps do nothing.
            debugModeTapCount++;

            if (debugModeTapCount == 5)
            {
                ToggleDebugMode();
            }
        }

        private void ToggleDebugMode()
        {
            // Flips the stored setting first, so the alert text below reports the new mode.
            Environment.Settings.DebugModeEnabled = !Environment.Settings.DebugModeEnabled;

            new Alert()
            {
                Title = "Debug Mode " + (Environment.Settings.DebugModeEnabled ? "Enabled" : "Disabled"),
                Message = $"The app will now exit. When you re-launch it, it will be in " + (Environment.Settings.DebugModeEnabled ? "Debug" : "Normal (non-debug)") + " mode.",
                PrimaryButton = "Exit",
                Closed = _ =>
                {
                    // Closing the alert by any button runs this.
                    System.Threading.Thread.CurrentThread.Abort();
                }
            }.Open(this);
        }

        /// <summary>
        /// The name reported for this screen to analytics.
        /// </summary>
        public string ScreenName => "Home - Walks";

        /// <summary>
        /// Removes a faded-out card from its column once its animation ends; start, repeat and
        /// cancel are ignored.
        /// </summary>
        private class CardAnimatorListener : Java.Lang.Object, Animator.IAnimatorListener
        {
            [Weak]
            private View card;

            public CardAnimatorListener(View card)
            {
                this.card = card;
            }

            public void OnAnimationStart(Animator animation)
            {
                // ignore
            }

            public void OnAnimationRepeat(Animator animation)
            {
                // ignore
            }

            public void OnAnimationCancel(Animator animation)
            {
                // ignore
            }

            /// <summary>
            /// The as-cast and null check leave alone a card that has already been detached.
            /// </summary>
            public void OnAnimationEnd(Animator animation)
            {
                (card.Parent as ViewGroup)?.RemoveView(card);
            }
        }
    }
}
