/*
 * Groups a skill title with its list of scores and lets the object be passed wherever a
 * Java.Lang.Object is expected, by wrapping it in a private holder.
 */
using System;
using System.Collections.Generic;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class ChartScore
    {
        public bool IsSelected;
        private string skillTitle;
        private List<Score> scores;

        public string SkillTitle { get => skillTitle; set => skillTitle = value; }
        public List<Score> Scores { get => scores; set => scores = value; }

        /// <summary>
        /// Each conversion creates a new holder that keeps the C# object in its Instance field, so
        /// converting the same score twice gives two different Java objects.
        /// </summary>
        public static implicit operator Java.Lang.Object(ChartScore v)
        {
            return new JavaHolder(v);
        }

        private class JavaHolder : Java.Lang.Object
        {
            public readonly object Instance;

            public JavaHolder(object instance)
            {
                Instance = instance;
            }
        }
    }
}
