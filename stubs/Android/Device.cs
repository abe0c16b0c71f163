// Stand-in for the phone itself: AndroidStub.Device runs an app assembly the way Android would (one UI
// thread, the activity stack and life cycle, dialogs, toasts, the camera and gallery), presses what the
// console's commands name and prints the screen. The console (stubs/Device) and the tests drive it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidStub
{
    /// <summary>A command the screen cannot carry out (no such view, no dialog open...).</summary>
    public class DeviceException : Exception
    {
        public DeviceException(string message) : base(message) { }
    }

    internal class ProcessKilledException : Exception
    {
    }

    /// <summary>The UI thread: runs posted work in order; counts async void operations still running.</summary>
    internal sealed class UiLoop : SynchronizationContext
    {
        readonly Queue<(SendOrPostCallback, object, bool)> queue = new Queue<(SendOrPostCallback, object, bool)>();
        readonly Thread thread;
        readonly Action<Exception> onError;
        int outstanding, stuck;
        bool busy, stopped;
        long lastWork = Environment.TickCount64;
        internal bool Dead;

        public UiLoop(Action<Exception> onError)
        {
            this.onError = onError;
            thread = new Thread(Run) { IsBackground = true, Name = "android-ui" };
            thread.Start();
        }

        public bool OnThread => Thread.CurrentThread == thread;

        /// <summary>
        /// The base SynchronizationContext queues the callback to the thread pool; this loop queues
        /// it to its single UI thread, in order.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => Enqueue(d, state, false);

        /// <summary>Work of a dead process is dropped; the device's own (Send) always runs.</summary>
        void Enqueue(SendOrPostCallback d, object state, bool always)
        {
            lock (queue)
            {
                queue.Enqueue((d, state, always));
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>
        /// The base Send runs the callback on the caller's thread. This one runs it on the loop
        /// thread and blocks the caller until it ends. An exception from the callback is rethrown
        /// to the caller with its original stack trace.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (OnThread)
            {
                d(state);
                return;
            }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Enqueue(_ =>
            {
                try { d(state); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            }, null, true);
            done.Wait();
            if (error != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// The base class does nothing for these calls. Counting them here lets WaitQuiet hold a
        /// command until the async void methods started on the loop have finished.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref outstanding);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref outstanding);
            Interlocked.Exchange(ref lastWork, Environment.TickCount64);
        }

        /// <summary>
        /// Returns this same loop, whereas the base CreateCopy returns a new plain context that
        /// would post to the thread pool.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs the action on the loop after the delay; the device waits for it like for an async operation.</summary>
        public void PostDelayed(Action action, long delayMillis)
        {
            OperationStarted();
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ => Post(s =>
            {
                try { action(); }
                finally { OperationCompleted(); }
            }, null));
        }

        void Run()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                (SendOrPostCallback d, object state, bool always) item;
                lock (queue)
                {
                    while (queue.Count == 0 && !stopped)
                    {
                        Monitor.Wait(queue);
                    }
                    if (stopped)
                    {
                        return;
                    }
                    item = queue.Dequeue();
                    busy = true;
                }
                try
                {
                    if (!Dead || item.always)
                    {
                        item.d(item.state);
                    }
                }
                catch (Exception e)
                {
                    onError(e);
                }
                finally
                {
                    lock (queue)
                    {
                        busy = false;
                        lastWork = Environment.TickCount64;
                    }
                }
            }
        }

        /// <summary>Waits until nothing is queued or running and no async operation is outstanding for quietMs;
        /// gives up after timeoutMs (operations still outstanding then are not waited for again).</summary>
        public void WaitQuiet(int quietMs, int timeoutMs)
        {
            var start = Environment.TickCount64;
            while (Environment.TickCount64 - start < timeoutMs)
            {
                lock (queue)
                {
                    stuck = Math.Min(stuck, outstanding);
                    var idle = queue.Count == 0 && !busy && (outstanding <= stuck || Dead);
                    if (idle && Environment.TickCount64 - Interlocked.Read(ref lastWork) >= quietMs)
                    {
                        return;
                    }
                }
                Thread.Sleep(10);
            }
            stuck = outstanding;
        }

        public void Stop()
        {
            lock (queue)
            {
                stopped = true;
                queue.Clear();
                Monitor.PulseAll(queue);
            }
        }
    }

    /// <summary>
    /// The phone. Construct it over the app's assembly, call Start() (the [Activity(MainLauncher = true)]
    /// screen), then drive it with Execute("tap login") or the typed methods; each returns the screen text
    /// after the UI thread and the app's async work have been quiet for a moment. One Device is current
    /// per process at a time (Device.Current, used by Application.Context and SimpleStorage).
    /// </summary>
    public sealed class Device : IDisposable
    {
        static Device current;

        readonly List<Activity> stack = new List<Activity>();
        readonly List<Dialog> dialogs = new List<Dialog>();
        readonly List<string> toasts = new List<string>(), allToasts = new List<string>();
        readonly List<string> errors = new List<string>();
        readonly ConcurrentDictionary<string, ConcurrentDictionary<string, string>> storage =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();
        int errorsShown, pendingLaunches;
        (Intent Intent, object Requester, int Code)? pendingExternal;
        string filesDir;

        public Device(Assembly app)
        {
            App = app;
            current = this;
            Res = new ResourceTable(app);
            Loop = new UiLoop(RecordError);
            AppContext = new Application();
            PushToken = "device-" + Guid.NewGuid().ToString("N").Substring(0, 16);
        }

        public static Device Current => current;

        public Assembly App { get; }

        internal ResourceTable Res { get; }

        internal UiLoop Loop { get; }

        internal Context AppContext { get; }

        /// <summary>How long the UI thread and the app's async work must be idle before the screen is read,
        /// and the most a command waits for that.</summary>
        public int QuietMs { get; set; } = 200;

        public int TimeoutMs { get; set; } = 30000;

        /// <summary>The push token the Firebase stand-in hands the app.</summary>
        public string PushToken { get; set; }

        /// <summary>Where the app's photo files go (deleted on Dispose).</summary>
        public string FilesDir
        {
            get
            {
                if (filesDir == null)
                {
                    filesDir = Path.Combine(Path.GetTempPath(), "android-device-" + Guid.NewGuid().ToString("N").Substring(0, 8));
                    Directory.CreateDirectory(filesDir);
                }
                return filesDir;
            }
        }

        /// <summary>Exceptions the app let escape on the UI thread (a real phone would crash).</summary>
        public IReadOnlyList<string> Errors { get { lock (errors) return errors.ToList(); } }

        /// <summary>Toasts shown since the last command; AllToasts since the start.</summary>
        public IReadOnlyList<string> Toasts { get { lock (toasts) return toasts.ToList(); } }

        public IReadOnlyList<string> AllToasts { get { lock (toasts) return allToasts.ToList(); } }

        /// <summary>The last intent meant for another app (a browser, the store...).</summary>
        public Intent LastOutsideIntent { get; private set; }

        public bool Killed => Loop.Dead;

        public bool Ended { get; private set; }

        /// <summary>The screen text the last command returned.</summary>
        public string ScreenText { get; private set; } = "";

        public Activity CurrentActivity { get { lock (stack) return stack.LastOrDefault(a => !a.IsFinishing && !a.Destroyed); } }

        public Dialog OpenDialog => VisibleDialogs().LastOrDefault();

        /// <summary>A SimpleStorage group's values (the app uses group "Fenrinia"); kept for this Device's life.</summary>
        public ConcurrentDictionary<string, string> StorageGroup(string name) => storage.GetOrAdd(name, _ => new ConcurrentDictionary<string, string>());

        // ---------------------------------------------------------------- commands

        public string Start()
        {
            var main = App.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new DeviceException("no [Activity(MainLauncher = true)] in " + App.GetName().Name);
            return Run(() =>
            {
                Revive();
                StartActivity(new Intent(AppContext, main).SetAction("android.intent.action.MAIN"), null, -1);
            });
        }

        /// <summary>Parses one console line, carries it out and returns the screen (or "! why" and the screen).</summary>
        public string Execute(string line)
        {
            var parts = (line ?? "").Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return Screen();
            }
            string Arg(int i) => parts.Length > i ? parts[i] : throw new DeviceException("usage: " + Usage(parts[0]));
            try
            {
                switch (parts[0].ToLowerInvariant())
                {
                    case "screen": return Screen();
                    case "tap": return parts.Length > 2 ? Tap(Arg(1), Number(parts[2])) : Tap(Arg(1));
                    case "type": return Type(Arg(1), parts.Length > 2 ? Unquote(parts[2]) : "");
                    case "pick": return Pick(Arg(1), Number(Arg(2)));
                    case "dialog": return Dialog(Arg(1));
                    case "date":
                        return Date(DateTime.TryParseExact(Arg(1), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
                            ? d : throw new DeviceException("usage: date YYYY-MM-DD"));
                    case "time":
                        var hm = Arg(1).Split(':');
                        return hm.Length == 2 ? Time(Number(hm[0]), Number(hm[1])) : throw new DeviceException("usage: time HH:MM");
                    case "menu": return Menu(Arg(1));
                    case "refresh": return Refresh(Arg(1));
                    case "back": return Back();
                    case "photo": return Photo(line.Trim().Substring(5).Trim());
                    case "start": return StartActivity(Arg(1), parts.Length > 2 ? parts[2].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0]);
                    case "wait": return Wait(double.Parse(Arg(1), CultureInfo.InvariantCulture));
                    case "quit": return Quit();
                    default: throw new DeviceException("unknown command " + parts[0] + "; commands: screen, tap, type, pick, dialog, date, time, menu, refresh, back, photo, start, wait, quit");
                }
            }
            catch (Exception e) when (e is DeviceException || e is FormatException)
            {
                return "! " + e.Message + "\n" + Screen();
            }
        }

        static string Usage(string command) => command switch
        {
            "tap" => "tap ID [ROW]", "type" => "type ID TEXT", "pick" => "pick ID N", "dialog" => "dialog positive|negative|neutral",
            "menu" => "menu ID|home", "refresh" => "refresh ID", "start" => "start CLASS [key=value ...]", "wait" => "wait SECONDS",
            _ => command,
        };

        static int Number(string s) => int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : throw new DeviceException("not a number: " + s);

        static string Unquote(string s) => s.Length > 1 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s;

        public string Screen() => Run(() => { });

        /// <summary>Taps a view (Click; a switch or check box also toggles). With a row, the view of that id inside row ROW of a list on screen.</summary>
        public string Tap(string id, int? row = null) => Run(() =>
        {
            var view = row == null ? Find(id) : FindInRow(id, row.Value);
            if (view.Enabled)
            {
                view.PerformClick();
            }
        });

        public string Type(string id, string text) => Run(() =>
        {
            if (!(Find(id) is TextView field))
            {
                throw new DeviceException(id + " is not a text field");
            }
            if (!field.Enabled)
            {
                throw new DeviceException(id + " is disabled");
            }
            field.Text = text;
        });

        /// <summary>Picks row N of a list (header rows count), spinner, recycler view, tab layout or pager.</summary>
        public string Pick(string id, int n) => Run(() =>
        {
            var view = Find(id);
            switch (view)
            {
                case AbsSpinner spinner:
                    Check(n, spinner.RawAdapter?.Count ?? 0, id);
                    spinner.SetSelection(n);
                    break;
                case AdapterView list:
                    var rows = list.Rows();
                    Check(n, rows.Count, id);
                    var lv = list as ListView;
                    var id2 = list.GetItemIdAtPosition(n);
                    if (lv != null && lv.Unselectable.Contains(rows[n]))
                    {
                        return;
                    }
                    list.RaiseItemClick(rows[n], n, id2);
                    break;
                case Android.Support.V7.Widget.RecyclerView recycler:
                    var items = recycler.Rows();
                    Check(n, items.Count, id);
                    items[n].PerformClick();
                    break;
                case Android.Support.Design.Widget.TabLayout tabs:
                    Check(n, tabs.TabCount, id);
                    tabs.GetTabAt(n).Select();
                    break;
                case Android.Support.V4.View.ViewPager pager:
                    Check(n, pager.Adapter?.Count ?? 0, id);
                    pager.CurrentItem = n;
                    break;
                default:
                    throw new DeviceException(id + " (" + view.GetType().Name + ") has no rows");
            }
        });

        static readonly Dictionary<string, int> ButtonNames = new Dictionary<string, int>
        {
            ["positive"] = AlertDialog.ButtonPositive, ["negative"] = AlertDialog.ButtonNegative, ["neutral"] = AlertDialog.ButtonNeutral,
        };

        static void Check(int n, int count, string id)
        {
            if (n < 0 || n >= count)
            {
                throw new DeviceException(id + " has " + count + " rows; no row " + n);
            }
        }

        /// <summary>Presses a button of the open dialog: positive, negative or neutral.</summary>
        public string Dialog(string button) => Run(() =>
        {
            if (!ButtonNames.TryGetValue(button.ToLowerInvariant(), out var which))
            {
                throw new DeviceException("usage: dialog positive|negative|neutral");
            }
            var dialog = VisibleDialogs().LastOrDefault(d => d.Buttons.ContainsKey(which))
                ?? throw new DeviceException("no open dialog has a " + button + " button");
            var (_, handler) = dialog.Buttons[which];
            dialog.Dismiss();
            handler?.Invoke(dialog, new DialogClickEventArgs(which));
        });

        public string Date(DateTime date) => Run(() =>
        {
            var dialog = VisibleDialogs().LastOrDefault(d => d.DateAnswer != null) ?? throw new DeviceException("no date picker is open");
            dialog.DateAnswer(date);
        });

        public string Time(int hour, int minute) => Run(() =>
        {
            var dialog = VisibleDialogs().LastOrDefault(d => d.TimeAnswer != null) ?? throw new DeviceException("no time picker is open");
            dialog.Dismiss();
            dialog.TimeAnswer(hour, minute);
        });

        /// <summary>An options-menu item by its Resource.Id name; "home" is the toolbar's Up arrow.</summary>
        public string Menu(string id) => Run(() =>
        {
            var activity = Top();
            IMenuItem item;
            if (id == "home")
            {
                var bar = (activity as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar;
                if (bar == null || !bar.Toolbar.HomeAsUp)
                {
                    throw new DeviceException("this screen shows no Up arrow");
                }
                item = new MenuItem { ItemId = Android.Resource.Id.Home };
            }
            else
            {
                item = activity.Menu?.Items.FirstOrDefault(i => i.IsVisible && i.ItemId == Res.Id("id", id) && i.ItemId != 0)
                    ?? throw new DeviceException("the menu has no item " + id + MenuText(activity));
            }
            activity.OnOptionsItemSelected(item);
        });

        public string Refresh(string id) => Run(() =>
        {
            if (!(Find(id) is Android.Support.V4.Widget.SwipeRefreshLayout layout))
            {
                throw new DeviceException(id + " is not a SwipeRefreshLayout");
            }
            layout.Pull();
        });

        /// <summary>The back button: closes a dialog, or cancels the camera/gallery, or goes back a screen.</summary>
        public string Back() => Run(() =>
        {
            var dialog = VisibleDialogs().LastOrDefault();
            if (dialog != null)
            {
                if (dialog.Cancelable)
                {
                    dialog.Cancel();
                }
                return;
            }
            if (pendingExternal != null)
            {
                Answer(Result.Canceled, null);
                return;
            }
            Top().Perform("back");
        });

        /// <summary>The camera (writes FILE to the request's output uri) or the gallery (returns FILE's uri) answers.</summary>
        public string Photo(string file) => Run(() =>
        {
            var request = pendingExternal ?? throw new DeviceException("neither the camera nor the gallery is open");
            if (!File.Exists(file))
            {
                throw new DeviceException("no file " + file);
            }
            if (request.Intent.Action == Android.Provider.MediaStore.ActionImageCapture)
            {
                var output = request.Intent.Extras.TryGetValue(Android.Provider.MediaStore.ExtraOutput, out var o) ? o as Android.Net.Uri : null;
                if (output != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(output.Path));
                    File.Copy(file, output.Path, true);
                }
                Answer(Result.Ok, null);
            }
            else
            {
                Answer(Result.Ok, new Intent { Data = Android.Net.Uri.FromPath(file) });
            }
        });

        /// <summary>An intent from outside the app (as a notification sends): extras key=value, int, bool, text or 1,2,3 (int[]).</summary>
        public string StartActivity(string className, params string[] extras) => Run(() =>
        {
            var type = App.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t))
                .FirstOrDefault(t => t.FullName == className || t.FullName.EndsWith("." + className))
                ?? throw new DeviceException("no activity " + className);
            var intent = new Intent(AppContext, type).SetFlags(ActivityFlags.NewTask);
            foreach (var kv in extras)
            {
                var i = kv.IndexOf('=');
                if (i <= 0)
                {
                    throw new DeviceException("extra is not key=value: " + kv);
                }
                var (key, value) = (kv.Substring(0, i), Unquote(kv.Substring(i + 1)));
                if (int.TryParse(value, out var n)) intent.PutExtra(key, n);
                else if (bool.TryParse(value, out var b)) intent.PutExtra(key, b);
                else if (value.Contains(',') && value.Split(',').All(p => int.TryParse(p, out _))) intent.PutExtra(key, value.Split(',').Select(int.Parse).ToArray());
                else intent.PutExtra(key, value);
            }
            Revive();
            StartActivity(intent, null, -1);
        });

        public string Wait(double seconds)
        {
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            return Run(() => { });
        }

        public string Quit()
        {
            Stop();
            return ScreenText = "(device off)\n";
        }

        /// <summary>Ends the device: its UI thread stops and its files go.</summary>
        public void Stop()
        {
            Ended = true;
            Loop.Stop();
            if (current == this)
            {
                current = null;
            }
            try
            {
                if (filesDir != null) Directory.Delete(filesDir, true);
            }
            catch (IOException) { }
        }

        public void Dispose() => Stop();

        /// <summary>The view of that Resource.Id name on the current screen (fragments' views included), or null.</summary>
        public T FindView<T>(string idName) where T : View
        {
            T found = null;
            var id = Res.Id("id", idName);
            OnUi(() => found = ScreenViews().Where(v => v.Id != 0 && v.Id == id).OrderBy(v => Shown(v) ? 0 : 1).OfType<T>().FirstOrDefault());
            return found;
        }

        /// <summary>The rows of a list, spinner or recycler view as the screen prints them.</summary>
        public List<string> Rows(string idName)
        {
            List<string> rows = null;
            OnUi(() => rows = Find(idName) switch
            {
                AbsSpinner s => SpinnerOptions(s),
                var v => ListRows(v)?.Select(RowText).ToList() ?? throw new DeviceException(idName + " has no rows"),
            });
            return rows;
        }

        // ---------------------------------------------------------------- the running

        void OnUi(Action action)
        {
            if (Ended)
            {
                throw new DeviceException("the device is off");
            }
            Loop.Send(_ => action(), null);
        }

        string Run(Action command)
        {
            if (Ended)
            {
                throw new DeviceException("the device is off");
            }
            lock (toasts) toasts.Clear();
            Loop.Send(_ =>
            {
                try
                {
                    command();
                }
                catch (Exception e) when (!(e is DeviceException))
                {
                    RecordError(e);
                }
            }, null);
            Loop.WaitQuiet(QuietMs, TimeoutMs);
            string text = null;
            Loop.Send(_ => text = Print(), null);
            return ScreenText = text;
        }

        void RecordError(Exception e)
        {
            if (e is ProcessKilledException || e.InnerException is ProcessKilledException)
            {
                return;
            }
            lock (errors) errors.Add(e.ToString());
            Android.Runtime.AndroidEnvironment.Raise(e);
        }

        void Revive()
        {
            Loop.Dead = false;
        }

        /// <summary>
        /// Android ends the whole process at once; here the host keeps running. The exception
        /// unwinds the app code that called Process.KillProcess, so nothing after that call runs.
        /// RecordError drops this exception instead of listing it as an error.
        /// </summary>
        internal void Kill()
        {
            Loop.Dead = true;
            lock (stack) stack.Clear();
            lock (dialogs) dialogs.Clear();
            pendingExternal = null;
            pendingLaunches = 0;
            throw new ProcessKilledException();
        }

        internal void Toast(string text)
        {
            lock (toasts)
            {
                toasts.Add(text);
                allToasts.Add(text);
            }
        }

        internal void ShowDialog(Dialog d)
        {
            lock (dialogs)
            {
                dialogs.Remove(d);
                dialogs.Add(d);
                d.IsShowing = true;
            }
        }

        internal void DismissDialog(Dialog d)
        {
            lock (dialogs)
            {
                dialogs.Remove(d);
                d.IsShowing = false;
            }
        }

        List<Dialog> VisibleDialogs()
        {
            var top = CurrentActivity;
            lock (dialogs) return dialogs.Where(d => !(d.Owner is Activity a) || a == top).ToList();
        }

        Activity Top() => CurrentActivity ?? throw new DeviceException(Killed ? "the app's process was killed" : "no screen is open: the app is closed");

        /// <summary>Called from Context.StartActivity, any thread: an app activity starts on the UI loop; the
        /// camera and gallery wait for `photo`; anything else is recorded as an outside intent.</summary>
        internal void StartActivity(Intent intent, object requester, int requestCode)
        {
            if (intent.Component != null)
            {
                if (!typeof(Activity).IsAssignableFrom(intent.Component))
                {
                    // A component that is not an activity gives an InvalidOperationException
                    // carrying the name, where Android throws ActivityNotFoundException.
                    throw new InvalidOperationException("ActivityNotFoundException: " + intent.Component.FullName + " is not an activity");
                }
                Interlocked.Increment(ref pendingLaunches);
                Loop.Post(_ => Launch(intent, requester, requestCode), null);
                return;
            }
            var inner = intent.Action == Intent.ActionChooser ? intent.Extras.GetValueOrDefault(Intent.ExtraIntent) as Intent : intent;
            var action = inner?.Action;
            if (requester != null && (action == Android.Provider.MediaStore.ActionImageCapture || action == Intent.ActionGetContent || action == Intent.ActionPick))
            {
                pendingExternal = (inner, requester, requestCode);
                Loop.Post(_ =>
                {
                    var top = CurrentActivity;
                    if (top != null)
                    {
                        Pause(top);
                        Stop(top);
                    }
                }, null);
                return;
            }
            // Nothing starts for any other intent without a component; it is only recorded. On a
            // phone another app would open, or ActivityNotFoundException would be thrown when no
            // app handles it.
            LastOutsideIntent = intent;
        }

        void Answer(Result result, Intent data)
        {
            var request = pendingExternal.Value;
            pendingExternal = null;
            Deliver(request.Requester, request.Code, result, data);
            Settle();
        }

        static void Deliver(object requester, int code, Result result, Intent data)
        {
            switch (requester)
            {
                case Fragment f: f.OnActivityResult(code, result, data); break;
                case Activity a: a.DeliverResult(code, result, data); break;
            }
        }

        void Launch(Intent intent, object requester, int requestCode)
        {
            Interlocked.Decrement(ref pendingLaunches);
            if (Killed)
            {
                return;
            }
            var type = intent.Component;
            var flags = intent.Flags;
            lock (stack)
            {
                if (flags.HasFlag(ActivityFlags.NewTask) && flags.HasFlag(ActivityFlags.ClearTask))
                {
                    stack.ForEach(a => a.IsFinishing = true);
                }
                else if (flags.HasFlag(ActivityFlags.ClearTop))
                {
                    var at = stack.FindLastIndex(a => a.GetType() == type && !a.IsFinishing);
                    for (var i = Math.Max(at, 0); at >= 0 && i < stack.Count; i++)
                    {
                        stack[i].IsFinishing = true;
                    }
                }
            }
            var below = CurrentActivity;
            if (below != null && below.Resumed)
            {
                Pause(below);
            }
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            activity.NoHistory = type.GetCustomAttribute<ActivityAttribute>()?.NoHistory == true || flags.HasFlag(ActivityFlags.NoHistory);
            activity.Requester = requester;
            activity.RequestCode = requestCode;
            activity.Title = Res.ActivityLabel(type);
            lock (stack) stack.Add(activity);
            try
            {
                activity.Perform("create");
                if (!activity.IsFinishing)
                {
                    Resume(activity);
                }
            }
            finally
            {
                foreach (var other in StackCopy().Where(a => a != activity))
                {
                    Pause(other);
                    Stop(other);
                    if (other.NoHistory)
                    {
                        other.IsFinishing = true;
                    }
                }
                SettleNow();
            }
        }

        List<Activity> StackCopy() { lock (stack) return stack.ToList(); }

        /// <summary>Finish() lands here: finishing activities go on the UI loop's next turn.</summary>
        internal void Settle() => Loop.Post(_ => SettleNow(), null);

        internal void FinishAll()
        {
            StackCopy().ForEach(a => a.IsFinishing = true);
            Settle();
        }

        void SettleNow()
        {
            foreach (var a in StackCopy().Where(a => a.IsFinishing).Reverse())
            {
                Destroy(a);
                lock (stack) stack.Remove(a);
                if (a.Requester != null)
                {
                    Deliver(a.Requester, a.RequestCode, Result.Canceled, null);
                }
            }
            var top = CurrentActivity;
            if (top != null && !top.Resumed && pendingLaunches == 0 && pendingExternal == null && !Killed)
            {
                Resume(top);
            }
        }

        void Resume(Activity a)
        {
            if (!a.Started)
            {
                if (a.Stopped)
                {
                    a.Perform("restart");
                }
                a.Started = true;
                a.Perform("start");
                a.fragments?.HostChanged();
            }
            a.Resumed = true;
            a.Perform("resume");
            a.fragments?.HostChanged();
            if (a.Menu == null)
            {
                CreateMenu(a);
            }
            a.Perform("focus", true);
        }

        internal void CreateMenu(Activity a)
        {
            a.Menu = new Menu();
            a.OnCreateOptionsMenu(a.Menu);
        }

        void Pause(Activity a)
        {
            if (a.Resumed)
            {
                a.Resumed = false;
                a.fragments?.HostChanged();
                a.Perform("pause");
            }
        }

        void Stop(Activity a)
        {
            if (a.Started)
            {
                a.Started = false;
                a.Stopped = true;
                a.fragments?.HostChanged();
                a.Perform("stop");
            }
        }

        void Destroy(Activity a)
        {
            if (a.Destroyed)
            {
                return;
            }
            Pause(a);
            Stop(a);
            a.fragments?.DestroyAll();
            a.Destroyed = true;
            lock (dialogs) dialogs.RemoveAll(d => d.Owner == a);
            a.Perform("destroy");
        }

        internal void GrantPermissions(object requester, string[] permissions, int requestCode)
        {
            // Every requested permission is granted at once and no prompt appears, whereas Android
            // asks the user, who may deny it.
            var granted = permissions.Select(_ => Android.Content.PM.Permission.Granted).ToArray();
            Loop.Post(_ =>
            {
                switch (requester)
                {
                    case Fragment f: f.OnRequestPermissionsResult(requestCode, permissions, granted); break;
                    case Activity a: a.OnRequestPermissionsResult(requestCode, permissions, granted); break;
                }
            }, null);
        }

        // ---------------------------------------------------------------- the screen

        IEnumerable<View> ScreenViews()
        {
            var top = CurrentActivity;
            return top == null ? Enumerable.Empty<View>() : top.Content.Tree();
        }

        static bool Shown(View v)
        {
            for (; v != null; v = v.Parent)
            {
                if (v.Visibility != ViewStates.Visible)
                {
                    return false;
                }
            }
            return true;
        }

        View Find(string idName)
        {
            var id = Res.Id("id", idName);
            if (id == 0)
            {
                throw new DeviceException("no id " + idName + " in Resource.Id");
            }
            var matches = ScreenViews().Where(v => v.Id == id).ToList();
            if (matches.Count == 0)
            {
                throw new DeviceException("no view " + idName + " on this screen");
            }
            return matches.FirstOrDefault(Shown) ?? throw new DeviceException(idName + " is not shown");
        }

        View FindInRow(string idName, int row)
        {
            var id = Res.Id("id", idName);
            foreach (var list in ScreenViews().Where(Shown))
            {
                var rows = ListRows(list);
                var hit = rows != null && row >= 0 && row < rows.Count ? rows[row].FindViewById(id) : null;
                if (hit != null)
                {
                    return hit;
                }
            }
            throw new DeviceException("no list on this screen has " + idName + " in row " + row);
        }

        string Print()
        {
            var sb = new StringBuilder();
            var top = CurrentActivity;
            if (top == null)
            {
                sb.AppendLine(Killed ? "(the app's process was killed)" : pendingLaunches > 0 ? "(starting)" : "(no screen: the app is closed)");
            }
            else
            {
                sb.AppendLine("screen: " + top.GetType().FullName);
                PrintView(sb, top.Content, 0);
                var menu = MenuText(top);
                if (menu != "")
                {
                    sb.AppendLine("menu:" + menu);
                }
            }
            foreach (var d in VisibleDialogs())
            {
                var kind = d.DateAnswer != null ? "date picker" : d.TimeAnswer != null ? "time picker" : d is ProgressDialog ? "progress" : "dialog";
                sb.Append(kind + ":");
                if (!string.IsNullOrEmpty(d.TitleText)) sb.Append(" \"" + d.TitleText + "\"");
                if (!string.IsNullOrEmpty(d.MessageText)) sb.Append(" \"" + d.MessageText + "\"");
                foreach (var b in d.Buttons.OrderBy(b => -b.Key))
                {
                    sb.Append(" [" + ButtonNames.First(n => n.Value == b.Key).Key + " \"" + b.Value.Text + "\"]");
                }
                sb.AppendLine();
                if (d.ContentView != null)
                {
                    PrintView(sb, d.ContentView, 1);
                }
            }
            if (pendingExternal != null)
            {
                sb.AppendLine("waiting: " + (pendingExternal.Value.Intent.Action == Android.Provider.MediaStore.ActionImageCapture ? "camera" : "gallery") + " (answer with photo FILE, or back)");
            }
            foreach (var t in Toasts)
            {
                sb.AppendLine("toast: \"" + t + "\"");
            }
            if (LastOutsideIntent != null)
            {
                sb.AppendLine("outside: " + LastOutsideIntent);
            }
            lock (errors)
            {
                foreach (var e in errors.Skip(errorsShown))
                {
                    sb.AppendLine("error: " + string.Join(" | ", e.Split('\n').Take(3).Select(l => l.Trim())));
                }
                errorsShown = errors.Count;
            }
            return sb.ToString();
        }

        string MenuText(Activity a)
        {
            var items = a.Menu?.Items.Where(i => i.IsVisible).Select(i => " " + IdName(i.ItemId) + " \"" + i.TitleFormatted + "\"").ToList() ?? new List<string>();
            if ((a as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar?.Toolbar.HomeAsUp == true)
            {
                items.Insert(0, " home (Up)");
            }
            return string.Concat(items);
        }

        void PrintView(StringBuilder sb, View v, int depth)
        {
            var line = Describe(v);
            var pad = new string(' ', 2 * depth);
            if (v.Visibility != ViewStates.Visible)
            {
                if (line != null)
                {
                    sb.AppendLine(pad + line + (v.Visibility == ViewStates.Gone ? " (gone)" : " (invisible)"));
                }
                return;
            }
            if (line != null)
            {
                sb.AppendLine(pad + line);
                depth++;
                pad += "  ";
            }
            switch (v)
            {
                case AbsSpinner spinner:
                    var options = SpinnerOptions(spinner);
                    sb.AppendLine(pad + "selected " + spinner.SelectedItemPosition + " of: " + string.Join(" | ", options.Select((o, i) => "[" + i + "] " + o)));
                    return;
                case ListView list:
                    var rows = list.Rows();
                    for (var i = 0; i < rows.Count; i++)
                    {
                        if (list.Headers.Contains(rows[i]) || list.Footers.Contains(rows[i]))
                        {
                            sb.AppendLine(pad + "[" + i + "] " + (list.Headers.Contains(rows[i]) ? "header:" : "footer:"));
                            PrintView(sb, rows[i], depth + 1);
                        }
                        else
                        {
                            sb.AppendLine(pad + "[" + i + "] " + RowText(rows[i]));
                        }
                    }
                    return;
            }
            if (ListRows(v) is { } listRows)
            {
                for (var i = 0; i < listRows.Count; i++)
                {
                    sb.AppendLine(pad + "[" + i + "] " + RowText(listRows[i]));
                }
                return;
            }
            foreach (var child in v.Kids())
            {
                PrintView(sb, child, depth);
            }
        }

        /// <summary>The row views of a list or recycler view; null for any other view (a spinner's rows are its options).</summary>
        static List<View> ListRows(View v) => v switch
        {
            AbsSpinner _ => null,
            AdapterView l => l.Rows(),
            Android.Support.V7.Widget.RecyclerView r => r.Rows(),
            _ => null,
        };

        List<string> SpinnerOptions(AbsSpinner s) => Enumerable.Range(0, s.RawAdapter?.Count ?? 0).Select(i => RowText(s.RawAdapter.GetView(i, null, s))).ToList();

        string IdName(int id) => Res.Ref("id", id)?.Substring(4) ?? id.ToString();

        /// <summary>One line for a view worth showing (it has an id or text), else null.</summary>
        string Describe(View v)
        {
            var id = v.Id != 0 ? IdName(v.Id) : null;
            var sb = new StringBuilder();
            switch (v)
            {
                case CompoundButton c:
                    sb.Append((c.Checked ? " [x]" : " [ ]") + Quote(c.Text));
                    break;
                case EditText e:
                    sb.Append(" \"" + e.Text + "\"" + (string.IsNullOrEmpty(e.Hint) ? "" : " hint=\"" + e.Hint + "\""));
                    break;
                case TextView t:
                    sb.Append(Quote(t.Text));
                    break;
                case ImageView i when i.Source != null:
                    sb.Append(" src=" + i.Source);
                    break;
                case ProgressBar p:
                    sb.Append(" " + p.Progress + "/" + p.Max);
                    break;
                case VideoView video:
                    sb.Append(video.VideoUri == null ? "" : " video=" + video.VideoUri + (video.IsPlaying ? " (playing)" : ""));
                    break;
                case Android.Webkit.WebView web:
                    sb.Append((web.Url != null ? " url=" + web.Url : "") + (web.Data != null ? Quote(Html(web.Data)) : ""));
                    break;
                case Android.Support.V7.Widget.Toolbar bar:
                    sb.Append(Quote(bar.Title) + (bar.HomeAsUp ? " (Up)" : ""));
                    break;
                case Android.Support.V4.Widget.SwipeRefreshLayout swipe when swipe.Refreshing:
                    sb.Append(" (refreshing)");
                    break;
                case Android.Support.Design.Widget.TextInputLayout input when input.ErrorEnabled && !string.IsNullOrEmpty(input.Error):
                    sb.Append(" error=\"" + input.Error + "\"");
                    break;
                case Android.Support.Design.Widget.TabLayout tabs:
                    sb.Append(" " + string.Join(" | ", tabs.Tabs.Select((t, i) => "[" + i + "] " + t.Text + (i == tabs.SelectedTabPosition ? "*" : ""))));
                    break;
                case OxyPlot.Xamarin.Android.PlotView plot when plot.Model != null:
                    sb.Append(" " + PlotText(plot));
                    break;
            }
            if (id == null && sb.Length == 0)
            {
                return null;
            }
            if (!v.Enabled)
            {
                sb.Append(" (disabled)");
            }
            return (id ?? "-") + " " + v.GetType().Name + sb;
        }

        static string PlotText(OxyPlot.Xamarin.Android.PlotView plot) => "plot" + Quote(plot.Model.Title) + " " + string.Join(", ", plot.Model.Series
            .OfType<OxyPlot.Series.PieSeries>().SelectMany(s => s.Slices).Select(s => s.Label + "=" + s.Value.ToString("0.##", CultureInfo.InvariantCulture)));

        static string Quote(string s) => string.IsNullOrEmpty(s) ? "" : " \"" + s.Replace("\n", "\\n") + "\"";

        static string Html(string s)
        {
            var text = System.Text.RegularExpressions.Regex.Replace(s, "<[^>]*>", " ");
            text = System.Text.RegularExpressions.Regex.Replace(text, "\\s+", " ").Trim();
            return text.Length > 120 ? text.Substring(0, 120) + "..." : text;
        }

        /// <summary>A row as text: its shown text views, joined with " | ".</summary>
        static string RowText(View row)
        {
            var parts = new List<string>();
            Collect(row, parts);
            return string.Join(" | ", parts);
        }

        static void Collect(View v, List<string> parts)
        {
            if (v.Visibility != ViewStates.Visible)
            {
                return;
            }
            if (v is CompoundButton c)
            {
                parts.Add((c.Checked ? "[x] " : "[ ] ") + c.Text);
            }
            else if (v is TextView t && t.Text != "")
            {
                parts.Add(t.Text.Replace("\n", "\\n"));
            }
            else if (v is ImageView i && i.Source != null)
            {
                parts.Add("src=" + i.Source);
            }
            else if (v is OxyPlot.Xamarin.Android.PlotView plot && plot.Model != null)
            {
                parts.Add(PlotText(plot));
            }
            foreach (var k in v.Kids())
            {
                Collect(k, parts);
            }
        }
    }
}
