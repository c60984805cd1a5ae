/*
 * Switches the logged-in academy or branch, which is stored as the IsLogin flag in the local
 * database. Within the same academy only the branch changes: the flag moves to the new row, the
 * current-branch preference is updated, and subscribers to the static event get the academy name.
 * Moving to a different academy also clears the session token and restarts at the login screen.
 * Exceptions, both Java and .NET, are logged instead of thrown.
 */
using Android.Content;
using Android.Util;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Screens;
using System;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    class MultiBranchManage
    {
        public delegate void BranchChangeHandler(string branchName);

        /// <summary>
        /// The event is static, so handlers stay attached until they are removed, and EventSetted
        /// reports whether any handler is attached.
        /// </summary>
        public static event BranchChangeHandler OnBranchChanged;
        public static bool EventSetted { get => OnBranchChanged != null; }

        internal static void ChangeAcademy(string academyId, long branchId, Android.App.Activity context)
        {
            try
            {
                using (var db = new DB())
                {
                    var currentAcademy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                    var academy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.AcademyId == academyId && x.BranchId == branchId);
                    // When no row matches both the academy id and the branch id, a toast is shown
                    // and nothing is changed.
                    if (academy == null)
                    {
                        Utils.ToastShow(context, Resource.String.academy_not_found, true);
                        return;
                    }

                    if (currentAcademy.AcademyId == academy.AcademyId)
                    {
                        if (currentAcademy.BranchId != academy.BranchId)
                        {
                            PreferencesManager.CurrentBranch = academy.BranchId;
                            currentAcademy.IsLogin = false;
                            academy.IsLogin = true;

                            db.UpdateAll(new[] { currentAcademy, academy });

                            OnBranchChanged?.Invoke(academy.AcademyName);
                        }
                        // Choosing the branch that is already active changes nothing and raises no
                        // event.
                        return;
                    }

                    currentAcademy.IsLogin = false;
                    academy.IsLogin = true;

                    db.UpdateAll(new[] { currentAcademy, academy });
                    PreferencesManager.CurrentBranch = academy.BranchId;

                    PreferencesManager.ClearSessionToken();

                    // NewTask and ClearTop, together with FinishAffinity, close the current
                    // activity stack so that login starts fresh for the new academy.
                    var intent = new Intent(context, typeof(LoginActivity));
                    intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    context.StartActivity(intent);
                    context.FinishAffinity();
                }
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
        }
    }
}
