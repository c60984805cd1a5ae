/*
 * Holds NotPresenceCount for HomePage's RollcallStatus property; internal to the assembly.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    class RollcallStatus
    {
        public int NotPresenceCount { get; set; }
    }
}
