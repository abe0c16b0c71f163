// Stand-in for Android.Content, Android.Content.PM and Android.Content.Res: the context an app runs in,
// intents, the package manager (from the app's manifest) and resources (from the app's values XML).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using AndroidStub;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        internal readonly Device Device = Device.Current;

        public virtual Context ApplicationContext => Device.AppContext;

        public virtual PackageManager PackageManager => new PackageManager(Device);

        public virtual string PackageName => Device.Res.Package;

        public virtual Res.Resources Resources => new Res.Resources(Device);

        public string GetText(int resId) => Device.Res.GetString(resId);

        public string GetString(int resId) => Device.Res.GetString(resId);

        public virtual void StartActivity(Intent intent) => Device.StartActivity(intent, null, -1);

        /// <summary>
        /// Only the notification service exists in this stub. Any other name gives null here, while
        /// Android returns the matching system service.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) =>
            name == NotificationService ? new App.NotificationManager() : null;

        /// <summary>
        /// Every permission is reported as granted in this stub, whereas Android reports Denied
        /// until the user has granted it.
        /// </summary>
        public Permission CheckSelfPermission(string permission) => Permission.Granted;
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000, NewTask = 0x10000000, ClearTop = 0x04000000,
        ClearTask = 0x00008000
    }

    public class Intent : Java.Lang.Object, OS.IParcelable
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        internal readonly Dictionary<string, object> Extras = new Dictionary<string, object>();

        public Intent() { }

        public Intent(string action) { Action = action; }

        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }

        public Intent(Context packageContext, Type type) { Component = type; }

        /// <summary>The activity class this intent names, when it names one.</summary>
        public Type Component { get; set; }

        public string Action { get; set; }

        public Net.Uri Data { get; set; }

        public string Type { get; set; }

        public ActivityFlags Flags { get; set; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }

        public Intent SetAction(string action) { Action = action; return this; }

        public Intent SetType(string type) { Type = type; return this; }

        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, int[] value) => Put(name, value);
        public Intent PutExtra(string name, OS.IParcelable value) => Put(name, value);

        Intent Put(string name, object value) { Extras[name] = value; return this; }

        public int GetIntExtra(string name, int defaultValue) => Extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;

        public bool GetBooleanExtra(string name, bool defaultValue) => Extras.TryGetValue(name, out var v) && v is bool b ? b : defaultValue;

        public string GetStringExtra(string name) => Extras.TryGetValue(name, out var v) ? v as string : null;

        public int[] GetIntArrayExtra(string name) => Extras.TryGetValue(name, out var v) ? v as int[] : null;

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        /// <summary>
        /// The text is the component's full name or the action, followed by data, type and the
        /// extras as space-separated key=value pairs. Int arrays are joined with commas, e.g.
        /// "com.app.Main id=3 rows=1,2". Android uses the form "Intent { act=... dat=... }"
        /// instead.
        /// </summary>
        public override string ToString()
        {
            var parts = new List<string> { Component?.FullName ?? Action };
            if (Data != null) parts.Add("data=" + Data);
            if (Type != null) parts.Add("type=" + Type);
            parts.AddRange(Extras.Select(e => e.Key + "=" + (e.Value is int[] a ? string.Join(",", a) : e.Value)));
            return string.Join(" ", parts);
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }

        /// <summary>-1 positive, -2 negative, -3 neutral, as on Android.</summary>
        public int Which { get; }
    }

    public interface IDialogInterface
    {
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public enum Permission
    {
        Granted = 0
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }

        public string VersionName { get; internal set; }

        public int VersionCode { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        readonly Device device;

        internal PackageManager(Device device) { this.device = device; }

        /// <summary>Reads the app's manifest; another package is not installed.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != device.Res.Package)
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo { PackageName = packageName, VersionName = device.Res.VersionName, VersionCode = device.Res.VersionCode };
        }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }
}

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        readonly Device device;

        internal Resources(Device device) { this.device = device; }

        public string GetString(int id) => device.Res.GetString(id);

        public string[] GetStringArray(int id) => device.Res.GetStringArray(id);

        public Graphics.Color GetColor(int id) => device.Res.GetColor(id);

        public Graphics.Drawables.Drawable GetDrawable(int id) => device.Res.GetDrawable(id);

        public class Theme : Java.Lang.Object
        {
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }
    }
}
