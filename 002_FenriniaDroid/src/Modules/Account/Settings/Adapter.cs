/*
 * Lists the unpaid fees and shows payment details for a tapped one. The constructor copies every
 * fee without a PaymentId from App.Instance.DataBag into Data, so the list is a snapshot until a
 * new adapter is made. Count, the indexer, GetItemId and GetView all read that list by position,
 * and each row shows the period's month and year with the remaining amount. ItemClick matches
 * AdapterView's item-click signature and opens a dialog only for a fee that has a PaymentGroup.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Fenrinia.Core;
using System.Linq;

using Fenrinia.Modules.Sessions;
using Newtonsoft.Json;
using PerpetualEngine.Storage;
using Android.App;
using Android.Support.V4.Widget;

using Android.Graphics.Drawables;
using Android.Support.V7.Widget;
using Switch = Android.Support.V7.Widget.SwitchCompat;
using Android.OS;

using Android.Net;
using Android.Support.V4.View;
using Plugin.Iconize;
using OxyPlot;
using OxyPlot.Xamarin.Android;
using OxyPlot.Series;
using OxyPlot.Axes;
using Android.Support.V4.Content;
using Android.Util;
using Java.IO;
using Android.Support.V4.App;

namespace Fenrinia.Droid.Modules.Account.Settings
{
	public class Adapter : BaseAdapter<Domain.Fee>
    {
        /// <summary>
        /// The owning fragment, used for its BaseActivity, its Activity and GetText.
        /// </summary>
        Fragment Fragment;
        List<Domain.Fee> Data;

        public Adapter(Fragment fragment)
        {
            Fragment = fragment;
            // A snapshot taken once, so later changes to DataBag.Fees do not show until a new
            // adapter is created.
            Data = App.Instance.DataBag.Fees.Where(x => !x.PaymentId.HasValue).ToList();
        }

        public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The clicked position indexes Data directly, because the rows are drawn from Data in
            // the same order.
            Domain.PaymentGroup payment = Data[e.Position].PaymentGroup;
            // A fee without a PaymentGroup makes the tap do nothing.
            if (payment == null) return;

            var builder = new Android.App.AlertDialog.Builder(Fragment.BaseActivity, Resource.Style.AlertDialogTheme);
            // Reached only by a fee with a PaymentGroup, which an unpaid fee never has; it assumes
            // the group has a user and an EndDate.
            builder.SetMessage(Fragment.GetText(Resource.String.Account_Settings_PendingFees_AlertMessageUser) + payment.User.Name + " " + payment.User.FirstLastName + "\n" + Fragment.GetText(Resource.String.date) + ": " + payment.EndDate.Value.ToString("HH:mm dd MM yyyy", App.Instance.Culture));

            var dialog = builder.Create();
            dialog.Show();
        }

        public override long GetItemId(int position)
        {
            // The fee's LotFeeId serves as the row id.
            return Data[position].LotFeeId;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }

        public override int Count
        {
            get
            {
                return Data.Count;
            }

        }

        public override Domain.Fee this[int position]
        {
            get
            {
                return Data[position];
            }
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            // A recycled row is reused when the list passes one, and the layout is inflated only
            // otherwise. It is inflated without a parent, so the root's layout parameters from the
            // XML are not applied.
            if (view == null)
                view = Fragment.Activity.LayoutInflater.Inflate(Resource.Layout.Settings_Pending_fee, null);

            var fee = Data[position];

            TextView description = view.FindViewById<TextView>(Resource.Id.Name);
			TextView Amount = view.FindViewById<TextView>(Resource.Id.Amount);

			// The month name is title-cased because some cultures write it in lower case. The
			// amount is Remaining, not the full fee, shown as two-decimal currency.
			description.Text = App.Instance.Culture.TextInfo.ToTitleCase(fee.Period.StartDate.ToString("MMMM yyyy", App.Instance.Culture));
			Amount.Text = fee.Remaining.ToString("C2", App.Instance.Culture);

            return view;
        }
    }
}
