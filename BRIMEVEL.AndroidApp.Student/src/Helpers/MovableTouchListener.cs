/*
 * Lets the user drag a view with a finger. On touch-down it records the offset between the view's
 * position and the raw screen point. On each move it places the view at the new raw point plus
 * that offset, with a zero-length animation.
 */
using Android.Views;
using Java.Lang;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    class MovableTouchListener : Object, View.IOnTouchListener
    {
        float dX = .0f;
        float dY = .0f;
        int _lastAction;

        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    // Raw coordinates are relative to the screen, so the offset stays valid while
                    // the view moves under the finger.
                    dX = v.GetX() - e.RawX;
                    dY = v.GetY() - e.RawY;
                    _lastAction = (int)MotionEventActions.Down;
                    return true;

                case MotionEventActions.Move:
                    v.Animate()
                     .X(e.RawX + dX)
                     .Y(e.RawY + dY)
                     .SetDuration(0)
                     .Start();
                    _lastAction = (int)MotionEventActions.Move;
                    return true;

                case MotionEventActions.Up:
                    return true;
                default:
                    return false;
            }
        }
    }
}
