using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using Xunit;

namespace Tests
{
	/// <summary>The device stand-in's platform behaviour that the apps' jobs rest on: dialogs, menus, lists, toasts, preferences, bitmaps.</summary>
	public class DeviceStandInTests : IDisposable
	{
		public DeviceStandInTests() => Device.Reset();
		public void Dispose() => Device.Reset();

		class ScreenActivity : Activity
		{
			public string Log = "";
			public Spinner Spinner;
			public CheckBox Agree;

			protected override void OnCreate(Bundle savedInstanceState)
			{
				var root = new LinearLayout(this) { Orientation = Orientation.Vertical };
				Spinner = new Spinner(this);
				var adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem);
				adapter.Add("first");
				adapter.Add("second");
				adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
				Spinner.Adapter = adapter;
				Spinner.ItemSelected += (s, e) => Log += "selected " + e.Position + ";";
				root.AddView(Spinner);
				Agree = new CheckBox(this) { Text = "agree" };
				Agree.CheckedChange += (s, e) => Log += "checked " + e.IsChecked + ";";
				root.AddView(Agree);
				SetContentView(root);
			}

			public override bool OnCreateOptionsMenu(IMenu menu)
			{
				menu.Add(0, 7, 0, "Refresh");
				return true;
			}

			public override bool OnOptionsItemSelected(IMenuItem item)
			{
				Log += "menu " + item.ItemId + ";";
				return true;
			}
		}

		class TabScreen : TabActivity
		{
			public string Log = "";

			protected override void OnCreate(Bundle savedInstanceState)
			{
				var host = new TabHost(this, null) { Id = Android.Resource.Id.Tabhost };
				var column = new LinearLayout(this) { Orientation = Orientation.Vertical };
				column.AddView(new TabWidget(this) { Id = Android.Resource.Id.Tabs });
				column.AddView(new FrameLayout(this) { Id = Android.Resource.Id.Tabcontent });
				host.AddView(column);
				SetContentView(host);
				foreach (var name in new[] { "first", "second" })
					TabHost.AddTab(TabHost.NewTabSpec(name).SetIndicator(new TextView(this) { Text = name + " tab" }).SetContent(new Intent(this, typeof(TabPage)).PutExtra("name", name)));
				TabHost.TabChanged += (s, e) => Log += "tab " + e.TabId + ";";
			}
		}

		class TabPage : Activity
		{
			protected override void OnCreate(Bundle savedInstanceState)
			{
				SetContentView(new TextView(this) { Text = "page " + Intent.GetStringExtra("name") });
			}
		}

		[Fact]
		public void TabHostRunsEachTabsActivityInsideIt()
		{
			var activity = (TabScreen)Device.Start(typeof(TabScreen));
			Assert.Contains("\"page first\"", Device.Screen());
			activity.TabHost.CurrentTab = 1;
			Device.Run();
			var screen = Device.Screen();
			Assert.Contains("\"page second\"", screen);
			Assert.DoesNotContain("\"page first\"", screen);
			Assert.Equal("tab second;", activity.Log);
			Assert.IsType<TabPage>(activity.CurrentActivity);
			Assert.Same(activity, activity.CurrentActivity.Parent);
		}

		[Fact]
		public void DialogButtonRaisesItsHandlerAndClosesTheDialog()
		{
			var activity = (ScreenActivity)Device.Start(typeof(ScreenActivity));
			new AlertDialog.Builder(activity).SetTitle("Delete").SetMessage("Delete the file?")
				.SetPositiveButton("Yes", (s, e) => activity.Log += "yes " + e.Which + ";")
				.SetNegativeButton("No", (s, e) => activity.Log += "no;")
				.Show();
			var screen = Device.Screen();
			Assert.Contains("dialog Delete", screen);
			Assert.Contains("\"Delete the file?\"", screen);
			Assert.Contains("Button \"No\"", screen);
			Device.DialogButton("Yes");
			Assert.Contains("yes -1;", activity.Log);
			Assert.Empty(activity.Dialogs);
		}

		[Fact]
		public void SpinnerSelectsItsFirstItemThenTheItemTapped()
		{
			var activity = (ScreenActivity)Device.Start(typeof(ScreenActivity));
			Assert.Equal("selected 0;", activity.Log);
			Assert.Contains("\"second\"", Device.Screen());
			var spinner = (Android.StandIn.IScreenList)activity.Spinner;
			spinner.ShowItem(1).PerformClick();
			Device.Run();
			Assert.Equal(1, activity.Spinner.SelectedItemPosition);
			Assert.Equal("selected 0;selected 1;", activity.Log);
		}

		[Fact]
		public void CheckBoxTogglesOnTapAndMenuItemIsChosenByTitle()
		{
			var activity = (ScreenActivity)Device.Start(typeof(ScreenActivity));
			activity.Agree.PerformClick();
			Device.Menu("Refresh");
			Assert.True(activity.Agree.Checked);
			Assert.EndsWith("checked True;menu 7;", activity.Log);
		}

		[Fact]
		public void ToastShowsOnceOnTheScreen()
		{
			var activity = Device.Start(typeof(ScreenActivity));
			Toast.MakeText(activity, "Saved", ToastLength.Short).Show();
			Assert.Contains("toast \"Saved\"", Device.Screen());
			Assert.DoesNotContain("toast", Device.Screen());
		}

		[Fact]
		public void PreferencesAreKeptInTheDataFolder()
		{
			var activity = Device.Start(typeof(ScreenActivity));
			var preferences = activity.GetSharedPreferences("device_test", FileCreationMode.Private);
			preferences.Edit().PutString("Token", "abc").PutLong("Id", 42).Apply();
			Assert.Equal("abc", preferences.GetString("Token", null));
			Assert.Equal(42, preferences.GetLong("Id", 0));
			var file = File.ReadAllText(System.IO.Path.Combine(Device.DataDir, "shared_prefs", "device_test.xml"));
			Assert.Contains("<string name=\"Token\">abc</string>", file);
		}

		[Fact]
		public void BitmapRotatesAndEncodesAsJpeg()
		{
			var bitmap = Bitmap.CreateBitmap(40, 20, Bitmap.Config.Argb8888);
			var matrix = new Matrix();
			matrix.PostRotate(90);
			var rotated = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
			using var stream = new MemoryStream();
			rotated.Compress(Bitmap.CompressFormat.Jpeg, 90, stream);
			var options = new BitmapFactory.Options { InJustDecodeBounds = true };
			Assert.Null(BitmapFactory.DecodeByteArray(stream.ToArray(), 0, (int)stream.Length, options));
			Assert.Equal((20, 40), (options.OutWidth, options.OutHeight));
			Assert.Equal("image/jpeg", options.OutMimeType);
		}
	}
}
