/*
 * Image button that shows its highlighted image while pressed. On touch down it stores the current
 * normal image and swaps in the highlighted one; on release or cancel it restores the stored
 * image. Click handlers back the Actioned event.
 */
using System;
using Android.Content;
using Android.Widget;
using Android.Views;

namespace WelbeBex.Xplat.UI.Droid
{
	public class XImageButton : XImageView, IImageButton
	{
		private Image image;
		private Image highlightedImage;
		public XImageButton(Context context) : base(context)
		{
			ScaleMode = ImageScaleMode.None;
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			var result = base.OnTouchEvent(e);
			switch (e.Action)
			{
				case MotionEventActions.Down:
				case MotionEventActions.PointerDown:
					// The check stops a second down event from storing the highlighted image as
					// the normal one.
					if (base.Image != highlightedImage)
						image = base.Image;
					if (highlightedImage != null)
						base.Image = highlightedImage;
					break;
				case MotionEventActions.Up:
				case MotionEventActions.PointerUp:
				case MotionEventActions.Cancel:
					base.Image = image;
					break;
			}
			return result;
		}

		public new virtual Image Image {
			get => image;
			set {
				image = value;
				base.Image = image;
			}
		}

		public virtual Image HighlightedImage
		{
			get => highlightedImage;
			set => highlightedImage = value;
		}
		public virtual bool IsEnabled {
			get => base.Enabled;
			set => base.Enabled = value;
		}

		public event EventHandler Actioned
		{
			add => base.Click += value;
			remove => base.Click -= value;
		}

		int IView.Width => Width;

		int IView.Height => Height;
	}

}
