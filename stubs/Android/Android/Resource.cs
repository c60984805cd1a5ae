// Stand-in for the Android framework's own resources (Android.Resource) and its permission names
// (Android.Manifest). The numbers are the stand-in's, in the framework's ranges; the layouts it
// names are embedded in this assembly under Resources/layout.
namespace Android
{
	public sealed partial class Resource
	{
		public sealed partial class Attribute
		{
			public const int ProgressBarStyleHorizontal = 0x01010078;
		}

		public sealed partial class Id
		{
			public const int Button1 = 0x01020019;
			public const int Button2 = 0x0102001a;
			public const int Button3 = 0x0102001b;
			public const int Content = 0x01020002;
			public const int Custom = 0x0102002b;
			public const int Message = 0x0102000b;
			public const int Tabcontent = 0x01020011;
			public const int Tabhost = 0x01020012;
			public const int Tabs = 0x01020013;
			public const int Text1 = 0x01020014;
			public const int Title = 0x01020016;
		}

		public sealed partial class Layout
		{
			public const int SimpleSpinnerDropDownItem = 0x01090009;
			public const int SimpleSpinnerItem = 0x01090008;
		}

		public sealed partial class Drawable
		{
			public const int ArrowDownFloat = 0x01080000;
			public const int IcDialogAlert = 0x01080027;
			public const int IcDialogInfo = 0x0108009b;
			public const int IcMediaPlay = 0x01080023;
			public const int IcMenuCamera = 0x01080031;
			public const int IcMenuCloseClearCancel = 0x01080032;
			public const int IcMenuDelete = 0x0108003c;
			public const int IcMenuEdit = 0x0108003e;
			public const int IcMenuGallery = 0x0108003f;
			public const int IcMenuReportImage = 0x01080049;
			public const int IcMenuSave = 0x0108004b;
			public const int IcMenuSearch = 0x0108004c;
			public const int IcMenuSend = 0x0108004d;
			public const int IcMenuShare = 0x0108004e;
			public const int PresenceAudioBusy = 0x0108006a;
			public const int PresenceVideoBusy = 0x01080070;
		}
	}

	public sealed partial class Manifest
	{
		public sealed partial class Permission
		{
			public const string Camera = "android.permission.CAMERA";
			public const string PostNotifications = "android.permission.POST_NOTIFICATIONS";
			public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
			public const string RecordAudio = "android.permission.RECORD_AUDIO";
			public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
		}
	}
}
