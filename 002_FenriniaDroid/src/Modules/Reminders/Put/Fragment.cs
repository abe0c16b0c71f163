/*
 * Edits an existing reminder and sends it to the web API with PUT. OnCreateView fills the form
 * from the ResidentAlert passed in: the type spinner, a free-text field for a custom type, the
 * periodicity spinner, the email switch, and the scheduled date through SetTime. Picking a date
 * opens a time picker, and OnTimeSet combines both into ReserveDate. Spinner handlers keep
 * ReminderTypeDescription and PeriodicityType in step with the selection. PostReminderRequest
 * reads all of these fields, then builds a local Raw copy, and with ClearTop goes back to the
 * reminders list.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Wdullaer.Materialdatetimepicker.Date;
using Domain;
using Fenrinia.Core;
using Fenrinia.Modules.Residents.Alerts;
using Fenrinia.Modules.Warranties;
using DatePickerDialog = Com.Wdullaer.Materialdatetimepicker.Date.DatePickerDialog;

namespace Fenrinia.Droid.Modules.Reminders.Put
{
    /// <summary>
    /// Implements the time-set listener, so the TimePickerDialog opened after a date is chosen
    /// calls OnTimeSet on this fragment.
    /// </summary>
    public class Fragment : BaseFragment, TimePickerDialog.IOnTimeSetListener, Android.Runtime.IJavaObject, IDisposable
	{

		public EditText DateTextView { get; set; }

		public DateTime? ReserveDate { get; set; }

		public SwitchCompat ShareReminderSpinner { get; set; }

		/// <summary>
		/// Year, Month and Day hold the picked date until OnTimeSet adds the time. Month is stored
		/// 1-based.
		/// </summary>
		public int Year { get; set; }

		public int Day { get; set; }

		public int Month { get; set; }

		public EditText OtherReminderType { get; set; }

		public TextView OtherReminderTypeText { get; set; }

		public Button SendReminder { get; set; }

		/// <summary>
		/// The reminder being edited. Its id, type and expiry state pass through unchanged into the
		/// request and the local copy.
		/// </summary>
		private Domain.ResidentAlert Reminder;

		/// <summary>
		/// The text of the selected type row, used as the title unless the custom-type field is
		/// visible.
		/// </summary>
		private string ReminderTypeDescription;

        /// <summary>
        /// Starts from the reminder's periodicity and is then changed only by
        /// PeriodicityOption_ItemSelected for spinner ids 0 to 3.
        /// </summary>
        private PeriodicityTypes PeriodicityType;

		private SwitchCompat email, notification;

		private Spinner spinner;

		public Fragment(BaseActivity baseActivity, ResidentAlert reminder) : base(baseActivity)
		{
			Reminder = reminder;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{

			var view = inflater.Inflate(Resource.Layout.fragment_modify_reminder, container, false);

			new ResidentAdapter(this);

			// Hiding comes first so that setReminderType can show the custom-type field again for
			// custom reminders. setAcceptSwitch assigns email, which PostReminderRequest reads.
			hideOtherReminderType(view);
			setReminderType(view);
			setPeriodicityOption(view);
			setAcceptSwitch(view);

			var now = Fenrinia.Core.App.Instance.GetNow();
			var datePickerDialog = new DatePickerDialog();
			datePickerDialog.SetTitle(GetText(Resource.String.text1294));
			// Only a three-year range starting at the current year can be picked.
			datePickerDialog.SetYearRange(now.Year, now.Year + 2);
			var responsible = view.FindViewById<Spinner>(Resource.Id.responsible);
			responsible.Enabled = false;


			DateTextView = view.FindViewById<EditText>(Resource.Id.user_date);
			// SetTime needs DateTextView, assigned just above. It fills ReserveDate from the
			// reminder, so saving without picking a new date keeps the old schedule and
			// ReserveDate.Value always has a value.
			SetTime();

			DateTextView.Click += (a, e) =>
			{
				datePickerDialog.Show(FragmentManager, "DatePickerFragment");

			};

			datePickerDialog.DateSet += (object sender, DatePickerDialog.DateSetEventArgs e) =>
				{
					Year = e.P1;
					// The picker reports a zero-based month, so 0 (January) becomes 1, as DateTime
					// expects.
					Month = e.P2 + 1;
					Day = e.P3;

					// The time picker opens at the current hour and minute, not the reminder's,
					// and uses 24-hour mode.
					var timePicker = new TimePickerDialog(this.BaseActivity, this, now.Hour, now.Minute, true);
					timePicker.SetTitle(GetText(Resource.String.text365));
                    timePicker.Show();
				};

			//Agregamos la opcion de "Otro" en caso de que la opción de tipo de recordatorio sea "Otro"
			OtherReminderTypeText = view.FindViewById<TextView>(Resource.Id.other_reminer_label);
			// These start hidden. RememberType_ItemSelected shows them again whenever the selected
			// type reads "Otro".
			OtherReminderTypeText.Visibility = ViewStates.Gone;
			OtherReminderType = view.FindViewById<EditText>(Resource.Id.other_reminder_type);
			OtherReminderType.Visibility = ViewStates.Gone;

			SendReminder = view.FindViewById<Button>(Resource.Id.send_reminder);
			SendReminder.Click += async (a, e) => await PostReminderRequest();

			return view;
		}

		async Task PostReminderRequest()
		{
			// The progress dialog stays up until one of the two callbacks dismisses it.
			BaseActivity.ShowDialog("");

			// A visible custom-type field means the user's own text is the title; otherwise the
			// selected type's label is used.
			var title = OtherReminderType.Visibility == ViewStates.Visible ? OtherReminderType.Text : ReminderTypeDescription;
			var request = new PutModel() { ResidentAlertId = Reminder.ResidentAlertId, Title = title,
				ScheduleDate = ReserveDate.Value, Periodicity = PeriodicityType, SendEmail = email.Checked };
			
			await new WebApiRequest<bool>("api/resident/alerts/", request, "PUT")
			{

				OK = (bool raw) =>
				{
						// The local Raw copy is built from the values just sent plus the old
						// reminder's type and expiry, with the session id as ResidentId, and Cook
						// is called on it before the dialog closes.
						new Fenrinia.Modules.Residents.Alerts.Raw()
                        {
                            ResidentAlertId = Reminder.ResidentAlertId,
                            ResidentAlertType = Reminder.ResidentAlertType,
                            Title = title,
                            Periodicity = PeriodicityType,
                            ScheduleDate = ReserveDate.Value,
                            SendEmail= email.Checked,
                            IsExpired = Reminder.IsExpired,
                            ResidentId = App.Instance.CurrentSession.SessionId
                        }
                        .Cook();

					BaseActivity.DismissDialog();
					Toast.MakeText(this.BaseActivity, GetText(Resource.String.text1992), ToastLength.Long).Show();

                    // ClearTop means that if the list activity is already on the back stack, the
                    // screens above it, this edit screen included, are removed instead of a second
                    // list being stacked.
                    Task.Factory.StartNew(() =>
                    {
                        Intent activity = new Intent(this.BaseActivity, typeof(Reminders.Activity));
                        activity.SetFlags(ActivityFlags.ClearTop);
                        StartActivity(activity);
                    });


				},
				KO = (error) =>
				{
					BaseActivity.DismissDialog();
					// The error text from the request is shown in an alert, and the form stays
					// filled in for another try.
					ShowAlert("Error", error, "");
				}

			}
			.Load();

		}

		public void hideOtherReminderType(View view) {
			TextView other_reminer_label = view.FindViewById<TextView>(Resource.Id.other_reminer_label);
			other_reminer_label.Visibility = ViewStates.Gone;
            EditText other_reminder_type = view.FindViewById<EditText>(Resource.Id.other_reminder_type);
			other_reminder_type.Visibility = ViewStates.Gone;
		}

		public void showOtherReminderType(View view) {
			TextView other_reminer_label = view.FindViewById<TextView>(Resource.Id.other_reminer_label);
			other_reminer_label.Visibility = ViewStates.Visible;

			EditText other_reminder_type = view.FindViewById<EditText>(Resource.Id.other_reminder_type);
			other_reminder_type.Visibility = ViewStates.Visible;
			// The field is prefilled with the current title so a custom reminder can be edited in
			// place.
			other_reminder_type.Text = Reminder.Title;
		}

		public void setAcceptSwitch(View view) {
			notification = view.FindViewById<SwitchCompat>(Resource.Id.acceptSwitch);
			// The notification switch is always on and locked, so email is the only delivery
			// choice that can change.
			notification.Checked = true;
			notification.Enabled = false;

			email = view.FindViewById<SwitchCompat>(Resource.Id.shareReminderSwitch);
			email.Checked = Reminder.SendEmail;
		}

		public void setReminderType(View view) {

			spinner = view.FindViewById<Spinner>(Resource.Id.type_reminder);
			spinner.ItemSelected += RememberType_ItemSelected;
			var adapter = ArrayAdapter.CreateFromResource(this.BaseActivity, Resource.Array.reminders_array, Android.Resource.Layout.SimpleSpinnerItem);
			adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
			spinner.Adapter = adapter;

            // The spinner position is the enum's integer value, so the rows of reminders_array
            // must follow the order of ResidentAlertTypes.
            spinner.SetSelection((int)Reminder.ResidentAlertType);

            if (Reminder.ResidentAlertType == ResidentAlertTypes.Custom)
            {
				showOtherReminderType(view);
            }

		}

        public void setPeriodicityOption(View view)
        {
            var spinnerPeriodicity = view.FindViewById<Spinner>(Resource.Id.periodicity_remember);
            spinnerPeriodicity.ItemSelected += PeriodicityOption_ItemSelected;
            var periodicityAdapter = ArrayAdapter.CreateFromResource(
                    this.BaseActivity, Resource.Array.periodicity_array, Android.Resource.Layout.SimpleSpinnerItem);
			periodicityAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
			spinnerPeriodicity.Adapter = periodicityAdapter;

            // The position is the one PeriodicityOption_ItemSelected maps to the reminder's
            // periodicity; one it does not offer stays as it is.
            PeriodicityType = Reminder.Periodicity;
            spinnerPeriodicity.SetSelection(Array.IndexOf(new[] { PeriodicityTypes.Once, PeriodicityTypes.Daily, PeriodicityTypes.Weekly, PeriodicityTypes.Monthly }, Reminder.Periodicity));
        }

		public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
		{
			// OnTimeSet is reached only from the dialog opened in DateSet, so Year, Month and Day
			// are already set. Seconds are always 0.
			ReserveDate = new DateTime(Year, Month, Day, hourOfDay, minute, 0);
			// This text uses slashes, while SetTime draws the initial date with " - " separators.
			DateTextView.Text = ReserveDate.Value.ToString("dd/MMMM/yyyy HH:mm", App.Instance.Culture);
		}

        private void PeriodicityOption_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {

			Spinner spinner = (Spinner)sender;

            var itemIdAtPosition = spinner.GetItemIdAtPosition(e.Position);

			// An ArrayAdapter's item id is the row's position, so ids 0 to 3 follow the order of
			// periodicity_array. Any other id leaves PeriodicityType unchanged.
			switch (itemIdAtPosition)
			{
                case 0:
                    PeriodicityType = PeriodicityTypes.Once;
                    break;
                case 1:
                    PeriodicityType = PeriodicityTypes.Daily;
                    break;
                case 2:
                    PeriodicityType = PeriodicityTypes.Weekly;
                    break;
                case 3:
                    PeriodicityType = PeriodicityTypes.Monthly;
                    break;
                default:
                    break;
			}

		}

		public void SetTime()
        {
			// The reminder's schedule is copied to the minute, and its seconds and smaller parts
			// are dropped.
			ReserveDate = new DateTime(Reminder.ScheduleDate.Year, Reminder.ScheduleDate.Month, Reminder.ScheduleDate.Day, Reminder.ScheduleDate.Hour, Reminder.ScheduleDate.Minute, 0);
            DateTextView.Text = ReserveDate.Value.ToString("dd - MMMM - yyyy HH:mm", App.Instance.Culture);
        }

		private void RememberType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {

			Spinner spinner = (Spinner)sender;

			// Formatting the selected Java object turns it into its display string.
			ReminderTypeDescription = string.Format("{0}", spinner.GetItemAtPosition(e.Position));

			// The comparison is against the literal label, so the custom field appears only while
			// the array's row reads exactly "Otro".
			if (ReminderTypeDescription == "Otro") {
				OtherReminderType.Visibility = ViewStates.Visible;
				OtherReminderTypeText.Visibility = ViewStates.Visible;
			}else{
                OtherReminderType.Visibility = ViewStates.Gone;
                OtherReminderTypeText.Visibility = ViewStates.Gone;
            }

		}

	}
}
