/*
 * Builds the Android landing screen for one tour: a hero image, a scrolling column (name, tagline,
 * duration and distance pills, intro, description, one row per point of interest) and a floating
 * start button. OnViewLoadedShared creates and configures every view, and OnViewLoadedNative then
 * places them in Android layouts, dereferencing them with `!`, so the shared step must run first.
 * After loading, PresentContentAsync loads a gradient copy of the hero image and, no sooner than
 * 1.5 seconds after that load began, fades it in with a dark overlay while the content slides up.
 * The start button and each row push a TourController, starting at index 0 or at the tapped row's
 * index.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using WelbeBex.Logging;
using WelbeBex.Logging.Logcat;
using WelbeBex.Xplat;
using WelbeBex.Xplat.Services;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;
using AndroidInterop = WelbeBex.Xplat.UI.Droid;
using LorroLin.CultureWalks.API.Client;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Models;

namespace LorroLin.CultureWalks.App.Controllers
{
	internal class TourIntroController : ViewController, IAnalyticsScreenViewProvider
	{
		public TourIntroController(Tour tour)
		{
			Tour = tour;
			// Resolved once here; OnViewLoadedShared hands it to the type pill in the navigation
			// bar.
			TourType = Data.GetTourType(tour.TypeId);
			// Fire-and-forget: the constructor returns at once, and Directions stays an empty
			// array until the load completes.
			_ = LoadTourDirectionsAsync();
		}

		const int TypePillHeight = 40;
		const int ShareButtonSize = 40;
		const int ContentTopMargin = 280;
		const int ContentSideMargin = 23;
		const int RowHeight = 63;
		const int DurationDistancePillWidth = 120;
		const int DurationDistancePillHeight = 64;
		const int DurationDistancePillSpacing = 20;
		const int StartButtonWidth = 240;
		const int StartButtonHeight = 60;
		const int StartButtonMargin = 18;

		public override bool NavigationBarIsTranslucent => false;
		public override bool NavigationBarHasLightContent => true;
		public override Colour NavigationBarBackgroundColour => Colour.Transparent;

		Tour Tour { get; }
		TourType TourType { get; }
		/// <summary>
		/// Starts as an empty array so it is never null, whether the load is still running or has
		/// failed.
		/// </summary>
		TourPointOfInterestDirections[] Directions { get; set; } = Array.Empty<TourPointOfInterestDirections>();
		IImageView? HeroImageView { get; set; }
		IImageView? HeroImageGradientView { get; set; }
		TourTypePill? TypePill { get; set; }
		IImageButton? ShareButton { get; set; }
		GradientMaskView? ScrollHolder { get; set; }
		VerticalScrollView? ScrollView { get; set; }
		GradientMaskView? GradientOverlay { get; set; }
		ILabel? NameLabel { get; set; }
		ILabel? TaglineLabel { get; set; }
		TranslucentPillLabel? DurationLabel { get; set; }
		TranslucentPillLabel? DistanceLabel { get; set; }
		ILabel? IntroLabel { get; set; }
		ILabel? DescriptionLabel { get; set; }
		TourIntroPointOfInterestRow[]? PointOfInterestRows { get; set; }
		/// <summary>
		/// Expression-bodied, so Theme.BoldFont(34) is evaluated on each access rather than stored.
		/// </summary>
		Font DurationDistanceLargeFont => Theme.BoldFont(34);
		ITextButton? StartButton { get; set; }

		public override void OnViewLoadedNative()
		{
			base.OnViewLoadedNative();

			TypePill!.AsNative(v =>
			{
				v.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, TypePillHeight.dp());
			});

			ShareButton!.AsNative(v =>
			{
				v.LayoutParameters = new FrameLayout.LayoutParams(ShareButtonSize.dp(), ShareButtonSize.dp())
				{
					RightMargin = 8.dp()
				};
			});

			HeroImageView!.AsNative(v =>
			{
				View.AddView(v, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			});

			HeroImageGradientView!.AsNative(v =>
			{
				// Starts invisible; PresentContentNative fades it to full opacity over the plain
				// hero image.
				v.Alpha = 0;
				View.AddView(v, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			});

			// The overlay's mask, set in OnViewLoadedShared, runs from transparent at the halfway
			// point to black at the bottom, so this solid black child darkens only the lower half.
			GradientOverlay!.AddView(new View(Activity)
			{
				Background = new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Black)
			}, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			GradientOverlay.Alpha = 0;
			View.AddView(GradientOverlay, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

			// Children added later draw on top, so the order is: hero image, gradient hero,
			// overlay, scrolling content, then the start button added last.
			View.AddView(ScrollHolder, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			ScrollHolder.AddView(ScrollView, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

			var contentHolder = new LinearLayout(Activity)
			{
				Orientation = Orientation.Vertical
			};
			// The bottom padding lets the last row scroll clear of the floating start button: with
			// a zero bottom inset it is max(0, 18) + 60 + 10 = 88 units.
			contentHolder.SetPadding(0, ContentTopMargin.dp(), 0, (Math.Max(Environment.WindowSafeAreaInsets.Bottom, StartButtonMargin) + StartButtonHeight + 10).dp());
			ScrollView!.Alpha = 0;
			// Starts 100 units low and transparent; PresentContentNative animates it to offset 0
			// and alpha 1.
			ScrollView.TranslationY = 100.dp();
			ScrollView.AddView(contentHolder, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, config =>
			{
				config.LeftMargin = config.RightMargin = ContentSideMargin.dp();
			});

			NameLabel!.AsNative(v =>
			{
				contentHolder.AddView(v, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, config =>
				{
				});
			});
			
			TaglineLabel!.AsNative(v =>
			{
				contentHolder.AddView(v, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, config =>
				{
					config.TopMargin = 8.dp();
				});
			});
			
			var durationDistanceLayout = new LinearLayout(Activity)
			{
				Orientation = Orientation.Horizontal
			};
			contentHolder.AddView(durationDistanceLayout, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, config =>
			{
				config.TopMargin = 25.dp();
			});
			
			DurationLabel!.AsNative(v =>
			{
				durationDistanceLayout.AddView(v, DurationDistancePillWidth.dp(), DurationDistancePillHeight.dp(), config =>
				{
				});
			});
			DistanceLabel!.AsNative(v =>
			{
				durationDistanceLayout.AddView(v, DurationDistancePillWidth.dp(), DurationDistancePillHeight.dp(), config =>
				{
					config.LeftMargin = DurationDistancePillSpacing.dp();
				});
			});
			
			contentHolder.AddView(IntroLabel!.AsNative(), ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, config =>
			{
				// 46 is twice ContentSideMargin, giving the column's width. The holder is measured
				// as built so far, and the intro's top margin is set from that height: on an
				// 800-unit screen with a measured height of 518, the margin is 800 − 518 − 55 =
				// 227.
				var contentWidthPx = (Environment.ScreenWidth - 46).dp();
				var screenHeightPx = Environment.ScreenHeight.dp();
				var widthSpec = Android.Views.View.MeasureSpec.MakeMeasureSpec(contentWidthPx, MeasureSpecMode.Exactly);
				var heightSpec = Android.Views.View.MeasureSpec.MakeMeasureSpec(screenHeightPx, MeasureSpecMode.AtMost);
				contentHolder.Measure(widthSpec, heightSpec);
				var contentHeightPx = contentHolder.MeasuredHeight;
				config.TopMargin = screenHeightPx - contentHeightPx - 55.dp();
			});
			
			contentHolder.AddView(DescriptionLabel!.AsNative(), ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent, config =>
			{
				config.TopMargin = 28.dp();
				config.BottomMargin = 36.dp();
			});

			// One fixed-height row per point of interest, in tour order.
			for (var i = 0; i < PointOfInterestRows!.Length; i++)
			{
				var r = PointOfInterestRows[i];
				contentHolder.AddView(r, ViewGroup.LayoutParams.MatchParent, RowHeight.dp());
			}

			StartButton!.AsNative(v =>
			{
				View.AddView(v, StartButtonWidth.dp(), StartButtonHeight.dp(), config =>
				{
					config.Gravity = GravityFlags.Bottom | GravityFlags.CenterHorizontal;
					// Keeps the button above the bottom safe-area inset, and at least 18 units
					// from the edge.
					config.BottomMargin = Math.Max(Environment.WindowSafeAreaInsets.Bottom, StartButtonMargin).dp();
					config.LeftMargin = config.RightMargin = StartButtonMargin.dp();
				});
			});
		}

		public override void OnViewLoadedShared()
		{
			base.OnViewLoadedShared();

			View.BackgroundColour = Theme.LinkButtonBackgroundColour;

			TypePill = new TourTypePill(TourType, TranslucentView.EffectMode.StaticLight, TypePillHeight);
			NavigationItem.TitleView = TypePill;

			ShareButton = CreateView<IImageButton>(v =>
			{
				v.BackgroundColour = Colour.Black.WithAlpha(0.3);
				// A radius of half the 40-unit size makes the button a circle.
				v.SetCornerRadius(ShareButtonSize / 2);
				v.Image = Images.GetShareIcon(22, Colour.White);
			});
			ShareButton.Actioned += ShareActioned;
			NavigationItem.RightBarButtonItem = new XBarButtonItem
			{
				CustomView = ShareButton,
				AccessibilityLabel = "Share"
			};

			HeroImageView = CreateView<IImageView>(v =>
			{
				v.ScaleMode = ImageScaleMode.AspectFill;
				Images.LoadTourImageAsync(v, Tour);
			});
			HeroImageGradientView = CreateView<IImageView>(v =>
			{
				v.ScaleMode = ImageScaleMode.AspectFill;
			});

			// Mask stops are fractions of screen height: transparent down to the top inset, opaque
			// 120 units from the top, fading out over the last 120 units. With an 800 screen and a
			// 24 inset, the stops are 0, 0.03, 0.15, 0.85, 1.
			var gradientStartFraction = (float)Environment.WindowSafeAreaInsets.Top / Environment.ScreenHeight;
			var gradientPaddingFraction = (float)120 / Environment.ScreenHeight;
			ScrollHolder = new GradientMaskView(new float[] { 0, gradientStartFraction, gradientPaddingFraction, 1 - gradientPaddingFraction, 1 },
				new Colour[] { Colour.Transparent, Colour.Transparent, Colour.Black, Colour.Black, Colour.Transparent });
			ScrollView = new VerticalScrollView();
			GradientOverlay = new GradientMaskView(new float[] { 0.5f, 1 }, new Colour[] { Colour.Transparent, Colour.Black });

			NameLabel = CreateView<ILabel>(v =>
			{
				v.MaximumLines = 0;
				// Screens wider than 400 units get the 48-point name font; narrower ones get 40.
				v.Font = Theme.BoldFont(Environment.ScreenWidth > 400 ? 48 : 40);
				v.TextColour = Theme.TextLightColour;
				v.SetTextShadow(radius: 10, xOffset: 0, yOffset: 2, colour: Colour.Black.WithAlpha(0.25));
				v.Text = Tour.Name;
			});

			TaglineLabel = CreateView<ILabel>(v =>
			{
				v.MaximumLines = 0;
				v.Font = Theme.RegularFont(24);
				v.TextColour = Theme.TextLightColour;
				v.SetTextShadow(radius: 10, xOffset: 0, yOffset: 2, colour: Colour.Black.WithAlpha(0.25));
				v.Text = Tour.Tagline;
			});

			DurationLabel = new TranslucentPillLabel(TranslucentView.EffectMode.StaticDark)
			{
				Font = Theme.BoldFont(18),
				Text = Tour.DisplayDuration(),
				Label =
				{
					HorizontalGravity = HorizontalGravity.Centre,
					TextColour = Colour.White,
				}
			};
			// Screen readers get the spoken form of the duration rather than the displayed text.
			AccessibilityService.AddAccessibility(DurationLabel, Tour.DisplayDuration(spoken: true), AccessibilityAction.None);

			DistanceLabel = new TranslucentPillLabel(TranslucentView.EffectMode.StaticDark)
			{
				Font = Theme.BoldFont(18),
				Text = Tour.DisplayDistance(Environment.UsesMetricUnits, Environment.DecimalSeparator),
				Label =
				{
					HorizontalGravity = HorizontalGravity.Centre,
					TextColour = Colour.White,
				}
			};
			AccessibilityService.AddAccessibility(DistanceLabel, DistanceLabel.Text, AccessibilityAction.None);

			IntroLabel = CreateView<ILabel>(v =>
			{
				v.MaximumLines = 0;
				v.Font = Theme.RegularFont(24);
				v.TextColour = Theme.TextLightColour;
				v.Text = Tour.Introduction;
			});

			DescriptionLabel = CreateView<ILabel>(v =>
			{
				v.MaximumLines = 0;
				v.Font = Theme.RegularFont(17);
				v.TextColour = Theme.TextLightColour;
				v.Text = Tour.Description;
			});

			// Maps each tour entry to its app-data point of interest; Single throws if an id
			// matches no entry or more than one.
			var pointsOfInterest = Tour.PointsOfInterest
				.Select(i => Data.AppData.PointsOfInterest.Single(ii => ii.Id == i.PointOfInterestId))
				.ToArray();
			// The counter is incremented inside Select and consumed once by ToArray, so rows get
			// indexes 0, 1, 2 and so on. The last row is found by reference against the final
			// point. The final flag uses the same hide rule as the pills below.
			var index = 0;
			PointOfInterestRows = pointsOfInterest
				.Select(i => new TourIntroPointOfInterestRow(i,
					index: index++,
					distanceToNextInMetres: Data.GetDistanceToNextPointOfInterest(pointsOfInterest, i),
					ReferenceEquals(i, pointsOfInterest.Last()),
					Tour.HideDurationDistance || Tour.Waypoints.Length == 0))
				.ToArray();
			foreach (var r in PointOfInterestRows)
			{
				r.Actioned += OnPointOfInterestRowActioned;
			}

			StartButton = CreateView<ITextButton>(v =>
			{
				v.CornerRadius = 30;
				v.BorderWidth = 0;
				v.BackgroundColour = Colour.White;
				v.HighlightedBackgroundColour = Theme.SkeletonBackgroundColour;
				v.Font = Theme.BoldFont(18);
				v.TextColour = Theme.TextDarkColour;

				// Falls back to the default label when the tour's label is null, empty or
				// whitespace.
				if (string.IsNullOrWhiteSpace(Tour.BeginButtonLabel))
				{
					v.Text = Strings.StartTourButtonLabel;
				}
				else
				{
					v.Text = Tour.BeginButtonLabel;
				}

				v.Actioned += BeginTourActioned;
			});

			// Both pills are hidden when the tour asks for it or has no waypoints.
			DistanceLabel.IsHidden = Tour.HideDurationDistance || Tour.Waypoints.Length == 0;
			DurationLabel.IsHidden = Tour.HideDurationDistance || Tour.Waypoints.Length == 0;
		}

		public override void OnAfterViewLoadedShared()
		{
			base.OnAfterViewLoadedShared();

			// Not awaited; the reveal runs on its own timer after the view has loaded.
			_ = PresentContentAsync();
		}

		public override void OnViewAppearedShared(bool animated)
		{
			base.OnViewAppearedShared(animated);
			// Reports this controller, whose ScreenName supplies the tracked name.
			Analytics.TrackScreenView(this);
		}
		
		async Task LoadTourDirectionsAsync()
		{
			try
			{
				Directions = await Data.LoadTourDirectionsAsync(Tour.Id);
			}
			catch (Exception e)
			{
				// A failed load is only logged; Directions keeps its previous value, at first the
				// empty array.
				Log.Error(e.Message, e);
			}
		}
		
		async Task PresentContentAsync()
		{
			var stopWatch = new System.Diagnostics.Stopwatch();
			
			stopWatch.Start();
			await Images.LoadTourImageAsync(HeroImageGradientView!, Tour, addGradientOverlay: true);
			stopWatch.Stop();
			// Waits out the rest of 1.5 seconds. A 400 ms image load gives an 1100 ms delay; a
			// load of 1500 ms or more gives 0, so the reveal is immediate.
			Async.DoAfter(TimeSpan.FromMilliseconds(Math.Max(1500 - stopWatch.ElapsedMilliseconds, 0)), () =>
			{
				PresentContentNative();
			});
		}

		void PresentContentNative()
		{
			var duration = 1000;
			// Once the gradient copy is fully opaque and covers the plain hero image, that image
			// is cleared.
			HeroImageGradientView!.AsNative().Animate().SetDuration(duration).Alpha(1).WithEndAction(new Java.Lang.Runnable(() =>
			{
				HeroImageView!.Image = null;
			}));
			GradientOverlay!.Animate().SetDuration(duration).Alpha(1);
			ScrollView!.Animate().SetDuration(duration).Alpha(1).TranslationY(0);
		}

		void ShareActioned(object? sender, EventArgs e)
		{
			ShareService.ShareTourAsync(Tour, this);
		}

		void BeginTourActioned(object? sender, EventArgs e)
		{
			// Index 0 starts the tour from its first point of interest.
			var controller = new TourController(Tour, 0);
			NavigationController!.PushController(controller, animated: true);
		}

		void OnPointOfInterestRowActioned(object? sender, TourIntroPointOfInterestRow.ActionedEventArgs e)
		{
			// Starts the tour at the point of interest of the tapped row.
			var controller = new TourController(Tour, e.PointOfInterestIndex);
			NavigationController!.PushController(controller, animated: true);
		}
		
		/// <summary>
		/// Combines the tour's name and tagline into the screen name used by the analytics call in
		/// OnViewAppearedShared.
		/// </summary>
		public string ScreenName => $"Walk Landing - {Tour.Name} {Tour.Tagline}";
	}
}
