using System;
using EventArgs = System.EventArgs;


namespace WelbeBex.Xplat.UI.Droid
{
    /// <summary>
    /// Android only event at the moment.
    /// </summary>
    public class BackPressedEventArgs : EventArgs
    {
        /// <summary>
        /// Set to true in a handler to mark the back press as handled.
        /// </summary>
        public bool Handled { get; set; }
    }
}
