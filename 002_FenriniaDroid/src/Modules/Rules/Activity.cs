/*
 * Hosts the rules screen. On creation it inflates the layout, makes the toolbar the support action
 * bar with an up arrow and the rules title, and then shows the rules list fragment. Pressing the
 * up arrow closes the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;

namespace Fenrinia.Droid.Modules.Rules
{
	[Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
	public class Activity : BaseActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);
			SetContentView(Resource.Layout.RulesActivity);
			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			this.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			this.SupportActionBar.Title = GetText(Resource.String.rules);
			this.ShowFragment(new Modules.Rules.List.Fragment(this));
		}

		
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				// Home is the id the action bar gives the up arrow enabled in OnCreate; every
				// other item goes to the base handler.
				case Android.Resource.Id.Home:
					{
						Finish();
						return true;
					}
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
