/*
 * RecyclerView that switches between itself and an empty view based on the adapter's item count.
 * SetAdapter binds an AdapterDataObserver to the adapter, the empty view and this list, then
 * registers it. Later data changes reported by the adapter call OnChanged again. With zero items
 * the empty view shows and the list is gone; otherwise the reverse.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;

namespace Fenrinia.Droid.Core
{
    public class AdapterDataObserver : RecyclerView.AdapterDataObserver
    {
        RecyclerView.Adapter Adapter;
        View EmptyView;
        RecyclerView RecyclerView;

        public AdapterDataObserver(RecyclerView.Adapter adapter, View emptyView, RecyclerView recyclerView)
        {
            Adapter = adapter;
            EmptyView = emptyView;
            RecyclerView = recyclerView;
        }

        public override void OnChanged()
        {
            base.OnChanged();

            // Both visibilities come from the same count, so exactly one of the two views is
            // shown.
            EmptyView.Visibility = Adapter.ItemCount == 0 ? ViewStates.Visible : ViewStates.Gone;

            RecyclerView.Visibility = Adapter.ItemCount == 0 ? ViewStates.Gone : ViewStates.Visible;
        }
    }


    public class RecyclerView : Android.Support.V7.Widget.RecyclerView
    {
        private View EmptyView;
        private Fenrinia.Droid.Core.AdapterDataObserver Observer;

        public RecyclerView(Context context)
            : base(context)
        { }

        public RecyclerView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        { }
        
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs)
        { }
        
        /// <summary>
        /// The empty view must be set before the adapter; otherwise no observer is registered and
        /// the empty view never updates. The previous adapter's observer is unregistered first, and
        /// a null adapter gets none.
        /// </summary>
        public override void SetAdapter(Adapter adapter)
        {
            if (Observer != null) GetAdapter()?.UnregisterAdapterDataObserver(Observer);
            base.SetAdapter(adapter);

            if (EmptyView != null && adapter != null)
            {
                Observer = new Fenrinia.Droid.Core.AdapterDataObserver(adapter, EmptyView, this);

                adapter.RegisterAdapterDataObserver(Observer);

                // Run once directly so the visibility matches the adapter's current items right
                // away, before any change is reported.
                Observer.OnChanged();
            }
        }
        
        public void SetEmptyView(Android.Views.View emptyView)
        {
            EmptyView = emptyView;
        }
    }
}
