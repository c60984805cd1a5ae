using System.Threading.Tasks;
using Android.OS;
using BRIMEVEL.AndroidApp.Student.Helpers;
using BRIMEVEL.AndroidApp.Student.Models;
using BRIMEVEL.AndroidApp.Student.Models.Student;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens
{
    /// <summary>
    /// The survey's start: the extras name the survey (its type, term, and the teacher's entry or
    /// the employee it is about), and its questions come from GetQuestionsForSurvayWorkBook; the
    /// first is shown.
    /// </summary>
    public partial class SurveyActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SetContentView(Resource.Layout.activity_survey);

            classId = Intent.GetLongExtra(CLASS_ID, 0);
            classTitle = Intent.GetStringExtra(CLASS_TITLE);
            sessionTitle = Intent.GetStringExtra(SESSION_TITLE);
            surveyType = Intent.GetIntExtra(SURVEY_TYPE, 0);
            termId = Intent.GetIntExtra(TERM_ID, 0);
            entryId = Intent.GetLongExtra(ENTRY_ID, 0);
            employeeId = Intent.GetLongExtra(EMPLOYEE_ID, 0);
            fullName = Intent.GetStringExtra(FULL_NAME);
            pic = Intent.GetByteArrayExtra(PICTURE);
            openWorkBook = Intent.GetBooleanExtra(OPENWORKBOOKAFTER, false);
            IsForce = Intent.GetBooleanExtra(ISFORCE, false);
            canSkip = Intent.GetBooleanExtra(CAN_SKIP, false);

            var bundle = new Bundle();
            bundle.PutString(ACTIVITY_TITLE, string.IsNullOrEmpty(fullName) ? Intent.GetStringExtra(TERM_TITLE) : fullName);
            base.OnCreate(bundle);

            InitRequestsAsync();
        }

        /// <summary>
        /// Reads the survey's questions into surveyModel; the user it is about keeps the name and
        /// picture the list showed when the server sends none.
        /// </summary>
        async Task<ResultModel> GetSurveyDataRequest()
        {
            var url = AppConstant.GET_SURVERY_WORKBOOK_INFO + surveyType + "&termId=" + termId + "&entryId=" + entryId + "&employeeId=" + employeeId;
            var result = await HttpClientHelper.RequestWebApiAsync(this, url, RequestTypes.GetData);
            if (!result.Success)
            {
                return new ResultModel { Success = false, Message = result.Message };
            }

            surveyModel = JsonConvert.DeserializeObject<SurveyWorkBookModel>(result.Content);
            if (string.IsNullOrEmpty(surveyModel.UserName))
                surveyModel.UserName = fullName;
            if (surveyModel.UserPic == null)
                surveyModel.UserPic = pic;
            // The screen opens on the first question; the arrows move between the others.
            if (surveyModel.Questions?.Count > 0)
                ShowQuestionDetails(surveyModel.Questions[index]);
            return new ResultModel { Success = true };
        }
    }
}
