/*
 * Shows a single warranty found in DataBag by the id in the Id extra. The screen shows its title,
 * end date with days left, valid days, a plain-text description and a horizontal strip of images.
 * The lot's sale date labels the image strip.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using System;
using Fenrinia.Core;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using Fenrinia.Droid.Modules.Warranties;
using Fenrinia.Modules.AppSync;
using Android.Views;
using Android.Content;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide;
using static Android.Print.PrintDocumentAdapter;
using Android.Graphics.Drawables;
using Android.Support.V7.App;

namespace Fenrinia.Droid.Modules.Warranties.Detail
{
    [Activity(Label = "@string/appName", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme = "@style/MyTheme")]
    public class Activity : BaseActivity
    {
        private Domain.Warranty warranty;
        Adapter Adapter;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.Activity_Warranty_Detail);
            // A missing extra yields 0, which is then looked up like any other id.
            var warrantyId = Intent.GetIntExtra("Id", 0);

            warranty = Fenrinia.Core.App.Instance.DataBag.Warranties.GetById(warrantyId);

            var now = Fenrinia.Core.App.Instance.GetNow();
            var lot = Fenrinia.Core.App.Instance.Settlement.Lot;
            // Falls back to the current time when the lot has no sale date. The format spells out
            // the full month name in the app culture.
            var saleDate = lot.SaleDate != null ? lot.SaleDate.Value : Fenrinia.Core.App.Instance.GetNow();
            var saleDateString = saleDate.ToString("dd/MMMM/yyyy", Fenrinia.Core.App.Instance.Culture);

            var toolbar = (Toolbar)FindViewById(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            SupportActionBar.Title = warranty.Title;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var enddate = FindViewById<TextView>(Resource.Id.txtEndDate);
            var endicon = FindViewById<ImageView>(Resource.Id.endDateIcon);
            endicon.SetImageResource(Resource.Drawable.Warranty_EndDate);

            var remainingDays = warranty.GetRemainingDays(now);
            enddate.Text = warranty.GetEndDateString() ?? "";
            // More than zero days shows the count. Zero or fewer shows the expired text, while the
            // list screen still treats zero as not expired.
            enddate.Text += (remainingDays > 0 ? $" ({remainingDays} {GetText(Resource.String.warranty_days_left)})" : $" ({GetText(Resource.String.warranty_expired)})");

            var validdate = FindViewById<TextView>(Resource.Id.txtValidDate);
            var valicon = FindViewById<ImageView>(Resource.Id.validDateICon);
            valicon.SetImageResource(Resource.Drawable.Warranty_Sand_Clock);

            validdate.Text = $"{warranty.ValidDays} {GetText(Resource.String.warranty_days)}";

            var txtDescription = FindViewById<TextView>(Resource.Id.txtDescription);

            // InnerText drops the HTML tags, and DeEntitize turns entities such as &amp; into
            // plain characters. A null description becomes empty text.
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(warranty.Description ?? string.Empty);

            string htmlDecoded = HtmlAgilityPack.HtmlEntity.DeEntitize(doc.DocumentNode.InnerText);
            txtDescription.Text = htmlDecoded;

            Adapter = new Adapter(this, warranty);
            var recycler = FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.recyclerViewImages);
            // Lays the images out horizontally, in normal (not reversed) order.
            recycler.SetLayoutManager(new Android.Support.V7.Widget.LinearLayoutManager(this, Android.Support.V7.Widget.LinearLayoutManager.Horizontal, false));
            recycler.SetAdapter(Adapter);

            var sincedate = FindViewById<TextView>(Resource.Id.txtImageSinceDate);
            // This constructor takes red, green, blue and alpha, so an alpha of 80 out of 255
            // gives a faint near-black.
            sincedate.SetTextColor(new Android.Graphics.Color(10, 10, 10, 80));
            sincedate.Text = $"{GetText(Resource.String.warranty_images_since)} ({saleDateString})";

        }

        /// <summary>
        /// The up arrow enabled in OnCreate finishes this screen. Other items go to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
