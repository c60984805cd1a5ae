/*
 * A selectable student with an id, name and credentials, inheriting the picture fields from
 * ImageGetAsyncBaseModel.
 */
namespace BRIMEVEL.AndroidApp.Student.Models
{
    public class StudentModel : ImageGetAsyncBaseModel
    {
        public string Id { get; set; }
        public string FullName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IsSelected { get; set; }
    }
}
