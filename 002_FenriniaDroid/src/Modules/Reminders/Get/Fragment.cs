/*
 * Fills the reminder form layout in read-only mode for one reminder passed in by the activity. The
 * send bar is hidden and the date field is disabled. The type and periodicity rows get the
 * reminder's values appended to their text. The free-text "other" row appears only for custom
 * reminders, where it shows the reminder's title. Helpers come in hide/show pairs that toggle the
 * same five views.
 */
namespace Fenrinia.Droid.Modules.Reminders.Get
{
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Domain;
    using System;
    using Fenrinia.Core;

    public class Fragment : BaseFragment, TimePickerDialog.IOnTimeSetListener
    {
        /// <summary>
        /// This is the reminder being displayed; every setter reads from it.
        /// </summary>
        private ResidentAlert Reminder;
        
        public TextView DateTextView { get;  set; }
        public DateTime? ReserveDate { get; set; }

        public global::Android.Support.V7.Widget.SwitchCompat ShareReminderSpinner { get; set; }

        public int Year { get; set; }
        public int Day { get; set; }
        public int Month { get; set; }

        public Fragment(BaseActivity baseActivity, ResidentAlert reminder) : base(baseActivity)
        {
            Reminder = reminder;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.post_reminder_detail_layout, container, false);

            var residentAdapter = new ResidentAdapter(this);

            var now = App.Instance.GetNow();

            DateTextView = view.FindViewById<TextView>(Resource.Id.DateTextView);

            // SetTime must run after DateTextView is looked up, because it writes into that view.
            SetTime();
            // The send bar is hidden because this screen only displays data.
            hideSendButtonBar(view);
            hideOtherReminderType(view);
            setReminderType(view);
            setPeriodicityOption(view);

            return view;
        }

        /// <summary>
        /// The layout is shared with the create form, so the send button row has to be hidden here.
        /// </summary>
        public void hideSendButtonBar(View view)
        {
            var senButtonLayout = view.FindViewById<LinearLayout>(Resource.Id.sendButonLayout);
            senButtonLayout.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// These five views form the custom-title row; showOtherReminderType makes the same ones
        /// visible again.
        /// </summary>
        public void hideOtherReminderType(View view)
        {
            var otherReminderLabel = view.FindViewById<TextView>(Resource.Id.OtherReminderLabel);
            otherReminderLabel.Visibility = ViewStates.Gone;
            var otherReminder = view.FindViewById<TextView>(Resource.Id.OtherReminder);
            otherReminder.Visibility = ViewStates.Gone;
            var pencil = view.FindViewById<ImageView>(Resource.Id.pencil);
            pencil.Visibility = ViewStates.Gone;
            var separator = view.FindViewById<View>(Resource.Id.separator);
            separator.Visibility = ViewStates.Gone;
            var bar = view.FindViewById<LinearLayout>(Resource.Id.otherReminderLayout);
            bar.Visibility = ViewStates.Gone;
        }
        public void showOtherReminderType(View view)
        {
            var otherReminderLabel = view.FindViewById<TextView>(Resource.Id.OtherReminderLabel);
            otherReminderLabel.Visibility = ViewStates.Visible;
            var otherReminder = view.FindViewById<TextView>(Resource.Id.OtherReminder);
            otherReminder.Visibility = ViewStates.Visible;
            // For custom reminders, the title holds the user's own text, so it is shown in the
            // "other" field.
            otherReminder.Text = Reminder.Title;

            var pencil = view.FindViewById<ImageView>(Resource.Id.pencil);
            pencil.Visibility = ViewStates.Visible;
            var separator = view.FindViewById<View>(Resource.Id.separator);
            separator.Visibility = ViewStates.Visible;
            var bar = view.FindViewById<LinearLayout>(Resource.Id.otherReminderLayout);
            bar.Visibility = ViewStates.Visible;
        }

        public void setReminderType(View view)
        {
            var reminderType = view.FindViewById<TextView>(Resource.Id.NotificationTypeSpinner);
            // The value is appended with +=, so the layout's existing text stays in front of it.
            // Custom types show the localized "other" string, and all other types show
            // GetReminderType().
            reminderType.Text += Reminder.ResidentAlertType == ResidentAlertTypes.Custom ? GetText(Resource.String.other):Reminder.GetReminderType();

            if (Reminder.ResidentAlertType == ResidentAlertTypes.Custom)
            {
                showOtherReminderType(view);
            }
        }

        public void setPeriodicityOption(View view)
        {
            var reminderPeriodicity = view.FindViewById<TextView>(Resource.Id.PeriodicitySpinnet);
            // The value is appended after whatever text the layout already holds, just like the
            // type row.
            reminderPeriodicity.Text += Reminder.GetTitle();
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // Combines the stored Year, Month and Day with the picked hour and minute; seconds are
            // always 0.
            ReserveDate = new DateTime(Year, Month, Day, hourOfDay, minute, 0);
            DateTextView.Text = ReserveDate.Value.ToString("dd - MMMM - yyyy HH:mm", App.Instance.Culture);
        }

        private void Option_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
        }

        public void SetTime()
        {
            // The copy keeps the schedule only down to the minute. For example, 10:30:45 becomes
            // 10:30:00 before it is formatted.
            ReserveDate = new DateTime(Reminder.ScheduleDate.Year, Reminder.ScheduleDate.Month, Reminder.ScheduleDate.Day, Reminder.ScheduleDate.Hour, Reminder.ScheduleDate.Minute, 0);
            DateTextView.Text = ReserveDate.Value.ToString("dd - MMMM - yyyy HH:mm", App.Instance.Culture);
            // Disabling the field keeps this detail view from opening any date editing.
            DateTextView.Enabled = false;
        }
    }
}
