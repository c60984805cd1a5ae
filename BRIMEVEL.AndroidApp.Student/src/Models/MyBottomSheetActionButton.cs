/*
 * Describes one action button by its icon resource, title and a Func<bool> to invoke.
 */
using System;

namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class MyBottomSheetActionButton
    {
        public int IconResourceID { get; set; }
        public string Title { get; set; }
        public Func<bool> Action { get; set; }
    }
}
