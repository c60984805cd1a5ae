/*
 * Switches the signed-in academy or branch by moving the IsLogin flag between Tbl_Academy rows in
 * the local database. Within the same academy, a branch change is applied in place and announced
 * through the static OnBranchChanged event. Moving to another academy clears the session token and
 * restarts at LoginActivity. A missing target row only shows a toast, and exceptions are logged
 * with an empty tag.
 */
using Android.App;
using Android.Content;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Screens;
using System;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class MultiBranchManage
    {
        public delegate void BranchChangeHandler(string branchName);

        /// <summary>
        /// Static, so handlers stay attached until they remove themselves; they receive the new
        /// row's AcademyName.
        /// </summary>
        public static event BranchChangeHandler OnBranchChanged;

        internal static void ChangeAcademy(string academyId, long branchId, Activity context)
        {
            try
            {
                var db = new DB();

                Tbl_Academy currentAcademy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.IsLogin);
                Tbl_Academy newAcademy = db.Table<Tbl_Academy>().FirstOrDefault(x => x.AcademyId == academyId && x.BranchId == branchId);
                
                if (newAcademy == null)
                {
                    Utils.ToastShow(context, Resource.String.cant_change_branch, true);
                }
                else
                {
                    // Expects a row with IsLogin set; if there is none, this dereference throws
                    // and the catch blocks log it. Choosing the academy and branch that are
                    // already active changes nothing.
                    if (currentAcademy.AcademyId == newAcademy.AcademyId)
                    {
                        if (currentAcademy.BranchId != newAcademy.BranchId)
                        {
                            PreferencesManager.CurrentBranch = newAcademy.BranchId;
                            currentAcademy.IsLogin = false;
                            newAcademy.IsLogin = true;
                            db.UpdateAll(new object[] { currentAcademy, newAcademy}, runInTransaction: true);
                            OnBranchChanged?.Invoke(newAcademy.AcademyName);
                        }
                    }
                    else
                    {
                        currentAcademy.IsLogin = false;
                        newAcademy.IsLogin = true;
                        db.UpdateAll(new object[] { currentAcademy, newAcademy }, runInTransaction: true);

                        PreferencesManager.CurrentBranch = newAcademy.BranchId;
                        // The flag swap is committed in one transaction before the restart.
                        // FinishAffinity then closes this activity and those beneath it in its
                        // task, so the new LoginActivity starts from a cleared stack.
                        PreferencesManager.ClearSessionToken();
                        var login = new Intent(context, typeof(LoginActivity));
                        login.AddFlags(ActivityFlags.ClearTop);
                        login.AddFlags(ActivityFlags.NewTask);
                        context.StartActivity(login);
                        context.FinishAffinity();
                    }
                }

            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex, "");
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex, "");
            }

        }
    }
}
