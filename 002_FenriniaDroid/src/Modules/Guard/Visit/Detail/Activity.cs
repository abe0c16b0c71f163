/*
 * Shows the detail screen for one suggestion. It reads an int id from the starting intent, fetches
 * the matching suggestion from the app's data bag, and feeds its image list to a horizontal
 * RecyclerView through the detail adapter. The creation date and the status text are written into
 * the layout's labels, and the toolbar's up button closes the activity.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Fenrinia.Core;
using Fenrinia.Droid.Modules.Guard.Visit.Detail;

namespace Fenrinia.Droid.Modules.Guard.Visit.Detail
{
    [Activity(Label = "@string/appName", Theme = "@style/MyTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class Activity : BaseActivity
    {
        Domain.Suggestion Suggestion;
        public Adapter Adapter { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.VisitsDetail);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            // A missing extra falls back to 0. The adapter and the date formatting below both read
            // the returned suggestion, so they rely on the lookup finding an entry.
            int id = Intent.GetIntExtra("Id", 0);
            Suggestion = App.Instance.DataBag.Suggestions.GetById(id);
            Adapter = new Adapter(this, Suggestion);
            var images = FindViewById<RecyclerView>(Resource.Id.visitImages);
            // Horizontal and not reversed, so images scroll sideways in the order the adapter
            // holds them.
            images.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Horizontal, false));
            images.SetAdapter(Adapter);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = GetText(Resource.String.Detail);

            // The d format is the short date pattern of the app's culture, so the label shows the
            // date with no time part.
            var date = string.Format(App.Instance.Culture, "{0:d}", Suggestion.CreationDate);

            TextView textDate = FindViewById<TextView>(Resource.Id.lblSeccion);
            TextView visitName = FindViewById<TextView>(Resource.Id.txtVisitName);
            TextView visitDate = FindViewById<TextView>(Resource.Id.txtVisitDate);
            TextView residentName = FindViewById<TextView>(Resource.Id.txtResidentName);
            TextView visitStatus = FindViewById<TextView>(Resource.Id.txtVisitStatus);
            LinearLayout linearStatus = FindViewById<LinearLayout>(Resource.Id.linearStatus);
            TextView textAdress = FindViewById<TextView>(Resource.Id.txtAddress);
            TextView textAdress2 = FindViewById<TextView>(Resource.Id.txtAddress2);
            TextView textStatus = FindViewById<TextView>(Resource.Id.txtStatus);

            textStatus.Text = Suggestion.GetStatusText();
            textDate.Text = date;

            textDate.HorizontalScrollBarEnabled = false;
            textDate.VerticalScrollBarEnabled = false;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Android.Resource.Id.Home is the id the up arrow raises; finishing returns to the
            // screen that started this one, and any other item goes to the base handling.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
