/*
 * Builds a list screen from the pending_fees layout: an Adapter made on this fragment fills the
 * list and takes its taps through ItemClick, and a hidden empty view shows while the list has no
 * rows.
 */
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Fenrinia.Droid.Modules.Account.Settings
{
    /// <summary>
    /// The unpaid fees with their month and amount; a tap is handled by the adapter.
    /// </summary>
    public class Fragment : BaseFragment
    {
        public Fragment(BaseActivity baseActivity) : base(baseActivity) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.pending_fees, container, false);

            var adapter = new Adapter(this);
            var listView = view.FindViewById<ListView>(Resource.Id.pending_fees_listView);
            // GetEmptyView adds the view to this layout's root, hidden; set as EmptyView, the list
            // shows it only while the adapter has no rows.
            listView.EmptyView = BaseActivity.GetEmptyView(view, "{fa-list-ul}", Resource.String.pending_fees_empty);
            listView.Adapter = adapter;
            listView.ItemClick += adapter.ItemClick;

            return view;
        }
    }
}
