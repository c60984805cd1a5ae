// Stand-in for the picker library's screen (Java side): the image and video files of the
// device's picture folder in a grid, each with its name and a thumbnail that the app's
// ImageEngine loads (a Java call on the engine, which reaches its managed code). A tap chooses a
// file or lets it go, at most maxSelectable at once; Apply returns the chosen files' Uris, back
// returns nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Java.Interop;

namespace MatisseJava
{
	public class MatisseActivity : Activity
	{
		internal const string ExtraSelection = "extra_selection_creator";
		const string LoadThumbnailSignature = "(Landroid/content/Context;ILandroid/graphics/drawable/Drawable;Landroid/widget/ImageView;Landroid/net/Uri;)V";

		SelectionCreator spec;
		readonly List<(string name, Android.Net.Uri uri)> files = new List<(string, Android.Net.Uri)>();
		readonly List<int> chosen = new List<int>();
		readonly Drawable placeholder = new ColorDrawable(Color.Gray);
		MediaAdapter adapter;
		TextView notice;
		Button apply;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			spec = (SelectionCreator)Intent.GetParcelableExtra(ExtraSelection);
			SetContentView(Resource.Layout.matisse_activity);

			var folder = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
			if (Directory.Exists(folder.AbsolutePath))
				foreach (var path in Directory.GetFiles(folder.AbsolutePath).OrderBy(p => p, StringComparer.Ordinal))
					if (spec.mimeTypes.Any(m => m.Accepts(path)))
						files.Add((System.IO.Path.GetFileName(path), Android.Net.Uri.FromFile(new Java.IO.File(path))));

			FindViewById<TextView>(Resource.Id.matisse_album).Text = folder.Name;
			notice = FindViewById<TextView>(Resource.Id.matisse_notice);
			apply = FindViewById<Button>(Resource.Id.matisse_apply);
			apply.Click += (s, e) => Apply();
			var list = FindViewById<RecyclerView>(Resource.Id.matisse_media_list);
			list.SetLayoutManager(new GridLayoutManager(this, Math.Max(1, spec.spanCount)));
			list.SetAdapter(adapter = new MediaAdapter(this));
		}

		/// <summary>Chooses the file, or lets it go if chosen; refused when maxSelectable are chosen already.</summary>
		void Toggle(int position)
		{
			if (!chosen.Remove(position))
			{
				// The per-media-type limits and the filters are not applied here, unlike the
				// library.
				int max = Math.Max(1, spec.maxSelectable);
				if (chosen.Count >= max)
				{
					notice.Text = "At most " + max + (max == 1 ? " file" : " files") + " can be chosen";
					notice.Visibility = ViewStates.Visible;
					return;
				}
				chosen.Add(position);
			}
			notice.Visibility = ViewStates.Gone;
			apply.Enabled = chosen.Count > 0;
			apply.Text = chosen.Count > 0 ? "Apply (" + chosen.Count + ")" : "Apply";
			adapter.NotifyDataSetChanged();
		}

		void Apply()
		{
			var data = new Intent();
			// Only the Uris go back; the library's screen also returns the chosen paths and
			// whether originals were asked for.
			data.PutParcelableArrayListExtra(Matisse.ExtraResultSelection, chosen.Select(i => (Java.Lang.Object)files[i].uri).ToList());
			SetResult(Result.Ok, data);
			Finish();
		}

		void Bind(MediaHolder holder, int position)
		{
			var file = files[position];
			holder.Name.Text = file.name;
			int order = chosen.IndexOf(position);
			holder.Check.Visibility = order < 0 ? ViewStates.Gone : ViewStates.Visible;
			holder.Check.Text = spec.countable ? (order + 1).ToString() : "✓";
			if (spec.imageEngine != null)
			{
				int resize = (int)(WindowManager.DefaultDisplay.Width / Math.Max(1, spec.spanCount) * spec.thumbnailScale);
				JavaVM.Call(spec.imageEngine, "loadThumbnail", LoadThumbnailSignature, this, resize, placeholder, holder.Thumbnail, file.uri);
			}
		}

		sealed class MediaHolder : RecyclerView.ViewHolder
		{
			public MediaHolder(View itemView) : base(itemView)
			{
				Thumbnail = itemView.FindViewById<ImageView>(Resource.Id.matisse_thumbnail);
				Name = itemView.FindViewById<TextView>(Resource.Id.matisse_name);
				Check = itemView.FindViewById<TextView>(Resource.Id.matisse_check);
			}
			public ImageView Thumbnail { get; }
			public TextView Name { get; }
			public TextView Check { get; }
		}

		sealed class MediaAdapter : RecyclerView.Adapter
		{
			readonly MatisseActivity activity;
			public MediaAdapter(MatisseActivity activity) { this.activity = activity; }
			public override int ItemCount => activity.files.Count;

			public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
			{
				var holder = new MediaHolder(LayoutInflater.From(activity).Inflate(Resource.Layout.matisse_media_item, parent, false));
				holder.ItemView.Click += (s, e) => activity.Toggle(holder.AdapterPosition);
				return holder;
			}

			public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) => activity.Bind((MediaHolder)holder, position);
		}
	}
}
