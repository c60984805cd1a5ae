/*
 * Classifies a score, returning 0 for no score, 1 at or above the pass mark, 2 at or above the
 * conditional mark, and 3 below both.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Helpers
{
    class ScoreGrades
    {
        public static int GetStatus(decimal? score, decimal passScore = 75, decimal conScore = 70, decimal maxScore = 100)
        {
            int status = 0;
            try
            {
                // The thresholds are rescaled to 0-100, but the score is not. With maxScore 20,
                // passScore 15 and conScore 14, the thresholds become 75 and 70. A zero maxScore
                // throws, is logged, and yields 0.
                passScore = (passScore / maxScore) * 100;
                conScore = (conScore / maxScore) * 100;

                if (score == null)
                {
                    status = (int)0;
                }
                else if (score >= passScore)
                {
                    status = (int)1;
                }
                else if (score >= conScore)
                {
                    status = (int)2;
                }
                else
                {
                    status = (int)3;
                }
            }
            catch (Java.Lang.Exception ex)
            {
                ErrorManager.AddLog(ex);
            }
            catch (System.Exception x)
            {
                ErrorManager.AddLog(x);
            }
            return status;
        }
    }
}
