/*
 * Internal reply for a profile operation, with a result flag, message, type and a string for the
 * reduced image.
 */
using System;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    internal class ProfileResultModel
    {
        public bool Result { get; set; }
        public string Message { get; set; }
        public string Type { get; set; }

        public string ReducedImage { get; set; }
    }
}
