/*
 * An Android toolbar that keeps a stack of navigation items and shows only the top one: a left
 * slot, a title, and a right slot. Pushes and pops first ask optional veto callbacks. They then
 * bind or unbind state listeners, so that changes to the top item or its bar buttons redraw the
 * bar, and finally call RefreshViews. RefreshViews picks which view fills each slot and shows a
 * back arrow when there is something to go back to. It then measures both sides to pad the title.
 * Configure needs to run before any item is shown, because rendering reads the configuration
 * without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Core.Content;
using WelbeBex.Xplat.Services;
using AAccessibility = Android.Views.Accessibility;
using AppCompatToolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace WelbeBex.Xplat.UI.Droid
{
	public class XNavigationBar : AppCompatToolbar
	{
		/// <summary>
		/// Set by Configure and read on every refresh for tint, back image, title font and colour.
		/// </summary>
		NavigationBarConfiguration configuration;

		/// <summary>
		/// Horizontal row filling the toolbar: left holder, title holder, right holder. An animated
		/// refresh fades this whole row in.
		/// </summary>
		LinearLayout layout;
		/// <summary>
		/// Holds three alternative left views: image button, text button and custom view holder.
		/// RefreshViews makes at most one of them visible.
		/// </summary>
		FrameLayout leftButtonHolder;
		XImageButton leftImageButton;
		XLabel leftTextButton;
		FrameLayout leftCustomViewHolder;

		/// <summary>
		/// Takes weight 1 in the row, so it gets whatever width the two button holders leave over.
		/// </summary>
		XContainerView titleHolder;
		XLabel titleLabel;
		bool titleCenterAligned;

		FrameLayout rightButtonHolder;
		XImageButton rightImageButton;
		XLabel rightTextButton;
		FrameLayout rightCustomViewHolder;

		/// <summary>
		/// Navigation stack; the last element is the top item that is rendered.
		/// </summary>
		readonly List<XNavigationItem> items = new List<XNavigationItem>();
		/// <summary>
		/// Sixteen dp. Used as horizontal padding on the buttons, as the default margin for custom
		/// views, and as the minimum title inset when the title is not centred.
		/// </summary>
		readonly int buttonPadding = DroidExtensions.dp(16);

		/// <summary>
		/// Push and pop hooks. The Should callbacks can veto by returning false, and a missing
		/// callback means allow. The Did callbacks run after the stack and views have changed.
		/// </summary>
		internal Func<XNavigationBar, XNavigationItem, bool> ShouldPushItem;
		internal Action<XNavigationBar, XNavigationItem> DidPushItem;
		internal Func<XNavigationBar, XNavigationItem, bool> ShouldPopItem;
		internal Action<XNavigationBar, XNavigationItem> DidPopItem;

		public XNavigationBar(Context context) : base(context)
		{
			// Make sure the Toolbar and its children occupy the full width of the window
			// so that centered title label actually appears to be centered.
			SetContentInsetsAbsolute(0, 0);
			// Stops the toolbar from adding an extra start inset when the navigation icon is
			// shown, so measured widths match what is drawn.
			ContentInsetStartWithNavigation = 0;

			layout = new LinearLayout(context);
			// The row is the toolbar's own child. The navigation icon that the toolbar manages
			// sits alongside it.
			AddView(layout, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

			// Zero weight with wrap-content width, so the left side takes only its natural width.
			leftButtonHolder = new FrameLayout(Context);
			layout.AddView(leftButtonHolder, new LinearLayout.LayoutParams(
				ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.MatchParent)
			{ Weight = 0 });

			leftImageButton = new XImageButton(Context);
			leftImageButton.SetPadding(buttonPadding, 0, buttonPadding, 0);
			// The image button raises Actioned while the text label raises Click. Both go to the
			// same handler, which acts on the current top item's left bar button.
			leftImageButton.Actioned += LeftButtonActioned;
			leftButtonHolder.AddView(leftImageButton, new FrameLayout.LayoutParams(
				ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent)
			{ Gravity = GravityFlags.CenterVertical });


			leftTextButton = new XLabel(Context);
			leftTextButton.SetPadding(buttonPadding, 0, buttonPadding, 0);
			leftTextButton.Font = new Font(Typeface.Default, 20);
			leftTextButton.VerticalGravity = VerticalGravity.Middle;
			leftTextButton.Click += LeftButtonActioned;
			leftButtonHolder.AddView(leftTextButton, new FrameLayout.LayoutParams(
				ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent)
			{ Gravity = GravityFlags.CenterVertical });

			leftCustomViewHolder = new FrameLayout(Context);
			leftButtonHolder.AddView(leftCustomViewHolder, new FrameLayout.LayoutParams(
				ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent)
			{ Gravity = GravityFlags.CenterVertical });


			titleHolder = new XContainerView(context) {  };
			// Zero width plus weight 1 is the usual LinearLayout way to let the title fill the
			// space between the side holders.
			layout.AddView(titleHolder, new LinearLayout.LayoutParams(
				0,
				ViewGroup.LayoutParams.MatchParent) {
					Weight = 1
			});

			// One label instance is kept and reattached to the title holder on each refresh when
			// the top item has no custom title view.
			titleLabel = new XLabel(context);
			titleLabel.VerticalGravity = VerticalGravity.Middle;
			titleLabel.Font = new Font(Typeface.Create("sans-serif-medium", TypefaceStyle.Normal), 20);
			titleLabel.TextColour = Colour.Black;
			titleHolder.AddView(titleLabel, new FrameLayout.LayoutParams(
				FrameLayout.LayoutParams.MatchParent,
				FrameLayout.LayoutParams.MatchParent));

			rightButtonHolder = new FrameLayout(Context);
			layout.AddView(rightButtonHolder, new LinearLayout.LayoutParams(
				ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.MatchParent)
			{ Weight = 0 });

			rightImageButton = new XImageButton(Context);
			rightImageButton.SetPadding(buttonPadding, 0, buttonPadding, 0);
			rightImageButton.Actioned += RightButtonActioned;
			rightButtonHolder.AddView(rightImageButton, new FrameLayout.LayoutParams(
				ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent)
			{ Gravity = GravityFlags.CenterVertical });


			rightTextButton = new XLabel(Context);
			rightTextButton.SetPadding(buttonPadding, 0, buttonPadding, 0);
			rightTextButton.Font = new Font(Typeface.Default, 20);
			rightTextButton.VerticalGravity = VerticalGravity.Middle;
			rightTextButton.Click += RightButtonActioned;
			rightButtonHolder.AddView(rightTextButton, new FrameLayout.LayoutParams(
				ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent)
			{ Gravity = GravityFlags.CenterVertical });

			rightCustomViewHolder = new FrameLayout(Context);
			rightButtonHolder.AddView(rightCustomViewHolder, new FrameLayout.LayoutParams(
				ViewGroup.LayoutParams.WrapContent,
				ViewGroup.LayoutParams.WrapContent)
			{ Gravity = GravityFlags.CenterVertical });

			// Taps on the toolbar's navigation icon, which is the back arrow set in RefreshViews,
			// pop the top item.
			NavigationClick += BackButtonTapped;
		}

		/// <summary>
		/// The getter returns a copy, so callers cannot change the stack directly. The setter
		/// replaces the whole stack without consulting the Should or Did callbacks.
		/// </summary>
		internal XNavigationItem[] Items
		{
			get => items.ToArray();
			set
			{
				// Old items are unbound before clearing so their state changes no longer reach
				// this bar. A null value becomes an empty stack.
				UnbindListeners(items.ToArray());
				items.Clear();
				items.AddRange(value ?? new XNavigationItem[0]);
				BindListeners(items.ToArray());
				RefreshViews(false);
			}
		}

		/// <summary>
		/// Null when the stack is empty.
		/// </summary>
		internal XNavigationItem TopItem => items.LastOrDefault();

		public bool TitleCenterAligned
		{
			get => titleCenterAligned;
			set
			{
				titleCenterAligned = value;
				RefreshViews(false);
			}
		}

		/// <summary>
		/// Stores the configuration and applies the bar-level styling, then redraws the current top
		/// item with the new settings.
		/// </summary>
		internal void Configure(NavigationBarConfiguration configuration)
		{
			this.configuration = configuration;
			if (APILevel.AtLeast(21))
			{
				// Elevation exists only from API 21. A 4 dp shadow stands in for the separator
				// line, and no separator means no elevation.
				Elevation = this.configuration.ShowsSeparator ? DroidExtensions.dp(4) : 0;
			}
			// A missing background colour becomes transparent. The cast turns the colour into a
			// ColorDrawable.
			Background = (ColorDrawable)(this.configuration.BackgroundColour ?? Colour.Transparent);

			RefreshViews(false);
		}

		/// <summary>
		/// Appends the item unless ShouldPushItem returns false. Listeners are bound before the
		/// refresh so later changes to the new top item are picked up.
		/// </summary>
		internal void PushNavigationItem(XNavigationItem item, bool animated)
		{
			var push = true;
			if (ShouldPushItem != null)
			{
				push = ShouldPushItem(this, item);
			}

			if (push)
			{
				items.Add(item);
				BindListeners(item);
				RefreshViews(animated);
				DidPushItem?.Invoke(this, item);
			}
		}

		/// <summary>
		/// Returns the removed item. It returns null when the stack is empty or ShouldPopItem
		/// vetoes, and in both cases nothing changes.
		/// </summary>
		internal XNavigationItem PopNavigationItem(bool animated)
		{
			var item = TopItem;
			if (item != null)
			{
				var pop = true;
				if (ShouldPopItem != null)
				{
					pop = ShouldPopItem(this, item);
				}

				if (pop)
				{
					UnbindListeners(item);
					items.Remove(item);
					RefreshViews(animated);
					DidPopItem?.Invoke(this, item);
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Takes one item or an array. Each item's own state changes and those of its left and
		/// right bar buttons are subscribed. Bar buttons that are not XBarButtonItem become null
		/// from the as-cast and are skipped.
		/// </summary>
		void BindListeners(params XNavigationItem[] items)
		{
			foreach (var item in items)
			{
				item.StateChanged += ItemStateChanged;
				BindBarButtonItemListeners(item.LeftBarButtonItem as XBarButtonItem);
				BindBarButtonItemListeners(item.RightBarButtonItem as XBarButtonItem);
			}
		}

		void UnbindListeners(params XNavigationItem[] items)
		{
			foreach (var item in items)
			{
				item.StateChanged -= ItemStateChanged;
				UnbindBarButtonItemListeners(item.LeftBarButtonItem as XBarButtonItem);
				UnbindBarButtonItemListeners(item.RightBarButtonItem as XBarButtonItem);
			}
		}

		void BindBarButtonItemListeners(XBarButtonItem item)
		{
			if (item != null)
			{
				item.StateChanged += BarButtonItemStateChanged;
			}
		}

		void UnbindBarButtonItemListeners(XBarButtonItem item)
		{
			if (item != null)
			{
				item.StateChanged -= BarButtonItemStateChanged;
			}
		}

		/// <summary>
		/// Only the top item's changes redraw the bar. Lower items are read fresh when a pop makes
		/// them the top.
		/// </summary>
		void ItemStateChanged(object sender, XNavigationItem.StateChangedEventArgs e)
		{
			if (e.NavigationItem == TopItem)
			{
				RefreshViews(false);
			}
		}

		/// <summary>
		/// Redraws only when the changed bar item belongs to the current top item.
		/// </summary>
		void BarButtonItemStateChanged(object sender, XBarItem.StateChangedEventArgs e)
		{
			if (e.BarItem == TopItem.LeftBarButtonItem || e.BarItem == TopItem.RightBarButtonItem)
			{
				RefreshViews(false);
			}
		}

		/// <summary>
		/// Resolves the button at tap time, so it always acts on whatever item is on top. It passes
		/// null when the stack is empty or the button is not an XBarButtonItem.
		/// </summary>
		void LeftButtonActioned(object sender, EventArgs e)
		{
			ButtonActioned(TopItem?.LeftBarButtonItem as XBarButtonItem);
		}

		void RightButtonActioned(object sender, EventArgs e)
		{
			ButtonActioned(TopItem?.RightBarButtonItem as XBarButtonItem);
		}

		/// <summary>
		/// Does nothing for a null item or for an item that has a custom view.
		/// </summary>
		void ButtonActioned(XBarButtonItem item)
		{
			//we have to check if the item has any handler for click because
			//if it doesn't a pixel line will appear on the left because the sizes calculations
			if (item?.actionedHandlers != null && item.CustomView is null)
			{
				// Handlers are copied before invoking, so a handler that adds or removes handlers
				// does not alter the list being walked.
				var tmpList = new List<EventHandler>(item.actionedHandlers);
				tmpList.ForEach(handler => handler.Invoke(item, new EventArgs()));
			}
		}

		/// <summary>
		/// Rebuilds the bar from the top item. With an empty stack the action does nothing and the
		/// views keep their previous state.
		/// </summary>
		public void RefreshViews(bool animated)
		{
			Action setupLayoutAction = () =>
			{
				var item = TopItem;
				if (item != null)
				{
					var defaultTintColour = configuration.ButtonTintColour;

					// A side counts as shown if its item has an image, a title that is not blank,
					// or a custom view. A whitespace-only title counts as no title.
					var isShowingLeftBarButtonItem = item.LeftBarButtonItem?.Image != null || !string.IsNullOrWhiteSpace(item.LeftBarButtonItem?.Title) || item.LeftBarButtonItem?.CustomView != null;
					var isShowingRightBarButtonItem = item.RightBarButtonItem?.Image != null || !string.IsNullOrWhiteSpace(item.RightBarButtonItem?.Title) || item.RightBarButtonItem?.CustomView != null;

					// The back arrow appears only when at least two items are stacked and the top
					// item has no left button of its own.
					if (!isShowingLeftBarButtonItem && items.Count > 1)
					{
						Drawable icon;
						if (configuration.BackButtonImage != null)
						{
							// A configured back image replaces the default arrow. The cast
							// converts it to a drawable.
							icon = (BitmapDrawable)configuration.BackButtonImage;
						}
						else
						{
							// The bundled AppCompat back drawable is looked up by name at run
							// time.
							var resName = "abc_ic_ab_back_material";
							var resId = Context.Resources.GetIdentifier(resName, "drawable", Context.PackageName);
							icon = ContextCompat.GetDrawable(Context, resId);
						}

						if (defaultTintColour.HasValue)
						{
							// SrcAtop recolours only the drawable's opaque pixels with the tint,
							// keeping its shape.
							icon.SetColorFilter((Android.Graphics.Color)defaultTintColour.Value, PorterDuff.Mode.SrcAtop);
						}

						NavigationIcon = icon;
						NavigationContentDescription = "Navigate up.";
					}
					else
					{
						NavigationIcon = null;
					}

					if (isShowingLeftBarButtonItem)
					{
						// The item's own tint wins over the configured default. If both are null,
						// images stay untinted and text falls back to black.
						Colour? itemTintColour = item.LeftBarButtonItem.TintColour ?? defaultTintColour;

						leftButtonHolder.Visibility = ViewStates.Visible;
						// Priority is custom view, then image, then title. Exactly one of the
						// three child views ends up visible.
						if (item.LeftBarButtonItem.CustomView != null)
						{
							var customView = item.LeftBarButtonItem.CustomView as Android.Views.View;

							if (!string.IsNullOrEmpty(((XBarButtonItem)item.LeftBarButtonItem).AccessibilityLabel))
							{
								leftCustomViewHolder.Focusable = true;
								AccessibilityService.AddAccessibilityNative(leftCustomViewHolder, ((XBarButtonItem)item.LeftBarButtonItem).AccessibilityLabel + ". Button.", AccessibilityAction.Activate);
						}

						// Clears the holder before adding, so a custom view added on an earlier
						// refresh is not added twice.
						leftCustomViewHolder.RemoveAllViews();

							// Keeps the view's own width and height if it has layout params;
							// otherwise it uses wrap-content.
							var layoutParams = customView.LayoutParameters != null
											   ? new FrameLayout.LayoutParams(customView.LayoutParameters)
											   : new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
							layoutParams.Gravity = GravityFlags.CenterVertical;
							layoutParams.LeftMargin = buttonPadding;
							if (customView.LayoutParameters is ViewGroup.MarginLayoutParams marginLayoutParams)
							{
								// Margin params on the view replace all four margins, including
								// the default left margin above. For example, a view with margins
								// of 0,0,8,0 ends up with no left margin at all.
								layoutParams.SetMargins(marginLayoutParams.LeftMargin, marginLayoutParams.TopMargin, marginLayoutParams.RightMargin, marginLayoutParams.BottomMargin);
							}

							leftCustomViewHolder.AddView(customView, layoutParams);

							leftImageButton.Visibility = ViewStates.Gone;
							leftTextButton.Visibility = ViewStates.Gone;
							leftCustomViewHolder.Visibility = ViewStates.Visible;
						}
						else if (item.LeftBarButtonItem.Image != null)
						{
							leftImageButton.Image = item.LeftBarButtonItem.Image;
							if (!string.IsNullOrEmpty(((XBarButtonItem)item.LeftBarButtonItem).AccessibilityLabel))
							{
								AccessibilityService.AddAccessibility(leftImageButton, ((XBarButtonItem)item.LeftBarButtonItem).AccessibilityLabel, AccessibilityAction.Default);
							}

							if (itemTintColour.HasValue)
							{
								// TintedImage returns a new image, which replaces the untinted one
								// set just above.
								leftImageButton.Image = leftImageButton.Image.TintedImage(itemTintColour.Value);
							}

							leftImageButton.Visibility = ViewStates.Visible;
							leftTextButton.Visibility = ViewStates.Gone;
							leftCustomViewHolder.Visibility = ViewStates.Gone;
						}
						else
						{
							leftTextButton.Text = item.LeftBarButtonItem.Title;
							if (!string.IsNullOrEmpty(((XBarButtonItem)item.LeftBarButtonItem).AccessibilityLabel))
							{
								AccessibilityService.AddAccessibility(leftTextButton, ((XBarButtonItem)item.LeftBarButtonItem).AccessibilityLabel + ". Button.", AccessibilityAction.Default);
							}
							else if (!string.IsNullOrEmpty(leftTextButton.Text))
							{
								AccessibilityService.AddAccessibility(leftTextButton, leftTextButton.Text + ". Button.", AccessibilityAction.Default);
							}
							leftTextButton.TextColour = itemTintColour.HasValue ? itemTintColour.Value : Colour.Black;

							leftImageButton.Visibility = ViewStates.Gone;
							leftTextButton.Visibility = ViewStates.Visible;
							leftCustomViewHolder.Visibility = ViewStates.Gone;
						}
					}
					else
					{
						leftButtonHolder.Visibility = ViewStates.Gone;
					}

					// The title holder is emptied and its padding reset every time, because the
					// padding is recalculated at the end of this refresh.
					titleHolder.RemoveAllViews();
					titleHolder.SetPadding(0, 0, 0, 0);

					var titleGravity = GravityFlags.CenterVertical;
					if (TitleCenterAligned)
					{
						titleGravity |= GravityFlags.CenterHorizontal;
					}

					// A custom title view takes precedence over the text title and gets the same
					// gravity.
					if (item.TitleView != null)
					{
						titleHolder.AddView(item.TitleView.AsNative(), new FrameLayout.LayoutParams(
							ViewGroup.LayoutParams.WrapContent,
							ViewGroup.LayoutParams.WrapContent)
						{ Gravity = titleGravity });
					}
					else
					{
						titleLabel.Font = configuration.TitleFont;
						titleLabel.TextColour = configuration.TitleColour ?? Colour.Black;
						titleLabel.Text = item.Title;
						titleHolder.AddView(titleLabel, new FrameLayout.LayoutParams(
							ViewGroup.LayoutParams.WrapContent,
							ViewGroup.LayoutParams.WrapContent)
						{ Gravity = titleGravity });
					}

					if (isShowingRightBarButtonItem)
					{
						rightButtonHolder.Visibility = ViewStates.Visible;

						Colour? itemTintColour = item.RightBarButtonItem.TintColour ?? defaultTintColour;

						if (item.RightBarButtonItem.CustomView != null)
						{
							var customView = item.RightBarButtonItem.CustomView as Android.Views.View;

							if (!string.IsNullOrEmpty(((XBarButtonItem)item.RightBarButtonItem).AccessibilityLabel))
							{
								rightCustomViewHolder.Focusable = true;
								AccessibilityService.AddAccessibilityNative(rightCustomViewHolder, ((XBarButtonItem)item.RightBarButtonItem).AccessibilityLabel + ". Button.", AccessibilityAction.Activate);
						}

						rightCustomViewHolder.RemoveAllViews();

							var layoutParams = customView.LayoutParameters != null
											   ? new FrameLayout.LayoutParams(customView.LayoutParameters)
											   : new FrameLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
							layoutParams.Gravity = GravityFlags.CenterVertical;
							layoutParams.RightMargin = buttonPadding;
							if (customView.LayoutParameters is ViewGroup.MarginLayoutParams marginLayoutParams)
							{
								layoutParams.SetMargins(marginLayoutParams.LeftMargin, marginLayoutParams.TopMargin, marginLayoutParams.RightMargin, marginLayoutParams.BottomMargin);
							}

							rightCustomViewHolder.AddView(customView, layoutParams);

							rightImageButton.Visibility = ViewStates.Gone;
							rightTextButton.Visibility = ViewStates.Gone;
							rightCustomViewHolder.Visibility = ViewStates.Visible;
						}
						else if (item.RightBarButtonItem.Image != null)
						{
							rightImageButton.Image = item.RightBarButtonItem.Image;
							if (!string.IsNullOrEmpty(((XBarButtonItem)item.RightBarButtonItem).AccessibilityLabel))
							{
								AccessibilityService.AddAccessibility(rightImageButton, ((XBarButtonItem)item.RightBarButtonItem).AccessibilityLabel, AccessibilityAction.Default);
							}

							if (itemTintColour.HasValue)
							{
								rightImageButton.Image = rightImageButton.Image.TintedImage(itemTintColour.Value);
							}

							rightImageButton.Visibility = ViewStates.Visible;
							rightTextButton.Visibility = ViewStates.Gone;
							rightCustomViewHolder.Visibility = ViewStates.Gone;
						}
						else
						{
							rightTextButton.Text = item.RightBarButtonItem.Title;
							if (!string.IsNullOrEmpty(((XBarButtonItem)item.RightBarButtonItem).AccessibilityLabel))
							{
								AccessibilityService.AddAccessibility(rightTextButton, ((XBarButtonItem)item.RightBarButtonItem).AccessibilityLabel + ". Button.", AccessibilityAction.Default);
							}
							else if (!string.IsNullOrEmpty(rightTextButton.Text))
							{
								AccessibilityService.AddAccessibility(rightTextButton, rightTextButton.Text + ". Button.", AccessibilityAction.Default);
							}
							rightTextButton.TextColour = itemTintColour.HasValue ? itemTintColour.Value : Colour.Black;

							rightImageButton.Visibility = ViewStates.Gone;
							rightTextButton.Visibility = ViewStates.Visible;
							rightCustomViewHolder.Visibility = ViewStates.Gone;
						}
					}
					else
					{
						rightButtonHolder.Visibility = ViewStates.Gone;
					}

					// Measuring with AtMost and int.MaxValue gives each holder's natural width
					// before the layout pass, so it can be used for padding now.
					var leftWidth = 0;
					if (leftButtonHolder.Visibility != ViewStates.Gone)
					{
						leftButtonHolder.Measure(View.MeasureSpec.MakeMeasureSpec(int.MaxValue, MeasureSpecMode.AtMost), View.MeasureSpec.MakeMeasureSpec(int.MaxValue, MeasureSpecMode.AtMost));
						leftWidth = leftButtonHolder.MeasuredWidth;
					}

					var rightWidth = 0;
					if (rightButtonHolder.Visibility != ViewStates.Gone)
					{
						rightButtonHolder.Measure(View.MeasureSpec.MakeMeasureSpec(int.MaxValue, MeasureSpecMode.AtMost), View.MeasureSpec.MakeMeasureSpec(int.MaxValue, MeasureSpecMode.AtMost));
						rightWidth = rightButtonHolder.MeasuredWidth;
					}

					// The toolbar's navigation button lives outside the row. Its width is counted
					// on the left side so that centring accounts for the back arrow.
					if (NavigationIcon != null)
					{
						var buttonCollapseIcon = DroidExtensions.FindDescendant<AndroidX.AppCompat.Widget.AppCompatImageButton>(this);
						if (buttonCollapseIcon.Visibility != ViewStates.Gone)
						{
							buttonCollapseIcon.Measure(View.MeasureSpec.MakeMeasureSpec(int.MaxValue, MeasureSpecMode.AtMost), View.MeasureSpec.MakeMeasureSpec(int.MaxValue, MeasureSpecMode.AtMost));
							leftWidth += buttonCollapseIcon.MeasuredWidth;
						}
					}

					var titleLeftPadding = 0;
					var titleRightPadding = 0;
					// The narrower side's shortfall is added as padding on the opposite side of
					// the title. For example, left 120 px and right 48 px gives 72 px of right
					// padding, so both sides take up 120 px and the title area is centred in the
					// bar.
					if (TitleCenterAligned)
					{
						//center if possible
						if (leftWidth > rightWidth)
						{
							titleRightPadding += leftWidth - rightWidth;
						}
						else if (rightWidth > leftWidth)
						{
							titleLeftPadding += rightWidth - leftWidth;
						}
					}
					else
					{
						//push if it has a button
						if (leftWidth < buttonPadding)
						{
							titleLeftPadding = buttonPadding;
						}
						if (rightWidth < buttonPadding)
						{
							titleRightPadding = buttonPadding;
						}
					}

					titleHolder.SetPadding(titleLeftPadding, 0, titleRightPadding, 0);
				}
			};
			// The new layout is applied at once. The row then jumps to fully transparent and fades
			// back in over 300 ms with an accelerating curve.
			if (animated)
			{
				var interpolator = new AccelerateInterpolator();

				// update the layout immediately
				setupLayoutAction();

				// fade the new layout in
				layout.Alpha = 0;
				layout.Animate().Alpha(1).SetInterpolator(interpolator).SetDuration(300);
			}
			else
			{
				setupLayoutAction();
			}
		}

		/// <summary>
		/// The back arrow pops with animation. ShouldPopItem can still veto it.
		/// </summary>
		void BackButtonTapped(object sender, NavigationClickEventArgs e)
		{
			PopNavigationItem(animated: true);
		}

		/// <summary>
		/// Detaches the five handlers that the constructor attached to this toolbar and its buttons
		/// before the base class disposes.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				NavigationClick -= BackButtonTapped;
				leftImageButton.Actioned -= LeftButtonActioned;
				leftTextButton.Click -= LeftButtonActioned;
				rightImageButton.Actioned -= RightButtonActioned;
				rightTextButton.Click -= RightButtonActioned;
			}

			base.Dispose(disposing);
		}
	}
}
