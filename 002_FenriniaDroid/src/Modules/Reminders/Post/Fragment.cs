/*
 * Builds the form that creates a new reminder. Two spinners set ReminderType, ReminderTitle and
 * Periodicity from their positions. Tapping the date field opens a date picker and then a time
 * picker. OnTimeSet stores ScheduleDate and is what enables the send button. When sharing is
 * switched on, residents can be picked from a list. Send checks the title and posts a PostModel.
 * On success it cooks the returned Raw and closes the activity.
 */
namespace Fenrinia.Droid.Modules.Reminders.Post
{
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Com.Wdullaer.Materialdatetimepicker.Date;
    using Domain;
    using System;
    using Fenrinia.Core;
    using Fenrinia.Modules.Residents.Alerts;

    public class Fragment : BaseFragment, TimePickerDialog.IOnTimeSetListener
    {        
		private ListView ListView;
        private Button SendButton;
        /// <summary>
        /// This is the title that gets sent. It comes from the type array or from the custom field,
        /// depending on the selected type.
        /// </summary>
        private string ReminderTitle;
        public LinearLayout ShareReminderLayout;
        private Spinner spinner;

        public EditText DateTextView { get; set; }

        public PeriodicityTypes Periodicity { get; set; }
        public ResidentAlertTypes ReminderType { get; set; }
        public DateTime? ScheduleDate { get; set; }

        /// <summary>
        /// Loaded from the same array resource as the type spinner's adapter, so a spinner position
        /// indexes the matching title.
        /// </summary>
        private string[] ReminderTitles { get; set; }

        public EditText CustomReminderTitle { get; set; }

        public TextView CustomReminderTitleLabel { get; set; }

        public global::Android.Support.V7.Widget.SwitchCompat ShareReminderSpinner { get; set; }

        public int Year { get; set; }
        public int Day { get; set; }
        public int Month { get; set; }

        public Fragment(BaseActivity baseActivity) : base(baseActivity)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.post_reminder_notifacion_layout, container, false);
            ReminderTitles = Resources.GetStringArray(Resource.Array.notifications_types_array);

            var adapter = new ResidentAdapter(this);

            // The spinners are wired before the send handler is attached; setReminderTypes also
            // gives ReminderTitle its first value.
            setReminderTypes(view);
            setPeriodicityOptions(view);

            DateTextView = view.FindViewById<EditText>(Resource.Id.DateTextView);
            SendButton = view.FindViewById<Button>(Resource.Id.SendButton);
            var sendEmailSwitch = view.FindViewById<global::Android.Support.V7.Widget.SwitchCompat>(Resource.Id.SendEmailSwitch);
            var alwaysNotifyMe = view.FindViewById<global::Android.Support.V7.Widget.SwitchCompat>(Resource.Id.switchAlwaysNotifyMe);
            ShareReminderLayout = view.FindViewById<LinearLayout>(Resource.Id.ShareReminderLayout);

            // Notify-me is forced on and locked, so the user cannot turn it off.
            alwaysNotifyMe.Checked = true;
            alwaysNotifyMe.Enabled = false;

            var now = App.Instance.GetNow();

            var datePickerDialog = new Com.Wdullaer.Materialdatetimepicker.Date.DatePickerDialog();

            datePickerDialog.SetTitle(GetText(Resource.String.select_date));
            // Only the current year and the next two can be chosen; for example, a current year Y
            // allows Y to Y+2.
            datePickerDialog.SetYearRange(now.Year, now.Year + 2);

            // Send stays disabled until OnTimeSet runs, so ScheduleDate.Value is set by the time
            // the send handler reads it.
            SendButton.Enabled = false;

            DateTextView.Click += (a, e) =>
            {
                datePickerDialog.Show(FragmentManager, "DatePickerFragment");
            };

            datePickerDialog.DateSet += (sender, e) =>
            {
                Year = e.P1;
                // The picker reports months from 0, so January arrives as 0 and is stored as 1,
                // ready for DateTime.
                Month = e.P2 + 1;
                Day = e.P3;

                // The time picker opens at the current hour and minute, in 24-hour format. Its
                // result goes to this fragment's OnTimeSet.
                var timeDialog = new TimePickerDialog(
                    this.BaseActivity, this,
                    now.Hour, now.Minute, true
                );

                timeDialog.SetTitle(GetText(Resource.String.select_time));
timeDialog.Show();
            };

ListView = view.FindViewById<ListView>(Resource.Id.ContactList);
ListView.ItemClick += adapter.ReminderRow_Click;
ListView.VerticalScrollBarEnabled = false;

ShareReminderSpinner = view.FindViewById<global::Android.Support.V7.Widget.SwitchCompat>(Resource.Id.shareReminder);

// With no residents there is nothing to share with, so the whole share section is hidden and the
// switch is never wired.
if (App.Instance.DataBag.Residents.Count == 0)
{
    ShareReminderLayout.Visibility = ViewStates.Gone;
}
else
{
    ShareReminderSpinner.CheckedChange += (a, e) =>
    {
        // The resident list is only filled while sharing is on; detaching the adapter clears the
        // list from view and the choice.
        if (ShareReminderSpinner.Checked)
            ListView.Adapter = adapter;
        else
        {
            ListView.Adapter = null;
            adapter.SelectedResidentIds.Clear();
        }
    };
}

CustomReminderTitleLabel = view.FindViewById<TextView>(Resource.Id.CustomReminderTitleLabel);
CustomReminderTitleLabel.Visibility = ViewStates.Gone;
CustomReminderTitle = view.FindViewById<EditText>(Resource.Id.CustomReminderTitle);
CustomReminderTitle.Visibility = ViewStates.Gone;

SendButton.Click += async (a, e) =>
{
    BaseActivity.ShowDialog("");
    // This rejects a custom type whose field is still empty or only whitespace.
    if (string.IsNullOrWhiteSpace(ReminderTitle))
    {
        BaseActivity.DismissDialog();
        ShowAlert("Error", GetText(Resource.String.error_title), "");
        return;
    }

    // The button stays in its loading state until the awaited request below finishes.
    LoadingButton(SendButton);
    var model = new PostModel()
    {
        ResidentAlertType = ReminderType,
        Periodicity = Periodicity,
        ScheduleDate = ScheduleDate.Value,
        SendEmail = sendEmailSwitch.Checked,
        Title = ReminderTitle,
        Residents = adapter.SelectedResidentIds
    };

    await new WebApiRequest<Raw>("api/resident/alerts", model, "POST")
    {
        OK = (Raw result) =>
        {
            result.Cook();
            Toast.MakeText(BaseActivity, GetText(Resource.String.saved_success), ToastLength.Short).Show();
            BaseActivity.Finish();
        },
        KO = (string error) =>
        {
            BaseActivity.DismissDialog();
            ShowAlert("Error", error, "");
        }
    }.Load();

    // This runs after the await in both outcomes, so the button is restored after a success or a
    // failure.
    UnloadingButton(SendButton, GetText(Resource.String.send));
};

CustomReminderTitle.TextChanged += (a, e) =>
{
    // The text is copied on every keystroke, so ReminderTitle follows the field while the custom
    // type is selected.
    ReminderTitle = CustomReminderTitle.Text;
};

return view;
        }

        public void setReminderTypes(View view)
        {
            var reminderTypes = view.FindViewById<Spinner>(Resource.Id.NotificationTypeSpinner);
            reminderTypes.ItemSelected += (a, e) =>
            {
                // The spinner position is cast straight to the enum, which relies on the array
                // order matching the enum values.
                ReminderType = (ResidentAlertTypes)reminderTypes.SelectedItemPosition;

                if (ReminderType == ResidentAlertTypes.Custom)
                {
                    CustomReminderTitleLabel.Visibility = ViewStates.Visible;
                    CustomReminderTitle.Visibility = ViewStates.Visible;
                    // Choosing OTHER takes the title from its field, so a title left from an earlier
                    // type cannot be sent; an empty field has to be typed in.
                    ReminderTitle = CustomReminderTitle.Text;
                }
                else
                {
                    CustomReminderTitleLabel.Visibility = ViewStates.Gone;
                    CustomReminderTitle.Visibility = ViewStates.Gone;
                    // Non-custom types use the spinner's own text as the title.
                    ReminderTitle = ReminderTitles[reminderTypes.SelectedItemPosition];
                }
            };
            var adapter = ArrayAdapter.CreateFromResource(BaseActivity, Resource.Array.notifications_types_array, Android.Resource.Layout.SimpleSpinnerItem);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            reminderTypes.Adapter = adapter;
            // The form starts with the second entry (position 1) selected. The next line sets its
            // title right away, so a title exists before any selection event.
            reminderTypes.SetSelection(1);
            ReminderTitle = ReminderTitles[reminderTypes.SelectedItemPosition];
        }

        public void setPeriodicityOptions(View view)
        {
            spinner = view.FindViewById<Spinner>(Resource.Id.PeriodicitySpinnet);
            spinner.ItemSelected += (a, e) =>
            {
                // Like the type spinner, the position maps directly onto PeriodicityTypes.
                Periodicity = (PeriodicityTypes)spinner.SelectedItemPosition;
            };
            var adapter = ArrayAdapter.CreateFromResource(BaseActivity, Resource.Array.notifications_periodicity_array, Android.Resource.Layout.SimpleSpinnerItem);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            spinner.Adapter = adapter;
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            // Picking a time is the only thing that enables send, and the date must be chosen
            // first to reach this dialog.
            SendButton.Enabled = true;
            // Year, Month and Day come from the DateSet handler, and seconds are set to 0.
            ScheduleDate = new DateTime(Year, Month, Day, hourOfDay, minute, 0);
            DateTextView.Text = ScheduleDate.Value.ToString("dd - MMMM - yyyy HH:mm", App.Instance.Culture);
        }
    }
}
