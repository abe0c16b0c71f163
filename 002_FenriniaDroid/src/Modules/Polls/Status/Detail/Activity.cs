/*
 * Shows one poll's results: the poll is fetched by the integer "Id" extra, which reads as -1 when
 * absent. Its title goes on the toolbar, and a Detail.Fragment built with that poll fills the
 * single-fragment layout.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Polls.Status.Detail
{
    /// <summary>
    /// The results of the poll given by "Id".
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When base.OnCreate has already finished the activity, nothing here is built.
            if (IsFinishing)
            {
                return;
            }

            var poll = App.Instance.DataBag.Polls.GetById(Intent.GetIntExtra("Id", -1));

            SetContentView(Resource.Layout.Activity_Fragment);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = poll.Title;
            ShowFragment(new Fragment(this, poll));
        }
    }
}
