/*
 * Opens the edit screen for one reminder. It reads the "Id" extra, looks that alert up in the
 * DataBag's ResidentAlerts, and hands it to the Put Fragment shown in the container layout.
 */
using Android.Content.PM;
using Android.OS;

namespace Fenrinia.Droid.Modules.Reminders.Put
{
    [Android.App.Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class Activity : BaseActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			this.SetContentView(Resource.Layout.fragment_container);
			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			SupportActionBar.Title = GetText(Resource.String.text1236);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);

			// 0 is used when the intent carries no "Id", and GetById is then asked for that value.
			int reminderId = Intent.GetIntExtra("Id", 0);

			var reminder = Fenrinia.Core.App.Instance.DataBag.ResidentAlerts.GetById(reminderId);

			ShowFragment(new Fragment(this, reminder));
		}

	}
}
