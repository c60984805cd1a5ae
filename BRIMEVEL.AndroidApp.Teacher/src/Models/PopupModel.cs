/*
 * Settings for a popup dialog: title, text, icon, and for each of the two buttons its title,
 * visibility, link and whether it closes the popup or the app.
 */
namespace BRIMEVEL.AndroidApp.Teacher.Models
{
    public class PopupModel
    {
        /// <summary>
        /// When true, a touch outside the dialog is allowed to dismiss it.
        /// </summary>
        public bool CancelWithTouchBackground { get; set; }
        public string Title { get; set; }
        public string Text { get; set; }
        public string ButtonOkTitle { get; set; }
        public string ButtonCancelTitle { get; set; }
        public bool ButtonOkVisible { get; set; }
        public bool ButtonCancelVisible { get; set; }
        public string ButtonOkLink { get; set; }
        public string ButtonCancelLink { get; set; }
        public bool ClosePopupByOk { get; set; }
        public bool ClosePopupByCancel { get; set; }
        /// <summary>
        /// These flags are kept apart from ClosePopupBy*, so a button can be set to close the app,
        /// the popup, both or neither.
        /// </summary>
        public bool CloseAppByOk { get; set; }
        public bool CloseAppByCancel { get; set; }
        public string IconUrl { get; set; }
    }
}
