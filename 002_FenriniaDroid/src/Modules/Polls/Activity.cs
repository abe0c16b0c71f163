/*
 * Lists the lot's polls and opens each one: a poll still open starts another instance of this
 * screen with its Id, which shows the questions fragment, while any other poll starts the results
 * screen. In list mode the rows are rebuilt on each resume, and a swipe syncs communications from
 * the server into the DataBag before rebuilding them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Fenrinia.Core;
using Fenrinia.Modules.AppSync;

namespace Fenrinia.Droid.Modules.Polls
{
    /// <summary>
    /// The lot's polls, newest first. Given an "Id", it shows that poll's questions while it is
    /// open, or opens its results.
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        private ListView ListView;

        private SwipeRefreshLayout SwipeRefresh;

        private List<Domain.Poll> Polls;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (IsFinishing)
            {
                return;
            }

            SetContentView(Resource.Layout.polls);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = GetText(Resource.String.panel_polls);
            SwipeRefresh = FindViewById<SwipeRefreshLayout>(Resource.Id.polls_swipeRefreshLayout);

            // With no Id extra, -1 is looked up; when no poll is found, the screen shows the list.
            var poll = App.Instance.DataBag.Polls.GetById(Intent.GetIntExtra("Id", -1));

            if (poll != null)
            {
                // A poll that is not open is handed on to the results screen, and this instance
                // closes without showing anything.
                if (!IsOpen(poll))
                {
                    Open(poll);
                    Finish();
                    return;
                }

                SupportActionBar.Title = GetText(Resource.String.poll);
                // The list and its refresh are hidden; ListView stays null, so OnResume does not
                // touch it.
                SwipeRefresh.Visibility = ViewStates.Gone;
                ShowFragment(new Detail.Fragment(this, poll));
                return;
            }

            ListView = FindViewById<ListView>(Resource.Id.polls_listView);
            ListView.EmptyView = GetEmptyView(SwipeRefresh.Parent as View, "{fa-list-ul}", Resource.String.polls_empty);
            // Polls holds the rows in the adapter's order, so the clicked position indexes it
            // directly.
            ListView.ItemClick += (sender, e) => Open(Polls[e.Position]);
            SwipeRefresh.Refresh += SwipeRefresh_Refresh;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // A poll answered or read again on the screens above shows its new state.
            if (ListView != null)
            {
                // This is also the first fill, since OnCreate leaves the list empty; in
                // single-poll mode ListView is null and nothing runs.
                UpdateData();
            }
        }

        private bool IsOpen(Domain.Poll poll)
        {
            var now = App.Instance.GetNow();
            // Open means unanswered, already started and not yet ended, with both bounds
            // inclusive; a null end date never ends.
            return poll.ResponseDate == null && poll.StartDate <= now && (poll.EndDate == null || poll.EndDate >= now);
        }

        /// <summary>
        /// An open poll opens its questions on a screen of its own, so back returns to the list;
        /// any other opens its results.
        /// </summary>
        private void Open(Domain.Poll poll)
        {
            var intent = new Intent(this, IsOpen(poll) ? typeof(Activity) : typeof(Status.Detail.Activity));
            intent.PutExtra("Id", poll.PollId);
            StartActivity(intent);
        }

        private void UpdateData()
        {
            // Newest first by start date; the rows below are built from this same list.
            Polls = App.Instance.DataBag.Polls.OrderByDescending(x => x.StartDate).ToList();
            // Answered wins over the dates: an answered poll reads as answered even while its
            // dates are open; otherwise IsOpen decides between open and closed.
            var rows = Polls.Select(x => x.Title + " - " + GetText(x.ResponseDate != null ? Resource.String.polls_answered : IsOpen(x) ? Resource.String.polls_open : Resource.String.polls_closed));
            ListView.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, rows.ToList());
        }

        private async void SwipeRefresh_Refresh(object sender, EventArgs e)
        {
            // The swipe spinner is stopped on success and on failure alike.
            await new WebApiGet<CommunicationsOutput>("api/v2/resident/sync/communications")
            {
                OK = response =>
                {
                    SwipeRefresh.Refreshing = false;
                    // The new communications go into the DataBag before the list is rebuilt from
                    // it.
                    App.Instance.DataBag.UpdateCommunications(response);
                    UpdateData();
                    Toast.MakeText(this, Resource.String.msg_sync_success, ToastLength.Short).Show();
                },
                KO = error =>
                {
                    SwipeRefresh.Refreshing = false;
                    Toast.MakeText(this, Resource.String.msg_sync_error, ToastLength.Short).Show();
                }
            }
            .Load();
        }
    }
}
