/*
 * Hosts the reminders list screen. It inflates the shared container layout, sets a toolbar titled
 * from a string resource with an up arrow, and places a reminders Fragment built with this
 * activity into it through ShowFragment. A floating button opens the Post activity to create a
 * reminder. The toolbar's home item closes the screen, and so does the Back key handler when it is
 * attached. The password toggle helper reads textInputLayot, which must be assigned before it is
 * called.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Wdullaer.Materialdatetimepicker.Date;
using Domain;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Fenrinia.Core;
using Fenrinia.Modules.Warranties;

namespace Fenrinia.Droid.Modules.Reminders
{
    [Android.App.Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        private TextInputLayout textInputLayot;
        private EditText editTextValue;

        /// <summary>
        /// Only the Back key closes the screen. Marking the event handled stops the key from being
        /// processed again, and any other key passes through unhandled.
        /// </summary>
        private void editText_KeyPressed(object sender, View.KeyEventArgs e)
        {
            if (e.KeyCode == Keycode.Back)
            {
                this.Finish();
                e.Handled = true;
                return;
            }
        }

        private void editText_KeyPressedE(object sender, View.KeyEventArgs e)
        {

        }

        /// <summary>
        /// The visibility toggle is on only while the field holds text, so null or empty text turns
        /// it off. textInputLayot must already point at the field's layout.
        /// </summary>
        private void enableTooggle(EditText editText) {
            if (string.IsNullOrEmpty(editText.Text))
            {
                textInputLayot.PasswordVisibilityToggleEnabled = false;
            }
            else {
                textInputLayot.PasswordVisibilityToggleEnabled = true;
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            return;


        }

        protected override void OnRestart()
        {
            base.OnRestart();
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.fragment_container);
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetText(Resource.String.text231);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var floatButton = FindViewById<Android.Support.Design.Widget.FloatingActionButton>(Resource.Id.floatButton);
            floatButton.SetBackgroundColor(Resources.GetColor(Resource.Color.theme_color_palette_1));
            // Each tap pushes a new Post activity on top of this one, so this list stays on the
            // back stack and is shown again when that screen closes.
            floatButton.Click += (a, e) => {
                Intent intent = new Intent(this, typeof(Post.Activity));
                StartActivity(intent);
            };

            // The fragment is given this activity so it can use BaseActivity helpers and start
            // other screens from its rows.
            ShowFragment(new Fragment(this));

        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            // Home is the toolbar's up arrow enabled in OnCreate. Finishing returns to the
            // previous screen, and returning true ends handling. Other items go to the base class.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                this.Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);

        }

    }
}
