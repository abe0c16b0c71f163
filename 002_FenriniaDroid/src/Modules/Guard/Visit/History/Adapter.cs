/*
 * Supplies the visit history list with a fixed in-memory list of labels and answers a tap with a
 * dialog. Unlike the current-visits adapter, the dialog's message is fixed text that does not
 * depend on the tapped row, and its positive button only closes the dialog. The neutral button
 * starts the visit detail activity with the same int id every time. The history fragment sets this
 * adapter on its list and routes the list's ItemClick events here.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Guard.Visit.History
{
    public class Adapter : BaseAdapter<string>
    {
        List<string> Visits = new List<string>();
        BaseFragment Fragment;

        public Adapter(BaseFragment fragment)
        {
            Fragment = fragment;
            Visits.Add("Cerrada Del Río #19");
            Visits.Add("Cerrada Bajío #2");
            Visits.Add("Av. Principal #25");
            Visits.Add("Av. Pricipal #7");
        }

        public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = Visits[e.Position];
            AlertDialog.Builder alert = new AlertDialog.Builder(Fragment.BaseActivity);
            alert.SetTitle(Fragment.BaseActivity.GetText(Resource.String.Alert));
            alert.SetMessage("25 de Marzo de 2017.\nCarlos Mendoza.");
            alert.SetPositiveButton(Fragment.BaseActivity.GetText(Resource.String.Discard), (senderAlert, args) =>
            {

            });

            alert.SetNeutralButton(Fragment.BaseActivity.GetText(Resource.String.WatchDetails), (senderAlert, args) =>
            {
                Intent intent = new Intent(Fragment.BaseActivity, typeof(Fenrinia.Droid.Modules.Guard.Visit.Detail.Activity));
                // The detail activity reads this as an int extra under the same key, so a change
                // to the key or the type must be made on both sides.
                intent.PutExtra("Id", 1345);
                Fragment.BaseActivity.StartActivity(intent);
            });

            alert.Show();
        }

        public override int Count
        {
            get { return Visits.Count; }
        }

        public override string this[int position]
        {
            get { return null; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            // Rows are inflated with no parent and only when the list offers none to recycle; the
            // label is set on every call so recycled rows show the entry for their new position.
            if (view == null)
                view = Fragment.BaseActivity.LayoutInflater.Inflate(Resource.Layout.Visits, null);

            view.FindViewById<TextView>(Resource.Id.lblText).Text = Visits[position];

            return view;
        }
    }
}
