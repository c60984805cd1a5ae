/*
 * Pairs a chat id with the MediaPlayer playing that chat's audio, so a caller can tell which chat
 * is playing and stop it in one call.
 */
using Android.Content;
using Android.Media;
using AndroidX.RecyclerView.Widget;
using BRIMEVEL.AndroidApp.Student.Adapters;
using System;

namespace BRIMEVEL.AndroidApp.Student.Screens.ChatRoom
{
    public class AudioPlayer : IDisposable
    {
        public long ChatId { get; set; }

        public MediaPlayer MediaPlayer { get; set; }

        /// <summary>
        /// Reports false when no player is set.
        /// </summary>
        public bool IsPlaying => MediaPlayer?.IsPlaying ?? false;

        /// <summary>
        /// Null-conditional calls let this run again after the player has been cleared.
        /// </summary>
        public void Dispose()
        {
            ChatId = 0;

            MediaPlayer?.Stop();
            MediaPlayer?.Dispose();
            MediaPlayer = null;
        }


        public void Pause()
        {
            if (MediaPlayer?.IsPlaying ?? false)
            {
                MediaPlayer.Pause();
            }
        }

    }
}
