/*
 * Decides whether a page may open from the shared Utils.AccessPages lists. If no lists are loaded,
 * every page is allowed. A name found in either the deny list or the hide list is blocked.
 */
using System;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class AccessPageHelper
    {
        public static bool CanOpen(string pageName)
        {
            if (Utils.AccessPages == null)
                return true;

            if (Utils.AccessPages.DenyPages != null && Utils.AccessPages.DenyPages.Contains(pageName))
                return false;

            if (Utils.AccessPages.HidePages != null && Utils.AccessPages.HidePages.Contains(pageName))
                return false;

            return true;
        }
    }
}
