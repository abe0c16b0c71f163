using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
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
        // Section ids; each module's issue adds its section here and its screen in OpenSection.
        private const int LogoutSection = 0;
        private const int LotsSection = 1;
        private const int RulesSection = 2;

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
            SupportActionBar.Title = GetText(Resource.String.appName);

            var session = App.Instance.CurrentSession;
            FindViewById<TextView>(Resource.Id.panel_lot).Text = session.Alias + " - " + session.Address;

            var adapter = new Adapter(this, GetSections());
            var listView = FindViewById<ListView>(Resource.Id.panel_listView);
            listView.Adapter = adapter;
            listView.ItemClick += (sender, e) => OpenSection(adapter[e.Position]);

            if (Intent.GetBooleanExtra("Redirect", false))
            {
                await Redirect();
            }
        }

        private List<Fenrinia.Core.MenuItem> GetSections()
        {
            return new List<Fenrinia.Core.MenuItem>
            {
                new Fenrinia.Core.MenuItem { MenuItemId = LotsSection, Name = GetText(Resource.String.panel_lots), Icon = "{fa-home}" },
                new Fenrinia.Core.MenuItem { MenuItemId = RulesSection, Name = GetText(Resource.String.rules), Icon = "{fa-book}" },
                new Fenrinia.Core.MenuItem { MenuItemId = LogoutSection, Name = GetText(Resource.String.panel_logout), Icon = "{fa-sign-out}" },
            };
        }

        private void OpenSection(Fenrinia.Core.MenuItem section)
        {
            switch (section.MenuItemId)
            {
                case LotsSection:
                    StartActivity(new Intent(this, typeof(Account.Lots.Activity)));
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
        /// Loads the notification's item for the lot it was sent for, then opens its screen.
        /// </summary>
        private async Task Redirect()
        {
            if (Intent.GetIntExtra("SessionId", -1) != App.Instance.CurrentSession.SessionId)
            {
                return;
            }

            var type = (Domain.NotificationTypes)Intent.GetIntExtra("Type", -1);
            var id = Intent.GetIntExtra("Id", -1);

            var opened = false;

            var loaded = await new NotificationGetter(type, id)
            {
                OK = notification => { opened = true; OpenNotification(notification); },
                KO = error => App.Instance.Log(error)
            }
            .Load();

            // An item the lot's data already holds is only updated by the getter, which then raises no OK.
            if (loaded && !opened)
            {
                OpenNotification(new Domain.Notification(id, type, App.Instance.GetNow()));
            }
        }

        /// <summary>
        /// Each module's issue adds the screen of its notification types here.
        /// </summary>
        private void OpenNotification(Domain.Notification notification)
        {
            Type screen = null;

            switch (notification.Type)
            {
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
            intent.PutExtra("Id", notification.Id);
            StartActivity(intent);
        }
    }
}
