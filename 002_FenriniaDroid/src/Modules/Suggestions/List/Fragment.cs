/*
 * Lists the resident's suggestions, newest first, and refreshes them from the server on a swipe.
 * The adapter takes its rows from the shared App.Instance.DataBag store. The fragment builds the
 * list, wires row taps to the adapter, and reloads the adapter on resume and after a successful
 * sync. A row tap opens the detail screen with the suggestion's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Widget;
using Android.OS;
using Android.Views;

using Fenrinia.Core;
using Fenrinia.Modules.AppSync;

using Fa = Plugin.Iconize.Iconify;
using Java.Lang;
using HtmlAgilityPack;

namespace Fenrinia.Droid.Modules.Suggestions.List
{
    public class Adapter : BaseAdapter<Domain.Suggestion>
    {
        Fragment Fragment;
        List<Domain.Suggestion> Suggestions;
        DateTime now = Fenrinia.Core.App.Instance.GetNow();

        public Adapter(Fragment fragment)
        {
            Fragment = fragment;
            // Sorting by CreationDate descending puts the most recent suggestion at row 0. The
            // list is a snapshot until UpdateData runs again.
            Suggestions = Fenrinia.Core.App.Instance.DataBag.Suggestions.OrderByDescending(x => x.CreationDate).ToList();
        }

        /// <summary>
        /// Re-reads and re-sorts the shared store, then tells the list view to redraw. This picks
        /// up suggestions added to the store since the last read.
        /// </summary>
        public void UpdateData()
        {
            Suggestions = Fenrinia.Core.App.Instance.DataBag.Suggestions.OrderByDescending(x => x.CreationDate).ToList();
            base.NotifyDataSetChanged();
        }

        public void SuggestionRow_Click(object sender, AdapterView.ItemClickEventArgs e)
        {
            // e.Position indexes the same sorted snapshot that GetView draws, so the tapped row
            // and the opened suggestion match.
            var suggestion = Suggestions[e.Position];
            var intent = new Intent(Fragment.BaseActivity, typeof(Detail.Activity));
            intent.PutExtra("Id", suggestion.SuggestionId);
            Fragment.BaseActivity.StartActivity(intent);
        }

        public override long GetItemId(int position)
        {
            // The suggestion's own id serves as the row id.
            return Suggestions[position].SuggestionId;
        }

        public override int Count
        {
            get { return Suggestions.Count; }
        }

        public override Domain.Suggestion this[int position]
        {
            get { return Suggestions[position]; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            // A row view passed in by the list is reused, and only a new row inflates the layout.
            if (view == null)
            {
                view = Fragment.BaseActivity.LayoutInflater.Inflate(Resource.Layout.SuggestionRow, null);
            }

            var suggestion = Suggestions[position];

            var descriptionView = view.FindViewById<TextView>(Resource.Id.txtDescription);
            var statusView      = view.FindViewById<TextView>(Resource.Id.txtStatus);
            var folioView       = view.FindViewById<TextView>(Resource.Id.txtFolio);

            // A null description is read as empty text, which leaves the label blank.
            var htmlDoc = new HtmlDocument();
            htmlDoc.LoadHtml(suggestion.Description ?? string.Empty);
            // Tags are dropped through InnerText and entities decoded afterwards, so "a &amp; b"
            // shows as "a & b".
            var description = HtmlEntity.DeEntitize(htmlDoc.DocumentNode.InnerText);

            descriptionView.Text = description;
            statusView.Text = suggestion.GetStatusText();

            // A folio of 0 stands for none and shows "Folio: " followed by the noFolio string. A
            // folio of 42 shows "Folio: 42".
            if (suggestion.Folio == 0)
            {
                folioView.Text = $"Folio: {Fragment.GetText(Resource.String.noFolio)}";
            }
            else
            {
                folioView.Text = $"Folio: {suggestion.Folio}";
            }

            return view;
        }
    }

    public class Fragment : BaseFragment
    {
        ListView ListView;
        Adapter Adapter;

        Android.Support.V4.Widget.SwipeRefreshLayout SwipeRefresh;

        public Fragment(BaseActivity baseActivity) : base(baseActivity) { }

        private async void SwipeRefresh_Refresh(object sender, EventArgs e)
        {
            // Fetches activities from "api/v2/resident/sync/activities". On success it stops the
            // spinner, updates the store, has the adapter re-read it, sets the adapter on the list
            // again and shows a confirming toast. On failure it stops the spinner and shows an
            // offline-data toast, and the list keeps the rows it already had.
            await new Fenrinia.Core.WebApiGet<ActivitiesOutput>("api/v2/resident/sync/activities")
            {
                OK = response =>
                {
                    SwipeRefresh.Refreshing = false;
                    App.Instance.DataBag.UpdateActivities(response);
                    Adapter.UpdateData();
                    ListView.Adapter = Adapter;

                    Android.Widget.Toast.MakeText(BaseActivity, Resource.String.dataUpdated, ToastLength.Short).Show();
                },

                KO = error => { SwipeRefresh.Refreshing = false; Toast.MakeText(BaseActivity, Resource.String.fetchingOfflineData, ToastLength.Short).Show(); }
            }
            .Load();
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.SuggestionListFragment, container, false);
            // The adapter is created first because its row-click method is attached to the list
            // just below.
            Adapter = new Adapter(this);

            ListView = view.FindViewById<ListView>(Resource.Id.suggestionsList);
            ListView.ItemClick += Adapter.SuggestionRow_Click;
            ListView.VerticalScrollBarEnabled = false;
            // The empty view appears whenever the adapter's Count is 0.
            ListView.EmptyView = BaseActivity.GetEmptyView(view, "{fa-exclamation}", Resource.String.Suggestion_NotFound);
            ListView.Adapter = Adapter;
            
            SwipeRefresh = view.FindViewById<Android.Support.V4.Widget.SwipeRefreshLayout>(Resource.Id.swipe_refresh_layout);
            SwipeRefresh.Refresh += SwipeRefresh_Refresh;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Reloads on every return to this screen, so changes made to the shared store while
            // another screen was on top show without a swipe.
            Adapter.UpdateData();
        }
    }
}
