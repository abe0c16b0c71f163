/*
 * Edit text meant to show a tinted clear icon at its right end. init loads and tints the icon,
 * hides it, and registers the view as its own touch, focus and text-change listener.
 * setClearIconVisible puts the icon into the right compound drawable slot or takes it out.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Fenrinia.Droid.Core
{
    public class ClearableEditText : AppCompatEditText, View.IOnTouchListener, View.IOnFocusChangeListener, ITextWatcher
    {
        private Drawable ClearTextIcon;

        private View.IOnFocusChangeListener mOnFocusChangeListener;

        private View.IOnTouchListener mOnTouchListener;

        public ClearableEditText(Context context) : base(context)
        {
        }

        public ClearableEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ClearableEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ClearableEditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr)
        {
        }

        public void OnFocusChange(View v, bool hasFocus)
        {
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // Returning false leaves the touch unconsumed, so normal editing still handles it.
            return false;
        }

        void ITextWatcher.AfterTextChanged(IEditable s)
        {
        }

        void ITextWatcher.BeforeTextChanged(ICharSequence s, int start, int count, int after)
        {
        }

        void ITextWatcher.OnTextChanged(ICharSequence s, int start, int before, int count)
        {
        }

        private void init(Context context)
        {
            Drawable drawable = DrawableCompat.Wrap(ContextCompat.GetDrawable(context, Resource.Mipmap.Icon));

            DrawableCompat.SetTint(drawable, ContextCompat.GetColor(context, Resource.Color.primary));

            ClearTextIcon = drawable;

            // SetCompoundDrawables draws with the bounds a drawable already has, unlike the
            // intrinsic-bounds variant, so the bounds are fixed here at 32 by 32 pixels.
            ClearTextIcon.SetBounds(0, 0, 32, 32);

            setClearIconVisible(false);

            SetOnTouchListener(this);

            OnFocusChangeListener = this;

            AddTextChangedListener(this);
        }

        private void setClearIconVisible(bool visible)
        {
            ClearTextIcon.SetVisible(visible, false);

            // The array holds the left, top, right and bottom drawables in that order, so only
            // index 2 changes and the other three are kept.
            Drawable[] array = GetCompoundDrawables();

            SetCompoundDrawables(array[0], array[1], visible ? ClearTextIcon : null, array[3]);
        }
    }
}
