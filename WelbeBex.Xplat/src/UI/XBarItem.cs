/*
 * Base for bar items whose image, title and tint setters store the value and raise the internal
 * StateChanged event with the item itself, even when the new value equals the old one. Subclasses
 * raise the same event through OnStateChanged.
 */
using System;
using Android.Graphics.Drawables;
using WelbeBex.Graphics;
using WelbeBex.Xplat.UI.Droid;

namespace WelbeBex.Xplat.UI
{
	public abstract class XBarItem : IBarItem
	{
		public virtual Image Image {
			get {
				return image;
			}
			set {
				image = value;
				OnStateChanged ();
			}
		}

		public virtual string Title {
			get {
				return title;
			}
			set {
				title = value;
				OnStateChanged ();
			}
		}

		public virtual Colour? TintColour {
			get {
				return tintColour;
			}
			set {
				tintColour = value;
				OnStateChanged ();
			}
		}

		internal void OnStateChanged ()
		{
			// Does nothing when no handler is attached.
			StateChanged?.Invoke (this, new StateChangedEventArgs (this));
		}

		internal class StateChangedEventArgs : EventArgs
		{
			public StateChangedEventArgs (XBarItem barItem)
			{
				this.BarItem = barItem;
			}

			public XBarItem BarItem { get; private set; }
		}

		internal event EventHandler<StateChangedEventArgs> StateChanged;
		private Image image;
		private string title;
		private Colour? tintColour;
	}
}
