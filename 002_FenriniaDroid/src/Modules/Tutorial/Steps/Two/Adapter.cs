/*
 * List adapter for unpaid fees, meaning cached fees whose PaymentId has no value. It shows each
 * fee's period and remaining amount with the app culture. UpdateData filters the cache again and
 * notifies the list. Both the constructor and UpdateData use the same filter, so the list always
 * reflects current cache contents after an update.
 */
namespace Fenrinia.Droid.Modules.Tutorial.Steps.Two
{
	using Android.Widget;
    using Android.Views;
    using Java.Lang;
    using Domain;
    using System.Collections.Generic;
    using System.Linq;
    using Fenrinia.Core;

    public class Adapter : BaseAdapter<Fee>
    {
        Fragment Fragment;
        List<Fee> Data;

        public Adapter(Fragment fragment)
        {
            Fragment = fragment;
            // This is a snapshot; later changes to the cache only appear after UpdateData.
            Data = App.Instance.DataBag.Fees.Where(x => !x.PaymentId.HasValue).ToList();
        }

        public void UpdateData()
        {
            Data = App.Instance.DataBag.Fees.Where(x => !x.PaymentId.HasValue).ToList();
            // The notification makes the bound list redraw with the new snapshot.
            NotifyDataSetChanged();
        }

        public override long GetItemId(int position)
        {
            // The row id is the fee's LotFeeId.
            return Data[position].LotFeeId;
        }

        public override Object GetItem(int position)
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

        public override Fee this[int position]
        {
            get
            {
                return Data[position];
            }
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            if (view == null)
            {
                // A row is inflated only when there is no recycled view to reuse.
                view = Fragment.Activity.LayoutInflater.Inflate(Resource.Layout.fee_layout, null);
            }

            var fee = Data[position];

            var period = view.FindViewById<TextView>(Resource.Id.fee_period);
            var amount = view.FindViewById<TextView>(Resource.Id.fee_amount);

            // The month and year text is title-cased, so a culture that writes month names in
            // lowercase still shows them capitalized.
            period.Text = App.Instance.Culture.TextInfo.ToTitleCase(fee.Period.StartDate.ToString("MMMM yyyy", App.Instance.Culture));
            // "C2" formats the remaining amount as currency with two decimals; for example, 12.5
            // shows as 12.50 with the culture's symbol and separators.
            amount.Text = fee.Remaining.ToString("C2", App.Instance.Culture);
            return view;
        }
    }
}
