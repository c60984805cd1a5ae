/*
 * Extends MobileBrowserModel with whether a student can join an online class and a message, ids
 * for the class, group, calendar, live stream log and join room, a server type byte, and two
 * application-mode flags.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class StudentOnlineTeachInfo : MobileBrowserModel
    {
        public bool CanJoin { get; set; }
        public string Message { get; set; }
        public long ClassId { get; set; }
        public long GroupId { get; set; }
        public string ClassTitle { get; set; }
        public long LiveStreamLogId { get; set; }
        public bool Success { get; set; }
        public long CalendarId { get; set; }
        public long JoinRoomId { get; set; }
        public byte OnlineTrainingServerType { get; set; }
        public bool IsAdobeForceApplicationMode { get; set; }
        public bool IsAdobeApplicationModeIfInstalled { get; set; }
    }
}
