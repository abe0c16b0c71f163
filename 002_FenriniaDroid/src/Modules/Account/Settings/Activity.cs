using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Fenrinia.Droid.Modules.Account.Settings
{
    /// <summary>
    /// Hosts the list of the lot's unpaid fees.
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (IsFinishing)
            {
                return;
            }

            SetContentView(Resource.Layout.action_bar_layout);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.myToolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = GetText(Resource.String.panel_pendingFees);

            ShowFragment(new Fragment(this));
        }
    }
}
