/*
 * Reads the screen's intent data and, when it is a payment return link for this screen, shows the
 * outcome carried in its last path segment. The host must match exactly, and there must be exactly
 * two path segments, the first being this class's name. The second segment is parsed as
 * OperationResult JSON. Any mismatch, unparsable JSON or null result returns without showing
 * anything.
 */
using Android.SweetAlerts;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// The gateway's return: brimevel://Ir.quasator.student/RegisterClassPaymentActivity/&lt;OperationResult
    /// JSON&gt; opens this screen, and the payment's result is shown.
    /// </summary>
    public partial class RegisterClassPaymentActivity
    {
        readonly EventBusHelper eventBus = new EventBusHelper();

        void ShowPaymentResult()
        {
            var uri = Intent.Data;
            if ((uri?.Host ?? "") != "Ir.quasator.student")
                return;

            var path = uri.PathSegments;
            if ((path?.Count ?? 0) != 2 || path[0] != nameof(RegisterClassPaymentActivity))
                return;

            OperationResult result;
            try
            {
                result = JsonConvert.DeserializeObject<OperationResult>(path[1]);
            }
            catch (JsonException)
            {
                return;
            }
            if (result == null)
                return;

            // On success the server's message goes to SuccessAction with the transaction title; on
            // failure it is shown under the error title.
            if (result.Success)
                SuccessAction(result.Message, GetString(Resource.String.transaction_successful));
            else
                Utils.ShowAlert(this, GetString(Resource.String.msg_error), result.Message, InteractiveAlertStyle.Error);
        }
    }
}
