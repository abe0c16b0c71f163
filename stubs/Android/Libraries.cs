// Stand-in for the non-SDK Xamarin libraries the app loads: Glide, Iconize, CircleImageView,
// com.refractored.fab, MaterialDateTimePicker, PerpetualEngine SimpleStorage, OxyPlot's PlotView,
// Firebase instance id, Java.Util.Locale / Configuration, and the maker's Xdroid.Infrastructure helpers
// (FileHelper, PermissionHelper).
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidStub;

namespace Com.Bumptech.Glide
{
    /// <summary>Records the source on the target ImageView; nothing is downloaded or drawn.</summary>
    public class Glide
    {
        public static RequestManager With(Context context) => new RequestManager();
    }

    public class RequestManager : Java.Lang.Object
    {
        public DrawableTypeRequest Load(string url) => new DrawableTypeRequest(url);

        public DrawableTypeRequest Load(Android.Net.Uri uri) => new DrawableTypeRequest(uri?.ToString());
    }

    public class DrawableTypeRequest : Java.Lang.Object
    {
        readonly string source;

        internal DrawableTypeRequest(string source) { this.source = source; }

        /// <summary>
        /// CenterCrop, DiskCacheStrategy, SkipMemoryCache, Thumbnail, DontTransform and Error
        /// return the same request and change nothing in this stub, so no crop is made and no error
        /// placeholder ever shows. Glide applies each of these options to the load.
        /// </summary>
        public DrawableTypeRequest CenterCrop() => this;

        public DrawableTypeRequest DiskCacheStrategy(Load.Engine.DiskCacheStrategy strategy) => this;

        public DrawableTypeRequest SkipMemoryCache(bool skip) => this;

        public DrawableTypeRequest Thumbnail(float sizeMultiplier) => this;

        public DrawableTypeRequest DontTransform() => this;

        public DrawableTypeRequest Error(int resourceId) => this;

        public void Into(ImageView view) => view.Source = source;
    }
}

namespace Com.Bumptech.Glide.Load.Engine
{
    public sealed class DiskCacheStrategy : Java.Lang.Object
    {
        public static DiskCacheStrategy None { get; } = new DiskCacheStrategy();
    }
}

namespace Plugin.Iconize
{
    public class Iconify
    {
    }
}

namespace Plugin.Iconize.Droid.Controls
{
    public class IconTextView : TextView
    {
        public IconTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Refractored.Controls
{
    public class CircleImageView : ImageView
    {
        public CircleImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace com.refractored.fab
{
    public class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context) { }

        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Com.Wdullaer.Materialdatetimepicker.Date
{
    /// <summary>Shown as a dialog the Device's `date YYYY-MM-DD` answers (DateSet: P1 year, P2 0-based month, P3 day).</summary>
    public class DatePickerDialog : Android.App.DialogFragment
    {
        string title;
        Android.App.Dialog shown;

        public int MinYear { get; private set; } = 1900;

        public int MaxYear { get; private set; } = 2100;

        public void SetTitle(string title) => this.title = title;

        public void SetYearRange(int startYear, int endYear)
        {
            MinYear = startYear;
            MaxYear = endYear;
        }

        public event EventHandler<DateSetEventArgs> DateSet;

        public override void Show(Android.App.FragmentManager manager, string tag)
        {
            shown = new Android.App.Dialog(manager.Host)
            {
                TitleText = title ?? "date",
                MessageText = "years " + MinYear + "-" + MaxYear,
                DateAnswer = d =>
                {
                    if (d.Year < MinYear || d.Year > MaxYear)
                    {
                        throw new DeviceException("the picker offers years " + MinYear + "-" + MaxYear);
                    }
                    shown.Dismiss();
                    DateSet?.Invoke(this, new DateSetEventArgs(this, d.Year, d.Month - 1, d.Day));
                }
            };
            shown.Show();
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DatePickerDialog p0, int p1, int p2, int p3)
            {
                P0 = p0; P1 = p1; P2 = p2; P3 = p3;
            }

            public DatePickerDialog P0 { get; }
            public int P1 { get; }
            public int P2 { get; }
            public int P3 { get; }
        }
    }
}

namespace PerpetualEngine.Storage
{
    /// <summary>Values live in the device's in-memory store for the device's life; T values are JSON.</summary>
    public abstract class SimpleStorage
    {
        static Device device;

        public static void SetContext(Context context) => device = context.Device;

        /// <summary>
        /// Each group here is an in-memory table held by the device, so values are lost when the
        /// process ends. The Android SimpleStorage keeps them in SharedPreferences across restarts.
        /// </summary>
        public static SimpleStorage EditGroup(string groupName) => new DeviceStorage((device ?? Device.Current).StorageGroup(groupName));

        public abstract string Get(string key);

        public abstract void Put(string key, string value);

        public abstract void Delete(string key);

        public T Get<T>(string key) => Get(key, default(T));

        public T Get<T>(string key, T defaultValue)
        {
            var raw = Get(key);
            if (raw == null)
            {
                return defaultValue;
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)raw;
            }
            try
            {
                return JsonSerializer.Deserialize<T>(raw);
            }
            catch (JsonException)
            {
                return defaultValue;
            }
        }

        public void Put<T>(string key, T value) => Put(key, JsonSerializer.Serialize(value));
    }

    internal class DeviceStorage : SimpleStorage
    {
        readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> values;

        internal DeviceStorage(System.Collections.Concurrent.ConcurrentDictionary<string, string> values) { this.values = values; }

        public override string Get(string key) => values.TryGetValue(key, out var v) ? v : null;

        public override void Put(string key, string value) => values[key] = value;

        public override void Delete(string key) => values.TryRemove(key, out _);
    }
}

namespace OxyPlot.Xamarin.Android
{
    public class PlotView : global::Android.Views.View
    {
        public PlotView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// The model is only held, and nothing is drawn. OxyPlot's PlotView renders the model it is
        /// given.
        /// </summary>
        public PlotModel Model { get; set; }
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The running device's push token.</summary>
        public string Token => Device.Current?.PushToken;
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language) { Language = language; }

        public string Language { get; }

        public override string ToString() => Language;
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        /// <summary>
        /// The color is dropped in this stub. Android's ColorStateList keeps it as its default
        /// color.
        /// </summary>
        public static ColorStateList ValueOf(Graphics.Color color) => new ColorStateList();
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; }

        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
    }

    public partial class Resources
    {
        /// <summary>
        /// A new Configuration is built on every read, so changing its Locale has no effect until
        /// it is passed to UpdateConfiguration. Android returns the resources' own configuration
        /// object.
        /// </summary>
        public Configuration Configuration => new Configuration { Locale = new Java.Util.Locale(device.Res.Language) };

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>A new locale makes values-LANG/ (when the app has it) win over values/.</summary>
        public void UpdateConfiguration(Configuration config, DisplayMetrics dm) => device.Res.Language = config?.Locale?.Language ?? device.Res.Language;
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
    }
}

namespace Xdroid.Infrastructure
{
    /// <summary>Photo files of the device, kept in the device's own folder.</summary>
    public static class FileHelper
    {
        public static Android.Net.Uri GetNewFileUri(Context context, string extension) =>
            Android.Net.Uri.FromPath(Path.Combine(context.Device.FilesDir, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + "." + extension.TrimStart('.')));

        /// <summary>The real helper re-encodes the bitmap and undoes EXIF rotation; with no image codec here it
        /// checks that the file holds data and leaves it as it is.</summary>
        public static Task CompressAndFixImageFile(Android.Net.Uri uri, int quality) => Task.Run(() =>
        {
            var info = new FileInfo(uri.Path);
            if (!info.Exists || info.Length == 0)
            {
                throw new FileNotFoundException("No image at " + uri, uri.Path);
            }
        });

        public static Task CopyFile(Android.Net.Uri from, Android.Net.Uri to) => Task.Run(() =>
        {
            Directory.CreateDirectory(Path.GetDirectoryName(to.Path));
            File.Copy(from.Path, to.Path, true);
        });

        public static Stream GetStreamFromUri(Android.Net.Uri uri) => File.OpenRead(uri.Path);
    }

    /// <summary>Asks for permissions and reports the outcome through OnResult; results come back through
    /// the activity's OnRequestPermissionsResult, which forwards them here.</summary>
    public class PermissionHelper
    {
        public const int RequestCode = 4242;
        readonly Android.App.Activity activity;

        public PermissionHelper(Android.App.Activity activity) { this.activity = activity; }

        public Action<bool> OnResult { get; set; }

        public void Request(params string[] permissions)
        {
            if (permissions.All(p => activity.CheckSelfPermission(p) == Android.Content.PM.Permission.Granted))
            {
                OnResult?.Invoke(true);
                return;
            }
            Android.Support.V4.App.ActivityCompat.RequestPermissions(activity, permissions, RequestCode);
        }

        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == RequestCode)
            {
                OnResult?.Invoke(grantResults.Length > 0 && grantResults.All(g => g == Android.Content.PM.Permission.Granted));
            }
        }
    }
}
