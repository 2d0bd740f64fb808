using System;

namespace WelbeBex.Xplat.UI
{
    /// <summary>A toggle switch that allows the user to toggle the On property by manipulating the switch with their finger.</summary>
    public interface IToggleSwitch : IView
    {
        #region Class members

        #region Instance members

        ///<summary>Whether or not the toggle switch is 'on', where the definition of 'on' is subjective to the user experience.</summary>
        bool On { get; set; }

        ///<summary>Sets the on state and allows an animation to occur if desired.</summary>
        void SetOn(bool on, bool animated);
        #endregion

        #endregion

        #region Events

        ///<summary>Triggered when the on/off state of the switch changes.</summary>
        event EventHandler<ToggleSwitchValueChangedEventArgs> ValueChanged;
        #endregion
    }
}
