/*
 * Builds the visit history screen from the generic list layout, binding the history adapter to the
 * list and sending the list's tap events to that adapter's ItemClick.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Fenrinia.Core;
using Fenrinia.Droid.Modules.Guard.Visit.History;

namespace Fenrinia.Droid.Modules.Guard.Visit.History
{
    public class Fragment : BaseFragment
    {
        Adapter Adapter;
        ListView ListView;

        public Fragment(BaseActivity baseActivity) : base(baseActivity)
        {
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.GenericList, container, false);

            this.ListView = view.FindViewById<ListView>(Resource.Id.lstItems);

            // The adapter needs this fragment to reach BaseActivity, which it uses for inflating
            // rows and building dialogs.
            Adapter = new Adapter(this);
            ListView.Adapter = Adapter;
            ListView.SetHeaderDividersEnabled(false);
            ListView.ItemClick += Adapter.ItemClick;

            ListView.VerticalScrollBarEnabled = false;

            return view;
        }
    }
}
