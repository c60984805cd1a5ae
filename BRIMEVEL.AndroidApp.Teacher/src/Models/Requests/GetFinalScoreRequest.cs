namespace BRIMEVEL.AndroidApp.Teacher.Models.Requests
{
    /// <summary>
    /// Which final scores to load (BrimevelRequests.GetFinalScores): those of the class Id.
    /// </summary>
    public class GetFinalScoreRequest
    {
        public bool IsClass { get; set; }
        public long Id { get; set; }
    }
}
