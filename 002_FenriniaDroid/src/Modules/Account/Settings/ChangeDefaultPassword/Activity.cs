using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Account.Settings.ChangeDefaultPassword
{
    /// <summary>
    /// A user still on the password the administration gave sets a new one before reaching the
    /// panel.
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        private EditText PasswordView;
        private EditText ConfirmPasswordView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.change_default_password);

            PasswordView = FindViewById<EditText>(Resource.Id.changePassword_new);
            ConfirmPasswordView = FindViewById<EditText>(Resource.Id.changePassword_confirm);

            FindViewById<Button>(Resource.Id.changePassword_save).Click += Save_Click;
        }

        private async void Save_Click(object sender, System.EventArgs e)
        {
            ShowDialog(string.Empty);

            // The server checks both fields and answers its refusal as the error.
            var model = new { Password = PasswordView.Text, ConfirmPassword = ConfirmPasswordView.Text };

            await new WebApiRequest<bool>("api/resident/password", model, "POST")
            {
                OK = response =>
                {
                    // The kept copy is updated too, so the next start does not ask again.
                    var userData = JsonConvert.DeserializeObject<UserData>(Storage.Get("UserData"));
                    userData.HasDefaultPassword = false;
                    Storage.Put("UserData", JsonConvert.SerializeObject(userData));
                    App.Instance.UserData.HasDefaultPassword = false;

                    DismissDialog();

                    var intent = new Intent(this, typeof(Panel.Activity));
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
