/*
 * Shows a single warranty claim found by the "Id" extra: its folio, status name, three optional
 * dates, the description stripped of HTML, and a horizontal strip of its images fed by an Adapter.
 * ShowDate writes each date in the app's culture after its label and hides that line when the date
 * is absent.
 */
using System;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fenrinia.Core;
using HtmlAgilityPack;

namespace Fenrinia.Droid.Modules.Warranties.Requests.Detail
{
    /// <summary>
    /// One warranty claim, by the "Id" extra: folio, status, its dates, the description as plain
    /// text and its photos, a tap on one opening it.
    /// </summary>
    [Android.App.Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Activity_Warranty_Request_Detail);

            // A missing extra reads as 0 here, not the -1 used by the poll and rule detail
            // screens.
            var claim = App.Instance.DataBag.WarrantyClaims.GetById(Intent.GetIntExtra("Id", 0));

            SetSupportActionBar(FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = GetText(Resource.String.warranty_claims);

            FindViewById<TextView>(Resource.Id.txtFolio).Text = $"Folio: {claim.Folio}";
            FindViewById<TextView>(Resource.Id.txtStatus).Text = claim.GetStatusName();
            ShowDate(Resource.Id.txtCreationDate, Resource.String.warranty_claim_created, claim.CreationDate);
            ShowDate(Resource.Id.txtReviewDate, Resource.String.warranty_claim_reviewed, claim.ReviewDate);
            ShowDate(Resource.Id.txtEndDate, Resource.String.warranty_claim_ended, claim.EndDate);

            var doc = new HtmlDocument();
            // A null description is loaded as empty HTML. InnerText then keeps only the text
            // between tags, and DeEntitize turns entities such as &amp; into characters.
            doc.LoadHtml(claim.Description ?? string.Empty);
            FindViewById<TextView>(Resource.Id.txtDescription).Text = HtmlEntity.DeEntitize(doc.DocumentNode.InnerText);

            var recycler = FindViewById<Android.Support.V7.Widget.RecyclerView>(Resource.Id.recyclerViewImages);
            recycler.SetLayoutManager(new Android.Support.V7.Widget.LinearLayoutManager(this, Android.Support.V7.Widget.LinearLayoutManager.Horizontal, false));
            // A claim with no image list gets an empty one, so the adapter is never handed null.
            recycler.SetAdapter(new Adapter(this, claim.Images ?? new System.Collections.Generic.List<string>()));
        }

        private void ShowDate(int viewId, int labelId, DateTime? date)
        {
            var view = FindViewById<TextView>(viewId);
            // The text is built even for a null date, giving just the label and a trailing space;
            // the next line hides the view in that case.
            view.Text = $"{GetText(labelId)} {date?.ToString("dd/MMMM/yyyy", App.Instance.Culture)}";
            view.Visibility = date == null ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
