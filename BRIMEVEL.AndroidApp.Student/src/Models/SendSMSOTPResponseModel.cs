namespace BRIMEVEL.AndroidApp.Student.Models
{
    /// <summary>
    /// Holds a Code string and a nested CaptchaModel; the empty constructor leaves both null.
    /// </summary>
    public class SendSMSOTPResponseModel
    {
        public string Code { get; set; }
        public CaptchaModel Captcha { get; set; }

        public SendSMSOTPResponseModel()
        {
        }
    }
}
