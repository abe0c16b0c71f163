/*
 * Shown with no session needed; its retry button restarts the splash in a fresh task and closes
 * this screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

namespace Fenrinia.Droid.Modules.NoInternet
{
    /// <summary>
    /// Shown when the server cannot be reached; retry starts the splash again.
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SessionRequired = false;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.no_internet);

            FindViewById<Button>(Resource.Id.noInternet_retry).Click += (sender, e) =>
            {
                var intent = new Intent(this, typeof(Splash.Activity));
                // Clearing the task leaves the splash as the only screen, so back cannot return to
                // this one.
                intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                StartActivity(intent);
                Finish();
            };
        }
    }
}
