/*
 * Gathers the app's fixed strings and settings in one static class: relative server routes,
 * storage and header key names, a colour palette, and small code tables in nested classes. Many
 * routes are string.Format templates whose numbered holes the caller fills, and the workbook body
 * template doubles its braces so that Format writes literal JSON braces. A few members are
 * computed. IsTest reads the stored portal path on every access and switches the timeouts and the
 * parent login route. AppUserType, and the academy refresh and logout routes built from it, are
 * fixed once when the class is first initialized, so those routes depend on AppUserType being
 * declared above them.
 */
using Android.Content;
using Android.Graphics;
using System;

namespace BRIMEVEL.AndroidApp.Student.Helpers
{
    /// <summary>
    /// No access modifier is given, so the class is internal; every field and property is static or
    /// const, so it is used without creating an instance.
    /// </summary>
    class AppConstant
    {
        public const string PACKAGENAME = "Ir.exampleacademy.student";
        /// <summary>
        /// AppUserType further down yields this same "3" whenever IsAppParent is false.
        /// </summary>
        public const string AppSudentType = "3";
        /// <summary>
        /// The refresh and logout routes write PlatformType=4 as literal text instead of reading
        /// this constant, so a change here must be repeated in them by hand.
        /// </summary>
        public const string PlatformType = "4";


        /// <summary>
        /// This is a property, so SpecialApp.AcademyName is cast and compared again on every read,
        /// whereas AppUserType captures the result only once.
        /// </summary>
        public static bool IsAppParent => (int)SpecialApp.AcademyName > 100000;
        public const string LoginRequest = "Api/Login/Login";

        public const string OldLoginRequest = "Api/MobileLogin/PostLogin";

        
  

        /// <summary>
        /// A mutable flag that stays false unless other code sets it; nothing here derives it from
        /// IsAppParent.
        /// </summary>
        public static bool IsDemoParent = false;



        /// <summary>
        /// Follows IsTest on each read, so it changes as soon as the stored portal path changes: a
        /// path containing 192.168. gives 59, any other path gives 10.
        /// </summary>
        public static int ServiceNornevoTimeout
        {
            get
            {
                return (IsTest) ? 59 : 10;
            }
        }

        /// <summary>
        /// Uses the same IsTest switch as ServiceNornevoTimeout, here 220 against 30, so a
        /// local-network portal always gets the larger value.
        /// </summary>
        public static int PortalTimeout
        {
            get
            {
                return (IsTest) ? 220 : 30;
            }
        }



        /// <summary>
        /// This is a key name, not a route, even though it sits among the Api/ paths.
        /// </summary>
        public const string SESSION_TOKEN = "Token";
        public const string SetOnlinePayment = "Api/Student/SetOnlinePayment";
        /// <summary>
        /// For example, string.Format(SetPayPart, 7, 150000) gives
        /// "Api/Student/SetPayPart/?id=7&amp;price=150000"; the values go in exactly as given, with
        /// no URL encoding.
        /// </summary>
        public const string SetPayPart = "Api/Student/SetPayPart/?id={0}&price={1}";
        /// <summary>
        /// Takes five arguments, {0} to {4}; if string.Format gets fewer, it throws
        /// FormatException. The activity name is inserted as given, so any characters such as &amp;
        /// or spaces reach the query unchanged.
        /// </summary>
        public const string RegisterClassOfflinePayment = "Api/Student/RegisterClassOfflinePay2/?CourseId={0}&SessionIds={1}&SumPrice={2}&isSession={3}&activityName={4}";
        public const string GetOnlinePayment = "Api/Student/GetOnlinePayments";
        public const string CheckDiscountCode = "Api/Student/CheckDiscountCode?discountCode={0}&u={1}";
        public const string GetSurveyList = "Api/Student/GetSurveyList";
        /// <summary>
        /// A const alias that always equals GetSurveyList, so both names request the same route.
        /// </summary>
        public const string Survery = GetSurveyList;
        /// <summary>
        /// Extra keys of HaveRateActivity: opened after a survey, and the rated surveys' JSON.
        /// </summary>
        public const string FlagFromAfterSurvey = "FlagFromAfterSurvey";
        public const string HaveRateModelJson = "HaveRateModelJson";
        public const string GET_STUDENT_PAYMENTLIST = "Api/Student/Payments";
        public const string ManageFilesClasses = "Api/Student/ManageFilesClasses";
        /// <summary>
        /// Ends with ClassId=, so the id is appended by concatenation rather than by string.Format;
        /// the other routes here that end in = work the same way.
        /// </summary>
        public const string ManageFilesSessions = "Api/Student/ManageFilesSessionsNew/?ClassId=";

        public const string GetUnreadMessagesCount = "Api/Student/GetUnreadMessagesCount";
        public const string GetUnreadChatCount = "Api/Student/GetUnreadChatCount";



        public const string GetFilterItems = "Api/Student/GetNewFilterItems?cat={0}&parent={1}";

        public const string QuizSelector = "Api/Student/Quiz/QuizSelector";
        public const string GetSessionQuiz = "Api/Student/Quiz/GetSessionQuiz?classId={0}&courseId={1}";
        public const string NQParticipateLink = "Api/Student/Quiz/NQParticipateLink?codedId={0}";
        public const string GetTermicQuiz = "Api/Student/Quiz/GetTermicQuiz";
        public const string GetTermicQuizResult = "Api/Student/Quiz/GetTermicQuizResult";
        public const string GetSessionQuizResult = "Api/Student/Quiz/GetSessionQuizResult?corrected={0}&notCorrected={1}&classId={2}&courseId={3}";
        public const string GetParticipateUrl = "Api/Student/Quiz/GetParticipateUrl?telvebexQuizId={0}&entryId={1}&quizType={2}&activityName={3}";
        public const string GetQuizJoins = "Api/Student/Quiz/GetQuizJoins?telvebexQuizId={0}&userToken={1}";
        public const string GetTestResultLink = "Api/Student/Quiz/GetTestResultLink?telvebexQuizId={0}&quizJoinId={1}";



        public const string ValidatePracticeUpload = "Api/Student/ValidateUploadPractice/?fileName={0}&fileSize={1}&calendarId={2}";
        public const string ValidateOnlineTestUpload = "Api/Student/ValidateUploadOnlineTest/?fileName={0}&fileSize={1}&classId={2}&questionNumber={3}&sessionNumber={4}";
        public const string ValidateChatUploadOld = "Api/Student/ValidateUploadChat/?fileName={0}&fileSize={1}";

        /// <summary>
        /// The same route as ValidateChatUploadOld with an isVoice value added, so it needs three
        /// format arguments where the old one needs two.
        /// </summary>
        public const string ValidateChatUpload = "Api/Student/ValidateUploadChat/?fileName={0}&fileSize={1}&isVoice={2}";

        public const string Upload = "Api/Student/Upload";


        public const string GetBigBlueButtonRecordings = "Api/Student/GetBigBlueButtonRecordings/?EducationalCalendarId={0}&ClassId={1}";


        public const string ManageFilesOfFolder = "Api/Student/ManageFilesOfFolder?SessionFileIds={0}&FolderTitle={1}";
        /// <summary>
        /// fromId, isGroup and LastId fill {0} to {2}; GetMessagesForParentNew takes the same three
        /// values but shifts them around CodedParentId.
        /// </summary>
        public const string GetMessages = "Api/Student/GetMessages/?fromId={0}&isGroup={1}&LastId={2}";
        public const string GetOnlineTeachInfo = "Api/Student/GetOnlineTeachInfo";
        public const string DeleteMessage = "Api/Student/DeleteMessage/?id={0}";
        public const string GetContactsOfGroupForChat = "Api/Student/GetContactsOfGroupForChat/?GroupId={0}";
        public const string GetContactsOfGroupHasMessage = "Api/Student/GetContactsOfGroupHasMessage/?GroupId={0}";
        /// <summary>
        /// Page fills {0} and PerPage fills {1}; GET_MESSAGES_LIST_ForParent puts CodedParentId
        /// first and moves these two to {1} and {2}.
        /// </summary>
        public const string GET_MESSAGES_LIST = "Api/Student/QueueSMSs/?Page={0}&PerPage={1}";
        public const string GetSurveyForceInfo = "Api/Student/GetSurveyForceInfo";
        public const string Set_LiveStreamOnlineState = "Api/Student/Set_LiveStreamOnlineState?LiveStreamId={0}&IsNotification={1}";
        public const string PostPracticeAnswer = "Api/Student/PostPracticeAnswerNew2";
        public const string SetRegisterOffline = "Api/Student/SetRegisterOffline?courseId={0}&ids={1}";
        public const string JoinLiveStream = "Api/Student/JoinLiveStream?codedCalendarId={0}&codedLiveStreamLogId={1}";




        /// <summary>
        /// Each route in this group takes the coded parent id, but at different positions ({0} in
        /// most, {1} in GetContactsOfGroupForChatForParent), so check the template before
        /// formatting.
        /// </summary>
        public const string GetUnreadMessagesCountForParent = "Api/Student/GetUnreadMessagesCountForParent/?CodedParentId={0}";
        public const string GetUnreadChatCountForParent = "Api/Student/GetUnreadChatCountForParent/?CodedParentId={0}";
        public const string GetMessagesForParent = "Api/Student/GetMessagesForParent/?fromId={0}&CodedParentId={1}&isGroup={2}";
        public const string GetMessagesForParentNew = "Api/Student/GetMessagesForParentNew/?fromId={0}&CodedParentId={1}&isGroup={2}&LastId={3}";
        /// <summary>
        /// Requests the same route as GetContactsOfGroupForChat, with CodedParentId added as a
        /// second argument.
        /// </summary>
        public const string GetContactsOfGroupForChatForParent = "Api/Student/GetContactsOfGroupForChat/?GroupId={0}&CodedParentId={1}";
        public const string GetContactsForChatForParent = "Api/Student/GetContactsForChatForParent?CodedParentId={0}";
        public const string GET_MESSAGES_LIST_ForParent = "Api/Student/QueueSMSsForParent/?CodedParentId={0}&Page={1}&PerPage={2}";
        public const string GetContactsHasMessageForParent = "Api/Student/GetContactsHasMessageForParent/?CodedParentId={0}";




        public const string PostOnlineTestAnswer = "Api/Student/PostOnlineTestAnswer";
        /// <summary>
        /// Takes three coded ids in the order join test, entry, term test; GetSessionTest has the
        /// same shape with a session test id as its third argument.
        /// </summary>
        public const string GetOnlineTest = "Api/Student/GetOnlineTest?CodedJoinTestID={0}&CodedEntryID={1}&CodedTermTestID={2}";
        public const string PostOnlineTestAnswerFinish = "Api/Student/PostOnlineTestAnswerFinishNew";
        public const string GetSessionTest = "Api/Student/GetSessionTest?CodedJoinTestID={0}&CodedEntryID={1}&CodedSessionTestID={2}";
        public const string PostSessionTestAnswer = "Api/Student/PostSessionTestAnswer";
        public const string PostSessionTestAnswerFinish = "Api/Student/PostSessionTestAnswerFinishNew";
        public const string ParticipatingTest = "Api/Student/ParticipatingTest?calendarId={0}";
        public const string GetFirstConfig = "Api/Anonymus/GetFirstConfig";
        public const string GetVideoStreamUrl = "Api/Student/GetVideoStreamUrl?videoId={0}";
        public const string CheckCanShowNotification = "Api/Student/CheckCanShowNotification?qnid={0}";
        public const string SelectEntryInformation = "Api/Student/Select_EntryInformation?EntryId={0}&deviceUniqueId={1}&userAgent={2}";
        public const string SelectTermOfSession = "Api/Student/Select_TermOfSession?TermOfId={0}&EntryId={1}";
        public const string LastTermOfSessionIdByVisit = "Api/Student/Last_TermOfSessionId_By_Visit?EntryId={0}";
        public const string SelectTermOfSessionFile = "Api/Student/Select_TermOfSessionFile?TermOfSessionId={0}&EntryId={1}";
        public const string AddIfNeedCalendar = "Api/Student/AddIfNeedCalendar";
        public const string AddTermOfSessionFileVisit = "Api/Student/AddTermOfSessionFileVisit?SessionFileId={0}";
        public const string PrerequisitesOpenNextSession = "Api/Student/Prerequisites_OpenNextSession";
        public const string SelectPracticeAnswer = "Api/Student/Select_PracticeAnswer?CalendarId={0}&EntryId={1}";
        public const string SelectTermTest = "Api/Student/Select_TermTest?TermOfSessionId={0}&EntryId={1}";
        public const string AddRecordForCourseOffline = "Api/Student/AddRecord_For_CourseOffline";
        public const string RegisterToCourseOffline = "Api/Student/RegisterToCourseOffline";
        public const string SelectTelvebexQuizTermTest = "Api/Student/SelectTelvebexQuizTermTest?entryId={0}&codedId={1}";

        public const string GetServerDateTime = "Api/Anonymus/GetServerDateTime";
        public const string RegenerateCaptchaImage = "Api/Anonymus/RegenerateCaptchaImage";
        public const string SendSMSOTP = "Api/Anonymus/SendSMSOTP";
        /// <summary>
        /// The constant is named VerifyCode, but the route segment it requests is AcceptCode.
        /// </summary>
        public const string VerifyCode = "Api/Anonymus/AcceptCode";


        /// <summary>
        /// Holds ten entries, indices 0 to 9; it is a mutable static array, so any code can replace
        /// it or change its elements.
        /// </summary>
        public static Color[] colors = { Color.Red, Color.Blue, Color.Green, Color.Black, Color.Cyan, Color.Lime, Color.DarkOrange, Color.BlueViolet, Color.Chocolate, Color.AliceBlue };


        /// <summary>
        /// There is no backing field: the check runs again on every read of this property and of
        /// everything built on it.
        /// </summary>
        public static bool IsTest
        {
            get
            {
                // PortalPath must not be null here, because Contains is called on it directly.
                return PreferencesManager.PortalPath.Contains("192.168.");
            }
        }

        /// <summary>
        /// A get-only property returning an absolute address that ends in a slash; the Api/ routes
        /// do not start with one, so joining the two needs no extra separator.
        /// </summary>
        public static string BASESERVER_PATH { get { return "https://service.provider.example/"; } }
        public static string AcademyBranchesInfo { get { return "Api/MobileLogin/PostAcademyBranchesInfo"; } }
        public static string ParentLoginRequest
        {
            get
            {
                // Both branches are relative routes; only the controller segment differs between
                // the test and normal paths.
                return (IsTest)? "Api/MobileLoginTest/ParentPostLogin" :  "Api/MobileLogin/ParentPostLogin";
            }
        }
        /// <summary>
        /// From here on the fields are mutable public statics rather than const, so any code can
        /// reassign them while the app runs.
        /// </summary>
        public static string USER_INFO_PATH = "UserInfo";
        /// <summary>
        /// Static field initializers run in textual order, so this runs before the routes below
        /// that concatenate it. If it were moved below them, they would read null and get an empty
        /// AppType. Since they copy its value once, reassigning it later does not change them.
        /// </summary>
        public static string AppUserType = IsAppParent ? "16" : "3";
        public static string BASESERVER_RefreshAcademies = "Api/MobileLogin/BaseRefreshAcademyAndBranches";
        public static string CheckIsMultiBranch = "Api/MobileLogin/CheckIsMultiBranch";
        public static string LoginByBarcode = "Api/MobileLogin/LoginByBarcode";
        public static string PrivateAcademyBranchesInfo = "Api/MobileLogin/PostPrivateAcademyBranchesInfo";
        /// <summary>
        /// A second host, reached over plain http and separate from BASESERVER_PATH.
        /// </summary>
        public static string NovifyServer = "http://notify.provider.example/";
        public static string Post_Tbl_Error_To_Server = "Api/MobileLogin/Post_Tbl_Error_To_Server";


        public static string SERVER_DATE = "ServerDate";

        public static string LANGUAGE = "LANGUAGE";
        public static string STUDENT_CODE = "StudentCode";
        public static string USER_NAME = "UserName";
        public static string USER_IMAGE = "UserImage";
        /// <summary>
        /// These two match the standard Set-Cookie and Cookie HTTP header names.
        /// </summary>
        public static string SET_COOKIE_KEY = "Set-Cookie";
        public static string COOKIE_KEY = "Cookie";
        /// <summary>
        /// The name of a cookie, not a header name like the two entries above it.
        /// </summary>
        public static string SESSION_COOKIE = "BrimevelNetV3";
        public static string SMS_SERVER_PHONE = "SmsServerPhone";
        public static string CurrentBranch = "CurrentBranch";
        public static string PORTAL_PATH = "PORTAL_PATH";
        public static string IS_MULTI_ACADEMY = "IS_MULTI_ACADEMY";


        public static string HOME_PAGE_RESULT = "Api/Student/HomePageResult/?appInfo=";
        public static string GET_QueueSMSsForNotify = "Api/Student/QueueSMSsForNotify";
        public static string QueueSMSsForSetNotifyResult = "Api/Student/QueueSMSsForSetNotifyResult";
        /// <summary>
        /// Unlike the neighbouring routes that end in =, this one is complete as written and needs
        /// nothing appended.
        /// </summary>
        public static string GET_WEEKLY_SCHEDULE = "Api/Student/?Weekly1=0";
        public static string CALENDARS_API_URL = "Api/Student/Calendars/?calendars1=";
        public static string GET_CURRENT_CLASS_SCORE = "Api/Student/SessionScoreCurrentClass/?SessionScoreCurrentClass1=";
        public static string GET_EDUCATIONAL_HISTORY = "Api/Student/EducationalHistory";
        public static string SET_EDUCATIONAL_HISTORY = "Api/Student/SetEducationalHistory";
        public static string DELETE_EDUCATIONAL_HISTORY = "Api/Student/DeleteEducationalHistory/?id=";
        public static string SetChatMessageReaded = "Api/Student/SetChatMessageReaded/?MessageId=";
        public static string ManageFiles = "Api/Student/ManageFilesNew/?SessionFileIds=";
        public static string DownloadTeacherFile = "Api/Student/DownloadTeacherFile/?EducationalCalendarFileId=";
        public static string GOT_QueueSMSsForNotify_SUCCESS = "Api/Student/GotQueueSMSsForNotifySuccess";
        public static string SendMessage = "Api/Student/NewSendMessage";
        public static string GetContactsForChat = "Api/Student/GetContactsForChat";
        public static string CHANGE_PROFILE_INFO = "Api/Student/ChangeProfileInfoNew";
        public static string GET_STUDENT_EXTRACLASS = "Api/Student/GetExtraclass/?TermId=";
        public static string GET_USERS_FOR_SURVEY = "Api/Student/GetUsersForSurvey/?termId=";
        /// <summary>
        /// {0} is GetTeacherList or GetEmployeeList, {1} the term.
        /// </summary>
        public static string GetTeacherOrEmployeeList = "Api/Student/{0}/?termId={1}";
        public static string GET_STUDENT_EXTRACLASSDETAILS = "Api/Student/GetExtraclassDetailsBranch";
        public static string GET_WORK_BOOK = "Api/Student/WorkBook/?ClassId=";
        /// <summary>
        /// The workbook request's body: {0} the user, {1} whether it is the student's own, {2} the
        /// entry.
        /// </summary>
        public static string GET_WORKBOOKS_BY_STUDENT = "{{\"UserId\":\"{0}\",\"IsStudent\":\"{1}\",\"EntryId\":\"{2}\"}}";

        public static string GET_WORK_BOOK_IMAGE = "Api/Student/GetWorkBookImage/?EntryId={0}&TemplateId={1}";

        public static string GetContactsHasMessage = "Api/Student/GetContactsHasMessage";
        public static string GetChatUploadImgVideoType = "Api/Student/GetChatUploadImgVideoType";



        public static string GET_PRESENCE = "Api/Student/RollCallALatency/?RollCallALatency1=";
        public static string GET_RECOVERY_MESSAGE = "Api/ForgetPassword";
        public static string GET_CLASS_SCORES = "Api/Student/NewSessionScore2/?SessionScore1=";


        public static string GET_TERMS_FOR_SURVEY = "Api/Student/GetTermsForSurvey/?type=";
        public static string GET_LAST_UPDATE = "Api/Student/GetUpdateInfo/?appVersion=";
        public static string GET_SURVERY_WORKBOOK_INFO = "Api/Student/GetQuestionsForSurvayWorkBook/?type=";
        public static string GET_SURVERY_WORKBOOK_INSERTED_RESULT = "Api/Student/SetWorkBookSurveyBranch";

        public static string GET_EXTRACLASS_CLASS_TERM = "Api/Student/GetExtraclass_Term_Class";
        public static string GetClassesForRegisterClass = "Api/Student/GetClassesForRegisterClass";
        /// <summary>
        /// Copies GetClassesForRegisterClass once, when the class is initialized; because both are
        /// mutable fields, reassigning one later does not change the other.
        /// </summary>
        public static string GET_REGISTER_CLASS = GetClassesForRegisterClass;
        /// <summary>
        /// The class's fees for registering; ClassId and DiscountCode go in the query.
        /// </summary>
        public static string GetRegisterOnline = "Api/Student/GetClassInfoForRegister";
        public static string GetClassesForPreRegisterClass = "Api/Student/GetClassesForPreRegisterClass";
        public static string GetFTPInfoForChat = "Api/Student/GetFTPInfoForChat";
        /// <summary>
        /// The format form of GetRegisterOnline: the same route, with ClassId as {0} and
        /// DiscountCode as {1}.
        /// </summary>
        public static string GetClassInfoForRegister = "Api/Student/GetClassInfoForRegister/?ClassId={0}&DiscountCode={1}";
        public static string GetWeeklyByClassId = "Api/Student/GetWeeklyByClassId/?ClassId=";
        public static string REGISTER_EXTRACLASS = "Api/Student/RegisterExtraclass";

        public static string UNREGISTER_EXTRACLASS = "Api/Student/UnRegisterExtraclass";
        public static string GetImageBySigId = "Api/Student/GetImageBySigId/?SigId=";

        public static string GetImageByCodedSigId = "Api/Student/GetImageByCodedSigId/?CodedSigId=";



        /// <summary>
        /// Built once at initialization. With IsAppParent false, this becomes
        /// "Api/Student/RefreshAcademyAndBranchesPrivate/?PlatformType=4&amp;AppType=3&amp;CoededNumericAcademyId="
        /// followed by SpecialApp.NumericCodedAcademyId.
        /// </summary>
        public static string RefreshAcademiesPrivate = "Api/Student/RefreshAcademyAndBranchesPrivate/?PlatformType=4&AppType=" + AppUserType + "&CoededNumericAcademyId=" + SpecialApp.NumericCodedAcademyId;
        public static string RefreshAcademies = "Api/Student/RefreshAcademyAndBranches/?PlatformType=4&AppType=" + AppUserType;

        /// <summary>
        /// Ends with StandardCode=, so the code is appended after the values that were fixed at
        /// initialization.
        /// </summary>
        public static string RefreshAcademiesPrivateByStandardCode = "Api/MobileLogin/RefreshAcademiesPrivateByStandardCode/?PlatformType=4&AppType=" + AppUserType + "&CoededNumericAcademyId=" + SpecialApp.NumericCodedAcademyId + "&StandardCode=";
        public static string RefreshAcademiesByStandardCode = "Api/MobileLogin/RefreshAcademiesByStandardCode/?PlatformType=4&AppType=" + AppUserType + "&StandardCode=";


        public static string DoSendErrorsToServer = "Api/Student/DoSendErrorsToServer?codedAcademyId=";





        public static string GetSurveyStatusInfo = "Api/Student/GetSurveyStatusInfo/?SurveyType=";



        public static string PostDeviceInfoToServer = "Api/Student/PostDeviceInfo";


        public static string SetRegisterOnline = "Api/Student/SetRegisterOnline";

        public static string SetRegisterOnlineFree = "Api/Student/SetRegisterOnlineFree";

        public static string GetUserPicture = "Api/Student/GetUserPicture";


        public static string GetPopup = "Api/Student/GetPopup/?appInfo=";


        /// <summary>
        /// The {0} for CodedParentId survives the concatenation and is filled in later by
        /// string.Format, while AppType is already fixed at initialization.
        /// </summary>
        public static string RefreshAcademyAndBranchesForParent = "Api/Student/RefreshAcademyAndBranchesForParent/?CodedParentId={0}&PlatformType=4&AppType=" + AppUserType;
        public static string RefreshAcademyAndBranchesPrivateForParent = "Api/Student/RefreshAcademyAndBranchesPrivateForParent/?CodedParentId={0}&PlatformType=4&AppType=" + AppUserType + "&CoededNumericAcademyId=" + SpecialApp.NumericCodedAcademyId;
        /// <summary>
        /// The logout routes follow the same pattern as the refresh routes: parent variants keep a
        /// {0} for CodedParentId, and the private variants also append the academy id at
        /// initialization.
        /// </summary>
        public static string LogoutPrivateForParent = "Api/Logout/LogoutPrivateForParent/?CodedParentId={0}&PlatformType=4&AppType=" + AppUserType + "&CoededNumericAcademyId=" + SpecialApp.NumericCodedAcademyId;
        public static string LogoutForParent = "Api/Logout/LogoutForParent/?CodedParentId={0}&PlatformType=4&AppType=" + AppUserType;
        public static string LogoutPrivate = "Api/Logout/LogoutPrivate/?PlatformType=4&AppType=" + AppUserType + "&CoededNumericAcademyId=" + SpecialApp.NumericCodedAcademyId;
        public static string Logout = "Api/Logout/Logout/?PlatformType=4&AppType=" + AppUserType;

        public static string JoinTestOnline = "Api/Student/JoinTestOnline";
        public static string GetDataTest = "Api/Test/GetDataTest?param1={0}&para2={1}";
        public static string PostDataTest = "Api/Test/SendBaseInfo";
        public static string GetPayPartList = "Api/Student/GetPayPartList";
        public static string GetDocuments = "Api/Student/GetDocuments";

        
        public static string GetLanguageData = "Api/RegisterOnline/GetLanguageData";
        public static string OnlineRegisterPayment = "Api/RegisterOnline/OnlineRegisterPayment?id={0}&price={1}";
        public static string GetOnlineRegisterClassList = "Api/RegisterOnline/GetOnlineRegisterClassList";
        public static string GetOnlineRegisterReserveClassList = "Api/RegisterOnline/GetOnlineRegisterReserveClassList";
        
        public static string GetRegisterId = "Api/RegisterOnline/GetRegisterId?mobile={0}";
        public static string GetUserInfo = "Api/RegisterOnline/GetUserInfo?registerId={0}";
        public static string GetPayment = "Api/RegisterOnline/GetPayment?type={0}&classID={1}";
        /// <summary>
        /// Distinct from GetRules and AcceptRules further down, which request Api/Student; the
        /// _register names request the RegisterOnline controller.
        /// </summary>
        public static string GetRules_register = "Api/RegisterOnline/GetRules";
        public static string GetleveltestTimes = "Api/RegisterOnline/GetleveltestTimes";
        public static string AcceptRules_register = "Api/RegisterOnline/AcceptRules?termId={0}";
        public static string GetRules = "Api/Student/GetRules";
        public static string AcceptRules = "Api/Student/AcceptRules?termId={0}";
        public static string RegisterBaseInfo = "Api/RegisterOnline/RegisterBaseInfo";
        
        public static string OnlineTrainingDashboard = "Api/Student/OnlineTrainingDashboard";
        /// <summary>
        /// page fills {0} and perPage fills {1}, in that order; SelectCourseOfflineCanRegister
        /// takes the same pair.
        /// </summary>
        public static string SelectCourseOfflineUnfinished = "Api/Student/Select_CourseOfflineUnfinished?page={0}&perPage={1}";
        public static string SelectCourseOfflineCanRegister = "Api/Student/Select_CourseOfflineCanRegister?page={0}&perPage={1}";
        public static string SelectTermOfSessionInformation = "Api/Student/Select_TermOfSessionInformation?TermOfId={0}";


        public static string TestNationalCode = "0000000000";


        /// <summary>
        /// const GUID strings; as constants, their values are compiled into whatever code reads
        /// them.
        /// </summary>
        public class FilterTypes
        {
            public const string Term = "849A4532-3883-441C-B8AB-4F4EECF3B028";
            public const string Class = "3593FC23-6290-4399-A1F8-6C7F9489F426";

            public const string StudentCourse = "F0047A3B-8E82-4012-A7FA-1801D6B7B4C9";
            public const string StudentClassForQuiz = "0D2F3508-B466-4D69-90C4-39620D67EF80";
        }

        public class Packages
        {
            /// <summary>
            /// An Android package identifier, kept as a const string.
            /// </summary>
            public const string AdobeConnect = "air.com.adobe.connectpro";
        }

        /// <summary>
        /// const bytes, so they can be used as switch case labels and compared with byte values
        /// without a cast.
        /// </summary>
        public class OnlineTrainingServerTypes
        {
            public const byte BigBlueButton = 1;
            public const byte AdobeConnect = 2;
        }	
	    /// <summary>
	    /// Unlike the byte codes above, these are mutable static ints, so they cannot be used as
	    /// switch case labels and any code can reassign them.
	    /// </summary>
	    public class SurveyTypes
        {
            public static int Teacher = 1;
            public static int Employee = 2;	
		
            public static int Institute = 3;

        }
    }
}
