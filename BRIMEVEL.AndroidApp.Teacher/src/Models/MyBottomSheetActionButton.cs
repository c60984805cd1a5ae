/*
 * Describes a bottom sheet button by its icon resource, its title and an action that returns a
 * bool.
 */
using System;

namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class MyBottomSheetActionButton
    {
        public int IconResourceID { get; set; }
        public string Title { get; set; }
        public Func<bool> Action { get; set; }
    }
}
