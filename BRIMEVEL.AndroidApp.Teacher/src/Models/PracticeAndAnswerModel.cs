/*
 * Internal model of a student's practice answer (text, files and audios) paired with the teacher's
 * tip, files, audios and acceptance.
 */
using Brimevel.ForAndroid;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    internal class PracticeAndAnswerModel
    {
        public long PracticeAnswerId { get; set; }
        public string PracticeAnswer { get; set; }
        public string PrivatePractice { get; set; }
        public List<FileModel> PracticeAnswerFiles { get; set; }
        public List<FileModel> PracticeAnswerAudios { get; set; }
        /// <summary>
        /// Nullable, so there are three states: accepted, rejected, or null when no decision has
        /// been made.
        /// </summary>
        public bool? TeacherTipAccept { get; set; }
        public string TeacherTip { get; set; }
        public List<FileModel> TeacherTipFiles { get; set; }
        public List<FileModel> TeacherTipAudios { get; set; }
        public bool AllowTecherTipAttachFile { get; set; }
    }
}
