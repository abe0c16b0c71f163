/*
 * Shows the password-recovery screen, which can be opened without a session. The activity sets up
 * its toolbar and hosts a fragment with one email field. That field is checked locally, then
 * posted to the reset-token endpoint. NoHistory keeps the screen out of the back stack once the
 * user leaves it.
 */
namespace Fenrinia.Droid.Modules.RecoverPass 
{
    using Android.App;
    using Android.Content.PM;
    using Android.OS;
	using Fenrinia.Droid.Modules;
    using Fenrinia.Core;
    using Android.Widget;
    using Android.Views;
    using Android.Support.V7.Widget;

    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class Activity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The flag is cleared before base.OnCreate runs, so any use of it during that call
            // already sees false.
            SessionRequired = false;
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.action_bar_layout);

            var toolbar = FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.myToolbar);

            SetSupportActionBar(toolbar);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            SupportActionBar.Title = GetText(Resource.String.recovery_pass_title);

            ShowFragment(new Fragment(this));
        }
    }

    public class Fragment : BaseFragment
    {
        private Button Send;

        public EditText EmailView { get; private set; }

        public Fragment(BaseActivity baseActivity) : base(baseActivity) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.recoverpass_layout, container, false);


            EmailView = view.FindViewById<EditText>(Resource.Id.email);

            Send = view.FindViewById<Button>(Resource.Id.send);

            var emailInput = view.FindViewById<global::Android.Support.Design.Widget.TextInputLayout>(Resource.Id.emailInput);

            // The progress dialog is shown first, so every early exit below has to dismiss it
            // again.
            Send.Click += async (sender, e) =>
            {
                BaseActivity.ShowDialog("");
                if (string.IsNullOrWhiteSpace(EmailView.Text) || EmailView.Text.Length < 5 || !EmailView.Text.Contains("@") || !EmailView.Text.Contains("."))
                {
                    emailInput.Error = GetText(Resource.String.recovery_pass_wrog_email_error);
                    BaseActivity.DismissDialog();
                    return;
                }

                // The tenant id goes with the email, so the server can resolve the address within
                // the current tenant.
                var request = new Fenrinia.Modules.Sessions.PassResetPost { Email = EmailView.Text, TennantId = App.Instance.TID };
                await new WebApiRequest<bool>("api/request-password-reset-token", request, "POST")
                {
                    OK = (bool response) =>
                    {
                        Toast.MakeText(BaseActivity, GetText(Resource.String.recovery_pass_notification_email_sent), ToastLength.Long).Show();

                        // On success the activity is finished without dismissing the dialog, and
                        // the toast tells the user an email was sent.
                        BaseActivity.Finish();


                    },
                    KO = (string error) =>
                    {
                        // On failure the dialog is dismissed so the user can correct the address
                        // and press send again.
                        BaseActivity.DismissDialog();
                        ShowAlert("Error", error, "");
                    }
                }.Load();
            };
            return view;
        }
    }
    }
