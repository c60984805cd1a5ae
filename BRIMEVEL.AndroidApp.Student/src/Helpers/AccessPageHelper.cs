/*
 * Decides whether a page may open by checking its name against the deny and hide lists in
 * Utils.AccessPages. It returns an OperationResult that carries a localized refusal message when
 * the page is blocked.
 */
using Android.Content;
using Android.Widget;
using Java.Util;
using BRIMEVEL.AndroidApp.Student.Models;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    internal class AccessPageHelper
    {
        public static OperationResult CanOpen(Context context, string pageName)
        {
            var result = new OperationResult() { Success = true };
            // With no access lists loaded, every page is allowed.
            if (Utils.AccessPages == null)
                return result;
            // A page found in either list is refused; a null list counts as empty.
            if (Utils.AccessPages.DenyPages != null && Utils.AccessPages.DenyPages.Contains(pageName))
                result.Success = false;
            else if (Utils.AccessPages.HidePages != null && Utils.AccessPages.HidePages.Contains(pageName))
                result.Success = false;
            if (!result.Success)
                result.Message = context.GetString(Resource.String.YouAreNotPermitedToOpenTheWindow);
            return result;
        }
    }
}
