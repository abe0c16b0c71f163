/*
 * Shows a poll's results as an expandable list: each question is a group header, and each of its
 * options is a child row with a progress bar, a percentage and a vote count. All data is read
 * straight from the Poll object passed in. UpdateData swaps in a new poll and asks the list to
 * redraw. Groups expand themselves as they are drawn, and children cannot be selected, so the list
 * is display-only.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Domain;
using Java.Lang;
using Fenrinia.Droid.Modules.Polls.Status.Detail;

namespace Fenrinia.Droid.Modules.Polls.Status.Detail
{
	public class Adapter : BaseExpandableListAdapter
	{
		Dictionary<BalanceEntryCategory, List<BalanceEntry>> Categories;
		Fragment Fragment;
		Poll Poll;

		public Adapter(Poll poll, Fragment fragment)
		{
			Fragment = fragment;
			Poll = poll;
		}

		public void UpdateData(Poll poll)
		{
			Poll = poll;
			NotifyDataSetChanged();
		}

		public override int GroupCount
		{
			get
			{
				// The group count comes from the poll's Questions value, while the views and ids
				// below index into PollQuestions by position.
				return Poll.Questions;
			}
		}

		public override int GetChildrenCount(int groupPosition)
		{
			return Poll.PollQuestions[groupPosition].PollOptions.Count;
		}

		public override bool HasStableIds
		{
			get
			{
				return false;
			}
		}

		public override Object GetChild(int groupPosition, int childPosition)
		{
			return null;
		}

		public override long GetChildId(int groupPosition, int childPosition)
		{
			// Option and question ids serve as row ids, but HasStableIds is false, so the list
			// does not rely on them staying the same between data changes.
			return Poll.PollQuestions[groupPosition].PollOptions[childPosition].PollOptionId;
		}

		public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
		{
			var option = Poll.PollQuestions[groupPosition].PollOptions[childPosition];

			if (convertView == null)
			{
				convertView = Fragment.BaseActivity.LayoutInflater.Inflate(Resource.Layout.poll_answer_option, null);
			}

			var textName = convertView.FindViewById<TextView>(Resource.Id.textName);
			var textPercentage = convertView.FindViewById<TextView>(Resource.Id.textPercentage);
			var progressBar = convertView.FindViewById<ProgressBar>(Resource.Id.progressBar);
			var textVotesTotal = convertView.FindViewById<TextView>(Resource.Id.textVotesTotal);

			// The cast to int truncates: an option at 42.7 percent fills 42 of the bar's 100
			// steps, while the text beside it shows "42.7%".
			progressBar.Progress = (int)option.VotesPercentage;
			progressBar.Max = 100;
			textPercentage.Text = option.VotesPercentage + "%";
			textName.Text = option.Text;
			// The count is joined to a localized label, for example 12 votes becomes "12 "
			// followed by that label's text.
			textVotesTotal.Text = option.VotesTotal + " " + Fragment.GetText(Resource.String.label_votes);

			return convertView;
		}

		public override Object GetGroup(int groupPosition)
		{
			return null;
		}

		public override long GetGroupId(int groupPosition)
		{
			return Poll.PollQuestions[groupPosition].PollQuestionId;
		}

		public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
		{
			// Get the current item
			var question = Poll.PollQuestions[groupPosition];

			if (convertView == null)
			{
				convertView = Fragment.Activity.LayoutInflater.Inflate(Resource.Layout.poll_question_header, null);
			}

			// Automatically show group / expand
			var listView = (ExpandableListView)parent;
			// Expanding the group every time its header is drawn keeps all questions open, so the
			// user never has to tap a header to see its options.
			listView.ExpandGroup(groupPosition);

			var questionHeader = convertView.FindViewById<TextView>(Resource.Id.textViewTitle);
			questionHeader.Text = question.Text;
			return convertView;
		}

		public override bool IsChildSelectable(int groupPosition, int childPosition)
		{
			return false;
		}

		public void ChildClick(object sender, ExpandableListView.ChildClickEventArgs e)
		{
		}
	}
}
