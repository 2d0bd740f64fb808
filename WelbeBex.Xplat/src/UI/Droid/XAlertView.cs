/*
 * Shows a modal alert over an activity's content: a card with an optional coloured icon bubble,
 * custom views, title, scrolling message and action buttons, laid over a tinted mask. One shared
 * instance builds the view tree once per activity in CreateView; Open stores the alert, activity
 * and configuration, then Update fills the views, lays out buttons and plays the fade-and-scale-in
 * animation. Buttons, mask taps and the back key all end in Close(int), which runs the button
 * handler and the alert's close callbacks, then fades out and detaches the container. The
 * isOpening and isVisible flags, shared by both animations, decide whether a close may animate and
 * tear views down.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

using WelbeBex.Xplat.Services;

using MeasureSpec = Android.Views.View.MeasureSpec;

namespace WelbeBex.Xplat.UI.Droid
{
	/// <summary>
	/// Droid-native implementation of <see cref="IAlertView"/>. An alert modal with an icon and action buttons. Singleton.
	/// </summary>
	public class XAlertView : IAlertView
	{
		/// <summary>
		/// Milliseconds, because AnimatorSet.SetDuration takes milliseconds; used for both the open
		/// and the close animation.
		/// </summary>
		const int animationDuration = 200;

		/// <summary>
		/// Primary button first (if any), then the secondary buttons; each button view's Tag is its
		/// index here, and Close maps that index back to a handler.
		/// </summary>
		readonly List<Alert.Button> buttons = new List<Alert.Button>();
		/// <summary>
		/// Pixel size of the icon bubble, computed once when the single instance is created.
		/// </summary>
		int iconBubbleSize = DroidExtensions.dp (45);

		/// <summary>
		/// True from the start of Update until its show animation ends; while true, Close skips the
		/// hide animation and its teardown.
		/// </summary>
		bool isOpening;
		/// <summary>
		/// Set when the show animation starts and cleared when the hide animation ends; exposed as
		/// IsOpen and used to decide whether the back key is consumed.
		/// </summary>
		bool isVisible;
		int alertWidth;
		/// <summary>
		/// Accessibility setting that Close and a rebuild for a new activity put back on
		/// maskedContentView.
		/// </summary>
		ImportantForAccessibility maskedContentViewDefaultAccessiblity;

		Alert alert;
		WeakReference<Activity> fromActivityRef;
		Alert.Configuration configuration;
		Android.Util.DisplayMetrics displayMetrics;

		/// <summary>
		/// First child of the activity's content view, hidden from accessibility while the alert is
		/// shown.
		/// </summary>
		View maskedContentView;

		FrameLayout container;
		FrameLayout alertView;
		FrameLayout iconBubble;
		ImageView iconView;
		LinearLayout alertViewInner;
		XSpinner progressSpinner;
		LinearLayout topCustomViewSection;
		XLabel titleLabel;
		MaxHeightScrollView messageSection;
		XLabel messageLabel;
		LinearLayout bottomCustomViewSection;
		LinearLayout buttonSection;

		#region Construction
		XAlertView ()
		{
		}

		/// <summary>
		/// The constructor is private, so this is the only instance; every alert from the same
		/// activity reuses the same views.
		/// </summary>
		static readonly Lazy<XAlertView> lazy = new Lazy<XAlertView> (() => new XAlertView ());
		internal static XAlertView Instance => lazy.Value;

		/// <summary>
		/// Builds the whole view tree for one activity and then calls Update, so alert,
		/// fromActivityRef and configuration must already be set. Width example: a 411 dp wide
		/// screen gives 411 - 64 = 347 dp; with MaximumWidth 300 the card is 300 dp and each side
		/// padding is (411 - 300) / 2 = 55.5 dp.
		/// </summary>
		View CreateView (Activity activity)
		{
			displayMetrics = new Android.Util.DisplayMetrics ();
			activity.WindowManager.DefaultDisplay.GetMetrics (displayMetrics);

			// Pixels divided by density gives the screen width in dp, matching the dp units of
			// MaximumWidth.
			float screenWidth = displayMetrics.WidthPixels / displayMetrics.Density;
			float width = screenWidth - (2 * 32);
			if (configuration.MaximumWidth > 0 && configuration.MaximumWidth < width) {
				width = configuration.MaximumWidth;
			}
			alertWidth = DroidExtensions.dp (width);

			container = new XContainerView (activity);
			// Clipping is off here and on alertView so the icon bubble, shifted above the card, is
			// still drawn.
			container.SetClipChildren (false);
			container.SetClipToPadding (false);
			int widthSide = DroidExtensions.dp ((screenWidth - width) / 2);
			container.SetPadding (widthSide, 0, widthSide, 0);
			// Taps on the mask around the card arrive here and close the alert only when it is
			// cancellable.
			container.Click += HandleClick;

			alertView = new FrameLayout (activity);
			if (APILevel.AtLeast (21)) {
				alertView.Elevation = DroidExtensions.dp (8);
				alertView.OutlineProvider = ViewOutlineProvider.Bounds;
			}
			// Consuming touches on the card keeps taps inside it from reaching the container's
			// click handler.
			alertView.Touch += (sender, e) => {
				e.Handled = true;
			};
			alertView.SetClipChildren (false);
			alertView.SetClipToPadding (false);
			container.AddView (alertView, -1, -2, config => {
				config.Gravity = GravityFlags.CenterVertical;
			});

			// This inner layout clips its children to rounded corners and stacks the sections
			// vertically in the order added below.
			alertViewInner = new RoundedCornerLayout (activity, DroidExtensions.dp (configuration.CornerRadius));
			alertViewInner.SetBackgroundColor ((Color)configuration.BackgroundColour);
			alertViewInner.ClipToOutline = true;
			alertView.AddView (alertViewInner, -1, -2);

			iconBubble = new FrameLayout (activity);
			float iconRadius = iconBubbleSize / 2f;
			var bubbleShape = new GradientDrawable ();
			bubbleShape.SetCornerRadius (iconRadius);
			iconBubble.Background = bubbleShape;
			// Moving the bubble up by half its size makes it straddle the card's top edge; Update
			// adds 30 dp of top padding when an icon is shown.
			iconBubble.TranslationY = -iconRadius;
			alertView.AddView (iconBubble, iconBubbleSize, iconBubbleSize, config => {
				config.Gravity = GravityFlags.CenterHorizontal;
			});

			// The spinner is used only in Progress mode and is kept out of accessibility; iconView
			// draws the static icons.
			progressSpinner = new XSpinner (activity);
			AccessibilityService.RemoveAccessibility (progressSpinner);
			iconBubble.AddView (progressSpinner, iconBubbleSize - DroidExtensions.dp (8), iconBubbleSize - DroidExtensions.dp (8), config => {
				config.Gravity = GravityFlags.Center;
			});

			iconView = new ImageView (activity);
			iconBubble.AddView (iconView, -1, -1);

			topCustomViewSection = new LinearLayout (activity);
			alertViewInner.AddView (topCustomViewSection, -1, -2);

			titleLabel = new XLabel (activity);
			titleLabel.SetMaxLines (int.MaxValue);
			alertViewInner.AddView (titleLabel, -1, -2);

			messageSection = new MaxHeightScrollView (activity);
			alertViewInner.AddView (messageSection, -1, -2);

			messageLabel = new XLabel (activity);
			messageLabel.SetMaxLines (int.MaxValue);
			messageSection.AddView (messageLabel, -1, -2);

			bottomCustomViewSection = new LinearLayout (activity);
			alertViewInner.AddView (bottomCustomViewSection, -1, -2);

			buttonSection = new LinearLayout (activity);
			alertViewInner.AddView (buttonSection, -1, -2);

			Update ();

			return container;
		}
		#endregion
		#region Opening/updating
		/// <summary>
		/// Stores the request, hooks the back key, rebuilds or reattaches the views as needed, then
		/// runs Update.
		/// </summary>
		void OpenImpl (Alert alert, Activity fromActivity, Alert.Configuration configuration)
		{
			this.alert = alert;
			this.fromActivityRef = new WeakReference<Activity> (fromActivity);
			this.configuration = configuration;

			if (fromActivity is XActivity xActivity) {
				// Removing before adding keeps repeated opens from subscribing the handler more
				// than once.
				xActivity.BackPressed -= HandleBackPressed;
				xActivity.BackPressed += HandleBackPressed;
			} else if (fromActivity is XAppCompatActivity xAppCompatActivity) {
				xAppCompatActivity.BackPressed -= HandleBackPressed;
				xAppCompatActivity.BackPressed += HandleBackPressed;
			}

			// Views are built once per activity and reused. Later opens from the same activity only
			// re-run Update.
			if (container == null || container.Context != fromActivity) {
				// When the activity changes, the old container is detached and the old masked
				// view's accessibility restored before new views are built for the new activity.
				if (container != null) {
					((ViewGroup)container.Parent)?.RemoveView (container);
					if (maskedContentView != null) {
						maskedContentView.ImportantForAccessibility = maskedContentViewDefaultAccessiblity;
					}
					topCustomViewSection.RemoveAllViews ();
					bottomCustomViewSection.RemoveAllViews ();
					buttonSection.RemoveAllViews ();
				}
				CreateView (fromActivity);
			}

			// The container is attached on first open or after a close has removed it; the
			// content's first child is captured so it can be hidden from accessibility.
			if (container.Parent == null) {
				var parent = (ViewGroup)fromActivity.Window.DecorView.FindViewById (Android.Resource.Id.Content);
				maskedContentView = parent.GetChildAt (0);
				parent.AddView (container);
			}

			// When CreateView has just run, this is the second Update for the same alert.
			Update ();
		}

		/// <summary>
		/// Resets every section, shows only those the alert uses, builds and lays out the buttons,
		/// caps the message height, then animates in and sets accessibility text.
		/// </summary>
		void Update ()
		{
			if (!fromActivityRef.TryGetTarget (out Activity activity)) {
				if (!fromActivityRef.TryGetTarget (out activity)) {
					Log.Warning ($"{nameof (XAlertView)}: Update() called with null activity.");
					return;
				}
			}
			// Marks the alert as opening so a Close arriving before the show animation ends does
			// not start the hide animation.
			isOpening = true;

			var config = configuration;
			int spacing = DroidExtensions.dp (12);
			int textPaddingHorizontal = DroidExtensions.dp (16);
			var iconColour = Colour.Transparent;
			var iconFillColour = Colour.Transparent;
			// Modes not listed, including None, keep transparent colours.
			switch (alert.Mode) {
				case AlertMode.Info:
					iconColour = config.InfoModeColour;
					iconFillColour = config.InfoModeIconColour; break;
				case AlertMode.Progress:
					iconColour = config.ProgressModeColour;
					iconFillColour = config.ProgressModeIconColour; break;
				case AlertMode.Success:
					iconColour = config.SuccessModeColour;
					iconFillColour = config.SuccessModeIconColour; break;
				case AlertMode.Failure:
					iconColour = config.FailureModeColour;
					iconFillColour = config.FailureModeIconColour; break;
			}

			// Visibility flags
			bool hasIcon = alert.Mode != AlertMode.None;
			bool hasTopCustomView = alert.TopCustomView != null;
			bool hasTitle = !string.IsNullOrWhiteSpace (alert.Title);
			bool hasMessage = !string.IsNullOrWhiteSpace (alert.Message);
			bool hasBottomCustomView = alert.BottomCustomView != null;
			bool hasButtons = alert.PrimaryButton != null || alert.SecondaryButtons.Length > 0;

			// Visual Configuration
			container.Background = (ColorDrawable)config.MaskColour;

			((GradientDrawable)iconBubble.Background).SetColor ((Color)iconColour);
			// None shows no icon, Progress shows only the spinner, and every other mode draws a
			// static icon with GetIcon.
			switch (alert.Mode) {
				case AlertMode.None:
					progressSpinner.Stop ();
					iconView.SetImageBitmap (null);
					break;

				case AlertMode.Progress:
					progressSpinner.Colour = iconFillColour;
					progressSpinner.Start ();
					iconView.SetImageBitmap (null);
					break;
				default:
					progressSpinner.Stop ();
					iconView.SetImageBitmap (GetIcon (alert.Mode, new Size (iconBubbleSize, iconBubbleSize), (Color)iconFillColour));
					break;
			}

			// All optional sections are hidden and reset first so nothing from a previous alert
			// stays visible.
			topCustomViewSection.Visibility = ViewStates.Gone;
			titleLabel.Visibility = titleLabel.Visibility = ViewStates.Gone;
			titleLabel.SetPadding (0, 0, 0, 0);
			messageLabel.Visibility = ViewStates.Gone;
			messageLabel.SetPadding (0, 0, 0, 0);
			bottomCustomViewSection.Visibility = ViewStates.Gone;
			// 30 dp leaves room for the half of the icon bubble that overlaps the card; without an
			// icon 15 dp is used.
			alertViewInner.SetPadding (0, DroidExtensions.dp (hasIcon ? 30 : 15), 0, 0);

			// Custom sections are emptied each time so earlier custom views do not pile up.
			topCustomViewSection.RemoveAllViews ();
			bottomCustomViewSection.RemoveAllViews ();

			if (hasTopCustomView) {
				topCustomViewSection.AddView (alert.TopCustomView.AsNative (), -1, -2);
				topCustomViewSection.Visibility = ViewStates.Visible;
			}

			if (hasTitle) {
				int topSpace = hasIcon ? 0 : DroidExtensions.dp (10);
				titleLabel.Visibility = ViewStates.Visible;
				titleLabel.SetPadding (textPaddingHorizontal, topSpace, textPaddingHorizontal, DroidExtensions.dp (10));
				titleLabel.TextColour = config.TitleTextColour;
				titleLabel.Font = config.TitleFont ?? new Font (Typeface.DefaultBold, 18);
				titleLabel.Text = alert.Title;
			}
			if (hasMessage) {
				// Extra top padding is added only when the message is the first text shown under
				// no icon.
				int topSpace = hasIcon || hasTitle ? 0 : DroidExtensions.dp (10);
				messageLabel.Visibility = ViewStates.Visible;
				messageLabel.SetPadding (textPaddingHorizontal, topSpace, textPaddingHorizontal, DroidExtensions.dp (10));
				messageLabel.TextColour = config.MessageTextColour;
				messageLabel.Font = config.MessageFont ?? new Font (Typeface.Default, 16);
				messageLabel.Text = alert.Message;
			}

			if (hasBottomCustomView) {
				bottomCustomViewSection.AddView (alert.BottomCustomView.AsNative (), -1, -2);
				bottomCustomViewSection.Visibility = ViewStates.Visible;
			}

			// Button views are rebuilt on every Update; nothing from the previous alert is kept.
			buttons.Clear ();
			buttonSection.RemoveAllViews ();
			if (hasButtons) {
				if (alert.PrimaryButton != null) {
					buttons.Add (alert.PrimaryButton);
				}
				buttons.AddRange (alert.SecondaryButtons);
				for (var i = 0; i < buttons.Count; i++) {
					var modal = buttons[i];
					IButtonView button;
					// A button's own CustomView is used as it is; otherwise a text button is
					// styled from the configuration by its Type.
					if (modal.CustomView != null) {
						button = modal.CustomView;
					} else {
						var modalConfig = new XTextButton (activity) {
							CornerRadius = DroidExtensions.dp (config.ButtonCornerRadius),
							BorderWidth = 0,
							Font = config.ButtonFont,
							Text = config.UppercaseButtonText ? modal.Label.ToUpper () : modal.Label,
						};
						switch (modal.Type) {
							case Alert.ButtonType.Neutral:
								modalConfig.BackgroundColour = config.NeutralButtonBackgroundColour;
								modalConfig.TextColour = config.NeutralButtonTextColour;
								break;
							case Alert.ButtonType.Positive:
								modalConfig.BackgroundColour = config.PositiveButtonBackgroundColour;
								modalConfig.TextColour = config.PositiveButtonTextColour;
								break;
							case Alert.ButtonType.Negative:
								modalConfig.BackgroundColour = config.NegativeButtonBackgroundColour;
								modalConfig.TextColour = config.NegativeButtonTextColour;
								break;
						}
						// The pressed colour is derived from whichever background colour the Type
						// chose.
						modalConfig.HighlightedBackgroundColour = modalConfig.BackgroundColour.DarkerShade (3);
						modalConfig.SetPadding (DroidExtensions.dp (10), 0, DroidExtensions.dp (10), 0);
						button = modalConfig;
					}
					// Removing before adding keeps a reused custom button view from calling
					// ButtonActioned twice per tap.
					button.Actioned -= ButtonActioned;
					button.Actioned += ButtonActioned;
					button.AsNative ((view) => {
						view.Tag = i;
						int height = DroidExtensions.dp (config.ButtonHeight);
						// Measuring against a very large AtMost width records each button's
						// natural width, which the two-button layout check below uses.
						view.Measure (
							MeasureSpec.MakeMeasureSpec (10000, MeasureSpecMode.AtMost),
							MeasureSpec.MakeMeasureSpec (height, MeasureSpecMode.Exactly));
						buttonSection.AddView (view, 0, height, 1);
					});
				}
				// Buttons were added in list order, so the primary one is first; moving its view
				// to the end shows it last while its Tag still points at index 0.
				if (buttons[0] == alert.PrimaryButton) {
					// Move the primary button to the far right
					var primaryButton = buttonSection.GetChildAt (0);
					buttonSection.RemoveView (primaryButton);
					buttonSection.AddView (primaryButton);
				}

				bool wasSetHorizontalButtonSection = false;
				// Two buttons sit side by side only if each fits half the card less three
				// spacings. Example: alertWidth 1041 px and spacing 36 px give (1041 - 108) / 2 =
				// 466.5 px per button; the left margin of the second is 0 so the row uses exactly
				// three spacings.
				if (buttons.Count == 2) {
					var button1 = buttonSection.GetChildAt (0);
					var button2 = buttonSection.GetChildAt (buttonSection.ChildCount - 1);
					float maximumLength = (alertWidth - (spacing * 3)) / 2f;
					if (button1.MeasuredWidth <= maximumLength && button2.MeasuredWidth <= maximumLength) {
						wasSetHorizontalButtonSection = true;
						buttonSection.Orientation = Android.Widget.Orientation.Horizontal;
						var modalLayout1 = (LinearLayout.LayoutParams)button1.LayoutParameters;
						var modalLayout2 = (LinearLayout.LayoutParams)button2.LayoutParameters;
						modalLayout1.SetMargins (spacing, spacing, spacing, spacing);
						modalLayout2.SetMargins (0, spacing, spacing, spacing);
					}
				}
				// Otherwise buttons are stacked full width with weight 0; only the first gets a
				// top margin so gaps between buttons stay one spacing.
				if (!wasSetHorizontalButtonSection) {
					buttonSection.Orientation = Android.Widget.Orientation.Vertical;
					for (int i = 0; i < buttonSection.ChildCount; i++) {
						var button = buttonSection.GetChildAt (i);
						var layout = (LinearLayout.LayoutParams)button.LayoutParameters;
						layout.Width = -1;
						layout.Weight = 0;
						layout.SetMargins (spacing, i == 0 ? spacing : 0, spacing, spacing);
					}
				}
			}

			// Auto-sizing for long message content
			topCustomViewSection.Measure (MeasureSpec.MakeMeasureSpec (alertWidth, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec (0, MeasureSpecMode.Unspecified));
			// Every section except the message is measured at the card width so the message can
			// take the remaining height.
			titleLabel.Measure (MeasureSpec.MakeMeasureSpec (alertWidth, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec (0, MeasureSpecMode.Unspecified));
			bottomCustomViewSection.Measure (MeasureSpec.MakeMeasureSpec (alertWidth, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec (0, MeasureSpecMode.Unspecified));
			buttonSection.Measure (MeasureSpec.MakeMeasureSpec (alertWidth, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec (0, MeasureSpecMode.Unspecified));
			int heightOfElementsToMaximumHeight = topCustomViewSection.MeasuredHeight + titleLabel.MeasuredHeight + bottomCustomViewSection.MeasuredHeight + buttonSection.MeasuredHeight;
			// Example: a 2400 px screen, 900 px of other sections and 80 dp of 240 px leave 2400 -
			// 1140 = 1260 px for the message; a result of zero or less is ignored by
			// MaxHeightScrollView.
			int maximumAlertHeight = displayMetrics.HeightPixels - (heightOfElementsToMaximumHeight + DroidExtensions.dp (80));
			messageSection.MaxHeight = maximumAlertHeight;

			// Button spacing
			if (!hasBottomCustomView && !hasButtons) {
				alertViewInner.SetPadding (alertViewInner.PaddingLeft, alertViewInner.PaddingTop, alertViewInner.PaddingRight, DroidExtensions.dp (15));
			} else {
				alertViewInner.SetPadding (alertViewInner.PaddingLeft, alertViewInner.PaddingTop, alertViewInner.PaddingRight, 0);
			}
			// Only a first show starts from transparent at 90% scale; re-running Update on a
			// visible alert animates to values it already has.
			if (!isVisible) {
				container.Alpha = 0;
				alertView.ScaleX = 0.9f;
				alertView.ScaleY = 0.9f;
			}

			var animation = new AnimatorSet ();
			animation.SetDuration (animationDuration);
			animation.Play (ObjectAnimator.OfFloat (container, "alpha", 1.0f))
				.With (ObjectAnimator.OfFloat (alertView, "scaleX", 1))
				.With (ObjectAnimator.OfFloat (alertView, "scaleY", 1));
			// The masked content is hidden from accessibility as soon as the alert begins to
			// appear, and the back key starts being consumed.
			animation.AnimationStart += (a, b) => {
				if (maskedContentView != null) {
					maskedContentViewDefaultAccessiblity = ImportantForAccessibility.No;
					maskedContentView.ImportantForAccessibility = ImportantForAccessibility.NoHideDescendants;
				}
				isVisible = true;
			};
			// Once shown, accessibility focus moves after a 0.25 delay to the top custom view if
			// there is one, else to the title label.
			animation.AnimationEnd += (a, b) => {
				isOpening = false;

				if (topCustomViewSection.ChildCount > 0) {
					Async.DoAfter (0.25, () => {
						var view = topCustomViewSection.GetChildAt (0);
						if (view != null) {
							view.PerformAccessibilityAction (Android.Views.Accessibility.Action.AccessibilityFocus, null);
							AccessibilityService.SetAccessibilityFocusNative (view);
						}
					});
				} else {
					Async.DoAfter (0.25, () => {
						titleLabel.PerformAccessibilityAction (Android.Views.Accessibility.Action.AccessibilityFocus, null);
						AccessibilityService.SetAccessibilityFocus (titleLabel);
					});
				}
			};
			animation.Start ();

			SetAccessibility ();
		}

		/// <summary>
		/// Handles taps on the mask; -1 means the alert was dismissed without a button.
		/// </summary>
		void HandleClick (object sender, EventArgs e)
		{
			if (alert.Cancellable) {
				Close (-1);
			}
		}

		/// <summary>
		/// While the alert is visible the back key is always consumed, even when the alert is not
		/// cancellable.
		/// </summary>
		void HandleBackPressed (object sender, BackPressedEventArgs e)
		{
			if (isVisible) {
				e.Handled = true;
				if (alert.Cancellable) {
					Close (TimeSpan.Zero);
				}
			}
		}

		/// <summary>
		/// Puts one combined announcement on the title, or on the message when the title is empty.
		/// Example: a title "Saved", no message and one button read as the mode's spoken string
		/// plus " Alert", then "Saved", then "There is 1 action available", joined by ". ".
		/// </summary>
		void SetAccessibility ()
		{
			bool singleButton = buttonSection.ChildCount == 1;

			var parts = new[] {
				$"{alert.Mode.GetVoiceOverString ()} Alert",
				alert.Title,
				alert.Message,
				$"There {(singleButton ? "is" : "are")} {buttonSection.ChildCount} {(singleButton ? "action" : "actions")} available"
			};
			// Exactly one of the two labels carries the announcement; the other is removed from
			// accessibility so it is not read twice.
			if (!string.IsNullOrEmpty (alert.Title)) {
				AccessibilityService.AddAccessibility (titleLabel, string.Join (". ", parts.Where (s => !string.IsNullOrEmpty (s))), AccessibilityAction.Default);
				AccessibilityService.RemoveAccessibility (messageLabel);
			} else {
				AccessibilityService.RemoveAccessibility (titleLabel);
				AccessibilityService.AddAccessibility (messageLabel, string.Join (". ", parts.Where (s => !string.IsNullOrEmpty (s))), AccessibilityAction.Default);
			}

			for (int i = 0; i < buttonSection.ChildCount; i++) {
				var button = buttonSection.GetChildAt (i);
				if (button is XTextButton xButton) {
					AccessibilityService.AddAccessibilityNative (button, xButton.Text, AccessibilityAction.Select);
				}
			}
		}

		/// <summary>
		/// button is an index into buttons, or -1 for a dismissal; the handler runs first, then
		/// Closed and ClosedAsync, all before the hide animation starts.
		/// </summary>
		void Close (int button)
		{
			var action = button >= 0 ? buttons[button].Handler : null;
			// The callbacks are read into locals first, so if the button handler opens another
			// alert, the callbacks still belong to the alert being closed.
			var closed = alert.Closed;
			var closedAsync = alert.ClosedAsync;

			action?.Invoke ();
			closed?.Invoke (button);
			closedAsync?.Invoke (button);

			// During the show animation no hide runs, so a Close at that point calls the callbacks
			// but leaves the alert on screen.
			if (!isOpening) {
				var animation = new AnimatorSet ();
				animation.SetDuration (animationDuration);
				animation.Play (ObjectAnimator.OfFloat (container, "alpha", 0))
					.With (ObjectAnimator.OfFloat (alertView, "scaleX", 0.9f))
					.With (ObjectAnimator.OfFloat (alertView, "scaleY", 0.9f));
				animation.AnimationEnd += (a, b) => {
					// Checked again when the fade ends, because an Open during the hide animation
					// must not have its views torn down.
					if (!isOpening) {
						topCustomViewSection.RemoveAllViews ();
						bottomCustomViewSection.RemoveAllViews ();
						isVisible = false;
						if (maskedContentView != null) {
							maskedContentView.ImportantForAccessibility = maskedContentViewDefaultAccessiblity;
						}

						if (container.Parent != null) {
							// In all cases we tend to animate off the screen so we need to make sure we remove the container
							((ViewGroup)container.Parent).RemoveView (container);
						}
					}
				};
				animation.Start ();
			}
		}

		/// <summary>
		/// The sender's Tag is the index given in Update, so it maps back to the right entry in
		/// buttons even after the primary view was moved.
		/// </summary>
		void ButtonActioned (object sender, EventArgs e)
		{
			Close ((int)((View)sender).Tag);
		}
		#endregion
		#region IAlertView
		public void Open (Alert alert, Activity fromActivity, Alert.Configuration configuration)
		{
			OpenImpl (alert, fromActivity, configuration);
		}

		/// <summary>
		/// Even a zero delay goes through Async.DoAfter before Close(-1) runs.
		/// </summary>
		public void Close (TimeSpan afterDelay)
		{
			Async.DoAfter (afterDelay, () => {
				Close (-1);
			});
		}
		#endregion
		#region Icons
		/// <summary>
		/// Draws the mode's symbol on a transparent bitmap of the given size; shapes use a 32 by 32
		/// unit grid that the canvas scale stretches to the bitmap. Modes without a case produce an
		/// empty, fully transparent bitmap.
		/// </summary>
		Bitmap GetIcon (AlertMode mode, Size size, Color fillColor)
		{
			var bitmap = Bitmap.CreateBitmap (size.Width, size.Height, Bitmap.Config.Argb8888);
			var canvas = new Canvas (bitmap);
			canvas.Save ();
			canvas.Scale ((float)size.Width / 32, (float)size.Height / 32);

			Path path = new Path ();

			switch (mode) {
				case AlertMode.Info:
					path.MoveTo (15, 10);
					path.LineTo (15, 12);
					path.LineTo (17, 12);
					path.LineTo (17, 10);
					path.LineTo (15, 10);
					path.Close ();
					path.MoveTo (15, 14);
					path.LineTo (15, 22);
					path.LineTo (17, 22);
					path.LineTo (17, 14);
					path.LineTo (15, 14);
					path.Close ();
					break;
				case AlertMode.Success:
					path.MoveTo (22.28f, 11.28f);
					path.LineTo (15, 18.56f);
					path.LineTo (10.72f, 14.28f);
					path.LineTo (9.28f, 15.72f);
					path.LineTo (14.28f, 20.72f);
					path.LineTo (15, 21.41f);
					path.LineTo (15.72f, 20.72f);
					path.LineTo (23.72f, 12.72f);
					path.LineTo (22.28f, 11.28f);
					path.Close ();
					break;
				case AlertMode.Failure:
					path.MoveTo (14.50f, 10);
					path.LineTo (15, 18);
					path.LineTo (17, 18);
					path.LineTo (17.50f, 10);
					path.LineTo (15, 10);
					path.Close ();
					path.MoveTo (15, 20);
					path.LineTo (15, 22);
					path.LineTo (17, 22);
					path.LineTo (17, 20);
					path.LineTo (15, 20);
					path.Close ();
					break;
			}

			Paint fill = new Paint (PaintFlags.AntiAlias);
			fill.SetStyle (Paint.Style.Fill);
			fill.Color = fillColor;
			canvas.DrawPath (path, fill);

			canvas.Restore ();

			return bitmap;
		}
		#endregion

		/// <summary>
		/// Becomes true when the show animation starts and false only after the hide animation
		/// removes the views.
		/// </summary>
		public bool IsOpen => isVisible;

		/// <summary>
		/// Scroll view whose measured height is capped at MaxHeight; zero or less means no cap.
		/// </summary>
		class MaxHeightScrollView : ScrollView
		{
			public MaxHeightScrollView (Context context) : base (context)
			{
			}

			public int MaxHeight { get; set; }

			/// <summary>
			/// Example: an AtMost spec of 2000 px with MaxHeight 1260 becomes AtMost 1260, and an
			/// Unspecified spec becomes AtMost 1260, so long messages scroll instead of growing the
			/// card.
			/// </summary>
			protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
			{
				if (MaxHeight > 0) {
					int specHeightSize = MeasureSpec.GetSize (heightMeasureSpec);
					MeasureSpecMode specHeightMode = MeasureSpec.GetMode (heightMeasureSpec);
					switch (specHeightMode) {
						case MeasureSpecMode.Unspecified:
							heightMeasureSpec = MeasureSpec.MakeMeasureSpec (MaxHeight, MeasureSpecMode.AtMost);
							break;
						case MeasureSpecMode.AtMost:
							heightMeasureSpec = MeasureSpec.MakeMeasureSpec (Math.Min (specHeightSize, MaxHeight), MeasureSpecMode.AtMost);
							break;
						case MeasureSpecMode.Exactly:
							heightMeasureSpec = MeasureSpec.MakeMeasureSpec (Math.Min (specHeightSize, MaxHeight), MeasureSpecMode.Exactly);
							break;
					}
				}
				base.OnMeasure (widthMeasureSpec, heightMeasureSpec);
			}
		}

		/// <summary>
		/// Vertical layout that clips its background and children to a rounded rectangle matching
		/// its size.
		/// </summary>
		class RoundedCornerLayout : LinearLayout
		{
			readonly Paint paint = new Paint (PaintFlags.AntiAlias);

			float cornerRadius;

			Path path;

			public RoundedCornerLayout (Context context, float cornerRadius) : base (context)
			{
				Orientation = Android.Widget.Orientation.Vertical;

				this.cornerRadius = cornerRadius;

				// Needed because layouts skip Draw by default, and Draw is where the clip path is
				// applied.
				SetWillNotDraw (false);

				// Width and Height are still zero here, so this first path is empty until
				// OnSizeChanged rebuilds it at the real size.
				ConfigurePath (Width, Height);
			}

			protected override void OnSizeChanged (int w, int h, int oldw, int oldh)
			{
				base.OnSizeChanged (w, h, oldw, oldh);

				ConfigurePath (w, h);
			}

			void ConfigurePath (int width, int height)
			{
				path = new Path ();
				path.AddRoundRect (new RectF (0f, 0f, (float)width, (float)height), cornerRadius, cornerRadius, Path.Direction.Cw);
			}

			/// <summary>
			/// Clipping before base.Draw limits background, children and everything else drawn to
			/// the rounded shape.
			/// </summary>
			public override void Draw (Canvas canvas)
			{
				canvas.ClipPath (path);

				base.Draw (canvas);
			}
		}
	}
}
