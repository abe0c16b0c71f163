/*
 * Lists the DataBag's residents as checkbox rows and tracks the picked ones in
 * SelectedResidentIds. GetView draws each row's check state from that list. ReminderRow_Click
 * flips the tapped row's checkbox and adds or removes that resident's id, so recycled rows and the
 * id list stay in step. The checkbox itself takes no touches, so taps reach the list's item click
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Domain;

namespace Fenrinia.Droid.Modules.Reminders
{
    public class ResidentAdapter : BaseAdapter<Resident>
    {
        List<Resident> Residents;
        BaseFragment Fragment;
        CheckBox checkbox;

        public List<int> SelectedResidentIds { get; set; }

        public EditText DateTextView { get; set; }

        public DateTime? ReserveDate { get; set; }

        public SwitchCompat ShareReminderSpinner { get; set; }

        public int Year { get; set; }

        public int Day { get; set; }

        public int Month { get; set; }

        public ResidentAdapter(BaseFragment fragment)
        {
            // The selection starts empty for each new adapter.
            SelectedResidentIds = new List<int>();
            Fragment = fragment;
            // Residents is a snapshot taken when the adapter is built, and its order is the
            // DataBag's order.
            Residents = Fenrinia.Core.App.Instance.DataBag.Residents.ToList();
        }

        public override long GetItemId(int position)
        {
            // Item ids are the residents' ResidentId rather than their positions.
            return Residents[position].ResidentId;
        }

        public override int Count
        {
            get
            {
                return Residents.Count;
            }
        }

        public override Resident this[int position]
        {
            get
            {
                return Residents[position];
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            // A recycled view is filled again, so it shows the name and check state of this
            // position's resident.
            if (view == null)
            {
                view = Fragment.BaseActivity.LayoutInflater.Inflate(Resource.Layout.row_checkbox, null);
            }

            var resident = Residents[position];
            var nameView = view.FindViewById<TextView>(Resource.Id.value);
            // The checkbox field holds whichever row was drawn last. The click handler looks up
            // the tapped row's own checkbox instead.
            checkbox = view.FindViewById<CheckBox>(Resource.Id.checkbox);

            nameView.Text = resident.User.FullName.ToString();
            // The check state comes from SelectedResidentIds, not from the recycled view, so a
            // reused row cannot carry over another resident's tick.
            checkbox.Checked = SelectedResidentIds.Contains(resident.ResidentId);
            // Without focus or clicks on the checkbox, a tap falls through to the row, so
            // ItemClick fires and ReminderRow_Click is the only place the selection changes.
            checkbox.Focusable = false;
            checkbox.FocusableInTouchMode = false;
            checkbox.Clickable = false;

            return view;
        }

        /// <summary>
        /// Toggles the picked row's checkbox and keeps its resident among SelectedResidentIds while checked.
        /// </summary>
        public void ReminderRow_Click(object sender, AdapterView.ItemClickEventArgs e)
        {
            var resident = Residents[e.Position];
            var checkbox = e.View.FindViewById<CheckBox>(Resource.Id.checkbox);

            // The tapped view's checkbox is flipped first, and its new state decides whether the
            // id is added or removed.
            checkbox.Checked = !checkbox.Checked;
            if (checkbox.Checked) SelectedResidentIds.Add(resident.ResidentId);
            else SelectedResidentIds.Remove(resident.ResidentId);
        }
    }
}
