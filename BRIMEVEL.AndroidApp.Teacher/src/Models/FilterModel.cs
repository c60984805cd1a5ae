/*
 * Holds one filter option with both a numeric IdNotCode and a Guid id, plus a title and subtitle.
 */
using System;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    class FilterModel
    {
        public long IdNotCode { get; set; }
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
    }
}
