/*
 * Builds the home screen for the current lot: a list of sections whose clicks either start another
 * screen or show a fragment in place of the list, with back restoring the list. Started with the
 * Redirect extra, it then loads the notification's item for that lot and opens the matching detail
 * screen. ShownSection is the state shared between showing a section and handling back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Panel
{
    /// <summary>
    /// The home screen: the sections of the app and the logout. Opened from a notification
    /// (Redirect), it also opens that notification's item.
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        // Section ids: GetSections lists them, OpenSection opens each one's screen.
        private const int LogoutSection = 0;
        /// <summary>
        /// Each id must differ from the others, since OpenSection switches on them as case labels,
        /// and the list order in GetSections does not follow these values.
        /// </summary>
        private const int LotsSection = 1;
        private const int SuggestionsSection = 2;
        private const int AccountSection = 3;
        private const int PendingFeesSection = 4;
        private const int RemindersSection = 5;
        private const int PaymentsSection = 6;
        private const int PaidSection = 7;
        private const int PollsSection = 8;
        private const int RulesSection = 9;
        private const int WarrantiesSection = 10;
        private const int SelfieSection = 11;
        private const int TutorialSection = 12;
        private const int GuardSection = 13;

        // A section shown in place of the list (it has no screen of its own); back closes it.
        private BaseFragment ShownSection;

        /// <summary>
        /// Async void so Redirect can be awaited after the list is built; the list is usable while
        /// the notification's item loads.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The base class has sent the user to the splash when no lot is loaded.
            if (IsFinishing)
            {
                return;
            }

            SetContentView(Resource.Layout.panel);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            // The title is the app name; the lot appears in the panel_lot text instead.
            SupportActionBar.Title = GetText(Resource.String.appName);

            var session = App.Instance.CurrentSession;
            // The lot's label reads as its alias, a dash and its address.
            FindViewById<TextView>(Resource.Id.panel_lot).Text = session.Alias + " - " + session.Address;

            var adapter = new Adapter(this, GetSections());
            var listView = FindViewById<ListView>(Resource.Id.panel_listView);
            listView.Adapter = adapter;
            // The clicked row is looked up by position in the adapter, so rows map to sections in
            // GetSections' order.
            listView.ItemClick += (sender, e) => OpenSection(adapter[e.Position]);

            // A missing extra counts as false, so a normal start never redirects.
            if (Intent.GetBooleanExtra("Redirect", false))
            {
                await Redirect();
            }
        }

        /// <summary>
        /// The list order is the display order, payments first and logout last; names come from
        /// string resources and icons are given as codes in braces.
        /// </summary>
        private List<Fenrinia.Core.MenuItem> GetSections()
        {
            return new List<Fenrinia.Core.MenuItem>
            {
                new Fenrinia.Core.MenuItem { MenuItemId = PaymentsSection, Name = GetText(Resource.String.panel_payments), Icon = "{fa-credit-card}" },
                new Fenrinia.Core.MenuItem { MenuItemId = PaidSection, Name = GetText(Resource.String.panel_paid), Icon = "{fa-check}" },
                new Fenrinia.Core.MenuItem { MenuItemId = PendingFeesSection, Name = GetText(Resource.String.panel_pendingFees), Icon = "{fa-list-ul}" },
                new Fenrinia.Core.MenuItem { MenuItemId = SuggestionsSection, Name = GetText(Resource.String.titleSuggestions), Icon = "{fa-comments}" },
                new Fenrinia.Core.MenuItem { MenuItemId = RemindersSection, Name = GetText(Resource.String.panel_reminders), Icon = "{fa-bell}" },
                new Fenrinia.Core.MenuItem { MenuItemId = RulesSection, Name = GetText(Resource.String.rules), Icon = "{fa-book}" },
                new Fenrinia.Core.MenuItem { MenuItemId = PollsSection, Name = GetText(Resource.String.panel_polls), Icon = "{fa-check-square-o}" },
                new Fenrinia.Core.MenuItem { MenuItemId = WarrantiesSection, Name = GetText(Resource.String.warranties_title), Icon = "{fa-certificate}" },
                new Fenrinia.Core.MenuItem { MenuItemId = AccountSection, Name = GetText(Resource.String.panel_account), Icon = "{fa-user}" },
                new Fenrinia.Core.MenuItem { MenuItemId = LotsSection, Name = GetText(Resource.String.panel_lots), Icon = "{fa-home}" },
                new Fenrinia.Core.MenuItem { MenuItemId = SelfieSection, Name = GetText(Resource.String.panel_selfie), Icon = "{fa-camera}" },
                new Fenrinia.Core.MenuItem { MenuItemId = TutorialSection, Name = GetText(Resource.String.panel_tutorial), Icon = "{fa-question-circle}" },
                new Fenrinia.Core.MenuItem { MenuItemId = GuardSection, Name = GetText(Resource.String.panel_guard), Icon = "{fa-car}" },
                new Fenrinia.Core.MenuItem { MenuItemId = LogoutSection, Name = GetText(Resource.String.panel_logout), Icon = "{fa-sign-out}" },
            };
        }

        /// <summary>
        /// PendingFees, Payments and Paid are shown as fragments in place of the list. Every other
        /// id starts its own screen on top, except Logout, and an id with no case does nothing.
        /// </summary>
        private void OpenSection(Fenrinia.Core.MenuItem section)
        {
            switch (section.MenuItemId)
            {
                // The lot picker opens on top, so with a session loaded it shows its up button.
                case LotsSection:
                    StartActivity(new Intent(this, typeof(Account.Lots.Activity)));
                    break;

                case SuggestionsSection:
                    StartActivity(new Intent(this, typeof(Suggestions.Activity)));
                    break;

                case AccountSection:
                    StartActivity(new Intent(this, typeof(Account.Information.Activity)));
                    break;

                case PendingFeesSection:
                    ShowSection(new Account.Settings.Fragment(this));
                    break;

                case PollsSection:
                    StartActivity(new Intent(this, typeof(Polls.Activity)));
                    break;

                case WarrantiesSection:
                    StartActivity(new Intent(this, typeof(Warranties.Activity)));
                    break;

                case RemindersSection:
                    StartActivity(new Intent(this, typeof(Reminders.Activity)));
                    break;

                case PaymentsSection:
                    // The items due up to today, for the resident to choose which to pay.
                    ShowSection(new Payments.PreCheckout.Fragment(this, new PeriodItemSelection()));
                    break;

                case PaidSection:
                    ShowSection(new Payments.LotFee.Completed.Fragment(this));
                    break;

                case SelfieSection:
                    StartActivity(new Intent(this, typeof(Selfie.Activity)));
                    break;

                case TutorialSection:
                    StartActivity(new Intent(this, typeof(Tutorial.Activity)));
                    break;

                case GuardSection:
                    StartActivity(new Intent(this, typeof(Guard.Activity)));
                    break;

                case RulesSection:
                    StartActivity(new Intent(this, typeof(Rules.Activity)));
                    break;

                case LogoutSection:
                    // The splash's logout handler clears the kept data and opens the sign-in.
                    App.Instance.Logout();
                    break;
            }
        }

        /// <summary>
        /// Hides the list first, then remembers the fragment so back can remove it; a later call
        /// overwrites the remembered fragment.
        /// </summary>
        private void ShowSection(BaseFragment section)
        {
            FindViewById<ListView>(Resource.Id.panel_listView).Visibility = ViewStates.Gone;
            ShownSection = section;
            ShowFragment(section);
        }

        /// <summary>
        /// With a section shown, back removes it and shows the list again instead of leaving the
        /// panel; with none, it behaves as usual.
        /// </summary>
        public override void OnBackPressed()
        {
            if (ShownSection == null)
            {
                base.OnBackPressed();
                return;
            }

            FragmentManager.BeginTransaction().Remove(ShownSection).Commit();
            // Cleared so the next back press leaves the panel.
            ShownSection = null;
            FindViewById<ListView>(Resource.Id.panel_listView).Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Loads the notification's item for the lot it was sent for, then opens its screen.
        /// </summary>
        private async Task Redirect()
        {
            // A notification sent for another lot, or with no SessionId (read as -1), is dropped
            // without opening anything.
            if (Intent.GetIntExtra("SessionId", -1) != App.Instance.CurrentSession.SessionId)
            {
                return;
            }

            // A missing Type or Id reads as -1.
            var type = (Domain.NotificationTypes)Intent.GetIntExtra("Type", -1);
            // Id is read here, but the type alone decides the two account cases below, which do
            // not use it.
            var id = Intent.GetIntExtra("Id", -1);

            // A new cohabitant or a change to the user has no item of its own: the account screen
            // shows them once the user's data is read again.
            if (type == Domain.NotificationTypes.NewCohabitant || type == Domain.NotificationTypes.UserUpdated)
            {
                // The user's data is awaited before the account screen starts, so it shows the
                // reloaded values.
                await App.Instance.Loader.LoadUserData();
                StartActivity(new Intent(this, typeof(Account.Information.Activity)));
                return;
            }

            // Set by the OK callback, so the check below can tell a fetched item from one only
            // updated in place.
            var opened = false;

            // KO only logs the error; what opens afterwards depends on the value Load returns.
            var loaded = await new NotificationGetter(type, id)
            {
                OK = notification => { opened = true; OpenNotification(notification); },
                KO = error => App.Instance.Log(error)
            }
            .Load();

            // An item the lot's data already holds is only updated by the getter, which then raises no OK.
            if (loaded && !opened)
            {
                // A notification is built from the extras with the current time, so
                // OpenNotification can open the item already in the lot's data.
                OpenNotification(new Domain.Notification(id, type, App.Instance.GetNow()));
            }
        }

        /// <summary>
        /// Opens the screen of the notification's type on its item; other types open nothing.
        /// </summary>
        private void OpenNotification(Domain.Notification notification)
        {
            // Stays null for types with no screen, which ends the method before any intent is
            // made.
            Type screen = null;

            // Several notification types share a screen: the four suggestion states open one
            // detail, the four warranty-claim states another.
            switch (notification.Type)
            {
                case Domain.NotificationTypes.SuggestionCreated:
                case Domain.NotificationTypes.SuggestionInProcess:
                case Domain.NotificationTypes.SuggestionFinished:
                case Domain.NotificationTypes.SuggestionRejected:
                    screen = typeof(Suggestions.Detail.Activity);
                    break;

                case Domain.NotificationTypes.PollCreated:
                    // Polls.Activity itself decides from the Id whether to show the poll's
                    // questions or its results.
                    screen = typeof(Polls.Activity);
                    break;

                case Domain.NotificationTypes.PollAnswered:
                    screen = typeof(Polls.Status.Detail.Activity);
                    break;

                case Domain.NotificationTypes.WarrantyExpiration:
                    screen = typeof(Warranties.Activity);
                    break;

                case Domain.NotificationTypes.WarrantyClaimPendingReview:
                case Domain.NotificationTypes.WarrantyClaimPendingConfirmation:
                case Domain.NotificationTypes.WarrantyClaimRejected:
                case Domain.NotificationTypes.WarrantyClaimConfirmed:
                    screen = typeof(Warranties.Requests.Detail.Activity);
                    break;

                case Domain.NotificationTypes.CreateResidentAlert:
                case Domain.NotificationTypes.UpdateResidentAlert:
                case Domain.NotificationTypes.ResidentAlertActivated:
                    // Reminder alerts that are created, updated or activated all open the same
                    // reminder screen.
                    screen = typeof(Reminders.Get.Activity);
                    break;

                // A fee payment and a charge payment both open the paid-group detail, which
                // finishes itself when the Id names no group in the lot's data.
                case Domain.NotificationTypes.FeePaymentOK:
                case Domain.NotificationTypes.ChargePaymentOK:
                    screen = typeof(Payments.LotFee.Completed.Detail.Activity);
                    break;

                case Domain.NotificationTypes.CreateRegulation:
                case Domain.NotificationTypes.UpdateRegulation:
                    screen = typeof(Rules.Detail.Activity);
                    break;

                default:
                    break;
            }

            if (screen == null)
            {
                return;
            }

            var intent = new Intent(this, screen);
            // The target screen looks its item up by this Id, as the payment and poll screens do.
            intent.PutExtra("Id", notification.Id);
            StartActivity(intent);
        }
    }
}
