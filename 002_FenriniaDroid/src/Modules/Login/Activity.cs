/*
 * Signs the user in. The button posts the trimmed email and the password. A success keeps the
 * answered user in storage and in the app, then replaces the whole task with the lot picker; a
 * failure shows the server's error. The recover-password link opens its own screen on top.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;
using Fenrinia.Core;
using Fenrinia.Modules.Sessions;

namespace Fenrinia.Droid.Modules.Login
{
    /// <summary>
    /// Sign-in: the answered user is kept under "UserData" and the user goes on to pick a lot.
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        private EditText EmailView;
        private EditText PasswordView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Nobody is signed in yet.
            SessionRequired = false;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.login);

            EmailView = FindViewById<EditText>(Resource.Id.login_email);
            PasswordView = FindViewById<EditText>(Resource.Id.login_password);

            FindViewById<Button>(Resource.Id.login_button).Click += Login_Click;

            FindViewById<TextView>(Resource.Id.login_recoverPass).Click += (sender, e) =>
            {
                StartActivity(new Intent(this, typeof(RecoverPass.Activity)));
            };
        }

        private async void Login_Click(object sender, System.EventArgs e)
        {
            ShowDialog(GetText(Resource.String.login_signingIn));

            // Only the email is trimmed; the password is sent exactly as typed, spaces included.
            var model = new PostRequestModel { Email = EmailView.Text.Trim(), Password = PasswordView.Text };

            await new WebApiRequest<UserData>("api/login", model, "POST")
            {
                OK = userData =>
                {
                    // Stored as JSON so a later start can read it back with JsonConvert, as the
                    // password change screen does.
                    Storage.Put("UserData", JsonConvert.SerializeObject(userData));
                    App.Instance.SetUserData(userData);
                    RegisterMobileDevice(false);

                    DismissDialog();

                    var intent = new Intent(this, typeof(Account.Lots.Activity));
                    // ClearTask with NewTask drops the sign-in from the back stack, so back from
                    // the lot picker does not return here.
                    intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
                    StartActivity(intent);
                    Finish();
                },
                KO = error =>
                {
                    DismissDialog();
                    ShowAlert("Error", error, "");
                }
            }
            .Load();
        }
    }
}
