/*
 * Shows the list of fees and charges that have a payment group, with swipe-to-refresh.
 * OnCreateView builds the adapter, and OnResume rebuilds it from the cached data each time. A
 * swipe first reloads payments from the server and rebuilds the list only when that load succeeds.
 */
using Android.OS;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using System;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Payments.LotFee.Completed
{
    public class Fragment : BaseFragment
    {
        private Adapter Adapter;
        private ListView ListView;
        private SwipeRefreshLayout SwipeRefresh;

        public Fragment(BaseActivity baseActivity) : base(baseActivity)
        { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.Completed, container, false);

            Adapter = new Adapter(this);
            ListView = view.FindViewById<ListView>(Resource.Id.listView);
            ListView.EmptyView = BaseActivity.GetEmptyView(view, "{fa-exclamation}", Resource.String.nopaymentsfound);
            ListView.Adapter = Adapter;
            // Row taps are handled by the adapter, which holds the item data.
            ListView.ItemClick += Adapter.ItemClick;
            ListView.VerticalScrollBarEnabled = false;

            SwipeRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefresh);
            SwipeRefresh.Refresh += SwipeRefresh_Refresh;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Rebuilds from DataBag on every resume, so payments loaded elsewhere, such as after a
            // checkout, appear here.
            Adapter.UpdateData();
        }

        public override void OnHiddenChanged(bool hidden)
        {
            base.OnHiddenChanged(hidden);
        }

        private async void SwipeRefresh_Refresh(object sender, EventArgs e)
        {
            // The refresh spinner stops whether or not the load succeeds; on failure the list
            // keeps its current rows and only a toast is shown.
            bool result = await App.Instance.Loader.LoadPayments();
            SwipeRefresh.Refreshing = false;

            if (result)
            {
                Toast.MakeText(BaseActivity, Resource.String.updated_data, ToastLength.Short).Show();
                Adapter.UpdateData();
            }
            else
            {
                Toast.MakeText(BaseActivity, Resource.String.error_when_updated_data, ToastLength.Short).Show();
            }
        }
    }
}
