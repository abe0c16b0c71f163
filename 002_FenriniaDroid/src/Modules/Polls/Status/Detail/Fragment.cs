/*
 * Lists a poll's results in an expandable list: the poll handed in by the activity goes to one
 * Adapter, which both fills the list and answers taps on child rows through its ChildClick
 * handler.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Domain;

namespace Fenrinia.Droid.Modules.Polls.Status.Detail
{
    /// <summary>
    /// Each question of the poll as a group, with its options' votes and percentages.
    /// </summary>
    public class Fragment : BaseFragment
    {
        private Poll Poll;

        /// <summary>
        /// The poll is stored at construction, so it is already set when OnCreateView runs.
        /// </summary>
        public Fragment(BaseActivity baseActivity, Poll poll) : base(baseActivity)
        {
            Poll = poll;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.poll_status, container, false);
            var listView = view.FindViewById<ExpandableListView>(Resource.Id.poll_status_listView);
            var adapter = new Adapter(Poll, this);
            listView.SetAdapter(adapter);
            listView.ChildClick += adapter.ChildClick;
            return view;
        }
    }
}
