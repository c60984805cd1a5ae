/*
 * Base RecyclerView view holder for chat rows: it looks up the row views, ties the seek bar to the
 * adapter's shared audio player, and handles taps on the download icon. A tap cancels a running
 * transfer, calls the overridable Play for a file that is already local, downloads a server
 * attachment with WebClient and records it in the local database, or uploads a local-only
 * attachment and then sends the message. Transfer state lives on the ChatRoomModel (Downloading,
 * AllBytes, RecivedBytes). Rows are refreshed through adapter NotifyItemChanged payloads, posted
 * to the adapter's handler or run on the UI thread.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using Refractored.Controls;
using Xamarin.Essentials;
using BRIMEVEL.AndroidApp.Student.Database;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Widgets;
using AndroidX.AppCompat.App;
using AndroidX.CardView.Widget;
using Android.App;
using Android.SweetAlerts;
using Object = Java.Lang.Object;
using BRIMEVEL.AndroidApp.Student.Models.ChatRoom;
using static Android.Media.MediaPlayer;
using BRIMEVEL.AndroidApp.Student.Screens.ChatRoom;

namespace BRIMEVEL.AndroidApp.Student.Adapters.Chat
{
	public class ChatBaseViewholder : RecyclerView.ViewHolder
	{
		internal WelnenexTextView tvTitle, tvUser;
		internal _BaseCircleImageView ivUser;
		internal TextView tvDate, tvTime, tvAudioLength;
		internal ImageView ivMain, ivStatus;
		internal LinearLayout llVoice, llChat;
		internal ChatRoomAdapter Adapter;
		internal CardView cardChat;
		internal ImageView ivDownload;
		internal ProgressBar progress, valProgress;
		internal SeekBar seekBar;

		/// <summary>
		/// Empty hook for subclasses to override; it runs when the main image is tapped and when
		/// the download icon is tapped for a file that is already downloaded.
		/// </summary>
		public virtual void Play()
		{
			
		}
		public ChatBaseViewholder(ChatRoomAdapter adapter, View itemView) : base(itemView)
		{
			Adapter = adapter;
			
			tvTitle = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvTitle);
			tvDate = itemView.FindViewById<TextView>(Resource.Id.tvDate);
			tvTime = itemView.FindViewById<TextView>(Resource.Id.tvTime);
			ivStatus = itemView.FindViewById<ImageView>(Resource.Id.ivStatus);
			ivUser = itemView.FindViewById<_BaseCircleImageView>(Resource.Id.ivUser);
			tvUser = itemView.FindViewById<WelnenexTextView>(Resource.Id.tvUser);
			llVoice = itemView.FindViewById<LinearLayout>(Resource.Id.llVoice);
			cardChat = itemView.FindViewById<CardView>(Resource.Id.cardChat);
			llChat = itemView.FindViewById<LinearLayout>(Resource.Id.llChat);
			progress = itemView.FindViewById<ProgressBar>(Resource.Id.progress);
			valProgress = itemView.FindViewById<ProgressBar>(Resource.Id.valProgress);
			ivDownload = itemView.FindViewById<ImageView>(Resource.Id.ivDownload);
			tvAudioLength = itemView.FindViewById<TextView>(Resource.Id.tvAudioLength);
			ivMain = itemView.FindViewById<ImageView>(Resource.Id.ivMain);
			seekBar = itemView.FindViewById<SeekBar>(Resource.Id.seekBar);

			// Some row layouts have no seek bar, so its wiring and tinting are skipped when it is
			// null.
			if (seekBar != null)
			{
				seekBar.ProgressChanged += (s, e) =>
				{
					if (e.FromUser)
					{
						// Relies on the seek bar's Tag holding the row's ChatRoomModel; any other
						// Tag makes model null and the next line throws.
						var model = seekBar.Tag as ChatRoomModel;
						if (model.Audio != null)
						{
							// Seek bar units are multiplied by 100 to get milliseconds, so
							// progress 25 stores and seeks to 2500 ms.
							model.Audio.AudioCurrentPosition = e.Progress * 100;
						}

						// Only seeks the shared player when it is playing this same chat, so
						// dragging another row's bar does not move the current playback.
						if (ChatRoomAdapter.audioPlayer?.MediaPlayer != null && ChatRoomAdapter.audioPlayer.ChatId == model.ID)
							ChatRoomAdapter.audioPlayer.MediaPlayer.SeekTo(e.Progress * 100);
					}
				};
			}

			// Unlike seekBar and ivMain, ivDownload is assumed to exist in every layout using this
			// holder.
			ivDownload.Click += IvDownload_Click;

			MyDrawableCompat.SetIndeterminateColor(progress, Adapter.ChatRoomAccentColor);
			if (seekBar != null)
			{
				MyDrawableCompat.SetIndeterminateColor(seekBar, Adapter.ChatRoomAccentColor);
			}

			(itemView.Context as AppCompatActivity).RegisterForContextMenu(cardChat);

			if (ivMain != null)
			{
				(itemView.Context as AppCompatActivity).RegisterForContextMenu(ivMain);

				ivMain.Click += IvMain_Click;
			}
		}

		private void IvDownload_Click(object sender, EventArgs e)
		{
			try
			{
				#region LocalFile
				// The row's Tag must be its ChatRoomModel; position is taken once here and reused
				// by every later callback.
				var chat = (ChatRoomModel)ItemView.Tag;
				var position = Adapter.chats.IndexOf(chat);

				// A second tap during a transfer acts as cancel: clearing Downloading makes the
				// next progress event cancel the WebClient or upload.
				if (chat.Downloading)
				{
					chat.Downloading = false;

					NotifyDataSetChanged();

					return;
				}

				// Kept as a local function so Downloading is set and the "begin_upload" payload is
				// sent only when the download actually starts.
				void NotifyItemSending()
				{
					chat.Downloading = true;
					NotifyItemChanged(position, "begin_upload");
				}

				var isDownloaded = Adapter.CheckIsDownloaded(chat);
				if (isDownloaded)
				{
					#region WithoutDownload
					Play();
					#endregion WithoutDownload
				}
				else
				{
					// A positive ID marks a message already on the server, so its file is
					// downloaded; otherwise the chat exists only locally and its file is uploaded.
					if (chat.ID > 0)
					{
						//Download From Api
						#region Download File

						try
						{
							WebClient client = null;

							try
							{
								client = new WebClient();

								var path = Adapter.GetFilePath(chat);

								// AllBytes is the total that progress is measured against, while
								// RecivedBytes grows with each progress event.
								chat.AllBytes = Adapter.GetFileSize(chat);

								client.DownloadProgressChanged += (s, ev) =>
								{
									// Cancellation is checked on each progress event, whether the
									// user cancelled or the adapter was disposed.
									if (!chat.Downloading || ChatRoomAdapter.Disposed)
									{
										client.CancelAsync();
										return;
									}

									chat.RecivedBytes = ev.BytesReceived;

									void NotifyItemLoading()
									{
										Adapter.NotifyItemChanged(position, "u_p");
									}

									// The adapter refresh is run on the UI thread, and the "u_p"
									// payload asks for a progress-only rebind.
									Adapter.Context.RunOnUiThread(NotifyItemLoading);
								};

								client.DownloadFileCompleted += (s, ev) =>
								{
									try
									{
										// Only a completed, uncancelled download is recorded in
										// the local database; otherwise the partial file is
										// deleted.
										if (ev.Error == null && !ev.Cancelled)
										{
											var localdb = new ChatLocalDB();
											localdb.InsertLocalDB(chat, path);
										}
										else
										{
											FileManager.DeleteFile(path);
										}

										chat.Downloading = false;

										NotifyItemChanged(position);
									}
									catch (Exception ex)
									{
										ErrorManager.AddLog(ex, "DownloadFileCompleted VoiceChat");
									}

									client.Dispose();
								};

								// The order matters: Downloading is set true before
								// DownloadFileAsync starts, or the first progress event would see
								// false and cancel the download.
								Task.Run(async () =>
								{
									await Task.Delay(110);

									NotifyItemSending();

									await Task.Delay(110);

									client.DownloadFileAsync(new Uri(chat.AttachedFile), path);
								}).GetAwaiter();
							}
							catch
							{
								// Disposes the client if setup throws, then rethrows so the outer
								// catch logs it.
								client?.Dispose();
								throw;
							}
						}
						catch (Exception ex)
						{
							ErrorManager.AddLog(ex, "Download VoiceChat");
						}
						#endregion Download File
					}
					else
					{
						#region Upload File

						try
						{
							// LocalId 0 means there is no local record whose file could be
							// uploaded.
							if (chat.LocalId == 0) return;

							var localDB = new ChatLocalDB();
							var localModel = localDB.AttachedFile(chat.LocalId);

							if (string.IsNullOrEmpty(localModel?.AttachedFile)) return;

							chat.AllBytes = new FileInfo(localModel.AttachedFile).Length;

							// The same progress object carries the cancellation and progress
							// reports for the upload.
							var uploadProgress = new UploadProgressEvents(new CancellationTokenSource());
							uploadProgress.ProgressChanged += (s, recivedBytes) =>
							{
								if (!chat.Downloading || ChatRoomAdapter.Disposed)
								{
									uploadProgress.Cancel();
									return;
								}

								chat.RecivedBytes = recivedBytes;

								void NotifyItemLoading()
								{
									Adapter.NotifyItemChanged(position, "u_p");
								}

								Adapter.Context.RunOnUiThread(NotifyItemLoading);
							};

							// Being async void, it catches its own exceptions, because nothing
							// awaits it.
							async void UploadTask()
							{
								try
								{
									chat.Downloading = true;

									await Task.Delay(110);

									NotifyItemChanged(position, "begin_upload");

									long allBytes;
									// For chat type 6, the fileSize query value is the duration in
									// milliseconds from GetOGGDuration (0 on failure), not the
									// byte length.
									if (chat.ChatType == 6)
									{
										allBytes = GetOGGDuration(localModel.AttachedFile);
									}
									else
									{
										allBytes = chat.AllBytes;
									}

									var url = $"Api/Student/ValidateUploadChat/?fileName={Path.GetFileName(localModel.AttachedFile)}&fileSize={allBytes}&isVoice={chat.IsVoice}";
									var result = await HttpClientHelper.RequestWebApiAsync(ItemView.Context, url, RequestTypes.GetData);
									// If validation fails, it is retried once without the isVoice
									// parameter; a second failure ends the transfer with
									// "cancel_upload".
									if (!result.Success)
									{
										url = $"Api/Student/ValidateUploadChat/?fileName={Path.GetFileName(localModel.AttachedFile)}&fileSize={allBytes}";
										result = await HttpClientHelper.RequestWebApiAsync(ItemView.Context, url, RequestTypes.GetData);

										if (!result.Success)
										{
											chat.Downloading = false;
											NotifyItemChanged(position, "cancel_upload");
											return;
										}
									}

									// A null deserialization result becomes a new UploadInfoModel,
									// so the Success check below does not throw.
									var ftp = JsonConvert.DeserializeObject<UploadInfoModel>(result.Content) ?? new UploadInfoModel();

									if (!ftp.Success)
									{
										chat.Downloading = false;
										NotifyItemChanged(position, "cancel_upload");

										// The server can ask for the local chat to be dropped,
										// which the activity does before the error alert is shown.
										if (ftp.DeleteLocalChat)
										{
											Adapter.Context.RemoveChat(chat);
										}

										Utils.ShowAlert(ItemView.Context, ftp.Message, InteractiveAlertStyle.Error);

										return;
									}

									if (chat.ChatType == ChatTypes.Image || chat.ChatType == ChatTypes.Video)
									{
										// This is the same object as chat, so the thumbnail is set
										// on the chat itself.
										var thumbnailModel = chat;

										var thumbnail = await Utils.GetThumbnailByteArray(ItemView.Context, localModel.AttachedFile);

										thumbnailModel.Thumbnail = thumbnail;
									}

									var uploadFileModel = new UploadFileApiModel
									{
										LocalFilePath = localModel.AttachedFile,
										Progress = uploadProgress,
										ServerFilePath = ftp.Path
									};

									//upload big file
									HttpClientHelper.UploadAsync(ItemView.Context, uploadFileModel, true)
									.ContinueWith(async (task) =>
									{
										// The continuation awaits the finished task to get its
										// result; the transfer fields are reset whether or not the
										// upload succeeded.
										var uploadResult = await task;

										try
										{
											chat.Downloading = false;
											chat.Percent = 0;
											chat.RecivedBytes = 0;

											// Success needs both a successful request and a
											// response body that parses as true.
											if (uploadResult.Success && JsonConvert.DeserializeObject<bool>(uploadResult.Content))
											{
												chat.Sending = true;
												NotifyItemChanged(position, "end_upload");

												//update Attached ftp file
												try
												{
													// Swaps the file name in the local path for the
													// server's name, e.g. /a/x.ogg with server path
													// /up/y.ogg gives /a/y.ogg.
													var newPath = localModel.AttachedFile.Replace(Path.GetFileName(localModel.AttachedFile), Path.GetFileName(ftp.Path));
													chat.AttachedFile = newPath;
												}
												catch (Exception ex)
												{
													ErrorManager.AddLog(ex);
												}

												// Sends the chat message pointing to the uploaded
												// server file, linked to the local record by
												// LocalId.
												Adapter.Context.SendMessage(chat.Text, Path.GetFileName(ftp.Path), chat.LocalId, ftp.Path, chat.IsVoice);
											}
											else
											{
												NotifyItemChanged(position, "cancel_upload");
											}
										}
										catch (Exception ex)
										{
											ErrorManager.AddLog(ex, "Upload ImageChat");
										}
									}).GetAwaiter();
								}
								catch (Exception ex)
								{
									ErrorManager.AddLog(ex);
								}
							}

							// Starts the upload on the main looper after 110 ms.
							new Handler(Looper.MainLooper).PostDelayed(() => UploadTask(), 110);
						}
						catch (Exception ex)
						{
							ErrorManager.AddLog(ex, "Upload VoiceChat");
						}
						#endregion Upload File
					}
				}
				#endregion LocalFile
			}
			catch (Exception ex)
			{
				ErrorManager.AddLog(ex, "IvDownload_Click VoiceChat");
			}
		}

		/// <summary>
		/// Posts to the adapter's handler; a null payload rebinds the whole row, while a payload
		/// such as "u_p" or "end_upload" asks for a partial rebind.
		/// </summary>
		protected void NotifyItemChanged(int position, string payLoad = null)
		{
			Adapter.handler.Post(() =>
			{
				if (payLoad == null)
					Adapter.NotifyItemChanged(position);
				else
					Adapter.NotifyItemChanged(position, payLoad);
			});
		}

		/// <summary>
		/// Returns the media duration in milliseconds read from the file's metadata, or 0 if
		/// reading or parsing fails for any reason, such as a missing file or a null duration.
		/// </summary>
		internal long GetOGGDuration(string localFile)
		{
			try
			{
				// Create and set up a MediaMetadataRetriever
				using (var mediaMetadataRetriever = new MediaMetadataRetriever())
				{
					mediaMetadataRetriever.SetDataSource(localFile);

					// Get the duration of the OGG file in milliseconds
					string duration = mediaMetadataRetriever.ExtractMetadata(MetadataKey.Duration);

					mediaMetadataRetriever.Release();

					return long.Parse(duration);
				}
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Used on cancel, which rebinds every row rather than just this one.
		/// </summary>
		protected void NotifyDataSetChanged()
		{
			Adapter.handler.Post(() =>
			{
				Adapter.NotifyDataSetChanged();
			});
		}

		/// <summary>
		/// Tapping the main image goes straight to the subclass's Play.
		/// </summary>
		private void IvMain_Click(object sender, EventArgs e)
		{
			Play();
		}
	}
}
