/*
 * Shows the options of one poll question as a checkable list and records the user's pick in the
 * owning fragment's shared Answers list. The constructor rebuilds the selection state from Answers
 * each time the fragment recreates its view, and sets the fragment's OptionSelected flag, which
 * gates the Next button. A row click swaps out any earlier answer to the same question, so Answers
 * holds at most one option per question.
 */
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using Domain;
using Java.Lang;
using Fenrinia.Core;
using Android.Content;

namespace Fenrinia.Droid.Modules.Polls.Detail
{
	public class Adapter : BaseAdapter<PollOptionItem>
	{
		PollOptionSelection Selection;
		Fragment Fragment;

		public Adapter(Fragment fragment, PollQuestion pollQuestion)
		{
			Fragment = fragment;
            // Cleared first so that a question with no saved answer blocks Next until an option is
            // tapped.
            Fragment.OptionSelected = false;

			Selection = new PollOptionSelection();
			foreach(var option in pollQuestion.PollOptions)
			{
				// Matches by option id, so an option answered before navigating away shows as
				// checked again when the question is redrawn.
				var selected = Fragment.Answers.Any(x => x.Entity.PollOptionId == option.PollOptionId);
				if (selected)
				{
					Fragment.OptionSelected = selected;
				}
				var item = new PollOptionItem(option, selected);
				Selection.Items.Add(item);
			}
		}

		public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
            Fragment.OptionSelected = true;
			// The fragment adds a non-selectable header view to the list, which shifts row
			// positions by one: tapping the first option gives position 1, which maps to Items[0].
			var item = Selection.Items[e.Position - 1];
			// SingleOrDefault throws if Answers ever held two options for one question, so the
			// remove-then-add below must keep one entry per question; if there is no earlier
			// answer, null is passed to Remove, which then removes nothing.
			var previousAnswer = Fragment.Answers.SingleOrDefault(x => x.Entity.PollQuestion.PollQuestionId == item.Entity.PollQuestion.PollQuestionId);
			Fragment.Answers.Remove(previousAnswer);
			var newItem = new PollOptionItem(item.Entity, true);
			Fragment.Answers.Add(newItem);
            Selection.ToggleSelect(item.Entity);
            NotifyDataSetChanged();
		}

        public override int Count
        {
            get
            {
                return Selection.Items.Count;
            }
        }

        public override PollOptionItem this[int position]
        {
            get
            {
                return Selection.Items[position];
            }
        }

        public override Object GetItem(int position)
        {
            return base.GetItem(position);
        }

        public override long GetItemId(int position)
        {
            return Selection.Items[position].Entity.PollOptionId;
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            if (view == null)
            {
                view = Fragment.BaseActivity.LayoutInflater.Inflate(Resource.Layout.poll_answer_header, null);
            }

			var item = Selection.Items[position];

            var check = view.FindViewById<CheckBox>(Resource.Id.checkBox);
            var textView = view.FindViewById<TextView>(Resource.Id.textView);
            textView.Text = item.Entity.Text;
			check.Checked = item.Selected;
            // A focusable checkbox inside a list row would take the touch, and the list's
            // ItemClick would not fire.
            check.Focusable = false;
            check.FocusableInTouchMode = false;

            return view;
        }
    }
}
