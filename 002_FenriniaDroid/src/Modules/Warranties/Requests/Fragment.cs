/*
 * Shows the warranty claims in a list and opens the detail screen for a tapped one. The Adapter
 * copies the claims from the app's DataBag, sorted newest first. The Fragment wires the adapter to
 * the list, routes item taps to it, and has it reload on every resume, so claims changed while
 * another screen was open appear on return.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Fenrinia.Core;
using HtmlAgilityPack;

namespace Fenrinia.Droid.Modules.Warranties.Requests
{
    /// <summary>
    /// The lot's warranty claims, newest first: folio, description as plain text and status.
    /// </summary>
    public class Adapter : BaseAdapter<Domain.WarrantyClaim>
    {
        /// <summary>
        /// The fragment gives the adapter its hosting activity, which inflates rows and starts the
        /// detail screen.
        /// </summary>
        BaseFragment Fragment;
        List<Domain.WarrantyClaim> Data;

        public Adapter(BaseFragment fragment)
        {
            Fragment = fragment;
            UpdateData();
        }

        public void UpdateData()
        {
            // Each call re-reads and re-sorts the whole claim collection. NotifyDataSetChanged
            // then makes the list redraw from the new snapshot.
            Data = App.Instance.DataBag.WarrantyClaims.OrderByDescending(x => x.CreationDate).ToList();
            NotifyDataSetChanged();
        }

        public void ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var intent = new Intent(Fragment.BaseActivity, typeof(Detail.Activity));
            // The claim's own id, not the row position, goes into the "Id" extra that
            // Detail.Activity reads.
            intent.PutExtra("Id", Data[e.Position].WarrantyClaimId);
            Fragment.BaseActivity.StartActivity(intent);
        }

        public override long GetItemId(int position)
        {
            return Data[position].WarrantyClaimId;
        }

        public override int Count
        {
            get { return Data.Count; }
        }

        public override Domain.WarrantyClaim this[int position]
        {
            get { return Data[position]; }
        }

        public override View GetView(int position, View view, ViewGroup parent)
        {
            // A recycled row is reused and only its texts are rewritten; a new row is inflated
            // without a parent.
            if (view == null)
            {
                view = Fragment.BaseActivity.LayoutInflater.Inflate(Resource.Layout.Item_Warranty_Request, null);
            }

            var claim = Data[position];
            var doc = new HtmlDocument();
            doc.LoadHtml(claim.Description ?? string.Empty);

            view.FindViewById<TextView>(Resource.Id.txtFolio).Text = $"Folio: {claim.Folio}";
            view.FindViewById<TextView>(Resource.Id.txtDescription).Text = HtmlEntity.DeEntitize(doc.DocumentNode.InnerText);
            view.FindViewById<TextView>(Resource.Id.txtStatus).Text = claim.GetStatusName();

            return view;
        }
    }

    public class Fragment : BaseFragment
    {
        Adapter Adapter;

        public Fragment(BaseActivity baseActivity) : base(baseActivity) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.Fragment_Warranty_Requests, container, false);
            // A new adapter is made for each view creation and loads its data in its constructor,
            // so the list is filled before OnResume reloads it.
            Adapter = new Adapter(this);

            var listView = view.FindViewById<ListView>(Resource.Id.lstRequests);
            listView.EmptyView = BaseActivity.GetEmptyView(view, "{fa-list-ul}", Resource.String.warranty_claims_nodata);
            listView.Adapter = Adapter;
            listView.ItemClick += Adapter.ItemClick;

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            Adapter.UpdateData();
        }
    }
}
