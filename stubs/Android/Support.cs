// Stand-in for the Android support libraries (Android.Support.V4, V7, V13 and Design) with only the members
// the app calls: compat helpers, AppCompatActivity and its action bar, RecyclerView, ViewPager with
// FragmentPagerAdapter, TabLayout, SwipeRefreshLayout, TextInputLayout, FloatingActionButton.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidStub;

namespace Android.Support.V4.App
{
    public class ActivityCompat
    {
        /// <summary>
        /// This always answers false. Android returns true after the user has denied the permission
        /// once without choosing not to be asked again.
        /// </summary>
        public static bool ShouldShowRequestPermissionRationale(Android.App.Activity activity, string permission) => false;

        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) =>
            activity.RequestPermissions(permissions, requestCode);
    }

    public class Fragment : Java.Lang.Object
    {
    }

    public class FragmentActivity : Android.App.Activity
    {
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);

        /// <summary>
        /// This always reports Granted, whatever the permission. Android checks the app's actual
        /// grant.
        /// </summary>
        public static global::Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => global::Android.Content.PM.Permission.Granted;

        public static int GetColor(Context context, int id) => (int)context.Resources.GetColor(id);
    }
}

namespace Android.Support.V4.Content.Res
{
    public class ResourcesCompat
    {
        public static Drawable GetDrawable(Android.Content.Res.Resources res, int id, Android.Content.Res.Resources.Theme theme) => res.GetDrawable(id);
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    public class DrawableCompat
    {
        public static global::Android.Graphics.Drawables.Drawable Wrap(global::Android.Graphics.Drawables.Drawable drawable) => drawable;

        /// <summary>
        /// The tint is ignored, and Wrap hands back the same drawable. The support library applies
        /// the tint to the wrapped drawable.
        /// </summary>
        public static void SetTint(global::Android.Graphics.Drawables.Drawable drawable, int tint) { }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        protected PagerAdapter() { }

        protected PagerAdapter(IntPtr javaReference, Runtime.JniHandleOwnership transfer) { }

        public abstract int Count { get; }

        public virtual string GetPageTitle(int position) => null;
    }

    /// <summary>Shows one page at a time: the current item's fragment is attached inside the pager.</summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        int current;
        Android.App.Fragment shown;

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                current = 0;
                Context.Device.Loop.Post(_ => Populate(), null);
            }
        }

        public int CurrentItem
        {
            get => current;
            set
            {
                if (current == value)
                {
                    return;
                }
                current = value;
                Context.Device.Loop.Post(_ => Populate(), null);
                PageSelected?.Invoke(this, new PageSelectedEventArgs(value));
            }
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        internal void Populate()
        {
            if (!(adapter is V13.App.FragmentPagerAdapter fpa) || fpa.Manager == null || current >= adapter.Count)
            {
                return;
            }
            var f = fpa.GetItem(current);
            if (f == shown && f.View != null)
            {
                return;
            }
            // Only the current page stays attached, and the previous one is detached. Android's
            // ViewPager also keeps one page on each side of the current page by default.
            if (shown != null && shown.manager == fpa.Manager)
            {
                fpa.Manager.Detach(shown);
            }
            shown = f;
            if (f.manager == fpa.Manager && f.Detached)
            {
                fpa.Manager.Attach(f);
            }
            else
            {
                fpa.Manager.Add(this, f);
            }
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }

            public int Position { get; }
        }
    }
}

namespace Android.Support.V4.Widget
{
    /// <summary>The Device's `refresh ID` sets Refreshing and raises Refresh, as a pull does.</summary>
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Refreshing { get; set; }

        public event EventHandler Refresh;

        internal void Pull()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }

}

namespace Android.Support.V13.App
{
    public abstract class FragmentPagerAdapter : V4.View.PagerAdapter
    {
        internal readonly Android.App.FragmentManager Manager;

        protected FragmentPagerAdapter(Android.App.FragmentManager fm) { Manager = fm; }

        protected FragmentPagerAdapter(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract Android.App.Fragment GetItem(int position);
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(V7.Widget.Toolbar toolbar) =>
            SupportActionBar = toolbar == null ? null : new ActionBar(toolbar) { Title = Title ?? Device.Res.ActivityLabel(GetType()) };
    }

    public class ActionBar : Java.Lang.Object
    {
        internal readonly V7.Widget.Toolbar Toolbar;

        internal ActionBar(V7.Widget.Toolbar toolbar) { Toolbar = toolbar; }

        public string Title
        {
            get => Toolbar.Title;
            set => Toolbar.Title = value;
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => Toolbar.HomeAsUp = showHomeAsUp;
    }

    public class AlertDialog : Android.App.AlertDialog
    {
        public AlertDialog(Context context) : base(context) { }

        public new class Builder : Android.App.AlertDialog.Builder
        {
            public Builder(Context context) : base(context) { }
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Title { get; set; }

        /// <summary>Whether the Up arrow shows (SetDisplayHomeAsUpEnabled).</summary>
        public bool HomeAsUp { get; internal set; }

        internal override void OnInflated(Inflater.Attrs attrs) => Title = attrs.Text("title") ?? Title;
    }


    public class AppCompatEditText : EditText
    {
        public AppCompatEditText(Context context) : base(context) { }

        public AppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public AppCompatEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
    }

    public class AppCompatButton : Button
    {
        public AppCompatButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class SwitchCompat : CompoundButton
    {
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0, Vertical = 1;

        public LinearLayoutManager(Context context) { }

        /// <summary>
        /// reverseLayout is ignored, so rows are never laid out in reverse as Android would do.
        /// </summary>
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; }

        public int Orientation { get; set; } = Vertical;
    }


    /// <summary>Rows are made by the adapter (OnCreateViewHolder, OnBindViewHolder) when the screen is read or a row picked.</summary>
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        bool dirty;

        public RecyclerView(Context context) : base(context) { }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public virtual void SetAdapter(Adapter adapter)
        {
            this.adapter?.Observers.Remove(Changed);
            this.adapter = adapter;
            holders.Clear();
            adapter?.Observers.Add(Changed);
        }

        public Adapter GetAdapter() => adapter;

        public void SetLayoutManager(LayoutManager layout) => Layout = layout;

        public LayoutManager Layout { get; private set; }

        void Changed() => dirty = true;

        internal List<View> Rows()
        {
            if (adapter == null)
            {
                return new List<View>();
            }
            var count = adapter.ItemCount;
            while (holders.Count > count)
            {
                holders.RemoveAt(holders.Count - 1);
            }
            for (var i = 0; i < count; i++)
            {
                var fresh = i >= holders.Count;
                if (fresh)
                {
                    var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                    holders.Add(holder);
                }
                // A kept holder is only rebound and is not recreated when GetItemViewType changes
                // for its position. RecyclerView creates a fresh holder of the new type.
                if (fresh || dirty || holders[i].position != i)
                {
                    holders[i].position = i;
                    adapter.OnBindViewHolder(holders[i], i);
                }
            }
            dirty = false;
            return holders.Select(h => h.ItemView).ToList();
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<Action> Observers = new List<Action>();
            readonly List<AdapterDataObserver> observers = new List<AdapterDataObserver>();

            public abstract int ItemCount { get; }

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public virtual int GetItemViewType(int position) => 0;

            public virtual long GetItemId(int position) => -1;

            public void RegisterAdapterDataObserver(AdapterDataObserver observer) => observers.Add(observer);

            public void UnregisterAdapterDataObserver(AdapterDataObserver observer) => observers.Remove(observer);

                public void NotifyDataSetChanged()
            {
                Observers.ToList().ForEach(o => o());
                observers.ToList().ForEach(o => o.OnChanged());
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            internal int position = -1;

            protected ViewHolder(View itemView) { ItemView = itemView; }

            public View ItemView { get; }

            public int AdapterPosition => position;
        }

        public abstract class AdapterDataObserver : Java.Lang.Object
        {
            public virtual void OnChanged() { }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }
    }
}

namespace Android.Support.Design.Widget
{
    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        string error;

        /// <summary>Setting an error shows it, as Android enables the error when one is set.</summary>
        public string Error { get => error; set { error = value; ErrorEnabled |= !string.IsNullOrEmpty(value); } }

        public bool ErrorEnabled { get; set; }

        public string Hint { get; set; }

        public bool PasswordVisibilityToggleEnabled { get; set; }

        /// <summary>
        /// Only the layout's own hint attribute is read. Android's TextInputLayout, when it has
        /// none, takes the hint of its EditText child.
        /// </summary>
        internal override void OnInflated(Inflater.Attrs attrs) => Hint = attrs.Text("hint");
    }

    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }



    /// <summary>One tab per pager page after SetupWithViewPager; the Device's `pick ID N` selects tab N.</summary>
    public class TabLayout : HorizontalScrollView
    {
        readonly List<Tab> tabs = new List<Tab>();
        V4.View.ViewPager pager;

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int TabCount => tabs.Count;

        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;

        public Tab NewTab() => new Tab(this);

        public void AddTab(Tab tab)
        {
            tab.Position = tabs.Count;
            tabs.Add(tab);
        }

        public int SelectedTabPosition => pager?.CurrentItem ?? selected;

        int selected;

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        /// <summary>
        /// Both colors are ignored in this stub. TabLayout applies them to the tab text.
        /// </summary>
        public void SetTabTextColors(int normalColor, int selectedColor) { }

        /// <summary>
        /// Tabs are built once from the adapter present at this call. Android's TabLayout also
        /// watches the pager for a new adapter and the adapter for data changes, and rebuilds its
        /// tabs when either changes.
        /// </summary>
        public void SetupWithViewPager(V4.View.ViewPager viewPager)
        {
            pager = viewPager;
            tabs.Clear();
            var adapter = viewPager?.Adapter;
            for (var i = 0; i < (adapter?.Count ?? 0); i++)
            {
                AddTab(NewTab().SetText(adapter.GetPageTitle(i)));
            }
        }

        internal IReadOnlyList<Tab> Tabs => tabs;

        internal void Select(int index)
        {
            selected = index;
            if (pager != null)
            {
                pager.CurrentItem = index;
            }
            // TabSelected is raised even when the current tab is picked again. Android raises
            // TabReselected in that case.
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tabs[index]));
        }

        public class Tab : Java.Lang.Object
        {
            readonly TabLayout parent;

            internal Tab(TabLayout parent) { this.parent = parent; }

            public string Text { get; private set; }

            public View CustomView { get; private set; }

            public int Position { get; internal set; }

            public Tab SetText(string text) { Text = text; return this; }

            public Tab SetCustomView(View view) { CustomView = view; return this; }

            public void Select() => parent.Select(Position);
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) { Tab = tab; }

            public Tab Tab { get; }
        }
    }
}
