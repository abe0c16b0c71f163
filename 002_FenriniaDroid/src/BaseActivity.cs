using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Firebase.Iid;
using Newtonsoft.Json;
using PerpetualEngine.Storage;
using Xdroid.Infrastructure;
using Fenrinia.Core;

namespace Fenrinia.Droid
{
    /// <summary>
    /// Base of every screen: the shared storage, the session check, fragments, dialogs and
    /// permissions.
    /// </summary>
    public class BaseActivity : Android.Support.V7.App.AppCompatActivity
    {
        private ProgressDialog ProgressDialog;

        /// <summary>
        /// Screens that run before a lot is loaded set this to false before base.OnCreate.
        /// </summary>
        public bool SessionRequired { get; set; } = true;

        public SimpleStorage Storage { get; private set; }

        public PermissionHelper PermissionHelper { get; private set; }

        public Android.Net.Uri FileUri { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SimpleStorage.SetContext(ApplicationContext);
            Storage = SimpleStorage.EditGroup("Fenrinia");
            PermissionHelper = new PermissionHelper(this);

            // With no lot in memory (e.g. the process was restarted) the splash loads it again.
            if (SessionRequired && Fenrinia.Core.App.Instance.CurrentSession == null)
            {
                var intent = new Intent(this, typeof(Modules.Splash.Activity));
                intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                StartActivity(intent);
                Finish();
            }
        }

        /// <summary>
        /// The signed-in user kept as JSON under "UserData", or null when nobody is signed in.
        /// </summary>
        public async Task<UserData> GetUserDataAsync()
        {
            var json = Storage.Get("UserData");

            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            return await Task.Run(() => JsonConvert.DeserializeObject<UserData>(json));
        }

        /// <summary>
        /// The lot kept under "SessionId" among the signed-in user's lots, or null.
        /// </summary>
        public Fenrinia.Modules.Sessions.Raw GetLastSession()
        {
            var sessionId = Storage.Get("SessionId");
            var userData = Fenrinia.Core.App.Instance.UserData;

            if (string.IsNullOrWhiteSpace(sessionId) || userData == null)
            {
                return null;
            }

            return userData.Sessions.Residents.FirstOrDefault(x => x.SessionId.ToString() == sessionId);
        }

        public void SetLocale(Languages language)
        {
            Fenrinia.Core.App.Instance.SetLang(language);
            Storage.Put("Lang", (int)language);

            var configuration = Resources.Configuration;
            configuration.SetLocale(new Java.Util.Locale(language == Languages.English ? "en" : "es"));
            Resources.UpdateConfiguration(configuration, Resources.DisplayMetrics);
        }

        public void OpenPlayStore()
        {
            var uri = Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=" + PackageName);
            StartActivity(new Intent(Intent.ActionView, uri));
        }

        /// <summary>
        /// Sends the push token to the server once a day, or at once when forced. The server's id
        /// for this device is kept so the logout can drop it.
        /// </summary>
        public async void RegisterMobileDevice(bool force)
        {
            var mobileDeviceId = Storage.Get<int?>("MobileDeviceId");
            var syncTime = Storage.Get<DateTime>("MobileDeviceSyncTime");

            if (!force && mobileDeviceId != null && DateTime.UtcNow - syncTime < TimeSpan.FromDays(1))
            {
                return;
            }

            var token = FirebaseInstanceId.Instance.Token;

            if (string.IsNullOrWhiteSpace(token))
            {
                return;
            }

            Fenrinia.Core.App.Instance.PushToken = token;

            await new WebApiRequest<int>("api/resident/mobile-device", new { Token = token, MobileDeviceId = mobileDeviceId }, "POST")
            {
                OK = id =>
                {
                    Storage.Put<int?>("MobileDeviceId", id);
                    Storage.Put("MobileDeviceSyncTime", DateTime.UtcNow);
                },
                KO = error => Fenrinia.Core.App.Instance.Log(error)
            }
            .Load();
        }

        /// <summary>
        /// Puts the fragment into the host layout's "fragment" frame.
        /// </summary>
        public void ShowFragment(BaseFragment fragment)
        {
            FragmentManager.BeginTransaction()
                .Replace(Resource.Id.fragment, fragment)
                .Commit();
        }

        public void ShowDialog(string message)
        {
            DismissDialog();
            ProgressDialog = ProgressDialog.Show(this, string.Empty, message, true, false);
        }

        public void DismissDialog()
        {
            ProgressDialog?.Dismiss();
            ProgressDialog = null;
        }

        public void ShowAlert(string title, string message, string button)
        {
            new Android.Support.V7.App.AlertDialog.Builder(this)
                .SetTitle(title)
                .SetMessage(message)
                .SetPositiveButton(string.IsNullOrWhiteSpace(button) ? GetText(Resource.String.Base_Accept) : button, (sender, e) => { })
                .Show();
        }

        /// <summary>
        /// Adds an icon and a message to root, hidden; a list given it as EmptyView shows it while
        /// empty.
        /// </summary>
        public View GetEmptyView(View root, string iconKey, int stringRes)
        {
            var emptyView = LayoutInflater.Inflate(Resource.Layout.empty_view, (ViewGroup)root, false);

            emptyView.FindViewById<Plugin.Iconize.Droid.Controls.IconTextView>(Resource.Id.empty_view_icon).Text = iconKey;
            emptyView.FindViewById<TextView>(Resource.Id.empty_view_text).Text = GetText(stringRes);
            emptyView.Visibility = ViewStates.Gone;

            ((ViewGroup)root).AddView(emptyView);

            return emptyView;
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            PermissionHelper.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
