/*
 * Builds the current-visits screen from a generic list bound to the current-visits adapter, plus a
 * floating button that opens the new-visit activity. The adapter gets this fragment so it can
 * reach BaseActivity, and the list's tap events are routed to the adapter's ItemClick.
 */
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using com.refractored.fab;
using Fenrinia.Core;
using Fenrinia.Droid.Modules.Guard.Visits.New;
using Fenrinia.Droid.Modules.Guard.Visit.Current;

namespace Fenrinia.Droid.Modules.Guard.Visit.Current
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

            Adapter = new Adapter(this);
            ListView.Adapter = Adapter;
            ListView.SetHeaderDividersEnabled(false);
            // The adapter does not attach itself to the list, so without this subscription a tap
            // on a row would show no dialog.
            ListView.ItemClick += Adapter.ItemClick;

            ListView.VerticalScrollBarEnabled = false;

            // Only the base View API is used on the button, including the background tint set
            // below.
            View visits = view.FindViewById<FloatingActionButton>(Resource.Id.fabWorkOrder);

            // The tint comes from the shared color table at the accent entry and replaces whatever
            // background tint the layout gives the button.
            visits.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(AndroidColors.Colors[AppColors.MyAccent]);

            visits.Click += (a, e) =>
            {
                Intent intent = new Intent(BaseActivity, typeof(Fenrinia.Droid.Modules.Guard.Visits.New.Activity));

                BaseActivity.StartActivity(intent);
            };

            return view;
        }
    }
}
