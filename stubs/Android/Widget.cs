// Stand-in for Android.Widget (and Android.Webkit.WebView): widgets as plain state; adapter views pull
// their rows from their adapters when the screen is read or a row is picked, as Android does on layout.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidStub;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0, Long = 1
    }

    public enum ChoiceMode
    {
        Single = 1
    }

    public class TextView : View
    {
        string text = "";
        readonly List<Android.Text.ITextWatcher> watchers = new List<Android.Text.ITextWatcher>();

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>Never null; every change raises TextChanged, as setText does on Android.</summary>
        public virtual string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(text));
                foreach (var w in watchers.ToList())
                {
                    // Watchers get only AfterTextChanged, and with null instead of the text;
                    // Android also calls BeforeTextChanged and OnTextChanged and passes the
                    // Editable.
                    w.AfterTextChanged(null);
                }
            }
        }

        public string Hint { get; set; }

        public Text.InputTypes InputType { get; set; }

        public Graphics.Color? TextColor { get; private set; }

        public event EventHandler<Text.TextChangedEventArgs> TextChanged;

        public void SetTextColor(Graphics.Color color) => TextColor = color;

        /// <summary>
        /// Ignored in this stub; Android limits the view to a single line of text.
        /// </summary>
        public void SetSingleLine(bool singleLine) { }

        public void AddTextChangedListener(Text.ITextWatcher watcher) => watchers.Add(watcher);

        readonly Graphics.Drawables.Drawable[] compound = new Graphics.Drawables.Drawable[4];

        public Graphics.Drawables.Drawable[] GetCompoundDrawables() => compound.ToArray();

        public void SetCompoundDrawables(Graphics.Drawables.Drawable left, Graphics.Drawables.Drawable top,
            Graphics.Drawables.Drawable right, Graphics.Drawables.Drawable bottom)
        {
            compound[0] = left; compound[1] = top; compound[2] = right; compound[3] = bottom;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;

        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Toggle() => Checked = !Checked;

        /// <summary>A tap toggles, then runs the click listeners, as on Android.</summary>
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }

            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>What the image shows: "@drawable/name", or the uri/url Glide was asked to load.</summary>
        public string Source { get; set; }

        public void SetImageResource(int resId) => Source = Context.Device.Res.Ref("drawable", resId) ?? Context.Device.Res.Ref("mipmap", resId);

        internal override void OnInflated(Inflater.Attrs attrs) => Source = attrs["src"] ?? Source;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Not clamped here; Android keeps the progress between its minimum and Max.
        /// </summary>
        public int Progress { get; set; }

        public int Max { get; set; } = 100;
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }


    public class SurfaceView : View
    {
        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    /// <summary>Records the video it is given; nothing plays.</summary>
    public class VideoView : SurfaceView
    {
        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Net.Uri VideoUri { get; private set; }

        public bool IsPlaying { get; private set; }

        internal Media.MediaPlayer.IOnErrorListener ErrorListener;

        public void SetVideoURI(Net.Uri uri) => VideoUri = uri;

        public void SetOnErrorListener(Media.MediaPlayer.IOnErrorListener l) => ErrorListener = l;

        public void Start() => IsPlaying = true;
    }

    public class TimePicker : FrameLayout
    {
        public TimePicker(Context context) : base(context) { }

        public int Hour { get; set; }

        public int Minute { get; set; }
    }

    public class Toast : Java.Lang.Object
    {
        string text;
        Context context;

        /// <summary>
        /// duration is ignored; Android shows the toast for a short or long time accordingly.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text, context = context };

        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.GetString(resId), duration);

        public void Show() => context.Device.Toast(text);
    }

    // ---- adapters ----

    public interface IAdapter
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal readonly List<Action> Observers = new List<Action>();

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public void NotifyDataSetChanged()
        {
            foreach (var o in Observers.ToList())
            {
                o();
            }
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }

        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(this[position]);
    }

    public class ArrayAdapter : BaseAdapter
    {
        internal readonly Context Context;
        internal readonly List<object> Items;
        readonly int resource;

        public ArrayAdapter(Context context, int textViewResourceId, System.Collections.IEnumerable objects)
        {
            Context = context;
            resource = textViewResourceId;
            Items = objects?.Cast<object>().ToList() ?? new List<object>();
        }

        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId) =>
            new ArrayAdapter(context, textViewResId, context.Resources.GetStringArray(textArrayResId));

        public override int Count => Items.Count;

        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(Items[position]);

        public override long GetItemId(int position) => position;

        /// <summary>
        /// The drop-down layout is not kept; Android uses it for the rows of a spinner's open list.
        /// </summary>
        public void SetDropDownViewResource(int resource) { }

        /// <summary>Framework row layouts are a single TextView; an app layout is inflated and its first TextView filled.</summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? (Context.Device.Res.Has("layout", resource)
                ? LayoutInflater.From(Context).Inflate(resource, parent, false)
                : new TextView(Context) { Id = Resource.Id.Text1 });
            var text = view.Tree().OfType<TextView>().FirstOrDefault();
            if (text != null)
            {
                text.Text = GetItem(position)?.ToString();
            }
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects) { }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects) { }
    }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object
    {
        internal readonly List<Action> Observers = new List<Action>();

        public abstract int GroupCount { get; }

        public abstract int GetChildrenCount(int groupPosition);

        public abstract bool HasStableIds { get; }

        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);

        public abstract long GetChildId(int groupPosition, int childPosition);

        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

        public abstract Java.Lang.Object GetGroup(int groupPosition);

        public abstract long GetGroupId(int groupPosition);

        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

        public abstract bool IsChildSelectable(int groupPosition, int childPosition);

        public void NotifyDataSetChanged()
        {
            foreach (var o in Observers.ToList())
            {
                o();
            }
        }
    }

    // ---- adapter views ----

    public abstract class AdapterView : ViewGroup
    {
        View emptyView;

        protected AdapterView(Context context) : base(context) { }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal IAdapter RawAdapter;

        internal readonly Dictionary<int, View> RowCache = new Dictionary<int, View>();

        internal void SetRawAdapter(IAdapter adapter)
        {
            (RawAdapter as BaseAdapter)?.Observers.Remove(OnDataChanged);
            RawAdapter = adapter;
            RowCache.Clear();
            (adapter as BaseAdapter)?.Observers.Add(OnDataChanged);
            OnDataChanged();
        }

        internal virtual void OnDataChanged() => UpdateEmptyStatus();

        internal virtual int ItemCount => RawAdapter?.Count ?? 0;

        public View EmptyView
        {
            get => emptyView;
            set { emptyView = value; UpdateEmptyStatus(); }
        }

        /// <summary>As AdapterView.updateEmptyStatus: with no items the empty view shows and the list is gone.</summary>
        internal void UpdateEmptyStatus()
        {
            if (emptyView == null)
            {
                return;
            }
            var empty = ItemCount == 0;
            emptyView.Visibility = empty ? ViewStates.Visible : ViewStates.Gone;
            Visibility = empty ? ViewStates.Gone : ViewStates.Visible;
        }

        public virtual int SelectedItemPosition { get; internal set; } = -1;

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal void RaiseItemClick(View row, int position, long id) =>
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, row, position, id));

        internal void RaiseItemSelected(View row, int position, long id) =>
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, row, position, id));

        public virtual Java.Lang.Object GetItemAtPosition(int position) => RawAdapter?.GetItem(position);

        public virtual long GetItemIdAtPosition(int position) => RawAdapter?.GetItemId(position) ?? long.MinValue;

        /// <summary>The rows as the screen shows them: (view, is a data row, adapter position).</summary>
        internal virtual List<View> Rows()
        {
            var rows = new List<View>();
            for (var i = 0; i < ItemCount; i++)
            {
                RowCache.TryGetValue(i, out var old);
                var row = RawAdapter.GetView(i, old, this);
                RowCache[i] = row;
                rows.Add(row);
            }
            return rows;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent; View = view; Position = position; Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent; View = view; Position = position; Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context) { }

        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ChoiceMode ChoiceMode { get; set; }
    }

    public class ListView : AbsListView
    {
        internal readonly List<View> Headers = new List<View>();
        internal readonly List<View> Footers = new List<View>();
        internal readonly HashSet<View> Unselectable = new HashSet<View>();

        public ListView(Context context) : base(context) { }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IListAdapter Adapter
        {
            get => RawAdapter as IListAdapter;
            set => SetRawAdapter(value);
        }

        /// <summary>
        /// data is not kept, so header positions give null from GetItemAtPosition, while Android
        /// returns that data object.
        /// </summary>
        public void AddHeaderView(View v, Java.Lang.Object data, bool isSelectable)
        {
            Headers.Add(v);
            v.Parent = this;
            if (!isSelectable)
            {
                Unselectable.Add(v);
            }
        }

        public void AddFooterView(View v) { Footers.Add(v); v.Parent = this; }

        public void SetHeaderDividersEnabled(bool headerDividersEnabled) { }

        internal override IEnumerable<View> Kids() => Headers.Concat(base.Kids()).Concat(Footers);

        /// <summary>Header rows, then the adapter's rows, then footer rows: positions count all of them.</summary>
        internal override List<View> Rows() => Headers.Concat(base.Rows()).Concat(Footers).ToList();

        public override Java.Lang.Object GetItemAtPosition(int position) =>
            position < Headers.Count || position >= Headers.Count + ItemCount ? null : base.GetItemAtPosition(position - Headers.Count);

        public override long GetItemIdAtPosition(int position) =>
            position < Headers.Count || position >= Headers.Count + ItemCount ? -1 : base.GetItemIdAtPosition(position - Headers.Count);
    }


    /// <summary>Groups and their children in one list; every group the app expands shows its children.</summary>
    public class ExpandableListView : ListView
    {
        BaseExpandableListAdapter adapter;
        readonly HashSet<int> expanded = new HashSet<int>();

        public ExpandableListView(Context context) : base(context) { }

        public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void SetAdapter(BaseExpandableListAdapter expandableAdapter)
        {
            adapter?.Observers.Remove(OnDataChanged);
            adapter = expandableAdapter;
            adapter?.Observers.Add(OnDataChanged);
            OnDataChanged();
        }

        internal override int ItemCount => adapter != null ? adapter.GroupCount : base.ItemCount;

        public bool ExpandGroup(int groupPos) => expanded.Add(groupPos);

        /// <summary>
        /// These three setters discard their listener, so group clicks, collapses and expands reach
        /// no listener; Android keeps and calls them.
        /// </summary>
        public virtual void SetOnGroupClickListener(IOnGroupClickListener onGroupClickListener) { }

        public virtual void SetOnGroupCollapseListener(IOnGroupCollapseListener onGroupCollapseListener) { }

        public virtual void SetOnGroupExpandListener(IOnGroupExpandListener onGroupExpandListener) { }

        public event EventHandler<ChildClickEventArgs> ChildClick;

        internal override List<View> Rows()
        {
            if (adapter == null)
            {
                return base.Rows();
            }
            var rows = new List<View>(Headers);
            for (var g = 0; g < adapter.GroupCount; g++)
            {
                // Group and child views are built fresh each time with a null convertView; Android
                // passes a recycled view when it has one.
                rows.Add(adapter.GetGroupView(g, expanded.Contains(g), null, this));
                if (!expanded.Contains(g))
                {
                    continue;
                }
                var n = adapter.GetChildrenCount(g);
                for (var c = 0; c < n; c++)
                {
                    rows.Add(adapter.GetChildView(g, c, c == n - 1, null, this));
                }
            }
            rows.AddRange(Footers);
            return rows;
        }

        public interface IOnGroupClickListener
        {
        }

        public interface IOnGroupCollapseListener
        {
        }

        public interface IOnGroupExpandListener
        {
        }

        public class ChildClickEventArgs : EventArgs
        {
        }
    }

    public abstract class AbsSpinner : AdapterView
    {
        int reported = -1;
        bool checkPosted;

        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public ISpinnerAdapter Adapter
        {
            get => RawAdapter as ISpinnerAdapter;
            set
            {
                SetRawAdapter(value);
                reported = -1;
                SelectedItemPosition = ItemCount > 0 ? 0 : -1;
                PostSelectionCheck();
            }
        }

        public void SetSelection(int position)
        {
            SelectedItemPosition = position;
            PostSelectionCheck();
        }

        internal override void OnDataChanged()
        {
            base.OnDataChanged();
            if (SelectedItemPosition >= ItemCount)
            {
                SelectedItemPosition = ItemCount - 1;
            }
            else if (SelectedItemPosition < 0 && ItemCount > 0)
            {
                SelectedItemPosition = 0;
            }
            PostSelectionCheck();
        }

        /// <summary>Android reports a new selection on its next layout pass, not inside SetSelection.</summary>
        void PostSelectionCheck()
        {
            if (checkPosted)
            {
                return;
            }
            checkPosted = true;
            Context.Device.Loop.Post(_ =>
            {
                checkPosted = false;
                var pos = SelectedItemPosition;
                if (pos >= 0 && pos < ItemCount && pos != reported)
                {
                    reported = pos;
                    // The selected view is passed as null; Android hands the listener the view of
                    // the selected row.
                    RaiseItemSelected(null, pos, GetItemIdAtPosition(pos));
                }
            }, null);
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Webkit
{
    /// <summary>Records what it is asked to show.</summary>
    public class WebView : Android.Widget.FrameLayout
    {
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Url { get; private set; }

        public string Data { get; private set; }

        public WebSettings Settings { get; } = new WebSettings();

        /// <summary>
        /// Only the data string is kept; mimeType and encoding are dropped and nothing renders,
        /// unlike Android, which displays the page.
        /// </summary>
        public void LoadData(string data, string mimeType, string encoding) => Data = data;
    }

    public class WebSettings : Java.Lang.Object
    {
        /// <summary>
        /// Recorded only; no script ever runs in this stub.
        /// </summary>
        public bool JavaScriptEnabled { get; set; }
    }
}
