/*
 * Lists the teacher's classes fetched from the server and opens the sessions screen for the tapped
 * class. OnCreate sets the title and starts the request; on success InitViews binds a vertical
 * list, and its click handler passes the chosen ClassModel as JSON to ManageFilesSessionsActivity.
 * On failure a toast is shown and the screen closes.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Teacher.Adapters;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Models;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.ManageFiles;

[Activity(Theme = "@style/AppTheme.NoActionBar", Exported = true)]
public class ManageFilesClassesActivity : BaseActivity
{
    public const int MenuId = Resource.Id.nav_manage_files;
    List<ClassModel> classes;
    ProgressBar progressBar;
    protected override void OnCreate(Bundle savedInstanceState)
    {
        SetContentView(Resource.Layout.activity_long_list);

        Bundle savedInstanceState_m = new Bundle();
        savedInstanceState_m.PutString(ACTIVITY_TITLE, GetString(Resource.String.classes));

        base.OnCreate(savedInstanceState_m);

        progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);

        // This is an async void call, so OnCreate returns before the classes arrive.
        InitRequestsAsync();
    }

    private async void InitRequestsAsync()
    {
        var model = new
        {
            TeacherId = Configs.TeacherId,
        };

        var result = await Utils.Communication.AppTeacherGetClassesAsync(model);

        if (result.Success == true)
        {
            // result.Classes is used as returned, with no empty list substituted when it is null.
            classes = result.Classes;
            InitViews();
        }
        else
        {
            Utils.Alert.ShowToast(this, result.Message, ToastLength.Short);
            Finish();
        }
    }

    private void InitViews()
    {
        var rv = FindViewById<RecyclerView>(Resource.Id.rv);

        rv.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
        rv.HasFixedSize = true;

        var classesAdapter = new ClassesAdapter(this, classes);
        classesAdapter.OnClick += Class_OnClick;
        rv.SetAdapter(classesAdapter);

        // Shows the list and hides the progress bar with an animation of duration 333.
        Utils.ShowHideViewWithAnimation(rv, progressBar, true, false, dur: 333);
    }


    private void Class_OnClick(ClassModel model)
    {
        // The whole ClassModel travels as JSON under SELECTED_CLASS, and the sessions screen
        // deserializes it from there.
        var json = JsonConvert.SerializeObject(model);
        Intent _Activity = new Intent(this, typeof(ManageFilesSessionsActivity));

        _Activity.PutExtra(ManageFilesSessionsActivity.SELECTED_CLASS, json);

        StartActivity(_Activity);
    }

    public override void GotToOffLineMode()
    {
    }

    public override void TestIsOnline()
    {
    }


}
