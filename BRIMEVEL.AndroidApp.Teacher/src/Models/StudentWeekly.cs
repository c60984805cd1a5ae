/*
 * A day of the week with its Weekly entries. It also has an AdditionalProperties dictionary that
 * starts empty and is kept out of JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    class StudentWeekly
    {
        public string DayOfWeek { get; set; }
        public List<Weekly> Weekly { get; set; }

        /// <summary>
        /// JsonIgnore keeps it out of serialization. It wraps the field below, which starts as an
        /// empty dictionary, so it is non-null unless someone assigns null.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, object> AdditionalProperties { get => additionalProperties; set => additionalProperties = value; }

        private System.Collections.Generic.Dictionary<string, object> additionalProperties = new System.Collections.Generic.Dictionary<string, object>();
    }
}
