using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Student.Screens.Quiz
{
    /// <summary>
    /// The results' request: one page of PageItemsCount results under the filter the student set.
    /// </summary>
    partial class QuizSessionResultActivity
    {
        static class Config
        {
            public const int PageItemsCount = 20;
        }

        /// <summary>
        /// The filter as GetQuizResults reads it: the page (skip, take), the quiz, the chosen
        /// course and class, and whether corrected or not-corrected results are asked for.
        /// </summary>
        string getFilterJson(int skip, int take, string telvebexQuizId)
        {
            return JsonConvert.SerializeObject(new
            {
                Skip = skip,
                Take = take,
                TelvebexQuizId = telvebexQuizId,
                CourseId = filterWigets?.Course?.Id,
                ClassId = filterWigets?.Class?.Id,
                Corrected = filterWigets?.Corrected ?? false,
                NotCorrected = filterWigets?.NotCorrected ?? false,
            });
        }
    }
}
