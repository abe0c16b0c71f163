using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Payments.PreCheckout
{
    /// <summary>
    /// What is about to be paid: the items, their total and the card surcharge; the button goes on
    /// to the card form with that surcharge.
    /// </summary>
    public class Fragment : BaseFragment
    {
        private IListAdapter Adapter;
        private decimal Total;
        private Func<decimal?, BaseFragment> NewCheckout;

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

        private void Set<T>(Adapter<T> adapter, Func<decimal?, BaseFragment> newCheckout)
        {
            Adapter = adapter;
            Total = adapter.Total;
            NewCheckout = newCheckout;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.pre_checkout, container, false);
            decimal surcharge = App.Instance.GetCytelixSurcharge(Total);

            view.FindViewById<ListView>(Resource.Id.preCheckout_listView).Adapter = Adapter;
            view.FindViewById<TextView>(Resource.Id.preCheckout_total).Text = GetText(Resource.String.total) + ": " + Total.ToString("C2", App.Instance.Culture);
            view.FindViewById<TextView>(Resource.Id.preCheckout_surcharge).Text = GetText(Resource.String.card_surcharge) + ": " + surcharge.ToString("C2", App.Instance.Culture);
            view.FindViewById<Button>(Resource.Id.preCheckout_pay).Click += (sender, e) => BaseActivity.ShowFragment(NewCheckout(surcharge));

            return view;
        }
    }
}
