/*
 * Expandable list view whose three group-listener setters pass each listener straight to the base
 * list, so it behaves like a plain ExpandableListView. The two constructors cover creation from
 * code and inflation from a layout with attributes.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Fenrinia.Droid.Core
{
    public class FinanceExpandableListView : ExpandableListView
    {
        public FinanceExpandableListView(Context context)
            : base(context)
        { }

        public FinanceExpandableListView(Context context, IAttributeSet set)
            : base(context, set)
        { }
        
        public override void SetOnGroupClickListener(IOnGroupClickListener onGroupClickListener)
        {
            base.SetOnGroupClickListener(onGroupClickListener);
        }

        public override void SetOnGroupCollapseListener(IOnGroupCollapseListener onGroupCollapseListener)
        {
            base.SetOnGroupCollapseListener(onGroupCollapseListener);
        }

        public override void SetOnGroupExpandListener(IOnGroupExpandListener onGroupExpandListener)
        {
            base.SetOnGroupExpandListener(onGroupExpandListener);
        }
    }
}
