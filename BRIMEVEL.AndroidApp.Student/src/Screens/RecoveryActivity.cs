/*
 * Lets the user ask for password recovery with a national code. Tapping send validates the code,
 * then posts it together with the academy id from the intent, the device's Android ID and the app
 * type to the recovery endpoint. The JSON reply carries Result and Message. On success the
 * activity finishes with Result.Ok and ACCEPT_REQUEST_CODE under RESULT_VALUE. Otherwise the
 * message is toasted. While the request runs, a 10 ms timer keeps rotating the toolbar progress
 * view; ShowProgress starts and stops it and swaps that view with the send icon.
 */
using Android.App;
using Android.Content.PM;
using AndroidX.AppCompat.App;
using Android.OS;
using BRIMEVEL.AndroidApp.Student.Helpers;
using AndroidX.AppCompat.Widget;
using System.Collections.Generic;
using Newtonsoft.Json;
using BRIMEVEL.AndroidApp.Student.Models;
using System;
using Android.Widget;
using static Google.Android.Material.Textfield.TextInputLayout;
using Android.Views;
using System.Timers;
using Android.Content;
using static BRIMEVEL.AndroidApp.Student.Screens.LoginActivity;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar", Exported = true)]
	public class RecoveryActivity : AppCompatActivity
	{
		private ImageView sendPassImageView;
		private ImageView backImageView;
		private EditText nationalTextView;
		private ProgressBar progressView;

		/// <summary>
		/// Read from the ACADEMYID extra and sent unchanged as CodedAcademyId.
		/// </summary>
		private string codedAcademyId;

		/// <summary>
		/// Elapsed fires on a thread-pool thread every 10 ms, which is why its handler marshals to
		/// the UI thread.
		/// </summary>
		private System.Timers.Timer timer = new System.Timers.Timer(10d);

		public static string ACADEMYID = "BRIMEVEL.AndroidApp.Student.Screens.LoginActivity.AcademyId";

		/// <summary>
		/// Key for the national code in the request and for Result and Message in the reply.
		/// </summary>
		private static string NATIONAL_CODE = "NCode";
		private static string RESULT = "Result";
		private static string MESSAGE = "Message";

		protected override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			SetContentView (Resource.Layout.recovery_layout);

			base.OnCreate (savedInstanceState);
			
			codedAcademyId = Intent.GetStringExtra (ACADEMYID);

			var toolbar = FindViewById<Toolbar> (Resource.Id.toolbar);

			SetSupportActionBar (toolbar);

            InitComponents (toolbar);
		}

		protected override void AttachBaseContext(Android.Content.Context @base)
		{
			// Wraps the context with the stored language before any resources load, so strings on
			// this screen follow that setting.
			base.AttachBaseContext(MyContextWrapper.Wrap(@base, PreferencesManager.Language));
		}

		private void InitComponents(Toolbar toolbar)
		{
			backImageView = toolbar.FindViewById<ImageView>(Resource.Id.backImageView);
			sendPassImageView = toolbar.FindViewById<ImageView>(Resource.Id.sendPassImageView);
			progressView = toolbar.FindViewById<ProgressBar>(Resource.Id.progressView);
			nationalTextView = FindViewById<EditText>(Resource.Id.nationalTextView);

			// Picks the arrow direction from the right-to-left setting.
			backImageView.SetImageResource(PreferencesManager.IsRtl ? Resource.Drawable.arrowo_right : Resource.Drawable.arrowo_left);
			
			backImageView.Click += (s, e) => 
			{
				OnBackPressed();
			};

			sendPassImageView.Click += (s, e) =>
			{
				InitRequest();
			};

			timer.Elapsed += (s, e) =>
			{
				// Adds 7 degrees per tick: at the nominal 10 ms interval that is about 700 degrees
				// per second.
				RunOnUiThread(() => progressView.Rotation = progressView.Rotation + 7);
			};
		}

		private void ShowProgress(bool show)
		{
			// true starts spinning and hides the send icon; false stops the timer and brings the
			// icon back.
			if(show)
			{
				timer.Start();

				progressView.Visibility = ViewStates.Visible;
				sendPassImageView.Visibility = ViewStates.Invisible;
			}
			else
			{
				timer.Stop();

				progressView.Visibility = ViewStates.Gone;
				sendPassImageView.Visibility = ViewStates.Visible;
			}
		}

		private async void InitRequest()
		{
            try
            {
				// Hides send at once so it cannot be tapped again during validation; every path
				// through ShowProgress makes it visible again.
				sendPassImageView.Visibility = ViewStates.Gone;
				nationalTextView.Error = null;

				var nationalCode = nationalTextView.Text;
				var cancel = false;
				View focusView = null;

				// An empty code or one failing IsNationalCodeValid sets an error on the field
				// instead of sending.
				if (string.IsNullOrEmpty(nationalCode) || !nationalCode.IsNationalCodeValid())
				{
					nationalTextView.Error = GetString(Resource.String.NationalCodeInvalid);

					focusView = nationalTextView;
					cancel = true;
				}

				if (cancel)
				{
					// Moves focus to the bad field; ShowProgress(false) restores the send icon.
					focusView.RequestFocus();

					ShowProgress(false);
				}
				else
				{
					ShowProgress(true);

					// The device's Android ID is sent along with the code.
					var androidId = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);

					var dic = new Dictionary<string, string>()
					{
						{ NATIONAL_CODE, nationalCode },
						{ "CodedAcademyId", codedAcademyId },
						{ "AndroidId", androidId },
						{ "AppType", AppConstant.AppUserType }
					};

					// PostDataByDictionary posts the dictionary's pairs to GET_RECOVERY_MESSAGE.
					var result = await HttpClientHelper.RequestWebApiAsync (this, AppConstant.GET_RECOVERY_MESSAGE, RequestTypes.PostDataByDictionary, null, dic);

					if (result.Success)
					{
                        try
                        {
							var jsonResult = JsonConvert.DeserializeObject<Dictionary<string, object>>(result.Content);

							// A missing key or a value of another type throws here and lands in
							// the inner catch, which shows ErrorRetrivingJson.
							var ok = (bool)jsonResult[RESULT];
							var message = (string) jsonResult[MESSAGE];

							if(ok)
							{
								Action action = () => 
								{
									var intentResult = new Intent();
									var activityResult = ACCEPT_REQUEST_CODE;

									intentResult.PutExtra(RESULT_VALUE, activityResult);

									SetResult(Android.App.Result.Ok, intentResult);

									Finish();
								};

								// Posting to the main looper runs the result-setting action on the
								// UI thread 1400 ms later.
								new Handler(Looper.MainLooper).PostDelayed(new Java.Lang.Runnable(action), 1400); //For delay for see ripple animation
							}
							else
							{
								// A null Message falls back to the generic unknown-error text.
								Utils.ToastShow(this, message ?? GetString(Resource.String.UnknownError));
							}
						}
						catch
                        {
							Utils.ToastShow(this, Resource.String.ErrorRetrivingJson, false);
						}
					}
					else
					{
						// An offline result gets its own warning; any other failure shows the
						// helper's message.
						if(!result.Online)
						{
							Utils.ToastShow(this, Resource.String.OfflineWarn);
						}
						else
						{
							Utils.ToastShow(this, result.Message);
						}
					}

					// Reached after success, refusal, JSON error or request failure, but not when
					// the outer catch runs.
					ShowProgress(false);
				}
			}
			catch (Exception)
            {
				Utils.ToastShow(this, Resource.String.ErrorRetrivingServerInfo);
            }
		}
	}
}
