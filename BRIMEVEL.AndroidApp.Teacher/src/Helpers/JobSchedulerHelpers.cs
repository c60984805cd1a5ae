/*
 * Extension on Context that starts a JobInfo.Builder with jobId for the JobService subclass T,
 * leaving constraints and Build to the caller.
 */
using Android.App.Job;
using Android.Content;
using Android.OS;
using static Android.Content.Res.Resources;

namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    public static class JobSchedulerHelpers
    {
        public static JobInfo.Builder CreateJobBuilderUsingJobId<T> (this Context context, int jobId) where T : JobService
        {
            var javaClass = Java.Lang.Class.FromType(typeof(T));
            var componentName = new ComponentName(context, javaClass);
            return new JobInfo.Builder (jobId, componentName);
        }


    }
}
