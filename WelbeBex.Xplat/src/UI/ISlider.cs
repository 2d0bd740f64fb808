namespace WelbeBex.Xplat.UI
{
    using System;

    ///<summary>A control that represents a slider that can be dragged to update a value.</summary>
    public interface ISlider : IView
    {
        #region Instance members

        ///<summary>The current value of the slider.</summary>
        float Value { get; set; }

        ///<summary>Change the value of the slider optionally animating the slider's position.</summary>
        void SetValue(float value, bool animated);

        ///<summary>Raised when the value of the slider changes.</summary>
        event EventHandler<SliderValueChangedEventArgs> ValueChanged;
        #endregion
    }
}
