/*
 * Class title and score. The score property is named _Score in C# and mapped to the JSON key
 * "Score".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class Score
    {
        string classTitle;
        public string ClassTitle
        {
            get
            { return classTitle; }
            set
            { classTitle = value; }
        }

        decimal score;
        /// <summary>
        /// C# forbids a member with the same name as its enclosing type, so JsonProperty restores
        /// the name Score for JSON.
        /// </summary>
        [JsonProperty("Score")]
        public decimal _Score
        {
            get
            { return score; }
            set
            { score = value; }
        }

        private System.Collections.Generic.Dictionary<string, object> additionalProperties = new System.Collections.Generic.Dictionary<string, object>();
    }

}
