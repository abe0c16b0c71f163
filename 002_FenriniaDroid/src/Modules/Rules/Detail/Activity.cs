using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Rules.Detail
{
    /// <summary>
    /// A rule by its "Id": its description and its files in two tabs.
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        public Domain.Regulation Regulation { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The base class has sent the user to the splash when no lot is loaded.
            if (IsFinishing)
            {
                return;
            }

            Regulation = App.Instance.DataBag.Regulations.GetById(Intent.GetIntExtra("Id", -1));

            if (Regulation == null)
            {
                Finish();
                return;
            }

            SetContentView(Resource.Layout.RulesDetailActivity);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = Regulation.Title;

            var tabLayout = FindViewById<TabLayout>(Resource.Id.rulesDetail_tabs);
            var adapter = new PagerAdapter(this, FragmentManager, tabLayout);
            var viewPager = FindViewById<ViewPager>(Resource.Id.rulesDetail_pager);

            viewPager.Adapter = adapter;
            tabLayout.SetupWithViewPager(viewPager);

            // The adapter has no page titles; GetTabView names each tab.
            for (int i = 0; i < tabLayout.TabCount; i++)
            {
                adapter.GetTabView(i);
            }
        }
    }
}
