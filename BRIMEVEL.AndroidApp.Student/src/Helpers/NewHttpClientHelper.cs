/*
 * Declares an empty class with no members, so it has no behavior.
 */
using Android.Content;
using BRIMEVEL.AndroidApp.Student.Models;
using Newtonsoft.Json;
using Android.Net;
using Android.Net.Http;
using Android.Runtime;
using Android.Security;
using AndroidX.AppCompat.App;

namespace BRIMEVEL.AndroidApp.Student.Helpers {
    class NewHttpClientHelper
    {
    }
}
