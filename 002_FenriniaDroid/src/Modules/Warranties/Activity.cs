/*
 * Hosts the warranty screens behind two tabs: position 0 shows the warranties (Concepts.Fragment)
 * and position 1 the warranty claims (Requests.Fragment). The "selectedTab" extra, 0 when absent,
 * picks the first tab, and each later tab selection swaps in a new fragment.
 */
using Android.Content.PM;
using Android.OS;

namespace Fenrinia.Droid.Modules.Warranties
{
    /// <summary>
    /// The lot's warranties and its warranty claims, one tab each; the "selectedTab" extra (0 or 1)
    /// picks the one shown first.
    /// </summary>
    [Android.App.Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Warranties_Activity);

            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = GetText(Resource.String.warranties_title);

            var tabs = FindViewById<Android.Support.Design.Widget.TabLayout>(Resource.Id.tabs);
            tabs.AddTab(tabs.NewTab().SetText(GetText(Resource.String.warranties_title)));
            tabs.AddTab(tabs.NewTab().SetText(GetText(Resource.String.warranty_claims)));

            var selectedTab = Intent.GetIntExtra("selectedTab", 0);
            // The tab is selected before the TabSelected handler is attached, so no event reaches
            // ShowTab for it, and ShowTab is called directly for the first page.
            tabs.GetTabAt(selectedTab).Select();
            ShowTab(selectedTab);
            tabs.TabSelected += (sender, e) => ShowTab(e.Tab.Position);
        }

        private void ShowTab(int position)
        {
            // Any position other than 1 shows the warranties tab.
            if (position == 1)
            {
                ShowFragment(new Requests.Fragment(this));
            }
            else
            {
                ShowFragment(new Concepts.Fragment(this));
            }
        }
    }
}
