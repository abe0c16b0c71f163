/*
 * Hosts the screen for creating a reminder: the shared container layout, a toolbar with an up
 * arrow and a title from a string resource, and a Post Fragment given this activity. Its save menu
 * item opens the Put activity.
 */
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Reminders.Post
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
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.Title = GetText(Resource.String.text1237);
			ShowFragment(new Fragment(this));
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			return base.OnCreateOptionsMenu(menu);
		}

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
			// The Put activity is started without an "Id" extra, so it reads its default of 0.
			// Every item, save included, is still passed on to the base handler.
			if (item.ItemId == Resource.Id.action_save) {
				Android.Content.Intent otherActivity = new Android.Content.Intent(this, typeof(Fenrinia.Droid.Modules.Reminders.Put.Activity));
				StartActivity(otherActivity);
			}


			return base.OnOptionsItemSelected(item);
        }

	}
}
