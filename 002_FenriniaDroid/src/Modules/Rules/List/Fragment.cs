/*
 * Shows the rules list and lets the user pull to refresh it. OnCreateView wires up the adapter,
 * the empty view, row clicks and the swipe gesture. A refresh fetches communications from the web
 * API, stores them in the shared data bag and reloads the adapter from the bag. OnResume also
 * reloads the adapter from the bag each time the fragment comes back.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Refractored.Controls;
using System;
using Fenrinia.Core;
using Fenrinia.Modules.AppSync;

namespace Fenrinia.Droid.Modules.Rules.List
{
	public class Fragment : BaseFragment
	{
		ListView ListView;
		Adapter Adapter;
		Android.Support.V4.Widget.SwipeRefreshLayout SwipeRefresh;

		public Fragment(BaseActivity baseActivity) : base(baseActivity)
		{

		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{

			var view = inflater.Inflate(Resource.Layout.RulesListFragment, container, false);
			this.Adapter = new Adapter(this);
			this.ListView = view.FindViewById<ListView>(Resource.Id.rulesList_listView);
			// When the adapter has no rows, the list shows this view, which has an icon and the
			// no-rules text.
			this.ListView.EmptyView = this.BaseActivity.GetEmptyView(view, "{fa-list-ul}", Resource.String.textEmptyRules);
			this.ListView.VerticalScrollBarEnabled = false;
			this.ListView.Adapter = this.Adapter;
			this.ListView.ItemClick += this.Adapter.RegulationRow_Click;
			this.SwipeRefresh = view.FindViewById<Android.Support.V4.Widget.SwipeRefreshLayout>(Resource.Id.rulesList_swipeRefreshLayout);
			this.SwipeRefresh.Refresh += SwipeRefresh_Refresh;
			return view;
		}

		/// <summary>
		/// Both callbacks must clear Refreshing, or the spinner keeps turning; each then shows a
		/// short toast.
		/// </summary>
		private async void SwipeRefresh_Refresh(object sender, EventArgs e)
		{
			await new WebApiGet<CommunicationsOutput>("api/v2/resident/sync/communications")
			{
				OK = response => 
				{
					SwipeRefresh.Refreshing = false;
					App.Instance.DataBag.UpdateCommunications(response);
					// This must run after UpdateCommunications, because it re-reads and re-sorts
					// the regulations from the bag updated just above.
					this.Adapter.UpdateData();
					this.ListView.Adapter = this.Adapter;
					
					Toast.MakeText(this.BaseActivity, Resource.String.refreshOK, ToastLength.Short).Show();
				},
				KO = error => 
				{
					SwipeRefresh.Refreshing = false;
					Toast.MakeText(this.BaseActivity, Resource.String.refreshError, ToastLength.Short).Show();
				}
			}.Load();

		}

		public override void OnResume()
		{
			base.OnResume();
			// The adapter is created in OnCreateView, which runs before OnResume, so it exists by
			// this point.
			this.Adapter.UpdateData();
		}
	}
}
