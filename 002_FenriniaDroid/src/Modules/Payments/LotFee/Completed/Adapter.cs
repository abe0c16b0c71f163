/*
 * Lists fees and charges that have a payment group, taken from App.Instance.DataBag, and shows a
 * payment summary when a row is tapped. UpdateData rebuilds Items period by period, fees by
 * Priority first and then charges by Priority, and notifies the list. ItemClick finds the row's
 * PaymentGroup to show the payer and end date, with a button that opens the detail Activity.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrinia.Core;
using Fenrinia.Droid.Modules.Payments.LotFee.Completed.Detail;

namespace Fenrinia.Droid.Modules.Payments.LotFee.Completed
{
    public class Adapter : BaseAdapter<SelectionEntity>
    {
        #region Properties

        private Fragment Fragment;
        private List<SelectionEntity> Items;

        #endregion

        #region Constructors

        public Adapter(Fragment fragment)
        {
            Fragment = fragment;
            UpdateData();
        }
        #endregion

        #region Functions

        public void UpdateData()
        {
            // A fresh list on each call, so calling it again replaces the rows instead of
            // appending to them.
            Items = new List<SelectionEntity>();

            foreach (var period in App.Instance.DataBag.Periods)
            {
                foreach (var fee in period.Fees.OrderBy(x => x.Priority))
                {
                    // Entries without a PaymentGroup are left out of the list.
                    if (fee.PaymentGroup != null)
                    {
                        Items.Add(new SelectionEntity(fee, false));
                    }
                }

                foreach (var charge in period.Charges.OrderBy(x => x.Priority))
                {
                    if (charge.PaymentGroup != null)
                    {
                        Items.Add(new SelectionEntity(charge, false));
                    }
                }
            }

            NotifyDataSetChanged();
        }

        public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Matches the row's PaymentGroupId against DataBag.PaymentGroups; SingleOrDefault
            // throws if more than one group has that id.
            int? paymentGroupId = Items[e.Position].Entity.PaymentGroupId;
            PaymentGroup paymentGroup = App.Instance.DataBag.PaymentGroups.SingleOrDefault(x => x.PaymentGroupId == paymentGroupId);

            Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(Fragment.BaseActivity, Resource.Style.AlertDialogCustom);
            dialog.SetTitle(Fragment.BaseActivity.GetText(Resource.String.payment));
            // Shows the group's name and first last name, then EndDate cast from its nullable form
            // and written as day, full month name and year in the app culture.
            dialog.SetMessage(Fragment.BaseActivity.GetText(Resource.String.user) + ": " + paymentGroup.GetName() + " " + paymentGroup.GetFirstLastName() + "\n\n" + Fragment.BaseActivity.GetText(Resource.String.date) + ": " + ((DateTime)paymentGroup.EndDate).ToString("dd/MMMM/yyyy", App.Instance.Culture));

            dialog.SetPositiveButton(Resource.String.view_detail, (senderAlert, args) =>
            {
                // Reads the row again when the button is pressed and passes its PaymentGroupId to
                // the Activity as the "Id" extra.
                SelectionEntity item = Items[e.Position];
                Intent intent = new Intent(Fragment.BaseActivity, typeof(Activity));
                intent.PutExtra("Id", item.Entity.PaymentGroupId.Value);
                Fragment.BaseActivity.StartActivity(intent);
            });

            dialog.SetNegativeButton(Resource.String.cancel, (senderAlert, args) => { });

            dialog.Create().Show();
        }

        public override long GetItemId(int position)
        {
            // Row ids are the entity's EntityId.
            return Items[position].Entity.EntityId;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return base.GetItem(position);
        }
        #endregion

        #region Getters and Setters

        public override int Count
        {
            get { return Items.Count; }
        }

        public override SelectionEntity this[int position]
        {
            get { return Items[position]; }
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            // Reuses the recycled row view when one is given, and otherwise inflates the
            // PaymentItem layout.
            if (view == null)
            {
                view = Fragment.Activity.LayoutInflater.Inflate(Resource.Layout.PaymentItem, null);
            }

            TextView conceptView = view.FindViewById<TextView>(Resource.Id.concept);
            TextView amountView = view.FindViewById<TextView>(Resource.Id.amount);
            SelectionEntity entity = Items[position];
            conceptView.Text = entity.Entity.Concept;
            // The amount paid, penalties included.
            amountView.Text = (entity.Entity.Amount + entity.Entity.PenaltiesAmount).ToString("C2", App.Instance.Culture);

            return view;
        }
        #endregion
    }
}
