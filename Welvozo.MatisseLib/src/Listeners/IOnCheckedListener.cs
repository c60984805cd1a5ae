using Android.Content;
using Android.Runtime;
using Android.Widget;
using Java.Lang;
using Android.Net;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Welvozo.MatisseLib.Listeners
{
    /// <summary>
    /// Binds to the Java checked listener, whose invoker type must exist in the Welvozo.Matisse
    /// assembly.
    /// </summary>
    [Register("com/welvozo/matisse/listener/OnCheckedListener", "", "Welvozo.MatisseLib.Listeners.IOnCheckedListenerInvoker")]
    public interface IOnCheckedListener : IJavaObject
    {
        /// <summary>
        /// Receives the new state of the ticked option each time it changes, true when checked.
        /// </summary>
        [Register("onCheck", "(Z)V", "GetOnCheck_ZHandler:Welvozo.MatisseLib.Listeners.IOnCheckedListenerInvoker, Welvozo.Matisse")]
        void OnCheck(bool isChecked);
    }
}
