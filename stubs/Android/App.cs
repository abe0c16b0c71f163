// Stand-in for Android.App: activities and fragments whose life cycle the Device drives, the fragment
// manager, dialogs (recorded for the Device to answer), the [Activity] and [Service] attributes, services.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidStub;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0, Ok = -1
    }

    public enum StartCommandResult
    {
        Sticky = 1
    }

    [Flags]
    public enum StartCommandFlags
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public bool NoHistory { get; set; }
        public bool MainLauncher { get; set; }
        public bool Immersive { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Name { get; set; }
    }

    public class Application : Context
    {
        /// <summary>The running device's application context.</summary>
        public static Context Context => Device.Current.AppContext;
    }

    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing in this stub; Android cancels every notification the app has posted.
        /// </summary>
        public void CancelAll() { }
    }

    public abstract class Service : Context
    {
        public abstract IBinder OnBind(Intent intent);

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
    }

    public class Activity : Context
    {
        internal PhoneWindow window;
        internal FragmentManager fragments;
        internal Menu Menu;
        internal bool Started, Resumed, Destroyed, NoHistory, Stopped;
        internal object Requester;
        internal int RequestCode = -1;

        public Activity() { }

        public Intent Intent { get; set; }

        public bool IsFinishing { get; internal set; }

        public Window Window => window ??= new PhoneWindow(this);

        internal ViewGroup Content => (ViewGroup)((PhoneWindow)Window).Decor;

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public MenuInflater MenuInflater => new MenuInflater(this);

        public FragmentManager FragmentManager => fragments ??= new FragmentManager(this);

        public string Title { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnStart() { }

        protected virtual void OnRestart() { }

        protected virtual void OnResume() { }

        protected virtual void OnPostResume() { }

        protected virtual void OnPause() { }

        protected virtual void OnStop() { }

        protected virtual void OnDestroy() { }

        protected virtual void OnNewIntent(Intent intent) { }

        protected virtual void OnActivityResult(int requestCode, [Runtime.GeneratedEnum] Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Runtime.GeneratedEnum] Content.PM.Permission[] grantResults) { }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnWindowFocusChanged(bool hasFocus) { }

        public virtual void OnBackPressed() => Finish();

        internal void Perform(string step, object arg = null)
        {
            switch (step)
            {
                // Saved state is always null in this stub, whereas Android hands OnCreate the
                // saved Bundle when it recreates an activity.
                case "create": OnCreate(null); break;
                case "start": OnStart(); break;
                case "restart": OnRestart(); break;
                case "resume": OnResume(); OnPostResume(); break;
                case "pause": OnPause(); break;
                case "stop": OnStop(); break;
                case "destroy": OnDestroy(); break;
                case "focus": OnWindowFocusChanged((bool)arg); break;
                case "back": OnBackPressed(); break;
                case "newintent": OnNewIntent((Intent)arg); break;
            }
        }

        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, null));

        public void SetContentView(View view)
        {
            Content.RemoveAllViews();
            Content.AddView(view);
        }

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id) => Content.FindViewById(id);

        public void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivity(intent, this, requestCode);

        public virtual void Finish()
        {
            IsFinishing = true;
            Device.Settle();
        }

        /// <summary>Finishes this activity and every one below it.</summary>
        public void FinishAffinity() => Device.FinishAll();

        public void RequestPermissions(string[] permissions, int requestCode) => Device.GrantPermissions(this, permissions, requestCode);
    }

    public class Fragment : Java.Lang.Object
    {
        internal FragmentManager manager;
        internal int ContainerId;
        internal ViewGroup ContainerView;
        internal bool Created, Started, Resumed, Detached;

        public Fragment() { }

        public Activity Activity => manager?.Host;

        public FragmentManager FragmentManager => manager;

        public View View { get; internal set; }

        public Content.Res.Resources Resources => Activity.Resources;

        public string Tag { get; internal set; }

        public string GetText(int resId) => Activity.GetText(resId);

        public virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }

        public virtual void OnActivityCreated(Bundle savedInstanceState) { }

        public virtual void OnStart() { }

        public virtual void OnResume() { }

        public virtual void OnPause() { }

        public virtual void OnStop() { }

        public virtual void OnDestroyView() { }

        public virtual void OnDestroy() { }

        public virtual void OnHiddenChanged(bool hidden) { }

        public virtual void OnActivityResult(int requestCode, [Runtime.GeneratedEnum] Result resultCode, Intent data) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Runtime.GeneratedEnum] Content.PM.Permission[] grantResults) { }

        public void StartActivity(Intent intent) => Activity.Device.StartActivity(intent, null, -1);

        public void StartActivityForResult(Intent intent, int requestCode) => Activity.Device.StartActivity(intent, this, requestCode);
    }

    public class DialogFragment : Fragment
    {
        /// <summary>
        /// Show does nothing in this stub; Android commits a transaction that adds the fragment and
        /// then shows its dialog.
        /// </summary>
        public virtual void Show(FragmentManager manager, string tag) { }
    }

    /// <summary>Runs transactions the way Android does: on the UI loop after Commit, driving each
    /// fragment's life cycle up to its host's state.</summary>
    public class FragmentManager : Java.Lang.Object
    {
        internal readonly Activity Host;
        internal readonly List<Fragment> Added = new List<Fragment>();
        readonly List<Action> pending = new List<Action>();

        internal FragmentManager(Activity host) { Host = host; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public bool ExecutePendingTransactions()
        {
            var work = pending.ToList();
            pending.Clear();
            foreach (var w in work)
            {
                w();
            }
            return work.Count > 0;
        }

        internal void Enqueue(Action ops)
        {
            pending.Add(ops);
            Host.Device.Loop.Post(_ => ExecutePendingTransactions(), null);
        }

        internal void Add(ViewGroup container, Fragment f)
        {
            f.ContainerView = container;
            Add(container.Id, f, null);
        }

        internal void Add(int containerId, Fragment f, string tag)
        {
            f.manager = this;
            f.ContainerId = containerId;
            f.Tag = tag;
            f.Detached = false;
            if (!Added.Contains(f))
            {
                Added.Add(f);
            }
            if (!f.Created)
            {
                f.Created = true;
                f.OnCreate(null);
            }
            CreateView(f);
            MoveTo(f);
        }

        internal void Remove(Fragment f)
        {
            Down(f, true);
            Added.Remove(f);
            if (f.Created)
            {
                f.Created = false;
                f.OnDestroy();
            }
            f.manager = null;
        }

        internal void Detach(Fragment f)
        {
            Down(f, true);
            f.Detached = true;
        }

        internal void Attach(Fragment f)
        {
            if (!f.Detached)
            {
                return;
            }
            f.Detached = false;
            CreateView(f);
            MoveTo(f);
        }

        void CreateView(Fragment f)
        {
            if (f.View != null || Host.Destroyed)
            {
                return;
            }
            var container = f.ContainerView;
            if (container == null && f.ContainerId != 0)
            {
                // A missing container throws InvalidOperationException here, while Android throws
                // IllegalArgumentException with a similar message.
                container = Host.FindViewById(f.ContainerId) as ViewGroup
                    ?? throw new InvalidOperationException("No view found for id " + Host.Device.Res.Ref("id", f.ContainerId) + " for fragment " + f.GetType().FullName);
            }
            f.View = f.OnCreateView(Host.LayoutInflater, container, null);
            if (f.View != null)
            {
                container?.AddView(f.View);
                f.OnViewCreated(f.View, null);
            }
            f.OnActivityCreated(null);
        }

        /// <summary>Brings an added fragment up to its host's state.</summary>
        internal void MoveTo(Fragment f)
        {
            if (f.Detached || !Added.Contains(f))
            {
                return;
            }
            if (Host.Started && !f.Started)
            {
                f.Started = true;
                f.OnStart();
            }
            if (Host.Resumed && !f.Resumed)
            {
                f.Resumed = true;
                f.OnResume();
            }
        }

        /// <summary>Takes a fragment down: pause, stop, and (when destroyView) its view.</summary>
        internal void Down(Fragment f, bool destroyView)
        {
            if (f.Resumed)
            {
                f.Resumed = false;
                f.OnPause();
            }
            if (f.Started)
            {
                f.Started = false;
                f.OnStop();
            }
            if (destroyView && f.View != null)
            {
                f.OnDestroyView();
                f.View.Parent?.RemoveView(f.View);
                f.View = null;
            }
        }

        internal void HostChanged()
        {
            foreach (var f in Added.ToList())
            {
                if (Host.Resumed || Host.Started)
                {
                    MoveTo(f);
                }
                else
                {
                    Down(f, false);
                }
            }
        }

        internal void DestroyAll()
        {
            foreach (var f in Added.ToList())
            {
                Remove(f);
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action> ops = new List<Action>();

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op(() =>
        {
            foreach (var f in manager.Added.Where(f => f.ContainerId == containerViewId && f != fragment).ToList())
            {
                manager.Remove(f);
            }
            fragment.ContainerView = null;
            manager.Add(containerViewId, fragment, tag);
        });

        public FragmentTransaction Remove(Fragment fragment) => Op(() => manager.Remove(fragment));

        public FragmentTransaction Detach(Fragment fragment) => Op(() => manager.Detach(fragment));

        public FragmentTransaction Attach(Fragment fragment) => Op(() => manager.Attach(fragment));

        FragmentTransaction Op(Action op)
        {
            ops.Add(op);
            return this;
        }

        public int Commit()
        {
            var work = ops.ToList();
            manager.Enqueue(() => work.ForEach(o => o()));
            // Always 0 in this stub; Android returns the back stack entry's id, or a negative
            // number when the transaction was not added to the back stack.
            return 0;
        }
    }

    // ---- dialogs ----

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal readonly Context Owner;
        internal readonly Dictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons =
            new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        internal Action<DateTime> DateAnswer;
        internal Action<int, int> TimeAnswer;

        public Dialog(Context context) { Owner = context; }

        public string TitleText { get; internal set; }

        public string MessageText { get; internal set; }

        public View ContentView { get; internal set; }

        public bool IsShowing { get; internal set; }

        public bool Cancelable { get; internal set; } = true;

        public event EventHandler DismissEvent;

        public void SetTitle(string title) => TitleText = title;

        public void SetMessage(string message) => MessageText = message;

        public void SetContentView(View view) => ContentView = view;

        public virtual void Show() => Owner.Device.ShowDialog(this);

        public void Dismiss()
        {
            if (IsShowing)
            {
                Owner.Device.DismissDialog(this);
                // The dismiss event fires at once here; Android calls its dismiss listener later,
                // through the dialog's handler.
                DismissEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Cancel is only Dismiss in this stub; Android first notifies the dialog's cancel
        /// listener, then dismisses.
        /// </summary>
        public void Cancel() => Dismiss();
    }

    public class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1, ButtonNegative = -2, ButtonNeutral = -3;

        public AlertDialog(Context context) : base(context) { }

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Buttons[whichButton] = (text, handler);

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            /// <summary>
            /// The theme id is ignored in this stub; Android styles the dialog with it.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }

            public Builder SetTitle(string title) { dialog.TitleText = title; return this; }

            public Builder SetMessage(string message) { dialog.MessageText = message; return this; }

            public Builder SetView(View view) { dialog.ContentView = view; return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(ButtonPositive, text, handler);

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(ButtonPositive, dialog.Owner.GetString(textId), handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(ButtonNegative, text, handler);

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(ButtonNegative, dialog.Owner.GetString(textId), handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(ButtonNeutral, text, handler);

            Builder Button(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.SetButton(which, text, handler);
                return this;
            }

            /// <summary>
            /// Create returns the builder's single dialog every time, so later builder calls still
            /// change it; Android builds a new AlertDialog on each Create.
            /// </summary>
            public AlertDialog Create() => dialog;

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    /// <summary>A spinner with a message; no buttons.</summary>
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        public bool Indeterminate { get; set; }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
        {
            var d = new ProgressDialog(context) { TitleText = title, MessageText = message, Indeterminate = indeterminate, Cancelable = cancelable };
            d.Show();
            return d;
        }
    }

    /// <summary>Answered by the Device's `time HH:MM`, which calls the listener's OnTimeSet.</summary>
    public class TimePickerDialog : AlertDialog
    {
        /// <summary>
        /// is24HourView is ignored in this stub; Android uses it to choose a 12-hour or 24-hour
        /// picker.
        /// </summary>
        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context)
        {
            Hour = hourOfDay;
            Minute = minute;
            TimeAnswer = (h, m) => listener?.OnTimeSet(new Widget.TimePicker(context) { Hour = h, Minute = m }, h, m);
        }

        public int Hour { get; }

        public int Minute { get; }

        public interface IOnTimeSetListener
        {
            void OnTimeSet(Widget.TimePicker view, int hourOfDay, int minute);
        }
    }
}
