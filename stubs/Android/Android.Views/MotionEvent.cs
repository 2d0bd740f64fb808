// Stand-in for android.view.MotionEvent: one touch at a point, in the receiving view's
// coordinates (X, Y) and the screen's (RawX, RawY).
namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
        PointerDown = 5,
        PointerUp = 6,
        HoverEnter = 9,
        HoverExit = 10,
        ButtonPress = 11,
        ButtonRelease = 12,
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        float x, y;

        MotionEvent(long eventTime, MotionEventActions action, float x, float y, float rawX, float rawY)
        {
            (EventTime, Action, this.x, this.y, RawX, RawY) = (eventTime, action, x, y, rawX, rawY);
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, MetaKeyStates metaState)
            => new MotionEvent(eventTime, action, x, y, x, y);

        /// <summary>
        /// This event with another action, as a group sends Cancel to the child it takes a
        /// touch from.
        /// </summary>
        internal MotionEvent WithAction(MotionEventActions action) => new MotionEvent(EventTime, action, x, y, RawX, RawY);

        public MotionEventActions Action { get; }
        public MotionEventActions ActionMasked => Action;
        public long EventTime { get; }
        public float RawX { get; }
        public float RawY { get; }

        public float GetX() => x;
        public float GetY() => y;

        public void OffsetLocation(float deltaX, float deltaY)
        {
            x += deltaX;
            y += deltaY;
        }

        public void Recycle()
        {
        }
    }

    public enum MetaKeyStates
    {
        None = 0,
    }
}
