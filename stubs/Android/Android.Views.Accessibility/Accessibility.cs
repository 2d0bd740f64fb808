// Stand-in for android.view.accessibility: no screen reader runs on this device.
namespace Android.Views.Accessibility
{
    public enum EventTypes
    {
        ViewClicked = 1,
        ViewFocused = 8,
        ViewAccessibilityFocused = 32768,
    }

    public class AccessibilityManager : Java.Lang.Object
    {
        public bool IsEnabled => false;

        public bool IsTouchExplorationEnabled => false;
    }
}
