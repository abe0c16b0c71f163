/*
 * Shows one stored reminder, looked up by the "Id" intent extra in the locally cached resident
 * alerts. Edit and delete menu entries appear only when the reminder's ResidentId equals the
 * stored session id. Edit opens the Put screen with the same id. Delete asks for confirmation,
 * calls the API, and on success drops the reminder from the cache and returns to the reminders
 * list.
 */
namespace Fenrinia.Droid.Modules.Reminders.Get
{
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;
    using Domain;
    using System.Threading.Tasks;
    using System;
    using Fenrinia.Core;

    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        /// <summary>
        /// The id of the shown alert, kept so the edit action can pass it on.
        /// </summary>
        private int residentAlertId;
        /// <summary>
        /// The owner of the reminder; OnCreateOptionsMenu compares it with the session id.
        /// </summary>
        private int ResidentId;
        private ResidentAlert Reminder;

        /// <summary>
        /// The message appends the reminder title after a blank line. Only the positive button
        /// triggers deletion; the negative one just closes the dialog.
        /// </summary>
        void showDeleteConfirmationDialog()
        {
            var alert = new AlertDialog.Builder(this, Resource.Style.MyAlertDialogStyle);
            alert.SetTitle(GetText(Resource.String.settings_delete_reminder_title));
            alert.SetMessage(GetText(Resource.String.settings_delete_reminder_message) + "\n\n" + Reminder.Title);
            alert.SetPositiveButton(Resource.String.si, async (senderAlert, args) =>
            {
                await deleteReminder(Reminder);
            });

            alert.SetNegativeButton(Resource.String.no, (senderAlert, args) =>
            {
            });
            Dialog dialog = alert.Create();
            dialog.Show();
        }

        /// <summary>
        /// The local cache changes only after the server confirms. A false response leaves
        /// everything as it is, and an error only shows an alert.
        /// </summary>
        async Task<bool> deleteReminder(ResidentAlert reminder)
        {
            return await new WebApiRequest<bool>($"api/resident/alerts/{reminder.ResidentAlertId}", null, "DELETE")
            {
                OK = (bool response) =>
                {
                    if (!response) return;

                    var Reminders = App.Instance.DataBag.ResidentAlerts;

                    // Removing the entry from the shared DataBag keeps the list screen from
                    // showing the deleted reminder.
                    Reminders.Remove(reminder);
                    Toast.MakeText(this, Resource.String.reminder_deleted_success, ToastLength.Short).Show();
                    Finish();
                    var intent = new Intent(this, typeof(Modules.Reminders.Activity));
                    // With ClearTop, if a reminders list is already on the stack, the activities
                    // above it are closed instead of a second list being stacked.
                    intent.SetFlags(ActivityFlags.ClearTop);
                    StartActivity(intent);
                },
                KO = (string response) =>
                {
                    ShowAlert("Error", response, "");
                }
            }.Load();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);            
            SetContentView(Resource.Layout.action_bar_layout);

            var toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.myToolbar);

            SetSupportActionBar(toolbar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            SupportActionBar.Title = GetText(Resource.String.reminders_title);

            // When the extra is missing, 0 is used as the id for the lookup.
            residentAlertId = Intent.GetIntExtra("Id", 0);
            Reminder = App.Instance.DataBag.ResidentAlerts.GetById(residentAlertId);

            // ResidentId is read here, before the menu is built, because OnCreateOptionsMenu
            // depends on it.
            ResidentId = Reminder.ResidentId;
            ShowFragment(new Fragment(this, Reminder));
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            var Id = Convert.ToInt32(Storage.Get("SessionId"));

            // Non-owners get no menu items, so they cannot edit or delete.
            if (ResidentId == Id)
            {
                MenuInflater.Inflate(Resource.Menu.menu_fee_detail, menu);
            }

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home (the up arrow) falls straight through to the base handling.
            if (item.ItemId != Android.Resource.Id.Home)
            {
                switch (item.ItemId)
                {
                    //Edit clicked.
                    case Resource.Id.action_edit:
                        var editIntent = new Intent(this, typeof(Modules.Reminders.Put.Activity));
                        editIntent.PutExtra("Id", residentAlertId);
                        this.StartActivity(editIntent);
                        break;

                    //Delete clicked.
                    case Resource.Id.action_delete:
                        showDeleteConfirmationDialog();
                        break;
                }
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
