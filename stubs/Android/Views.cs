// Stand-in for Android.Views: views as plain objects (id, text, visibility, children, click), the layout
// inflater that builds them from the app's layout XML, menus and the window.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using AndroidStub;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0, Invisible = 4, Gone = 8
    }

    [Flags]
    public enum SoftInput
    {
        AdjustResize = 16, AdjustPan = 32
    }

    [Flags]
    public enum SystemUiFlags
    {
        LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LayoutStable = 256, LayoutHideNavigation = 512, LayoutFullscreen = 1024, Immersive = 2048
    }

    [Flags]
    public enum StatusBarVisibility
    {
    }

    public enum Keycode
    {
        Back = 4
    }

    public class MotionEvent : Java.Lang.Object
    {
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        public View(Context context, IAttributeSet attrs) : this(context) { }

        public Context Context { get; }

        public int Id { get; set; }

        public ViewGroup Parent { get; internal set; }

        public virtual ViewStates Visibility { get; set; }

        public virtual bool Enabled { get; set; } = true;

        public bool Focusable { get; set; } = true;

        public bool FocusableInTouchMode { get; set; }

        public bool Clickable { get; set; } = true;

        public bool Selected { get; set; }

        public bool VerticalScrollBarEnabled { get; set; } = true;

        public bool HorizontalScrollBarEnabled { get; set; } = true;

        public StatusBarVisibility SystemUiVisibility { get; set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public IOnFocusChangeListener OnFocusChangeListener { get; set; }

        /// <summary>The background the app last set (a color, resource id or drawable).</summary>
        public object Background { get; private set; }

        public event EventHandler Click;

        public void SetBackgroundColor(Graphics.Color color) => Background = color;

        public void SetBackgroundResource(int resid) => Background = resid;

        public void SetBackgroundDrawable(Graphics.Drawables.Drawable d) => Background = d;

        public Content.Res.ColorStateList BackgroundTintList { get; set; }

        /// <summary>
        /// Padding is ignored in this stub; Android stores it on the view and requests a new
        /// layout.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }

        /// <summary>
        /// The listener is dropped here, so no touch ever reaches it; Android keeps it and calls it
        /// for each touch event.
        /// </summary>
        public void SetOnTouchListener(IOnTouchListener l) { }

        /// <summary>
        /// Always false in this stub; Android answers from the view's actual scroll range.
        /// </summary>
        public virtual bool CanScrollVertically(int direction) => false;

        public virtual bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Context.Device.Loop.PostDelayed(action, delayMillis);
            return true;
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id) => Tree().FirstOrDefault(v => v.Id == id && id != 0);

        /// <summary>This view and all views below it, depth first.</summary>
        internal IEnumerable<View> Tree()
        {
            yield return this;
            foreach (var child in Kids())
            {
                foreach (var v in child.Tree())
                {
                    yield return v;
                }
            }
        }

        internal virtual IEnumerable<View> Kids() => Enumerable.Empty<View>();

        /// <summary>Called once after the inflater has applied the layout attributes.</summary>
        internal virtual void OnInflated(Inflater.Attrs attrs) { }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public interface IOnFocusChangeListener
        {
            void OnFocusChange(View v, bool hasFocus);
        }

        public class KeyEventArgs : EventArgs
        {
            public Keycode KeyCode { get; set; }

            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child)
        {
            // A child that already has a parent is silently moved here; Android throws
            // IllegalStateException and requires removeView on the old parent first.
            child.Parent?.RemoveView(child);
            child.Parent = this;
            children.Add(child);
        }

        public virtual void RemoveView(View child)
        {
            if (children.Remove(child))
            {
                child.Parent = null;
            }
        }

        public virtual void RemoveAllViews()
        {
            foreach (var c in children.ToList())
            {
                RemoveView(c);
            }
        }

        internal override IEnumerable<View> Kids() => children;

        public class LayoutParams : Java.Lang.Object
        {
            public const int WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
        }
    }

    /// <summary>Builds views from the app's layout XML (see AndroidStub.Inflater).</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        internal LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// With attachToRoot false the root is ignored here; Android still uses it to build the
        /// inflated view's layout parameters.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Inflater.Inflate(context, resource);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public interface IMenu
    {
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    internal class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }

        public string TitleFormatted { get; set; }

        public bool IsVisible { get; set; } = true;
    }

    internal class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        /// <summary>
        /// groupId and order are ignored, so items stay in the order added, whereas Android sorts
        /// them by order.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem { ItemId = itemId, TitleFormatted = title };
            Items.Add(item);
            return item;
        }
    }

    /// <summary>Reads Resources/menu/NAME.xml: one item per &lt;item android:id android:title&gt;.</summary>
    public class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        internal MenuInflater(Context context) { this.context = context; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var res = context.Device.Res;
            foreach (var item in res.Xml("menu", menuRes).Descendants().Where(e => e.Name.LocalName == "item"))
            {
                var a = new Inflater.Attrs(item, res);
                menu.Add(0, res.IdOf(a["id"]), 0, res.Text(a["title"]));
            }
        }
    }

    public abstract class Window : Java.Lang.Object
    {
        public abstract View DecorView { get; }

        public SoftInput SoftInputMode { get; private set; }

        /// <summary>
        /// Only recorded; Android also changes how the window resizes or pans for the soft
        /// keyboard.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }

    internal class PhoneWindow : Window
    {
        internal readonly Widget.FrameLayout Decor;

        internal PhoneWindow(Context context) { Decor = new Widget.FrameLayout(context); }

        public override View DecorView => Decor;
    }
}
