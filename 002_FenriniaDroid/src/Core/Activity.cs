/*
 * Handles a tap on a notification: it shows a waiting message, reads the session, item id and type
 * from the intent, and checks that the user is a resident of that session. An invalid
 * notification, an unknown session or a failed session load each lead to logout. Otherwise it
 * stores the session id and a payments sync time, then opens the panel activity with the
 * notification data as extras.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using PerpetualEngine.Storage;
using System;
using System.Linq;
using Fenrinia.Core;
using Fenrinia.Droid.Modules.Panel;
using Android.Views;
using Android.Content.PM;
using Fenrinia.Modules.Sessions;
using Fenrinia.Droid.Modules.Account.Settings.ChangeDefaultPassword;

namespace Fenrinia.Droid.Core
{
    [Activity(Label = "@string/appName",
              Theme = "@style/MyTheme",
              ScreenOrientation = ScreenOrientation.Portrait,
              WindowSoftInputMode = SoftInput.AdjustPan)]
    public class Activity : BaseActivity
    {
        protected async override void OnCreate(Bundle bundle)
        {
            // The lot is loaded here, so none is needed beforehand.
            SessionRequired = false;
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.activity_notification_redirect);

            FindViewById<TextView>(Resource.Id.rediect_activity_message).Text = GetText(Resource.String.NotificationRedirectTitle);

            var loader = FindViewById<Plugin.Iconize.Droid.Controls.IconTextView>(Resource.Id.loader);

            loader.Text = "{fa-clock-o}";

            var loggedUser = await GetUserDataAsync();

            var notification = new NotificationMetaData();

            // Each missing extra reads as -1 before IsValid is checked.
            notification.SessionId = Intent.GetIntExtra("SessionId", -1);

            notification.Id = Intent.GetIntExtra("Id", -1);

            notification.TypeId = Intent.GetIntExtra("Type", -1);

            if(!notification.IsValid())
            {
                App.Instance.Logout();

                return;
            }

            // The notification's session must be one of the logged-in user's resident sessions, or
            // the user is logged out.
            if(!loggedUser.Sessions.Residents.Any(x => x.SessionId == notification.SessionId))
            {
                App.Instance.Logout();

                return;
            }

            // User data is set only when the app has none, so an existing value is kept.
            if (App.Instance.UserData == null)
            {
                App.Instance.SetUserData(loggedUser);
            }

            bool session_is_loaded = await App.Instance.LoadSessionData(notification.SessionId);

            if (!session_is_loaded)
            {
                App.Instance.Logout();

                return;
            }

            Storage.Put("SessionId", App.Instance.CurrentSession.SessionId.ToString());

            Storage.Put("PaymentsSyncTime", DateTime.UtcNow);

            Intent intent = new Intent(this, typeof(Modules.Panel.Activity));

            // NewTask with ClearTask makes the panel the only activity in its task, so back does
            // not return to this screen.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

            intent.PutExtra("Redirect", true);

            intent.PutExtra("Id", notification.Id);

            intent.PutExtra("Type", notification.TypeId);

            intent.PutExtra("SessionId", App.Instance.CurrentSession.SessionId);

            StartActivity(intent);
        }
    }
}
