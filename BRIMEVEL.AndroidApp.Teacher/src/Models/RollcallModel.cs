/*
 * Holds a session's roll call for editing. RollcallModel extends OperationResult with the
 * session's homework text, files and audios, one RollcallDetailsModel per student, and next and
 * previous session ids. Equals compares only the editable parts: description, homework, deadline,
 * homework files and each student's latency, homework and presence. A null string counts the same
 * as an empty one. The file also has FileModel, which holds remote and local paths, and the simple
 * RollcallStatus counters.
 */
using Android.Accessibility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class RollcallModel : OperationResult
    {
        public string CodedClassId { get; set; }
        public int SessionNumber { get; set; }
        public long SessionId { get; set; }
        public string SessionHomeWork { get; set; }
        public List<FileModel> SessionHomeWorkFiles { get; set; }
        public List<FileModel> SessionHomeWorkAudios { get; set; }
        public bool IsFuture { get; set; } = false;


        public bool ExistsScoreDetail { get; set; } = false;
        public bool QuestionEnterScoreAfterRollcall { get; set; } = false;
        public List<RollcallDetailsModel> ListRollcallDetailsModel { get; set; }
        public string SessionTitle { get; set; }
        public string SessionDesc { get; set; }

        /// <summary>
        /// A default of 0 is what these ids hold when no next or previous session was supplied.
        /// </summary>
        public long NextSession { get; set; } = 0;
        public long PreSession { get; set; } = 0;
        public string DeadLine { get; set; }
        public bool HasDefaultPractice { get; set; }

        public bool HasDeadLineUpdate { get; set; } = false;

        /// <summary>
        /// Ignored by Json.NET, so it is computed each time and never sent or read. It returns true
        /// if the homework text is non-empty or if either file list has an entry. A null list
        /// counts as empty.
        /// </summary>
        [JsonIgnore]
        public bool SessionHasPractice
        {
            get
            {
                if (!string.IsNullOrEmpty(SessionHomeWork))
                    return true;

                if (SessionHomeWorkFiles?.Any() == true)
                    return true;

                if (SessionHomeWorkAudios?.Any() == true)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first difference: description, homework,
        /// deadline, files, then roll-call rows. The ?? "" makes null and "" equal, so SessionDesc
        /// null against "" still passes. Members such as SessionId, NextSession and IsFuture take
        /// no part. A non-RollcallModel argument, or null, returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            RollcallModel model2 = obj as RollcallModel;
            if (model2 == null)
                return false;

            if ((model2.SessionDesc ?? "") != (SessionDesc ?? ""))
                return false;

            if ((model2.SessionHomeWork ?? "") != (SessionHomeWork ?? ""))
                return false;

            if ((model2.DeadLine ?? "") != (DeadLine ?? ""))
                return false;

            if (!FilesAreEqual(model2))
                return false;

            if (!RollcallAreEqual(model2))
                return false;

            return true;
        }

        /// <summary>
        /// Rows are paired by LocalId. For each row in the other model, Single must find exactly
        /// one row here with that LocalId, or it throws InvalidOperationException. Both lists must
        /// therefore be non-null. Three passes compare latency, homework (with null treated as "")
        /// and presence.
        /// </summary>
        private bool RollcallAreEqual(RollcallModel model)
        {
            foreach (var latency in model.ListRollcallDetailsModel)
            {
                var rollCall = ListRollcallDetailsModel.Single(x => x.LocalId == latency.LocalId);
                if (rollCall.Latency != latency.Latency)
                    return false;
            }

            foreach (var homeWork in model.ListRollcallDetailsModel)
            {
                var rollCall = ListRollcallDetailsModel.Single(x => x.LocalId == homeWork.LocalId);
                if ((rollCall.HomeWork ?? "") != (homeWork.HomeWork ?? ""))
                    return false;
            }

            foreach (var rollcall in model.ListRollcallDetailsModel)
            {
                var myRollCall = ListRollcallDetailsModel.Single(x => x.LocalId == rollcall.LocalId);

                // A null against a value is a difference. For example, Presence null here against
                // false there returns false. The last check then separates true from false.
                if (rollcall.Presence == null && myRollCall.Presence != null)
                    return false;

                if (rollcall.Presence != null && myRollCall.Presence == null)
                    return false;

                if (rollcall.Presence != myRollCall.Presence)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The two lists must both be null, or both be non-null with the same count. Each file of
        /// the other model then needs some file here with the same LocalFile and some file with the
        /// same File. These may be different entries, and order does not matter. For example,
        /// [{LocalFile "a", File "x"}] against [{LocalFile "a", File null}] fails, because the
        /// remote "" finds no match for "x".
        /// </summary>
        private bool FilesAreEqual(RollcallModel model)
        {
            if(SessionHomeWorkAudios == null)
            {
                if (model.SessionHomeWorkAudios != null)
                    return false;
            }
            else
            {
                if (model.SessionHomeWorkAudios == null)
                    return false;

                if (model.SessionHomeWorkAudios.Count != SessionHomeWorkAudios.Count)
                    return false;

                foreach (var audio in model.SessionHomeWorkAudios)
                {
                    var localCheck = SessionHomeWorkAudios.Any(x => (x.LocalFile ?? "") == (audio.LocalFile ?? ""));
                    if (!localCheck)
                        return false;
                    var remoteCheck = SessionHomeWorkAudios.Any(x => (x.File ?? "") == (audio.File ?? ""));
                    if (!remoteCheck)
                        return false;
                }
            }

            if (SessionHomeWorkFiles == null)
            {
                if (model.SessionHomeWorkFiles != null)
                    return false;
            }
            else
            {
                if (model.SessionHomeWorkFiles == null)
                    return false;

                if (model.SessionHomeWorkFiles.Count != SessionHomeWorkFiles.Count)
                    return false;

                foreach (var file in model.SessionHomeWorkFiles)
                {
                    var localCheck = SessionHomeWorkFiles.Any(x => (x.LocalFile ?? "") == (file.LocalFile ?? ""));
                    if (!localCheck)
                        return false;

                    var remoteCheck = SessionHomeWorkFiles.Any(x => (x.File ?? "") == (file.File ?? ""));
                    if (!remoteCheck)
                        return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Clone uses MemberwiseClone, a shallow copy. Every member is a value type or a string, so
    /// changing a field on the clone leaves the original unchanged.
    /// </summary>
    public class FileModel : ICloneable
    {
        public long Id { get; set; }
        public string File { get; set; }
        public string MinPic { get; set; }
        public string LocalFile { get; set; }
        public bool IsVoice { get; set; } = false;
        public string TipAnswer { get; set; }
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    public class RollcallDetailsModel
    {
        /// <summary>
        /// Json.NET ignores it, so it stays 0 unless set locally. Equals pairs rows by it, so each
        /// row in a list needs a unique LocalId.
        /// </summary>
        [JsonIgnore]
        public int LocalId { get; set; }
        public StudentModel Student { get; set; }
        public bool ExistsRollCall { get; set; } = false;
        /// <summary>
        /// Nullable, so null stays a separate state from true and false, and Equals keeps it apart.
        /// </summary>
        public bool? Presence { get; set; }
        public int Latency { get; set; } = 0;
        public bool HasPractice { get; set; }
        public string HomeWork { get; set; }
    }

    /// <summary>
    /// Holds the counts of absences and latencies, each behind an explicit backing field.
    /// </summary>
    class RollcallStatus
    {
        int notPresenceCount;

        public int NotPresenceCount
        {
            get { return notPresenceCount; }
            set { notPresenceCount = value; }
        }

        int latencyCount;

        public int LatencyCount
        {
            get { return latencyCount; }
            set { latencyCount = value; }
        }

        private System.Collections.Generic.Dictionary<string, object> additionalProperties = new System.Collections.Generic.Dictionary<string, object>();
    }
}
