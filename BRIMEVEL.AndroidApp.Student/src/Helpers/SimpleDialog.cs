/*
 * Shows a titled, styled message by passing it straight to Utils.Alert.ShowAlert, and returns that
 * call's IDisposable so the caller can dispose it.
 */
using System;
using Android.Content;
using Android.SweetAlerts;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// A message with one OK button.
    /// </summary>
    public static class SimpleDialog
    {
        public static IDisposable ShowMessageResult(Context context, string title, string message, InteractiveAlertStyle style)
        {
            return Utils.Alert.ShowAlert(context, title, message, style);
        }
    }
}
