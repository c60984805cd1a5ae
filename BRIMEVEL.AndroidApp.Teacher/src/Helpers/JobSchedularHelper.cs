/*
 * Schedules a persisted job for NetworkSchedulerService through the system JobScheduler. Any Java
 * or managed exception is logged through ErrorManager rather than passed to the caller.
 */
using Android.App.Job;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.Annotations;
using System;
using Xamarin.Essentials;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    public class JobSchedularHelper
    {

        [RequiresApi(Api = 21)]
        public static void InternetBroadcastReciverScheduleJob(Context context)
        {
            try
            {
                // Uses job id 0, so scheduling again replaces the pending job. The job asks for
                // charging and any network and waits at least 1 s; the 2 s override deadline lets
                // it run by then even if those constraints are unmet.
                var myJob = new JobInfo.Builder(0, new ComponentName(context, Java.Lang.Class.FromType(typeof(NetworkSchedulerService))))
                                                .SetRequiresCharging(true)
                                                .SetMinimumLatency(1000)
                                                .SetOverrideDeadline(2000)
                                                .SetRequiredNetworkType(NetworkType.Any)
                                                .SetPersisted(true)
                                                .Build();

                var jobScheduler = (JobScheduler)context.GetSystemService(Context.JobSchedulerService);
                jobScheduler.Schedule(myJob);
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex, "JobSchedularHelper/InternetBroadcastReciverScheduleJob");
            }
            catch (Exception ex)
            {
                ErrorManager.AddLog(ex, "JobSchedularHelper/InternetBroadcastReciverScheduleJob");
            }
        }

    }
}
