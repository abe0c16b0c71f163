using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Payments.PreCheckout
{
    /// <summary>
    /// What is about to be paid: the items, their total and the card surcharge; the button goes on
    /// to the card form with that surcharge. On a selection it is where the resident chooses: a tap
    /// selects the item and those due before it, and the button goes on to the checkout with the
    /// selected ones.
    /// </summary>
    public class Fragment : BaseFragment
    {
        private IListAdapter Adapter;
        private decimal Total;
        private Func<decimal?, BaseFragment> NewCheckout;
        private PeriodItemSelection Selection;

        public Fragment(BaseActivity baseActivity, List<SelectionEntity> paymentItems) : base(baseActivity)
        {
            Set(new Adapter<SelectionEntity>(this, paymentItems), surcharge => new Checkout.Fragment(baseActivity, paymentItems, surcharge));
        }

        public Fragment(BaseActivity baseActivity, List<Fee> fees) : base(baseActivity)
        {
            Set(new Adapter<Fee>(this, fees), surcharge => new Checkout.Fragment(baseActivity, fees, surcharge));
        }

        public Fragment(BaseActivity baseActivity, List<Charge> charges) : base(baseActivity)
        {
            Set(new Adapter<Charge>(this, charges), surcharge => new Checkout.Fragment(baseActivity, charges, surcharge));
        }

        public Fragment(BaseActivity baseActivity, EventArea eventArea, DateTime reservationDate) : base(baseActivity)
        {
            Set(new Adapter<EventArea>(this, eventArea), surcharge => new Checkout.Fragment(baseActivity, eventArea, reservationDate, surcharge));
        }

        public Fragment(BaseActivity baseActivity, PeriodItemSelection selection) : base(baseActivity)
        {
            Selection = selection;
            Adapter = new Adapter<SelectionEntity>(this, selection);
        }

        private void Set<T>(Adapter<T> adapter, Func<decimal?, BaseFragment> newCheckout)
        {
            Adapter = adapter;
            Total = adapter.Total;
            NewCheckout = newCheckout;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.pre_checkout, container, false);
            decimal surcharge = ShowTotal(view);
            var listView = view.FindViewById<ListView>(Resource.Id.preCheckout_listView);

            listView.Adapter = Adapter;

            if (Selection == null)
            {
                view.FindViewById<Button>(Resource.Id.preCheckout_pay).Click += (sender, e) => BaseActivity.ShowFragment(NewCheckout(surcharge));
                return view;
            }

            listView.ItemClick += (sender, e) =>
            {
                Selection.Select(Selection.Items[e.Position]);
                ShowTotal(view);
            };

            var futureFees = view.FindViewById<Button>(Resource.Id.preCheckout_futureFees);
            futureFees.Visibility = ViewStates.Visible;
            futureFees.Click += (sender, e) =>
            {
                // The list is loaded again with the periods not yet due, none of them selected.
                Selection.ShowFutureFees();
                futureFees.Visibility = ViewStates.Gone;
                ShowTotal(view);
            };

            // The checkout takes the selected ids; with none it goes back home.
            view.FindViewById<Button>(Resource.Id.preCheckout_pay).Click += (sender, e) =>
            {
                var intent = new Intent(BaseActivity, typeof(Activity));
                intent.PutExtra("Type", "PaymentType");
                intent.PutExtra("Selection", Selection.GetSelectionArray());
                BaseActivity.StartActivity(intent);
            };

            return view;
        }

        /// <summary>
        /// Shows the total and its card surcharge, of the selected items on a selection, and
        /// returns the surcharge.
        /// </summary>
        private decimal ShowTotal(View view)
        {
            if (Selection != null)
            {
                Total = Selection.GetTotal();
                ((BaseAdapter)Adapter).NotifyDataSetChanged();
            }

            decimal surcharge = App.Instance.GetCytelixSurcharge(Total);

            view.FindViewById<TextView>(Resource.Id.preCheckout_total).Text = GetText(Resource.String.total) + ": " + Total.ToString("C2", App.Instance.Culture);
            view.FindViewById<TextView>(Resource.Id.preCheckout_surcharge).Text = GetText(Resource.String.card_surcharge) + ": " + surcharge.ToString("C2", App.Instance.Culture);

            return surcharge;
        }
    }
}
