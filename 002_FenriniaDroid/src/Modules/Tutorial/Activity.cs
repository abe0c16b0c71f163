/*
 * Runs the tutorial as six swipeable pages under a tab strip. PagerAdapter supplies the pages, and
 * the TabLayout is bound to the ViewPager. Each time the window regains focus, the system bars are
 * hidden in immersive fullscreen mode.
 */
namespace Fenrinia.Droid.Modules.Tutorial
{
    using Android.App;
    using Android.Graphics;
    using Android.OS;
    using Android.Support.Design.Widget;
    using Android.Support.V4.View;
    using Android.Views;

    using Droid.Modules;

    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.tutorial_layout);

            var tabLayout = FindViewById<TabLayout>(Resource.Id.tabs);
            var adapter = new PagerAdapter(this, FragmentManager, tabLayout);
            var viewPager = FindViewById <ViewPager>(Resource.Id.container);

            viewPager.Adapter = adapter;

            // Binding the tab strip to the pager makes it build one tab per adapter page and keeps
            // tab and page selection in step.
            tabLayout.SetupWithViewPager(viewPager);

            for (int i = 0; i < tabLayout.TabCount; i++)
            {
                var tab = tabLayout.GetTabAt(i);
                tab.SetCustomView(adapter.GetTabView(i));
            }

            // Unselected tabs use white at alpha 178 of 255 (about 70% opaque), and the selected
            // tab is fully opaque white.
            tabLayout.SetTabTextColors((int)new Color(255, 255, 255, 178), (int)new Color(255, 255, 255));
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);

            // The flags are applied again on every regain of focus, and they are OR'd into the
            // current value so existing bits are kept.
            if (hasFocus)
            {
                var flags = (int)Window.DecorView.SystemUiVisibility;
                flags |= (int)SystemUiFlags.LayoutStable;
                flags |= (int)SystemUiFlags.LayoutHideNavigation;
                flags |= (int)SystemUiFlags.LayoutFullscreen;
                flags |= (int)SystemUiFlags.HideNavigation;
                flags |= (int)SystemUiFlags.Fullscreen;
                flags |= (int)SystemUiFlags.Immersive;
                Window.DecorView.SystemUiVisibility = (StatusBarVisibility)flags;
            }
        }
    }
}
