/*
 * An Android Switch that serves as a toggle switch, keeping its own list of ValueChanged handlers
 * and telling them whether a change came from the user. A user tap raises CheckedChange, and
 * OnCheckedChange then calls Notify with the user flag true. SetOn detaches CheckedChange while it
 * sets Checked, so a change made in code is reported once, with the flag false.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;
using System.Collections.Generic;
using ViewStates = Android.Views.ViewStates;
using AndroidView = Android.Views.View;

namespace WelbeBex.Xplat.UI.Droid
{
    public class XToggleSwitch : Switch, IToggleSwitch, IView
    {
        /// <summary>
        /// Handlers behind the ValueChanged event; the add and remove accessors attach or detach
        /// CheckedChange as this list becomes non-empty or empty.
        /// </summary>
        private readonly List<System.EventHandler<ToggleSwitchValueChangedEventArgs>> valueChangedHandlers = new List<System.EventHandler<ToggleSwitchValueChangedEventArgs>>();

        public XToggleSwitch(Context context) : base(context)
        {
            CheckedChange += OnCheckedChange;
        }

        private void Notify(bool on, bool isFromUserInteraction)
        {
            // Loops over a copy, so a handler may add or remove handlers while being notified.
            foreach (var handler in valueChangedHandlers.ToArray())
            {
                handler(this, new ToggleSwitchValueChangedEventArgs(on, isFromUserInteraction));
            }
        }

        private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            Notify(e.IsChecked, true);
        }

        public bool IsHidden
        {
            get => Visibility != ViewStates.Visible;
            set => Visibility = value ? ViewStates.Invisible : ViewStates.Visible;
        }

        public float WidthFloat => Width;
        public float HeightFloat => Height;

        /// <summary>
        /// A background that isn't a ColorDrawable reads as Transparent; setting a colour replaces
        /// the whole background.
        /// </summary>
        public Colour BackgroundColour
        {
            get
            {
                return (Colour)(Background as ColorDrawable ?? (ColorDrawable)Colour.Transparent);
            }
            set
            {
                Background = (ColorDrawable)value;
            }
        }

        public virtual void ConfigureDefaults() { }

        public bool On
        {
            get => Checked;
            set => SetOn(value, false);
        }

        /// <summary>
        /// Handlers are notified even when the value is unchanged, because Notify runs whatever
        /// Checked held before.
        /// </summary>
        public void SetOn(bool on, bool animated)
        {
            CheckedChange -= OnCheckedChange;
            Checked = on;
            Notify(on, false);
            CheckedChange += OnCheckedChange;
        }

        public event System.EventHandler<ToggleSwitchValueChangedEventArgs> ValueChanged
        {
            add
            {
                valueChangedHandlers.Add(value);
                // When this is the only handler, CheckedChange is reattached in case removing the
                // last handler detached it; detaching first keeps it attached only once.
                if (valueChangedHandlers.Count == 1)
                {
                    CheckedChange -= OnCheckedChange;
                    CheckedChange += OnCheckedChange;
                }
            }

            remove
            {
                // Removing the last handler detaches CheckedChange, so user changes are not
                // reported until a handler is added again.
                valueChangedHandlers.Remove(value);
                if (valueChangedHandlers.Count == 0)
                {
                    CheckedChange -= OnCheckedChange;
                }
            }
        }

        #region IView
        int IView.Width => Width;
        int IView.Height => Height;
        #endregion
    }
}
