using System;
using System.Collections.Generic;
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
    /// The invoker type named here must be resolvable in the Welvozo.Matisse assembly for a
    /// Java-side listener to be wrapped.
    /// </summary>
    [Register("com/welvozo/matisse/listener/OnSelectedListener", "", "Welvozo.MatisseLib.Listeners.IOnSelectedListenerInvoker")]
    public interface IOnSelectedListener : IJavaObject
    {
        /// <summary>
        /// Called whenever the selection changes; the two lists describe the same chosen items, as
        /// content addresses and as file paths.
        /// </summary>
        [Register("onSelected", "(Ljava/util/List;Ljava/util/List;)V", "GetOnSelected_Ljava_util_List_Ljava_util_List_Handler:Welvozo.MatisseLib.Listeners.IOnSelectedListenerInvoker, Welvozo.Matisse")]
        void OnSelected(IList<Android.Net.Uri> uriList, IList<string> pathList);
    }
}
