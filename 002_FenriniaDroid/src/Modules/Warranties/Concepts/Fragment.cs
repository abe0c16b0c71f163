/*
 * Shows the warranty list in a ListView backed by Adapter, with an empty view and pull-to-refresh.
 * OnResume re-reads the shared warranty data. A pull fetches settlement data from the server,
 * stores it in DataBag, refreshes the adapter and shows a toast either way.
 */
using Android.OS;
using Android.Widget;
using Fenrinia.Core;
using Android.Views;

namespace Fenrinia.Droid.Modules.Warranties.Concepts
{
    public class Fragment : BaseFragment
    {
        private Adapter Adapter;
        private ListView ListView;
        private Android.Support.V4.Widget.SwipeRefreshLayout SwipeRefresh;

        public Fragment(BaseActivity baseActivity) : base(baseActivity)
        {
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Use this to return your custom view for this Fragment
            var viewlayout = inflater.Inflate(Resource.Layout.Fragment_Warranty_Concepts, container, false);

            ListView = viewlayout.FindViewById<ListView>(Resource.Id.lstWarranties);
            // The adapter uses this fragment's BaseActivity to inflate rows and to start the
            // detail screen.
            Adapter = new Adapter(this, BaseActivity);
            ListView.EmptyView = BaseActivity.GetEmptyView(viewlayout, "{fa-certificate}", Resource.String.warranty_nodata);
            ListView.Adapter = Adapter;
            // Row taps are handled by the adapter, which opens the detail screen.
            ListView.ItemClick += Adapter.ItemClick;
            ListView.VerticalScrollBarEnabled = false;

            SwipeRefresh = viewlayout.FindViewById<Android.Support.V4.Widget.SwipeRefreshLayout>(Resource.Id.swipeLay);
            SwipeRefresh.Refresh += SwipeRefresh_Refresh;

            return viewlayout;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Re-reads DataBag each time the fragment resumes, so the rows reflect the data held
            // at that moment.
            Adapter.UpdateData();

            Adapter.NotifyDataSetChanged();
        }

        private async void SwipeRefresh_Refresh(object sender, System.EventArgs e)
        {
            var syncService = new Fenrinia.Core.WebApiGet<Fenrinia.Modules.AppSync.SettlementOutput>($"api/v2/resident/sync/settlement")
            {
                OK = response =>
                {
                    // Both handlers stop the spinner first, so the refresh indicator ends on
                    // success and on error alike.
                    SwipeRefresh.Refreshing = false;
                    // The response is stored in DataBag before the adapter re-reads its warranty
                    // list from there. In the reverse order the rows would show the old data.
                    App.Instance.DataBag.UpdateSettlement(response);
                    Adapter.UpdateData();
                    ListView.Adapter = Adapter;
                    Toast.MakeText(BaseActivity, Resource.String.data_success, ToastLength.Short).Show();
                },
                KO = error =>
                {
                    SwipeRefresh.Refreshing = false;
                    Toast.MakeText(BaseActivity, Resource.String.data_error, ToastLength.Short).Show();
                },
            };
            await syncService.Load();
        }
    }
}
