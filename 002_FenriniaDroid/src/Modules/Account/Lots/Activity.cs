using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Account.Lots
{
    /// <summary>
    /// The lot picker. It runs before any lot is loaded, right after the sign-in, and also from
    /// the account screen to change the lot.
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            SessionRequired = false;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.action_bar_layout);

            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.myToolbar));

            // Up only when a lot is already open, i.e. when coming from the account screen.
            SupportActionBar.SetDisplayHomeAsUpEnabled(App.Instance.CurrentSession != null);
            SupportActionBar.Title = GetText(Resource.String.lots_title);

            ShowFragment(new Fragment(this));
        }
    }

    public class Fragment : BaseFragment
    {
        public Fragment(BaseActivity baseActivity) : base(baseActivity) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.lots_list, container, false);

            var adapter = new Adapter(this);
            var listView = view.FindViewById<ListView>(Resource.Id.lots_listView);

            // With nobody signed in the adapter has already logged out and has no lots to list.
            if (App.Instance.UserData == null)
            {
                return view;
            }

            listView.Adapter = adapter;
            listView.ItemClick += adapter.LotRow_Click;

            return view;
        }
    }
}
