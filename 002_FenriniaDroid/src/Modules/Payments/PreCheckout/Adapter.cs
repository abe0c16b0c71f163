/*
 * Lists any payable kind in one generic adapter. GetAmount and GetConcept switch on each item's
 * runtime type, so one class serves selection entries, fees, charges and an event area. Total sums
 * the same amounts the rows show, and the selection constructor adds a checkbox per row.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Payments.PreCheckout
{
    /// <summary>
    /// The items of a checkout, one row each with its description and amount. The amount of each
    /// kind is the one the card form adds up for it. Built on a selection, each row also shows
    /// whether its item is selected.
    /// </summary>
    public class Adapter<T> : BaseAdapter<T>
    {
        private BaseFragment Fragment;
        private List<T> Items;
        private bool ShowSelected;

        public Adapter(BaseFragment fragment, List<T> items)
        {
            Fragment = fragment;
            Items = items;
        }

        /// <summary>
        /// The area is cast to T through object, so T must be EventArea or the cast throws
        /// InvalidCastException.
        /// </summary>
        public Adapter(BaseFragment fragment, EventArea eventArea) : this(fragment, new List<T> { (T)(object)eventArea })
        { }

        /// <summary>
        /// The cast succeeds only when T is the list's exact element type; the pre-checkout
        /// fragment builds it as Adapter&lt;SelectionEntity&gt;.
        /// </summary>
        public Adapter(BaseFragment fragment, PeriodItemSelection selection) : this(fragment, (List<T>)(object)selection.Items)
        {
            ShowSelected = true;
        }

        public decimal Total
        {
            // Recomputed on each read. For example, two fees with Remaining 300 and 150 give 450,
            // and an empty list gives 0.
            get { return Items.Sum(x => GetAmount(x)); }
        }

        private static decimal GetAmount(T item)
        {
            // A selection entry counts its wrapped entity's Remaining. A null item or a type
            // matching no case counts 0.
            switch (item)
            {
                case SelectionEntity selection:
                    return selection.Entity.Remaining;
                case Fee fee:
                    return fee.Remaining;
                case Charge charge:
                    return charge.Amount;
                case EventArea eventArea:
                    return eventArea.Price.Value;
                default:
                    return 0;
            }
        }

        private static string GetConcept(T item)
        {
            // A selection entry is unwrapped to its entity; any other item is used as IPaymentItem
            // if it is one.
            var paymentItem = item is SelectionEntity selection ? selection.Entity : item as IPaymentItem;

            if (paymentItem == null)
            {
                return (item as EventArea)?.Name;
            }

            // With a period, the concept gets " - " and the period's start month appended.
            return paymentItem.Period == null ? paymentItem.Concept : paymentItem.Concept + " - " + paymentItem.Period.StartDate.GetMonthYearDisplay();
        }

        public override int Count
        {
            get { return Items.Count; }
        }

        public override T this[int position]
        {
            get { return Items[position]; }
        }

        public override long GetItemId(int position)
        {
            // Rows carry no id of their own, so the position serves as one.
            return position;
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            if (view == null)
            {
                view = Fragment.BaseActivity.LayoutInflater.Inflate(Resource.Layout.PaymentItem, null);
            }

            view.FindViewById<TextView>(Resource.Id.concept).Text = GetConcept(Items[position]);
            view.FindViewById<TextView>(Resource.Id.amount).Text = GetAmount(Items[position]).ToString("C2", App.Instance.Culture);

            // Without a selection the checkbox is never touched and keeps the layout's visibility.
            if (ShowSelected)
            {
                var check = view.FindViewById<CheckBox>(Resource.Id.checkbox);
                check.Visibility = ViewStates.Visible;
                // Rows here are always SelectionEntity, since only the selection constructor sets
                // ShowSelected.
                check.Checked = (Items[position] as SelectionEntity).Selected;
            }

            return view;
        }
    }
}
