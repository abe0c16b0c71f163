/*
 * Supplies a list view with a fixed in-memory list of visit labels and answers a tap on a row with
 * a three-button dialog. The owning fragment creates the adapter with itself, sets it on its list
 * and subscribes ItemClick to the list's ItemClick event. The fragment's BaseActivity is used both
 * to inflate rows and to build the dialog, and only the neutral button acts, by starting the visit
 * detail activity.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Guard.Visit.Current
{
    public class Adapter : BaseAdapter<string>
    {
        BaseFragment Fragment { get; set; }
        /// <summary>
        /// Row source: Count and GetView both index into it, so list positions map one to one to
        /// its entries.
        /// </summary>
        List<string> Visits = new List<string>();
        public Adapter(BaseFragment fragment)
        {
            Fragment = fragment;
            Visits.Add("Cerrada Las Flores #22");
            Visits.Add("Av. Principal #6");
            Visits.Add("Cerrada Del Río #10");
            Visits.Add("Cerrada Bajío #25");
            Visits.Add("Av Pricipal #17");
        }

        public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var item = Visits[e.Position];
            AlertDialog.Builder alert = new AlertDialog.Builder(Fragment.BaseActivity);
            alert.SetTitle(Fragment.BaseActivity.GetText(Resource.String.Alert));
            // The message is the FinishVisit text, a space, the tapped label and a trailing
            // question mark.
            alert.SetMessage(Fragment.BaseActivity.GetText(Resource.String.FinishVisit) + " " + item + " ?");
            alert.SetPositiveButton(Fragment.BaseActivity.GetText(Resource.String.Sure), (senderAlert, args) =>
            {

            });

            alert.SetNeutralButton(Fragment.BaseActivity.GetText(Resource.String.WatchDetails), (senderAlert, args) =>
            {
                Intent intent = new Intent(Fragment.BaseActivity, typeof(Fenrinia.Droid.Modules.Guard.Visit.Detail.Activity));
                // The detail activity reads this extra with GetIntExtra under the same key and
                // looks the suggestion up by it, so it must stay an int; every row sends the same
                // value.
                intent.PutExtra("Id", 1345);
                Fragment.BaseActivity.StartActivity(intent);
            });


            alert.SetNegativeButton(Fragment.BaseActivity.GetText(Resource.String.Discard), (senderAlert, args) =>
            {

            });

            alert.Show();
        }

        public override long GetItemId(int position)
        {
            return 0;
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

        public override View GetView(int position, View view, ViewGroup parent)
        {
            // Only a null view is inflated; a recycled row is reused, and its label is overwritten
            // on every call so it shows the entry for its new position.
            if (view == null)
                view = Fragment.BaseActivity.LayoutInflater.Inflate(Resource.Layout.Visits, null);

            view.FindViewById<TextView>(Resource.Id.lblText).Text = Visits[position];

            return view;
        }
    }
}
