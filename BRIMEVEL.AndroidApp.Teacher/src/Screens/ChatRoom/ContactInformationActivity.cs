using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BRIMEVEL.AndroidApp.Teacher.Database;
using BRIMEVEL.AndroidApp.Teacher.Helpers;
using BRIMEVEL.AndroidApp.Teacher.Helpers.DB_Helper;
using BRIMEVEL.AndroidApp.Teacher.Models;
using BRIMEVEL.AndroidApp.Teacher.Models.ChatRoom;
using BRIMEVEL.AndroidApp.Teacher.Widgets;
using System;
using Resource = BRIMEVEL.AndroidApp.Teacher.Resource;

namespace BRIMEVEL.AndroidApp.Teacher.Screens.ChatRoom
{
    [Activity(Label = "ContactInformationActivity", Theme = "@style/AppTheme.NoActionBar")]
    public class ContactInformationActivity : BaseActivity, BaseActivity.IBaseChatActivity
    {
        public const string NameContact = "NameContent";
        public const string Avatar = "Avatar";
        string activityTitle;

        WelnenexTextView TxtName, StateNOtification;
        ImageView ivUser, ivMute, backdrop;
        long chatUserId;
        bool IsGroup;
        ChatMute mutter;
        string codedChatUserId;
        public const int REQUEST_CODE = 3;
        AndroidX.AppCompat.Widget.SwitchCompat switch_rollcall;

        public override void GotToOffLineMode()
        {
        }
        public override void TestIsOnline()
        {
        }

        protected void ForceRTLIfSupported()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBeanMr1)
            {
                Window.DecorView.LayoutDirection = PreferencesManager.IsRtl ? Android.Views.LayoutDirection.Rtl : Android.Views.LayoutDirection.Ltr;
            }
        }

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            ForceRTLIfSupported();
            SetContentView(Resource.Layout.activity_contact_information);

            BaseChatActivityListener(this);

            Bundle bundle = new Bundle();
            activityTitle = Intent.GetStringExtra(BaseActivity.ACTIVITY_TITLE);
            chatUserId = Intent.GetLongExtra(ChatRoomActivity.CHAT_USER_ID, 0);
            codedChatUserId = Intent.GetStringExtra(ChatRoomActivity.CODED_CHAT_USER_ID);
            activityTitle = String.IsNullOrEmpty(activityTitle) ? GetString(Resource.String.contact_information) : activityTitle;
            bundle.PutString(BaseActivity.ACTIVITY_TITLE, activityTitle);
            IsGroup = Intent.GetBooleanExtra(ChatRoomActivity.IS_GROUP, false);
            if (IsGroup)
            {
                bundle.PutLong(BaseActivity.CIRCLE_IV_IMAGE_CHAT_GROUP_ID, chatUserId);
            }
            else
            {
                bundle.PutString(BaseActivity.CIRCLE_IV_IMAGE_URL, Intent.GetStringExtra("Avatar"));
            }

            bundle.PutBoolean(BaseActivity.ACTIONBAR_CHAT, true);
            base.OnCreate(bundle);
            FindViewById(Resource.Id.tv_alarm_number).Visibility = ViewStates.Gone;
            Initwidget();

            mutter = new ChatMute(codedChatUserId, IsGroup);
            switch_rollcall.Checked = !mutter.IsMute();
            StateNOtification.Text = switch_rollcall.Checked ? GetString(Resource.String.on_notification) : GetString(Resource.String.off_notification);
            switch_rollcall.CheckedChange += Switch_rollcall_CheckedChange;
        }

        private void Switch_rollcall_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Set Mute State To Opposite Of Switch
            mutter.SetMute(!switch_rollcall.Checked);
            StateNOtification.Text = switch_rollcall.Checked ? GetString(Resource.String.on_notification) : GetString(Resource.String.off_notification);
        }
        void Initwidget()
        {
            TxtName = FindViewById<WelnenexTextView>(Resource.Id.txt_contact_informarion_name);
            StateNOtification = FindViewById<WelnenexTextView>(Resource.Id.txt_contact_informarion_subname);
            TxtName.Text = Intent.GetStringExtra(NameContact);
            ivUser = FindViewById<ImageView>(Resource.Id.iv_avatar_contact_informarion);
            ivMute = FindViewById<ImageView>(Resource.Id.iv_mute_chatroom);
            backdrop = FindViewById<ImageView>(Resource.Id.iv_mute_chatroom);
            ivMute.Visibility = ViewStates.Gone;
            var floatBtn = FindViewById<Google.Android.Material.FloatingActionButton.FloatingActionButton>(Resource.Id.fabBtn_contact_informarion);
            floatBtn.Click += FloatBtn_Click;
            switch_rollcall = FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.switch_rollcall);
        }

        private void FloatBtn_Click(object? sender, EventArgs e)
        {
            OnBackPressed();
        }

        public void OnUserImageRecived(ImageView ivUser)
        {
            Bitmap img = ((Android.Graphics.Drawables.BitmapDrawable)ivUser.Drawable).Bitmap;
            this.ivUser.SetImageBitmap(img);
        }
    }
}
