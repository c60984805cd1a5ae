/*
 * Central table of settings for the teacher app: relative API routes to join to BASESERVER_PATH,
 * keys for session values and headers, and a few fixed ids. Routes come in three shapes. Those
 * ending in '=' take a value appended directly, those with {0}-style slots are filled with
 * string.Format, and the rest are used as they are. Most members are public static fields, so
 * other code can reassign them at run time. The interpolated ones read PlatformType, AppUserType
 * and SpecialApp.NumericCodedAcademyId only once, when the class is first initialised.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class AppConstant
    {
        public static string USER_INFO_PATH = "UserInfo";
        /// <summary>
        /// These two are copied into the logout and refresh routes below when the class
        /// initialises. Changing them later does not change those routes.
        /// </summary>
        public static string AppUserType = "2";
        public static string PlatformType = "4";   //  ANDROID
        /// <summary>
        /// Both timeout properties read IsTest on every access, so a change takes effect at the
        /// next read.
        /// </summary>
        public static bool IsTest = false;
        public static string TestNationalCode = "1234567890";

        public static int ServiceNornevoTimeout
        {
            get { return IsTest ? 10 : 59; }
        }

        public static int PortalTimeout
        {
            // The test and normal values are reversed here compared with the service timeout: 1459
            // in test mode against 30 otherwise.
            get { return IsTest ? 1459 : 30; }
        }

        /// <summary>
        /// A get-only property that returns the same text on every read, so unlike most fields here
        /// it cannot be reassigned.
        /// </summary>
        public static string BASESERVER_PATH { get { return "https://service.example/"; } }
        public const string LoginRequest = "Api/Login/Login";
        public const string OldLoginRequest = "Api/MobileLogin/PostLogin";
        public static string LoginByBarcode = "Api/MobileLogin/LoginByBarcode";
        public static string PrivateAcademyBranchesInfo = "Api/MobileLogin/PostPrivateAcademyBranchesInfo";
        public static string AcademyBranchesInfo { get { return "Api/MobileLogin/PostAcademyBranchesInfo"; } }
        public static string BASESERVER_RefreshAcademies = "Api/MobileLogin/BaseRefreshAcademyAndBranches";

        /// <summary>
        /// Set-Cookie and Cookie are the standard HTTP response and request header names.
        /// </summary>
        public const string SESSION_TOKEN = "Token";
        public static string SESSION_COOKIE = "BrimevelNetV3";
        public static string SET_COOKIE_KEY = "Set-Cookie";
        public static string COOKIE_KEY = "Cookie";
        public static string IS_MULTI_ACADEMY = "IS_MULTI_ACADEMY";
        public static string PORTAL_PATH = "PORTAL_PATH";
        public static string SERVER_DATE = "ServerDate";
        public static string LANGUAGE = "LANGUAGE";
        public static string USER_IMAGE = "UserImage";
        public static string SMS_SERVER_PHONE = "SmsServerPhone";
        public static string CheckIsMultiBranch = "Api/MobileLogin/CheckIsMultiBranch";
        /// <summary>
        /// The argument goes straight after the '='. For example, GET_FINAL_SCORE + 12 gives
        /// Api/Teacher/GetFinalScore/?ClassId=12. Nothing here escapes the value.
        /// </summary>
        public static string HOME_PAGE_RESULT = "Api/Teacher/HomePageResult/?appInfo=";
        public static string GET_WEEKLY_SCHEDULE = "Api/Teacher/WeeklySchedule";
        public static string GET_EDUCATIONAL_HISTORY_Details = "Api/Teacher/EducationalHistoryDetails/?ClassId=";
        public static string GET_CURRENT_CLASS = "Api/Teacher/CurrentClass";
        public static string GET_CURRENT_CLASS_ForSetScore = "Api/Teacher/CurrentClassForSetScore";
        public static string GET_FINAL_SCORE = "Api/Teacher/GetFinalScore/?ClassId=";
        public static string GetStudentClassScore = "Api/Teacher/GetStudentClassScore/?ClassId=";
        public const string GetStudentDetails = "Api/Teacher/GetStudentDetails/?EntryId=";
        public const string GetStudentScoresWithClasses = "Api/Teacher/GetStudentScoresWithClasses";
        
        public static string GetStudents_For_RollcallNew = "Api/Teacher/GetStudents_For_RollcallNew3/?calendarID=";
        public static string SetRollcallBranchNew = "Api/Teacher/SetRollcallBranchDyn";
        public static string SET_CLASS_SCORE = "Api/Teacher/SetClassScoreNewBySelect";
        public static string SET_FINAL_SCORE = "Api/Teacher/SetFinalScoreBranchDyn";
        public static string SetStudentClassScore = "Api/Teacher/SetStudentClassScoreDyn";
        public static string GetClassHome = "Api/Teacher/GetClassHomeInfo/?ClassId=";
        public static string GET_EDUCATIONAL_HISTORY = "Api/Teacher/EducationalHistory";
        public static string GET_CLASS_SCORE = "Api/Teacher/ClassScore/?SessionId=";
        public static string GET_LEGAL_SNAP_NEW = "Api/Teacher/GetLS";
        /// <summary>
        /// Built once at type initialisation. With the defaults it reads
        /// Api/Logout/LogoutPrivate/?PlatformType=4&amp;AppType=2&amp;CoededNumericAcademyId=,
        /// followed by SpecialApp.NumericCodedAcademyId as it was at that moment.
        /// </summary>
        public static string LogoutPrivate = $"Api/Logout/LogoutPrivate/?PlatformType={PlatformType}&" +
                                             $"AppType={AppUserType}&CoededNumericAcademyId=" +
                                             $"{SpecialApp.NumericCodedAcademyId}";
        /// <summary>
        /// With the defaults this is Api/Logout/Logout/?PlatformType=4&amp;AppType=2.
        /// </summary>
        public static string Logout = $"Api/Logout/Logout/?PlatformType={PlatformType}&AppType={AppUserType}";
        public static string GET_TEACHER_WARNINGS = "Api/Teacher/Warnings";
        /// <summary>
        /// An interpolated string with no holes, so the result is just the plain literal.
        /// </summary>
        public static string GET_RECOVERY_MESSAGE = $"Api/ForgetPassword";
        public static string GetContactsForChat = $"Api/Teacher/GetContactsForChat";
        public static string GetImageBySigId = $"Api/Teacher/GetImageBySigId/?SigId=";
        public static string GetBestStudentInfo = $"Api/Teacher/GetBestStudentInfo?classId=";
        
        public static string GetContactsHasMessage = $"Api/Teacher/GetContactsHasMessage";
        public static string GetChatUploadImgVideoType = $"Api/Teacher/GetChatUploadImgVideoType";
        public static string GetFreeTime = $"Api/Teacher/GetFreeTime";
        public static string SetFreeTime = $"Api/Teacher/SetFreeTime";

        /// <summary>
        /// A plain literal whose {0} and {1} are format slots. string.Format(ValidateChatUploadOld,
        /// name, size) fills in the file name first, then the size.
        /// </summary>
        public static string ValidateChatUploadOld = "Api/Teacher/ValidateUploadChat/?fileName={0}&fileSize={1}";

        public static string SendMessage = $"Api/Teacher/NewSendMessage";
        public static string CHANGE_PROFILE_INFO = $"Api/Teacher/ChangeProfileInfoNew";
        public static string GetUnreadMessagesCount = $"Api/Teacher/GetUnreadMessagesCount";
        public static string GetUnreadChatCount = $"Api/Teacher/GetUnreadChatCount";
        
        /// <summary>
        /// Fixed at initialisation. With the defaults it ends in ?PlatformType=4&amp;AppType=2.
        /// </summary>
        public static string RefreshAcademies = $"Api/Teacher/RefreshAcademyAndBranches/?PlatformType={PlatformType}&AppType={AppUserType}";
        /// <summary>
        /// Same as RefreshAcademies, plus the academy id read from SpecialApp at initialisation.
        /// </summary>
        public static string RefreshAcademiesPrivate = $"Api/Teacher/RefreshAcademyAndBranchesPrivate/?PlatformType={PlatformType}&AppType={AppUserType}" +
                                                        $"&CoededNumericAcademyId={SpecialApp.NumericCodedAcademyId}";
        
        public static string PostDeviceInfoToServer = $"Api/Teacher/PostDeviceInfo";

        public static string SetChatMessageReaded = $"Api/Teacher/SetChatMessageReaded/?MessageId=";
        public static string GetUserPicture = "Api/Teacher/GetUserPicture";
        public static string GetPopup = "Api/Teacher/GetPopup/?appInfo=";
        /// <summary>
        /// Format with the calendar id in slot 0 and the entry id in slot 1.
        /// </summary>
        public const string GetPracticeAndAnswer = "Api/Teacher/GetPracticeAndAnswer?calendarId={0}&entryId={1}";
        public const string SubmitPracticeTips = "Api/Teacher/SubmitPracticeTips";
        public const string SubmitPracticeFilesTips = "Api/Teacher/SubmitPracticeFilesTips";
        /// <summary>
        /// Four slots, in order: fromDate, toDate, termId, classId. GetTuitionDetailsNew points at
        /// the same route but takes only the first three.
        /// </summary>
        public const string GetTuitionDetails = "Api/Teacher/GetTuitionDetailsNew?fromDate={0}&toDate={1}&termId={2}&classId={3}";
        public const string GetTuitionDetailsNew = "Api/Teacher/GetTuitionDetailsNew?fromDate={0}&toDate={1}&termId={2}";
        public const string GetTuitionDetailsSessions = "Api/Teacher/GetTuitionDetailsSessions?sessionIds={0}";
        /// <summary>
        /// Two literals joined at compile time, with five slots. The two flags fill slots 3 and 4.
        /// </summary>
        public const string NewEducationalCalendarByFilter = "Api/Teacher/NewEducationalCalendarByFilter2/?" +
                                                             "fromDate={0}&toDate={1}&ClassId={2}&rollcallNotEnter={3}&scoreNotEnter={4}";
        /// <summary>
        /// In an interpolated const with no holes, {{0}} becomes a literal {0}. The stored text
        /// therefore ends in folderName={0}, ready for string.Format.
        /// </summary>
        public const string OnlineTrainingUploadFiles = $"Api/Teacher/ValidateUploadOnlineTrainingFile?folderName={{0}}";
        public const string GetOnlineTrainingFiles = $"Api/Teacher/OnlineTrainingFiles/GetFiles?folderName={{0}}";
        public const string DeleteOnlineTrainingFile = $"Api/Teacher/OnlineTrainingFiles/DeleteFile/?fileName={{0}}";
        public const string CreateFolderOnlineTrainingFile = $"Api/Teacher/OnlineTrainingFiles/CreateFolder/?folderName={{0}}";
        public const string DeleteOnlineTrainingFolder = $"Api/Teacher/OnlineTrainingFiles/DeleteFolder/?folderName={{0}}";
        /// <summary>
        /// Three slots: folder name, file name, file size.
        /// </summary>
        public const string ValidateOnlineTrainingFileUpload = $"Api/Teacher/OnlineTrainingFiles/ValidateUpload/?" +
                                                               $"folderName={{0}}&fileName={{1}}&fileSize={{2}}";
        public const string EducationalCalendarForOnlineTraining = $"Api/Teacher/EducationalCalendarForOnlineTraining";
        /// <summary>
        /// Slots are file name, size and calendar id. The tip variant below puts entry id before
        /// calendar id.
        /// </summary>
        public const string ValidatePracticeUpload = $"Api/Teacher/ValidateUploadPractice/?fileName={{0}}&fileSize={{1}}&" +
                                                     $"calendarId={{2}}";
        public const string ValidatePracticeTipUpload = $"Api/Teacher/ValidateUploadPracticeTip/?fileName={{0}}&fileSize={{1}}&" +
                                                        $"entryId={{2}}&calendarId={{3}}";
        
        public const string POST_EDUCATIONAL_CALENDAR_FILES = "Api/Teacher/SetEducationalCalendarFiles";
        public const string POST_EDUCATIONAL_CALENDAR_FILES_REMOVE_DELETED_IDS = "Api/Teacher/SetEducationalCalendarFilesRemoveDeletedIds";
        /// <summary>
        /// Same route text as DownloadTeacherFile further down; the file id is appended.
        /// </summary>
        public const string GET_DownloadTeacherFile = "Api/Teacher/DownloadTeacherFile/?EducationalCalendarFileId=";

        /// <summary>
        /// Format with the page number first and the page size second.
        /// </summary>
        public const string GET_MESSAGES_LIST = "Api/Teacher/QueueSMSs/?Page={0}&PerPage={1}";
        public const string GetContactsOfGroupForChat = $"Api/Teacher/GetContactsOfGroupForChat/?GroupId={{0}}";
        
        public const string GetContactsOfGroupHasMessage = $"Api/Teacher/GetContactsOfGroupHasMessage/?GroupId={{0}}";

        /// <summary>
        /// Slots 0 to 2 are fromId, isGroup and LastId. A bool passed as isGroup is formatted as
        /// True or False.
        /// </summary>
        public const string GetMessages = $"Api/Teacher/GetMessages/?fromId={{0}}&isGroup={{1}}&LastId={{2}}";
        public const string Upload = $"Api/Teacher/Upload";
        public const string DeleteMessage = $"Api/Teacher/DeleteMessage/?id={{0}}";
        /// <summary>
        /// Unlike ValidateChatUploadOld, this takes a third slot for isVoice.
        /// </summary>
        public const string ValidateChatUpload = $"Api/Teacher/ValidateUploadChat/?fileName={{0}}&fileSize={{1}}&isVoice={{2}}";
        
        /// <summary>
        /// These four routes have no initial value, so they are null until code in the same
        /// assembly sets them through the internal setter.
        /// </summary>
        public static string GetContactsHasMessageForParent { get; internal set; }
        public static string GetMessagesForParentNew { get; internal set; }
        public static string GetContactsOfGroupForChatForParent { get; internal set; }
        public static string GetContactsForChatForParent { get; internal set; }

        public const string DisciplinaryCaseAdd = $"Api/Teacher/DisciplinaryCaseAdd";
        /// <summary>
        /// The case id is appended after the '='.
        /// </summary>
        public const string DisciplinaryCaseDelete = $"Api/Teacher/DisciplinaryCaseDelete/?Id=";
        public const string GetDisciplinaryCaseTypes = $"Api/Teacher/GetDisciplinaryCaseTypes";

        /// <summary>
        /// Slot 0 is the calendar id and slot 1 the type. StopOnlineTraining names its parameter
        /// CalendarId with a capital C.
        /// </summary>
        public const string StartOnlineTraining = $"Api/Teacher/NewStartOnlineTraining?calendarId={{0}}&type={{1}}";
        public const string StopOnlineTraining = $"Api/Teacher/StopOnlineTraining?CalendarId={{0}}";
        
        public const string SetPracticeChecked = $"Api/Teacher/SetPracticeChecked?id={{0}}";
        public const string CheckCanShowNotification = $"Api/Teacher/CheckCanShowNotification?qnid={{0}}";
        public const string GetFilterItems = $"Api/Teacher/GetNewFilterItems?cat={{0}}&parent={{1}}";
        
        public const string Retry403 = $"Api/Teacher/Retry403";

        public class PrefrencesKey
        {
            public static string STANDARD_CODE = "StandardCode";
            public static string FULL_NAME = "FullName";
        }

        /// <summary>
        /// Numeric case ids held in mutable static long fields, unlike the const bytes in the next
        /// class.
        /// </summary>
        public class DisciplinaryCase
        {
            public static long Good = 49;
            public static long Bad = 50;
            public static long Nothing = 51;
        }
        
        public class OnlineTrainingServerTypes
        {
            public const byte BigBlueButton = 1;
            public const byte AdobeConnect = 2;
        }

        /// <summary>
        /// A get-only auto-property with no setter, so it stays false.
        /// </summary>
        public static bool IsAppParent { get; } = false;
        public const string SelectTermOfSessionRegisterToClass = "Api/Teacher/Select_TermOfSession_RegisterToClass";
        
        /// <summary>
        /// Format with the term-of id first and the entry id second.
        /// </summary>
        public const string Select_TermOfSession = "Api/Teacher/Select_TermOfSession?TermOfId={0}&EntryId={1}";
        public const string SelectPracticeAnswer = "Api/Teacher/Select_PracticeAnswer?CalendarId={0}&EntryId={1}";
        public const string SelectTermOfSessionFile = $"Api/Teacher/Select_TermOfSessionFile?TermOfSessionId={{0}}&EntryId={{1}}";
        public const string SelectEntryInformation = $"Api/Teacher/Select_EntryInformation?EntryId={{0}}";
        public const string SetPracticeTeacherChecked = $"Api/Teacher/SetPracticeTeacherCheckedDyn";
        public const string SelectTermTest = $"Api/Teacher/Select_TermTest?TermOfSessionId={{0}}&EntryId={{1}}";
        public const string AddCalendar = $"Api/Teacher/Add_Calendar";
        /// <summary>
        /// Fixed GUID text held as const strings, so their values are copied into callers at
        /// compile time.
        /// </summary>
        public class FilterTypes
        {
            public const string Term = "849A4532-3883-441C-B8AB-4F4EECF3B028";
            public const string Class = "3593FC23-6290-4399-A1F8-6C7F9489F426";
        }

        public const string DownloadTeacherFile = $"Api/Teacher/DownloadTeacherFile/?EducationalCalendarFileId=";
        public const string ManageFilesSessions = $"Api/Teacher/ManageFilesSessionsNew/?ClassId=";
        public const string ManageFilesClasses = $"Api/Teacher/ManageFilesClasses";
        /// <summary>
        /// Takes session file ids in slot 0 and the folder title in slot 1. ManageFiles below takes
        /// its ids appended instead.
        /// </summary>
        public const string ManageFilesOfFolder = $"Api/Teacher/ManageFilesOfFolder?SessionFileIds={{0}}&FolderTitle={{1}}";
        /// <summary>
        /// Slot 0 is the educational calendar id and slot 1 the class id.
        /// </summary>
        public const string GetBigBlueButtonRecordings = $"Api/Teacher/GetBigBlueButtonRecordings/?EducationalCalendarId={{0}}&ClassId={{1}}";
        
        /// <summary>
        /// A key name, not a route: it has no Api/ prefix.
        /// </summary>
        public static string CurrentBranch = $"CurrentBranch";

        /// <summary>
        /// The ids are appended straight after the '='.
        /// </summary>
        public static string ManageFiles = $"Api/Teacher/ManageFilesNew/?SessionFileIds=";
    }
}
