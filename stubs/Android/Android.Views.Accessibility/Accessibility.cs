// Stand-in for android.view.accessibility: no screen reader runs on this device.
namespace Android.Views.Accessibility
{
    public enum EventTypes
    {
        ViewClicked = 1,
        ViewFocused = 8,
        ViewAccessibilityFocused = 32768,
    }

    public enum Action
    {
        Focus = 1,
        ClearFocus = 2,
        Click = 16,
        AccessibilityFocus = 64,
        ClearAccessibilityFocus = 128,
    }

    public class AccessibilityManager : Java.Lang.Object
    {
        /// <summary>
        /// Both flags are fixed at false here, while Android reports the device's actual
        /// accessibility state.
        /// </summary>
        public bool IsEnabled => false;

        public bool IsTouchExplorationEnabled => false;
    }
}
