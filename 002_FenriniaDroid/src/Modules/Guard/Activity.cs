/*
 * Shows the guard's visits in two tabs, current and history, and swaps the shown fragment whenever
 * the selected tab changes.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;

namespace Fenrinia.Droid.Modules.Guard
{
    /// <summary>
    /// The guard's visits: the current ones in the first tab, the past ones in the second.
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.guard_visits);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = GetText(Resource.String.panel_guard);

            var tabs = FindViewById<TabLayout>(Resource.Id.guard_tabs);
            tabs.AddTab(tabs.NewTab().SetText(GetText(Resource.String.guard_current)));
            tabs.AddTab(tabs.NewTab().SetText(GetText(Resource.String.guard_history)));
            // Each selection builds a new fragment: position 0 gives the current visits, any other
            // position gives the history.
            tabs.TabSelected += (sender, e) =>
            {
                ShowFragment(e.Tab.Position == 0 ? new Visit.Current.Fragment(this) : (BaseFragment)new Visit.History.Fragment(this));
            };

            // The first tab is selected as it is added, before the handler above exists, so the
            // current visits are shown here directly.
            ShowFragment(new Visit.Current.Fragment(this));
        }
    }
}
