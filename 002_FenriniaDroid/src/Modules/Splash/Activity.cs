/*
 * Starts the app. This launcher splash screen sets the language and full-screen flags, registers
 * the logout and crash handlers, and then asks the server for the version limits. If the version
 * request fails, the user goes to the no-internet screen. Otherwise CheckVersion either blocks on
 * a required update, offers an optional one, or goes straight to LoadData. LoadData uses the
 * in-memory session, the stored user data and the last session to set the three bool fields.
 * Redirect reads those fields to pick the next screen, so they must be set before each Redirect
 * call.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Fenrinia.Core;
using Fenrinia.Droid.Modules.Account.Lots;
using Fenrinia.Droid.Modules.Login;
using Fenrinia.Droid.Modules.NoInternet;
using Fenrinia.Droid.Modules.Panel;
using Domain;
using Fenrinia.Modules.Sessions;
using Fenrinia.Modules.Version;
using Android.Net;
using System.Linq;
using Android.Runtime;

namespace Fenrinia.Droid.Modules.Splash
{
    /// <summary>
    /// NoHistory keeps the splash off the back stack, so pressing back on the next screen does not
    /// return here. MainLauncher makes this the launcher entry.
    /// </summary>
    [Activity(Label = "@string/appName", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MyTheme",
           NoHistory = true, MainLauncher = true, Immersive = true)]
    public class Activity : BaseActivity, MediaPlayer.IOnErrorListener
    {
        /// <summary>
        /// Becomes true once the session data for the panel is in place. While a session exists,
        /// Redirect keeps waiting until this or RedirectToLots is true.
        /// </summary>
        bool DataLoaded;
        /// <summary>
        /// Becomes true when a session or stored user data exists. It makes Redirect choose the
        /// panel or lots screen instead of Login.
        /// </summary>
        bool HasSession;
        /// <summary>
        /// Set when the user has no last session, so that Redirect opens the lots screen instead of
        /// the panel.
        /// </summary>
        bool RedirectToLots;
        /// <summary>
        /// Assigned only in ShowVideo, so it is null until that method runs.
        /// </summary>
        public VideoView VideoHolder { get; private set; }
        private ImageView ImageView;

        protected override async void OnCreate(Bundle bundle)
        {
            SessionRequired = false;
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Activity_Splash);

            FindViewById<FrameLayout>(Resource.Id.container).SetBackgroundColor(Color.White);

            // Registers OnLogout as the app-wide logout handler. OnLogout wipes the stored
            // credentials and returns to Login.
            Fenrinia.Core.App.Instance.SetOnLogoutHandler(OnLogout);
            // Each log message goes both to the app's EventLog and to logcat under the "Fenrinia"
            // tag.
            Fenrinia.Core.App.Instance.SetLogger(message => {
                Fenrinia.Core.App.Instance.EventLog.Push(message);
                Log.Debug("Fenrinia", message);
            });

            // A stored 0 falls back to Spanish. The next check then maps every value other than
            // Spanish to English.
            var appLanguage = Storage.Get<int>("Lang");
            if (appLanguage == 0)
            {
                appLanguage = (int)Languages.Spanish;
            }

            var language = appLanguage == (int)Languages.Spanish ? Languages.Spanish : Languages.English;

            SetLocale(language);

            // hide the status bar and the navigation bar in immersive mode
            var decorView = Window.DecorView;
            // The flags are OR-ed onto the current visibility, so flags already set are kept. The
            // status and navigation bars stay hidden until the user swipes them back.
            var uiOptions = (int)decorView.SystemUiVisibility;
            uiOptions |= (int)SystemUiFlags.LowProfile;
            uiOptions |= (int)SystemUiFlags.Fullscreen;
            uiOptions |= (int)SystemUiFlags.HideNavigation;
            uiOptions |= (int)SystemUiFlags.Immersive;
            decorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;

            // Both handlers only log the crash text through App.Instance.Log. They are added again
            // each time OnCreate runs.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;

            // CORE
            // Check version
            await new WebApiGet<Fenrinia.Modules.Version.Raw>("api/app-version")
            {
                OK = res =>
                {
                    // The success handler passes the version payload to CheckVersion, and all
                    // later navigation starts from there.
                    CheckVersion(res);
                },
                KO = res =>
                {
                    // The error handler of the version request opens the no-internet screen. No
                    // retry happens here.
                    NotInternetView();
                }
            }
            .Load();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Versions are compared part by part, e.g. "1.2.10" is above "1.2.9" and below "1.3.0". A
        /// name that is not numeric throws FormatException.
        /// </summary>
        private void CheckVersion(Fenrinia.Modules.Version.Raw versions)
        {
            // The installed version comes from the package VersionName, so it must parse as
            // System.Version in the same way as the two server values.
            var currentVersion = System.Version.Parse(Android.App.Application.Context.ApplicationContext.PackageManager.GetPackageInfo(Android.App.Application.Context.ApplicationContext.PackageName, 0).VersionName);
            var requiredVersion = System.Version.Parse(versions.RequiredVersion);
            var lastVersion = System.Version.Parse(versions.LastVersion);

            // When an update is required, the dialog's only button opens the store, finishes every
            // activity in the task and kills the process. LoadData is never reached on this path.
            if (currentVersion < requiredVersion)
            {
                var builder = new AlertDialog.Builder(this, Resource.Style.SplashAlertThemeOne);

                builder.SetTitle(GetString(Resource.String.new_version));
                builder.SetMessage(GetString(Resource.String.update_required));
                builder.SetPositiveButton(GetString(Resource.String.update), (senderAlert, args) =>
                {
                    this.OpenPlayStore();
                    this.FinishAffinity();
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                });
                builder.Show();
                return;
            }

            // Example: installed 1.2.9 with required 1.2.5 and last 1.3.0 lands here. Both buttons
            // continue to LoadData; the update button opens the store first.
            if (currentVersion < lastVersion)
            {
                var builder = new AlertDialog.Builder(this, Resource.Style.SplashAlertThemeOne);

                builder.SetTitle(GetString(Resource.String.new_version));
                builder.SetMessage(GetString(Resource.String.update_recommended));
                builder.SetPositiveButton(GetString(Resource.String.update), (senderAlert, args) =>
                {
                    OpenPlayStore();
                    LoadData();
                });
                builder.SetNegativeButton(GetString(Resource.String.cancel), (senderAlert, args) =>
                {
                    LoadData();
                });
                builder.Show();
                return;
            }

            // Reached when the installed version is at or above both limits.
            LoadData();
        }

        /// <summary>
        /// Because this is async void, any exception thrown by the steps below is handled only by
        /// the catch at the end.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                // A session already held in memory skips all loading. Both flags are set, so
                // Redirect goes straight to the panel.
                if (App.Instance.CurrentSession != null)
                {
                    HasSession = true;
                    DataLoaded = true;
                    await Redirect();
                    return;
                }

                var userData = await GetUserDataAsync();

                // Si el usuario no tiene credenciales
                if (userData == null)
                {
                    // Without stored credentials, the video plays for a fixed five seconds.
                    // Redirect then opens Login, since HasSession is still false.
                    ShowVideo();
                    await Task.Delay(TimeSpan.FromSeconds(5));
                    await Redirect();
                    return;
                }

                HasSession = true;
                App.Instance.SetUserData(userData);

                var session = GetLastSession();

                // With no last session, the first resident session is stored as the current one
                // and the user is sent to pick a lot. First throws on an empty list, which lands
                // in the catch and logs the user out.
                if (session == null)
                {
                    session = App.Instance.UserData.Sessions.Residents.First();
                    Storage.Put("SessionId", session.SessionId.ToString());
                    RedirectToLots = true;
                    await Redirect();
                    return;
                }

                ShowVideo();

                // Load session data from server and device (The new way of doing it - one way to rule them all)
                if (!await App.Instance.LoadSessionData(session.SessionId))
                {
                    // A failed load logs out instead of redirecting, so DataLoaded stays false.
                    App.Instance.Logout();
                    return;
                }

                // Actualiza el ID de sesion para utilizarlo posteriormente en las llamadas de sincronización de datos
                Storage.Put("SessionId", App.Instance.CurrentSession.SessionId.ToString());

                // Setea la fecha de la última sincronización de
                Storage.Put("PaymentsSyncTime", DateTime.UtcNow);

                // Set only after the session id and sync time are stored. Redirect therefore opens
                // the panel at once.
                DataLoaded = true;
                await Redirect();                
            }
            catch (Exception err)
            {
                // Any exception in the steps above is logged and ends in Logout instead of a
                // redirect.
                App.Instance.Log(err.ToString());
                App.Instance.Logout();
            }
        }

        private void NotInternetView()
        {
            var intent = new Android.Content.Intent(this, typeof(NoInternet.Activity));
            // NewTask together with ClearTask makes the no-internet screen the only activity in
            // the task. The splash is also finished explicitly.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask | ActivityFlags.ClearTop);
            this.StartActivity(intent);
            this.Finish();
        }

        /// <summary>
        /// Returns true after starting an activity. It returns false only from the waiting branch,
        /// after its nested call has finished.
        /// </summary>
        private async Task<bool> Redirect()
        {
            // Login is the target whenever HasSession is false.
            var intent = new Intent(this, typeof(Login.Activity));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask | ActivityFlags.ClearTop);

            if (HasSession)
            {
                // With a session but data not yet loaded and no lots redirect, it waits two
                // seconds and calls itself again. This repeats until DataLoaded or RedirectToLots
                // becomes true.
                if (!DataLoaded && !RedirectToLots)
                {
                    await Task.Delay(TimeSpan.FromSeconds(2));
                    await Redirect();
                    return false;
                }

                // The panel is the default session target; the lots screen replaces it when
                // RedirectToLots is set. RegisterMobileDevice runs only on this session path.
                intent = new Intent(this, typeof(Panel.Activity));

                if (RedirectToLots)
                {
                    intent = new Intent(this, typeof(Modules.Account.Lots.Activity));
                }
                this.RegisterMobileDevice(false);
            }

            this.StartActivity(intent);
            this.Finish();

            return true;
        }

        private void ShowVideo()
        {
            VideoHolder = FindViewById<VideoView>(Resource.Id.siderVideo);
            ImageView = FindViewById<ImageView>(Resource.Id.logo);

            // On API level 18 and below, no video is played and the logo view is shown instead.
            if ((int)Build.VERSION.SdkInt <= 18)
            {
                ShowImage();
                return;
            }

            ImageView.SetImageResource(Resource.Drawable.talretix_logo_splash);

            // Points at the raw resource named splash inside this package.
            Android.Net.Uri uri = Android.Net.Uri.Parse("android.resource://" + PackageName + "/raw/splash");
            VideoHolder.SetVideoURI(uri);

            // The posted callback runs on a later pass of the view's message queue, after the next
            // line has set the drawable. The drawable therefore shows only briefly before the
            // background turns transparent.
            VideoHolder.PostDelayed(() => VideoHolder.SetBackgroundColor(Color.Transparent), 0);
            VideoHolder.SetBackgroundResource(Resource.Drawable.sider);

            // Playback errors go to OnError, which swaps in the logo image.
            VideoHolder.SetOnErrorListener(this);

            VideoHolder.Start();
        }

        private void ShowImage()
        {
            VideoHolder.Visibility = ViewStates.Gone;
            ImageView.Visibility = ViewStates.Visible;
        }

        void OnLogout()
        {
            // The user data and device id are read before they are deleted, because the server
            // logout call below needs the token and the id.
            var storedData = Storage.Get("UserData");
            var mobileDeviceId = Storage.Get<int?>("MobileDeviceId");

            Storage.Delete("UserData");
            Storage.Delete("SessionId");
            Storage.Delete("MobileDeviceSyncTime");
            Storage.Delete("MobileDeviceId");
            Storage.Delete("PaymentsSyncTime");

            ((NotificationManager)GetSystemService(Context.NotificationService)).CancelAll();

            // Login is started before the server call, and ClearTask drops every activity beneath
            // it.
            var intent = new Intent(this, typeof(Modules.Login.Activity));
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask | ActivityFlags.ClearTop);
            this.StartActivity(intent);

            // If there is no stored data, or it deserializes to null, nothing further runs:
            // ClearData and the server call are both skipped.
            if (string.IsNullOrWhiteSpace(storedData))
            {
                return;
            }

            var userData = JsonConvert.DeserializeObject<UserData>(storedData);
            if (userData == null)
            {
                return;
            }

            App.Instance.ClearData();

            // Remueve el registro de la sesión y el dispositivo
            var modelLogout = new PostLogoutModel { token = userData.Token, mobileDeviceId = mobileDeviceId };
            // The logout request is started without await, and both of its handlers are empty, so
            // its outcome does not affect the flow.
            new Fenrinia.Core.WebApiRequest<bool>("api/logout", modelLogout, "POST")
            {
                OK = response => { },
                KO = error => { },
            }
            .Load();
        }

        /// <summary>
        /// Returning true reports the error as handled, so the player does not go on to its
        /// completion callback.
        /// </summary>
        public bool OnError(MediaPlayer mp, [GeneratedEnum] MediaError what, int extra)
        {
            ShowImage();

            return true;
        }

        /// <summary>
        /// Logs the full text of an uncaught exception raised on the Android side. The event is not
        /// marked handled here.
        /// </summary>
        void AndroidEnvironment_UnhandledExceptionRaiser(object sender, Android.Runtime.RaiseThrowableEventArgs e)
        {
            var crash = e.Exception.ToString();

            App.Instance.Log(crash);
        }

        void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            var crash = (e.ExceptionObject as System.Exception).ToString();
            App.Instance.Log(crash);
        }
    }
}
