using System;
using System.Linq;
using Android.App;
using Android.StandIn;
using Welvozo.MatisseLib;
using Welvozo.MatisseLib.Example;
using Xunit;

namespace Tests
{
	[Collection("Device")]
	public class MatisseTests : IDisposable
	{
		readonly string[] files;

		public MatisseTests()
		{
			Device.Reset();
			files = Program.PutPictures();
		}

		public void Dispose() => Device.Reset();

		static ExampleActivity OpenPicker(int maxSelectable)
		{
			var activity = (ExampleActivity)Device.Start(typeof(ExampleActivity));
			activity.Pick(maxSelectable);
			Device.Run();
			return activity;
		}

		/// <summary>
		/// Builds a file URI string for a path, so the expected values match the form of the URIs
		/// the picker hands back.
		/// </summary>
		static string Uri(string file) => Android.Net.Uri.FromFile(new Java.IO.File(file)).ToString();

		[Fact]
		public void PickingTheSecondFileHandsBackItsUri()
		{
			var activity = OpenPicker(1);
			var screen = Device.Screen();
			Assert.Contains("[1] matisse_thumbnail ImageView, matisse_name TextView \"photo2.png\"", screen);
			Assert.Contains("[2] matisse_thumbnail ImageView, matisse_name TextView \"video1.mp4\"", screen);
			// The image engine was asked to load every written file, in the same order as the
			// list.
			Assert.Equal(files.Select(Uri), activity.Engine.Loaded);
			Device.Item("matisse_media_list", 1);
			Device.Click("matisse_apply");
			Assert.Equal(Result.Ok, activity.ResultCode);
			Assert.Equal(Uri(files[1]), Assert.Single(activity.Picked).ToString());
			// After apply the picker is closed and the example activity is on top again.
			Assert.Same(activity, Device.Top);
		}

		[Fact]
		public void BackReturnsNoResult()
		{
			var activity = OpenPicker(1);
			Device.Item("matisse_media_list", 0);
			Device.Back();
			Assert.Equal(Result.Canceled, activity.ResultCode);
			Assert.Null(activity.Data);
			// A cancelled pick carries no data, and reading a result from that null data yields an
			// empty list.
			Assert.Empty(Matisse.ObtainResult(activity.Data));
		}

		[Fact]
		public void NoMoreThanMaxSelectableAreChosen()
		{
			var activity = OpenPicker(1);
			Device.Item("matisse_media_list", 0);
			Device.Item("matisse_media_list", 2);
			// With a limit of 1 the second tap is refused with a notice, and the first choice
			// stays selected.
			Assert.Contains("matisse_notice TextView \"At most 1 file can be chosen\"", Device.Screen());
			Device.Click("matisse_apply");
			Assert.Equal(Uri(files[0]), Assert.Single(activity.Picked).ToString());

			// Picking again on the same activity with a limit of 2 returns both files in the order
			// they were tapped.
			activity.Pick(2);
			Device.Run();
			Device.Item("matisse_media_list", 0);
			Device.Item("matisse_media_list", 2);
			Device.Click("matisse_apply");
			Assert.Equal(new[] { Uri(files[0]), Uri(files[2]) }, activity.Picked.Select(u => u.ToString()));
		}
	}
}
