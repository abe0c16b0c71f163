/*
 * Frame layout that reports vertical scrollability when it, or any of its direct children, can
 * scroll, so an enclosing scroll handler sees the scrollable content of its children.
 */
using Android.Content;
using Android.Util;

namespace Fenrinia.Droid.Core
{
    public class FrameLayout : Android.Widget.FrameLayout
    {
        public FrameLayout(Context context) : base(context)
        { }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        { }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
        { }

        public override bool CanScrollVertically(int direction)
        {
            if (base.CanScrollVertically(direction))
            {
                return true;
            }

            // Only direct children are asked; deeper levels answer through each child's own check.
            // A negative direction means up and a positive one means down.
            for (int i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i).CanScrollVertically(direction))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
