/*
 * Shows the reminder list in a ListView fed by Adapter, with pull-to-refresh syncing activities
 * from the web API. OnCreateView builds the adapter and routes row clicks to it. OnResume reloads
 * the adapter from the DataBag, and a successful refresh stores the sync response in the DataBag
 * before reloading again.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Domain;
using Fenrinia.Core;
using Fenrinia.Modules.AppSync;

namespace Fenrinia.Droid.Modules.Reminders
{
    public class Fragment : BaseFragment
    {
        ListView ListView;
        Adapter Adapter;
        SwipeRefreshLayout SwipeRefresh;
		com.refractored.fab.FloatingActionButton FloatButton;

		public Fragment(BaseActivity baseActivity) : base(baseActivity)
		{
            FloatButton = new com.refractored.fab.FloatingActionButton(BaseActivity);
		}

		public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

			var view = inflater.Inflate(Resource.Layout.fragment_listview, container, false);

            Adapter = new Adapter(this);
			ListView = view.FindViewById<ListView>(Resource.Id.listview);
			// GetEmptyView builds the placeholder the ListView shows instead of rows while
			// Adapter.Count is zero.
			ListView.EmptyView = this.BaseActivity.GetEmptyView(view, "{fa-exclamation}", Resource.String.text1665);
			ListView.VerticalScrollBarEnabled = false;
			ListView.Adapter = Adapter;

			// Clicks go straight to the adapter, which owns the row data needed to pick the alert
			// id.
			ListView.ItemClick += Adapter.ReminderRow_Click;

			SwipeRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefresh);
			SwipeRefresh.Refresh += SwipeRefresh_Refresh;

			return view;

        }

		public override void OnResume()
		{
			base.OnResume();
            // The adapter keeps a snapshot, so reloading here picks up changes made on other
            // screens, such as an edit saved in Put.
            Adapter.UpdateData();
		}

		async void SwipeRefresh_Refresh(object sender, EventArgs e)
		{
			// Each path clears Refreshing first, or the indicator would keep spinning. The DataBag
			// is updated before UpdateData so the reload reads the new activities.
			await new WebApiGet<ActivitiesOutput>("api/v2/resident/sync/activities")
			{
				OK = (ActivitiesOutput response) =>
				{
					SwipeRefresh.Refreshing = false;
					App.Instance.DataBag.UpdateActivities(response);
					Adapter.UpdateData();
					Toast.MakeText(this.BaseActivity, Resource.String.text1992, ToastLength.Short).Show();
				},
				KO = (string error) =>
				{
					SwipeRefresh.Refreshing = false;
					Toast.MakeText(this.BaseActivity, Resource.String.text1993, ToastLength.Short).Show();
				}
			}
			.Load();
		}

	}
}
