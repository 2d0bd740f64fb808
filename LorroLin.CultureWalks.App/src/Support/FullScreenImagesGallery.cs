/*
 * Shows a set of images full screen in a swipeable pager. FullScreenImagesGallery packs the image
 * ids, the point of interest id, the tour id and the start index into Intent extras as plain
 * values. FullScreenImagesActivity turns those ids back into models from the injected
 * DataProvider, builds the pager, the caption overlay and the close button, and records an
 * analytics event for each page it shows. PagerAdapter makes one FullScreenImageFragment per id,
 * and each fragment looks its image up again by id and loads the bitmap asynchronously behind a
 * spinner.
 */
using Android.Views;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using ImageViews.Photo;
using WelbeBex.Xplat;
using LorroLin.CultureWalks.API.Client;
using WelbeBex.Xplat.UI;
using WelbeBex.ImageLoader;
using LorroLin.CultureWalks.App.Models;
using LorroLin.CultureWalks.App.Services;
using WelbeBex.Graphics.Icons.FontAwesome;
using WelbeBex.Xplat.UI.Droid;
using Application = Android.App.Application;
using Color = Android.Graphics.Color;
using Context = Android.Content.Context;
using View = Android.Views.View;
using LorroLin.CultureWalks.API.Models;
using LorroLin.CultureWalks.App.Controllers;
using WelbeBex.Xplat.Services;
using Fragment = AndroidX.Fragment.App.Fragment;
using Environment = LorroLin.CultureWalks.App.Services.IEnvironment;
using Image = LorroLin.CultureWalks.API.Models.Image;

namespace LorroLin.CultureWalks.App.Support
{
	class FullScreenImagesGallery
	{
		/// <summary>
		/// Only the controller's Activity is kept; Show uses it to start the gallery activity.
		/// </summary>
		public FullScreenImagesGallery(ViewController fromController, Image[] images, PointOfInterest? pointOfInterest, Tour? tour, int startIndex)
		{
			Activity = fromController.Activity;
			Images = images;
			PointOfInterest = pointOfInterest;
			Tour = tour;
			StartIndex = startIndex;
		}

		private Android.App.Activity Activity { get; }
		private Image[] Images { get; }
		private PointOfInterest? PointOfInterest { get; }
		private Tour? Tour { get; }
		private int StartIndex { get; }

		public void Show()
		{
			var intent = new Android.Content.Intent(Application.Context, typeof(FullScreenImagesActivity));
			// Ids are joined in order, for example "12,7,30", and OnCreate splits them back in the
			// same order, so page order matches the array.
			intent.PutExtra("Images", string.Join(",", Images.Select(i => i.Id)));
			// 0 stands for no point of interest or tour, and OnCreate reads these extras back with
			// the same default.
			intent.PutExtra("PointOfInterest", PointOfInterest?.Id ?? 0);
			intent.PutExtra("Tour", Tour?.Id ?? 0);
			intent.PutExtra("StartIndex", StartIndex);
			
			Activity.StartActivity(intent);
		}
		
		/// <summary>
		/// The listed configuration changes are handled by the activity itself rather than by
		/// recreating it, so the pager and its fragments survive resizing and UI mode changes;
		/// orientation stays fixed to portrait.
		/// </summary>
		[Android.App.Activity(Label = "Culture Walks", Theme = "@style/FullScreenImageGalleryTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.UiMode | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.SmallestScreenSize)]
		class FullScreenImagesActivity : FragmentActivity, ViewPager.IOnPageChangeListener
		{
			protected override void OnCreate(Android.OS.Bundle? savedInstanceState)
			{
				this.BindDependencies();
				base.OnCreate(savedInstanceState);

				// The layout draws behind the system bars, so the bottom and top safe-area insets
				// are added to the caption and close-button margins below.
				WindowCompat.SetDecorFitsSystemWindows(Window, false);
				((AndroidEnvironment)Environment).SetSystemBarTheme(this, true, false);
				
				var args = Intent;
				// Reverses the join in Show; a missing extra gives an empty array.
				var imageIds = (args.GetStringExtra("Images")?.Split(",")?.Select(i => int.Parse(i))?.ToArray()) ?? Array.Empty<int>();
				var pointOfInterestId = args.GetIntExtra("PointOfInterest", 0);
				var tourId = args.GetIntExtra("Tour", 0);
				var startIndex = args.GetIntExtra("StartIndex", 0);
				
				// Each id has to match exactly one loaded image, or Single throws.
				Images = imageIds.Select(i => Data.AppData.Images.Single(ii => ii.Id == i)).ToArray();
				PointOfInterest = Data.AppData.PointsOfInterest.Single(i => i.Id == pointOfInterestId);
				// Tour is optional: an id with no match leaves Tour null, and TrackImageView uses
				// that to choose the event type.
				Tour = Data.AppData.Tours.SingleOrDefault(i => i.Id == tourId);
				
				StartIndex = startIndex;
				
				var layout = new XContainerView(this);
				layout.BackgroundColour = Colour.Black;

				ViewPager = new ViewPager(this);
				ViewPager.Id = View.GenerateViewId();
				ViewPager.SetOnPageChangeListener(this);
				// The adapter gets ids rather than models; each fragment resolves its own image
				// from the id.
				ViewPager.Adapter = new PagerAdapter(SupportFragmentManager, Images.Select(i => i.Id).ToArray());
				layout.AddView(ViewPager);
				
				CaptionHolder = new XContainerView(this);
				// The half-transparent holder starts hidden, and BindCaption fades it in only when
				// the current image has a caption.
				CaptionHolder.SetBackgroundColor((Color)Colour.Black.WithAlpha(0.5));
				CaptionHolder.SetCornerRadius(10);
                CaptionHolder.Alpha = 0;
                
                // -1 and -2 are the Android match-parent and wrap-content sizes, so the caption
                // spans the width and wraps its height.
                layout.AddView(CaptionHolder, -1, -2, config =>
                {
                    config.LeftMargin = config.RightMargin = 10.dp();
                    // The inset and the 10 margin are added before dp() converts them, so a bottom
                    // inset of 24 gives 34 dp.
                    config.BottomMargin = (Environment.WindowSafeAreaInsets.Bottom + 10).dp();
                    config.Gravity = GravityFlags.Bottom;
				});
                
                CaptionLabel = new XLabel(this);
                CaptionLabel.SetPadding(15.dp(), 15.dp(), 15.dp(), 15.dp());
				CaptionLabel.MaximumLines = Int32.MaxValue;
				CaptionLabel.Font = Theme.RegularFont(12);
				CaptionLabel.TextColour = Theme.TextLightColour;
				
				CaptionLabel.RemoveAccessibility();
                CaptionHolder.AddView(CaptionLabel, -1, -2);

                CloseButton = new XImageButton(this);
                CloseButton.BackgroundColour = Colour.Black;
                CloseButton.Image = ImageService.GetIcon<FontAwesomeProRegular>("xmark", new Size(30, 30), 22, Colour.White);
                CloseButton.SetCornerRadius(20);
                // The button's Actioned event is the only way this activity closes itself here.
                CloseButton.Actioned += Close;
                CloseButton.ContentDescription = "Close.";
                
                layout.AddView(CloseButton, 40.dp(), 40.dp(), config =>
                {
                    config.Gravity = GravityFlags.Right;
                    config.TopMargin = (Environment.WindowSafeAreaInsets.Top + 10).dp();
					config.RightMargin = 10.dp();
				});
                
				// Make sure the initial caption is set before registering accessibility so
				// that it doesn't announce it as blank
				ViewPager.CurrentItem = StartIndex;

				// The first caption and the pager's accessibility text are both set only after
				// this 0.5 second delay, while OnPageSelected sets them at once for later pages.
				Async.DoAfter(0.5, () =>
				{
					BindCaption(StartIndex);

					ViewPager.AddAccessibilityNative(
					                                            ((Android.Widget.TextView)CaptionLabel).Text);
				});
				
				SetContentView(layout);
				
				// Records the opening view as image "1", because TrackImageView adds one to the
				// index; later pages are recorded from OnPageSelected.
				TrackImageView(0);
			}
			
			[Inject]
			private IEnvironment Environment { get; set; }

			[Inject]
			private DataProvider Data { get; set; }

			[Inject]
			private ITheme Theme { get; set; }

			[Inject]
			private IImageService ImageService { get; set; }

			[Inject]
			private IAnalyticsService Analytics { get; set; }

			private Image[] Images { get; set; }

			private PointOfInterest? PointOfInterest { get; set; }

			private Tour? Tour { get; set; }

			private int StartIndex { get; set; }

			private ViewPager ViewPager { get; set; }

			private XImageButton CloseButton { get; set; }

            private XContainerView CaptionHolder { get; set; }

            private XLabel CaptionLabel { get; set; }
            
            // Event Handlers
            
            private void Close(object? sender, EventArgs e)
            {
                // The handler is removed before Finish so the button no longer refers to this
                // activity.
                CloseButton.Actioned -= Close;
	            
                Finish();
            }

            // Caption
            
            private void BindCaption(int imageIndex)
            {
                CaptionLabel.Text = Images[imageIndex].Caption;

                // The text is read back from the label, and a null, empty or whitespace-only
                // caption counts as none.
                var hasCaption = !String.IsNullOrWhiteSpace(((Android.Widget.TextView)CaptionLabel).Text);
                // Fades the holder over 200 ms to fully shown or fully hidden.
                CaptionHolder.Animate().SetDuration(200).Alpha(hasCaption ? 1 : 0);
            }

            private void TrackImageView(int imageIndex)
            {
	            // With a tour the view counts as part of a walk and also carries the walk name.
	            // PointOfInterest is dereferenced on both branches, so it must be set. "image" is
	            // one-based, so index 2 is sent as "3".
	            if (Tour is not null)
	            {
		            Analytics.TrackEvents(new AnalyticsEvent(AnalyticsEventType.WalkImage,
		                                                     new Dictionary<string, string>
		                                                     {
			                                                     ["poi_name"] = PointOfInterest!.Name,
			                                                     ["walk_name"] = (Tour.Name + " " + Tour.Tagline).Trim(),
			                                                     ["image"] = $"{imageIndex + 1}"
		                                                     }));
	            }
	            else
	            {
		            Analytics.TrackEvents(new AnalyticsEvent(AnalyticsEventType.PointOfInterestImage,
		                                                     new Dictionary<string, string>
		                                                     {
			                                                     ["poi_name"] = PointOfInterest!.Name,
			                                                     ["image"] = $"{imageIndex + 1}"
		                                                     }));
	            }
            }
            
            // ViewPager.IOnPageChangeListener
            
            public void OnPageScrollStateChanged(int state)
            {
                // Do nothing.
            }

            public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
            {
	            // Do nothing.
            }

            /// <summary>
            /// Each selected page rebinds the caption, refreshes the pager's accessibility text
            /// from it and records the view.
            /// </summary>
            public void OnPageSelected(int position)
            {
	            BindCaption(position);

				ViewPager.AddAccessibilityNative(((Android.Widget.TextView)CaptionLabel).Text);
				TrackImageView(position);
            }
		}

		/// <summary>
		/// FragmentPagerAdapter keeps the fragments it creates in the FragmentManager and calls
		/// GetItem only for a position that has no fragment yet.
		/// </summary>
		class PagerAdapter : FragmentPagerAdapter
		{
			private readonly int[] imageIds;

			public PagerAdapter(FragmentManager fragmentManager, int[] imageIds) : base(fragmentManager)
			{
				this.imageIds = imageIds;
			}

			public override int Count => imageIds.Length;

			public override Fragment? GetItem(int position)
			{
				return FullScreenImageFragment.NewInstance(imageIds[position]);
			}
		}

		class FullScreenImageFragment : Fragment
		{
			/// <summary>
			/// The id travels in the fragment's Arguments bundle, which Android keeps when it
			/// recreates the fragment, and OnCreate reads it back from there.
			/// </summary>
			public static FullScreenImageFragment NewInstance(int imageId)
			{
				var fragment = new FullScreenImageFragment();

				var args = new Android.OS.Bundle();
				args.PutInt("Image", imageId);
        		fragment.Arguments = args;

				return fragment;
			}

			[Inject]
			private DataProvider Data { get; set; }

			[Inject]
			private IImageService ImageService { get; set; }

			private Image Image { get; set; }

			private XSpinner Spinner { get; set; }

			public override void OnCreate(Android.OS.Bundle? savedInstanceState)
			{
				base.OnCreate(savedInstanceState);
				this.BindDependencies();

				// A missing argument reads as 0, and the id must match exactly one loaded image,
				// or Single throws.
				Image = Data.AppData.Images.Single(i => i.Id == Arguments.GetInt("Image", 0));
			}

			public override View OnCreateView(LayoutInflater inflater, ViewGroup? container, Android.OS.Bundle? savedInstanceState)
			{
				var layout = new Android.Widget.FrameLayout(Context);

				var imageView = new PhotoView(Activity);
				layout.AddView(imageView, -1, -1);

				Spinner = new XSpinner(Context);
				Spinner.Colour = Colour.White.WithAlpha(0.75);
				layout.AddView(Spinner, 30.dp(), 30.dp(), config => config.Gravity = GravityFlags.Center);

				// The load runs without being awaited, so the view returns at once and the spinner
				// shows until the bitmap is set.
				_ = LoadImageAsync(Image, imageView);

				return layout;
			}

			private async Task LoadImageAsync(Image image, PhotoView imageView)
			{
				// Default ImageOptions are passed, so the URL carries no custom image settings.
				var imageUrl = Data.GetImageUrl(image, new ImageOptions());
				Spinner.Start();

				var photo = await ImageService.ImageLoader.Load(imageUrl)
				                                          .ExecuteAsync();
				imageView.SetImageBitmap(photo.Image);

				Spinner.Stop();
			}
		}
	}
}
