/*
 * Holds one static Activity reference that any code can read or replace.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Common.Droid
{
    public static class CMApp
    {
        /// <summary>
        /// Null until a caller assigns it.
        /// </summary>
        public static Activity MainActivity { get; set; }
    }
}
