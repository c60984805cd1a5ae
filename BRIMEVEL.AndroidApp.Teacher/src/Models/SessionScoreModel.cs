/*
 * Maps one skill's session score from JSON: title, score, out-of score, best score, rate and
 * status. Each value binds through a JsonProperty name on its property. The type is internal to
 * this assembly, and AdditionalProperties is a dictionary that lives only in code, outside JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    namespace WorkBook
    {
        /// <summary>
        /// A plain holder whose properties only pass values to and from the fields. There are no
        /// range checks, so for example a SkillScore above FromScore is kept as given.
        /// </summary>
        internal class SessionScoreModel
        {
            /// <summary>
            /// The backing fields are not serialized; only the properties carry the JSON names.
            /// </summary>
            [JsonIgnore] private string skillTitle;
            [JsonIgnore] private int skillScore;
            [JsonIgnore] private int fromScore;
            [JsonIgnore] private int bestScore;
            [JsonIgnore] private int rate;
            [JsonIgnore] private int status;

            [JsonProperty("SkillTitle")]
            public string SkillTitle
            {
                get { return skillTitle; }
                set { skillTitle = value; }
            }

            [JsonProperty("SkillScore")]
            public int SkillScore
            {
                get { return skillScore; }
                set { skillScore = value; }
            }

            [JsonProperty("FromScore")]
            public int FromScore
            {
                get { return fromScore; }
                set { fromScore = value; }
            }

            [JsonProperty("BestScore")]
            public int BestScore
            {
                get { return bestScore; }
                set { bestScore = value; }
            }

            [JsonProperty("Rate")]
            public int Rate
            {
                get { return rate; }
                set { rate = value; }
            }

            [JsonProperty("Status")]
            public int Status
            {
                get { return status; }
                set { status = value; }
            }

            /// <summary>
            /// Excluded from JSON in both directions. It starts as the empty dictionary from the
            /// field initializer below.
            /// </summary>
            [JsonIgnore]
            public Dictionary<string, object> AdditionalProperties
            {
                get { return additionalProperties; }
                set { additionalProperties = value; }
            }

            /// <summary>
            /// Initialized here, so AdditionalProperties is non-null unless code sets it to null.
            /// </summary>
            [JsonIgnore]
            private Dictionary<string, object> additionalProperties =
                new Dictionary<string, object>();
        }
    }
}
