/*
 * List adapter for the user's lots. It takes the resident sessions the user has access to and
 * shows each one as a row with its address and alias. LotRow_Click handles item clicks: it loads
 * the chosen session and saves its id and a payments sync time to the activity's storage. It then
 * opens either the change-default-password screen or the panel, finishing the current activity. A
 * Loading flag blocks repeated clicks while a load is running.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using PerpetualEngine.Storage;
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrinia.Core;
using Fenrinia.Modules.Sessions;
using Fenrinia.Modules.Users;

namespace Fenrinia.Droid.Modules.Account.Lots
{
    public class Adapter : BaseAdapter<Fenrinia.Modules.Sessions.Raw>
    {
        private bool Loading = false;

        private List<string> Panel { get; set; }

        private List<Fenrinia.Modules.Sessions.Raw> Sessions;

        private BaseFragment Fragment;

        public Adapter(BaseFragment fragment)
        {
            Fragment = fragment;

            // With no user data the app logs out, and the constructor returns before filling
            // Sessions.
            if (App.Instance.UserData == null)
            {
                App.Instance.Logout();

                return;
            }

            Sessions = App.Instance.UserData.Sessions.Residents
                .Where(x => x.HasAccess)
                .ToList();
        }

        public override long GetItemId(int position)
        {
            // The session id doubles as the row id.
            return Sessions[position].SessionId;
        }

        public override int Count
        {
            get
            {
                return Sessions.Count;
            }
        }

        public override Fenrinia.Modules.Sessions.Raw this[int position]
        {
            get
            {
                return Sessions[position];
            }
        }


        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            // A recycled row is reused, and only its two labels are rewritten.
            if (view == null)
            {
                view = Fragment.BaseActivity
                    .LayoutInflater
                    .Inflate(Resource.Layout.list_item_lot, null);
            }

            Fenrinia.Modules.Sessions.Raw session = Sessions[position];

            TextView lblPosition = view.FindViewById<TextView>(Resource.Id.list_item_lot_position);

            TextView lblAlias = view.FindViewById<TextView>(Resource.Id.list_item_lot_alias);

            lblPosition.Text = session.Address;

            lblAlias.Text = session.Alias;

            return view;
        }

        public async void LotRow_Click(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (Loading)
            {
                return;
            }

            // Set before the await, so a second tap during the load returns at once. This class
            // never clears it.
            Loading = true;

            // Shows a dialog with an empty message, which CheckIfDefaultPassword dismisses after
            // starting the next activity.
            Fragment.BaseActivity.ShowDialog(string.Empty);

            Fenrinia.Modules.Sessions.Raw session = Sessions[e.Position];

            bool session_was_loaded = await App.Instance.LoadSessionData(session.SessionId);

            if (!session_was_loaded)
            {
                App.Instance.Logout();

                return;
            }

            Fragment.BaseActivity.Storage.Put("SessionId", session.SessionId.ToString());

            Fragment.BaseActivity.Storage.Put("PaymentsSyncTime", DateTime.UtcNow);

            CheckIfDefaultPassword();
        }

        private void CheckIfDefaultPassword()
        {
            // A user still on the default password must change it before reaching the panel.
            if (App.Instance.UserData.HasDefaultPassword)
            {
                Intent intent = new Intent(Fragment.BaseActivity, typeof(Modules.Account.Settings.ChangeDefaultPassword.Activity));

                // Clearing the task means back cannot return to the lot list.
                intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

                Fragment.BaseActivity.StartActivity(intent);

                Fragment.BaseActivity.Finish();

                Fragment.BaseActivity.DismissDialog();

                return;
            }

            Intent panelIntent = new Intent(Fragment.BaseActivity, typeof(Modules.Panel.Activity));

            panelIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

            Fragment.BaseActivity.StartActivity(panelIntent);

            Fragment.BaseActivity.Finish();

            Fragment.BaseActivity.DismissDialog();
        }
    }
}
