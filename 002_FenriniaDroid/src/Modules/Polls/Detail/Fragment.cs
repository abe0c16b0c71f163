/*
 * Walks the user through a poll one question at a time, keeping the current question index and the
 * chosen answers across screens. Each move to another question detaches and reattaches the
 * fragment, so OnCreateView runs again and builds a fresh header and adapter for the new index. On
 * the last question, Next asks for confirmation and posts all answers. On success it removes the
 * poll from the app's DataBag and opens the poll list and the poll's status detail screen.
 * Pull-to-refresh syncs communications and redraws the same question.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Domain;
using Fenrinia.Core;
using System;
using Android.Content;
using Fenrinia.Modules.Polls;
using Fenrinia.Modules.AppSync;

namespace Fenrinia.Droid.Modules.Polls.Detail
{
	public class Fragment : BaseFragment
	{
		ListView ListView;
		/// <summary>
		/// Filled by the adapter's ItemClick. It lives here, not in the adapter, because a new
		/// adapter is created on every redraw and the answers must survive navigation.
		/// </summary>
		public List<PollOptionItem> Answers { get; private set; }
		int CurrentIndex;
		/// <summary>
		/// Set by the adapter: true once the current question has an answer. Next checks it before
		/// moving on.
		/// </summary>
		public bool OptionSelected;
		SwipeRefreshLayout SwipeRefresh;
		Adapter Adapter;
		TextView questionTitleTextView, questionPositionTextView;
		Poll Poll;

		public Fragment(Activity baseActivity, Poll poll) : base(baseActivity)
		{
			Poll = poll;
			Answers = new List<PollOptionItem>();
		}

		public override void OnResume()
		{
			base.OnResume();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.poll_detail, container, false);
			ListView = view.FindViewById<ListView>(Resource.Id.listView);

			var question = Poll.PollQuestions[CurrentIndex];
			var header = inflater.Inflate(Resource.Layout.poll_question_header, ListView, false);
			var pollTitle = header.FindViewById<TextView>(Resource.Id.textView);
			questionTitleTextView = header.FindViewById<TextView>(Resource.Id.textViewTitle);
			questionPositionTextView = header.FindViewById<TextView>(Resource.Id.textViewPosition);
			pollTitle.Text = Poll.Title;
			questionTitleTextView.Text = question.Text;
			// The index is zero-based, so the first of three questions reads "1 / 3".
			questionPositionTextView.Text = CurrentIndex + 1 + " / " + Poll.PollQuestions.Count;
			// Passing false makes the header unselectable, and it also shifts adapter positions by
			// one, which the adapter's ItemClick corrects for.
			ListView.AddHeaderView(header, null, false);
			Adapter = new Adapter(this, question);
			ListView.Adapter = Adapter;
			ListView.ItemClick += Adapter.ItemClick;
			ListView.VerticalScrollBarEnabled = false;
			ListView.ChoiceMode = ChoiceMode.Single;

			SwipeRefresh = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayout);
			SwipeRefresh.Refresh += SwipeRefresh_Refresh;

			var next_button = view.FindViewById<Button>(Resource.Id.button);
			var previous_button = view.FindViewById<Button>(Resource.Id.buttonPrevious);
			previous_button.Text = GetText(Resource.String.label_previous);

			// BOTÃO ANTERIOR
			if (CurrentIndex == 0)
			{
				previous_button.Enabled = false;
				previous_button.Visibility = ViewStates.Gone;
			}


			// BOTÃO PROXIMA QUESTÃO
			next_button.Text = GetText(Resource.String.label_next);
			// On the last question the same button becomes the accept button, and its click
			// handler below takes the submit branch.
			if (CurrentIndex == Poll.PollQuestions.Count - 1)
			{
				next_button.Text = GetText(Resource.String.label_accept);
			}

			next_button.Click += (object sender, EventArgs e) =>
			{
                if (!OptionSelected)
                {
                    Toast.MakeText(BaseActivity, GetText(Resource.String.marque_uma_opcao), ToastLength.Short).Show();
                    return;
                }

				// Última Questão
				if (CurrentIndex == Poll.PollQuestions.Count - 1)
				{

					var builder = new AlertDialog.Builder(BaseActivity);
					builder.SetTitle(GetText(Resource.String.poll));
					builder.SetMessage(Poll.Title);
					// The answers are sent only after the user confirms in this dialog; Cancel
					// just closes it.
					builder.SetPositiveButton(GetText(Resource.String.label_accept), async (v, d) =>
					{
						BaseActivity.ShowDialog("");

						// Every answer is flattened to a pair of option id and question id.
						// Because Answers keeps one entry per answered question, the post holds
						// one response per question.
						var postModel = new PostModel()
						{
							PollId = Poll.PollId,
							Responses = Answers.Select(x => new PostItemModel()
							{
								PollOptionId = x.Entity.PollOptionId,
								PollQuestionId = x.Entity.PollQuestion.PollQuestionId
							}).ToList()
						};

						await new WebApiRequest<Raw>("api/resident/polls", postModel, "POST")
						{
							OK = response =>
							{
								App.Instance.DataBag.Polls.Remove(Poll);
								response.Cook();

								var intent = new Intent(BaseActivity, typeof(Fenrinia.Droid.Modules.Polls.Activity));
								// Clearing the task makes the poll list the new root, so Back
								// cannot return to the finished poll.
								intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
								BaseActivity.StartActivity(intent);
								Toast.MakeText(BaseActivity, Resource.String.msg_sent_poll_success, ToastLength.Short).Show();

								var intentDetail = new Intent(BaseActivity, typeof(Fenrinia.Droid.Modules.Polls.Status.Detail.Activity));
								intentDetail.PutExtra("Id", Poll.PollId);
								BaseActivity.StartActivity(intentDetail);
								BaseActivity.Finish();
							},
							KO = response =>
							{
								// On failure only the progress dialog is closed; Answers and the
								// index stay as they were, so the user can confirm again.
								BaseActivity.DismissDialog();
							}
						}.Load();
					});
					builder.SetNegativeButton(GetText(Resource.String.label_cancel), (senderAlert, args) => { });
					builder.Create().Show();
					return;
				}

				// Próxima Questão
				CurrentIndex += 1;
				previous_button.Enabled = true;
				previous_button.Visibility = ViewStates.Visible;
				UpdateFragment();
			};

			previous_button.Click += (object sender, EventArgs e) =>
			{
				// Going back needs no answer check; the earlier question's saved answer is
				// restored from Answers when its view is rebuilt.
				CurrentIndex -= 1;
				UpdateFragment();
			};

			return view;
		}

		async void SwipeRefresh_Refresh(object sender, EventArgs e)
		{
			
			await new WebApiGet<CommunicationsOutput>("api/v2/resident/sync/communications")
			{
				OK = response =>
				{
					SwipeRefresh.Refreshing = false;
					// UpdateFragment then rebuilds the view from Poll, the object this fragment
					// holds, at the same CurrentIndex.
					App.Instance.DataBag.UpdateCommunications(response);
					UpdateFragment();
					Toast.MakeText(BaseActivity, Resource.String.msg_sync_success, ToastLength.Short).Show();
				},
				KO = error =>
				{
					SwipeRefresh.Refreshing = false;
					Toast.MakeText(BaseActivity, Resource.String.msg_sync_error, ToastLength.Short).Show();
				}
			}.Load();
		}


		/// <summary>
		/// Detaching and reattaching destroys and recreates this fragment's view, which re-runs
		/// OnCreateView with the current CurrentIndex while keeping fields such as Answers.
		/// </summary>
		void UpdateFragment()
		{
			FragmentTransaction fragTransaction = FragmentManager.BeginTransaction();
			fragTransaction.Detach(this);
			fragTransaction.Attach(this);
			fragTransaction.Commit();
		}
    }
}
