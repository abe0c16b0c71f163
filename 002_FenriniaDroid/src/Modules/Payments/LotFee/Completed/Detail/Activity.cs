/*
 * Shows one paid payment group, looked up in the lot's data by the Id extra. It lists the date,
 * payment type, payer and total, then one row per fee and charge with the amount paid; an unknown
 * group closes the screen.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Domain;
using Fenrinia.Core;

namespace Fenrinia.Droid.Modules.Payments.LotFee.Completed.Detail
{
    /// <summary>
    /// One paid payment group, by its "Id": when, how and by whom it was paid, its items and total.
    /// </summary>
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // With no DataBag loaded, the lookup yields null too; a missing Id is read as 0.
            PaymentGroup paymentGroup = App.Instance.DataBag?.PaymentGroups.GetById(Intent.GetIntExtra("Id", 0));

            if (IsFinishing || paymentGroup == null)
            {
                Finish();
                return;
            }

            SetContentView(Resource.Layout.payment_detail);
            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = GetText(Resource.String.payment);

            var culture = App.Instance.Culture;
            // The end date is shown when set, else the creation date, as day, full month name and
            // four-digit year in the app's culture.
            FindViewById<TextView>(Resource.Id.paymentDetail_date).Text = GetText(Resource.String.date) + ": " + (paymentGroup.EndDate ?? paymentGroup.CreationDate).ToString("dd/MMMM/yyyy", culture);
            FindViewById<TextView>(Resource.Id.paymentDetail_type).Text = GetText(Resource.String.payment_type) + ": " + paymentGroup.GetPaymentType();
            FindViewById<TextView>(Resource.Id.paymentDetail_user).Text = GetText(Resource.String.user) + ": " + paymentGroup.GetFullName();
            FindViewById<TextView>(Resource.Id.paymentDetail_total).Text = GetText(Resource.String.total) + ": " + paymentGroup.Total.ToString("C2", culture);

            // Fees come first, then charges, both as payment items; each row reads its concept, a
            // colon and its paid amount in the culture's currency with two decimals.
            var items = paymentGroup.Fees.Cast<IPaymentItem>().Concat(paymentGroup.Charges)
                .Select(x => x.Concept + ": " + x.Paid.ToString("C2", culture))
                .ToList();
            FindViewById<ListView>(Resource.Id.paymentDetail_listView).Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, items);
        }
    }
}
