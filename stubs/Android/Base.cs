// Stand-in for the small Android SDK namespaces (Java.Lang, Android.Runtime, Android.OS, Android root
// Manifest/Resource, Android.Graphics(.Drawables), Android.Text, Android.Util, Android.Media, Android.Net,
// Android.Provider, Android.Print): only the members the app calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using AndroidStub;

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject, IDisposable
    {
        internal object Wrapped;

        public Object() { }

        internal static Object Wrap(object value) => value as Object ?? (value == null ? null : new Object { Wrapped = value });

        /// <summary>
        /// Dispose does nothing in this stub, whereas in Xamarin.Android it releases the object's
        /// Java peer handle.
        /// </summary>
        public void Dispose() { }

        public override string ToString() => Wrapped != null ? Wrapped.ToString() : base.ToString();
    }

    public interface ICharSequence
    {
    }
}

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
    }

    public enum JniHandleOwnership
    {
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception e) { Exception = e; }

        public Exception Exception { get; }
    }

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static void Raise(Exception e) => UnhandledExceptionRaiser?.Invoke(null, new RaiseThrowableEventArgs(e));
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public interface IBinder
    {
    }

    public interface IParcelable
    {
    }

    public enum BuildVersionCodes
    {
        P = 28
    }

    public class Build
    {
        public class VERSION
        {
            /// <summary>
            /// Always reports API level 28 (P) in this stub, whereas on a device it is that
            /// device's actual API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public class Process
    {
        public static int MyPid() => Environment.ProcessId;

        /// <summary>Ends the device's run (its activities and dialogs), never the host process.</summary>
        public static void KillProcess(int pid) => Device.Current?.Kill();
    }
}

namespace Android
{
    public class Manifest
    {
        public class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
        }
    }

    /// <summary>The framework's own resources.</summary>
    public class Resource
    {
        public class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
        }

        public class Id
        {
            public const int Home = 16908332;
            public const int Text1 = 16908308;
        }

        public class Attribute
        {
            public const int StatePressed = 16842919;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }

        public Color(int r, int g, int b) : this(r, g, b, 255) { }

        public Color(int r, int g, int b, int a) { argb = (a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255); }

        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public static Color White => new Color(255, 255, 255);
        public static Color Transparent => new Color(0);
        public static Color LightGray => new Color(211, 211, 211);

        public static explicit operator int(Color c) => c.argb;

        /// <summary>#RRGGBB or #AARRGGBB; anything else throws, as on Android.</summary>
        public static Color ParseColor(string colorString)
        {
            var s = colorString ?? "";
            // Only hex forms pass here, so color names such as "red" or "lightgray" throw in this
            // stub, while Android's parseColor accepts them.
            if (!s.StartsWith("#") || (s.Length != 7 && s.Length != 9)
                || !uint.TryParse(s.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v))
            {
                throw new ArgumentException("Unknown color: " + colorString);
            }
            return new Color((int)(s.Length == 7 ? v | 0xFF000000 : v));
        }

        public override string ToString() => "#" + ((uint)argb).ToString("X8");
    }

    public class PorterDuff : Java.Lang.Object
    {
        public sealed class Mode : Java.Lang.Object
        {
            public static Mode SrcIn { get; } = new Mode();
        }
    }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public int ResourceId { get; internal set; }

        public bool IsVisible { get; private set; } = true;

        /// <summary>
        /// The bounds are dropped in this stub, whereas on Android they are stored and later
        /// returned by the drawable's bounds.
        /// </summary>
        public void SetBounds(int left, int top, int right, int bottom) { }

        public bool SetVisible(bool visible, bool restart)
        {
            var changed = IsVisible != visible;
            IsVisible = visible;
            return changed;
        }

        /// <summary>
        /// The filter is ignored in this stub, whereas on Android it tints the drawable when it is
        /// drawn.
        /// </summary>
        public void SetColorFilter(Color color, PorterDuff.Mode mode) { }

        public Drawable Mutate() => this;
    }

    /// <summary>A drawable read from the app's resources by id.</summary>
    public class ResourceDrawable : Drawable
    {
    }

    public class StateListDrawable : Drawable
    {
        readonly List<(int[], Drawable)> states = new List<(int[], Drawable)>();

        public void AddState(int[] stateSet, Drawable drawable) => states.Add((stateSet, drawable));
    }
}

namespace Android.Text
{
    public interface IEditable : Java.Lang.ICharSequence
    {
    }

    public interface ITextWatcher
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        TextFlagAutoCorrect = 32768,
        TextFlagMultiLine = 131072
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text) { Text = text; }

        public string Text { get; }
    }
}

namespace Android.Text.Util
{
    public class Linkify
    {
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    public static class Log
    {
        /// <summary>
        /// Nothing is logged and 0 is returned in this stub, whereas Android writes to logcat and
        /// returns the number of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) => 0;
    }

    public class StateSet
    {
        public static IList<int> WildCard { get; } = new int[0];
    }
}

namespace Android.Media
{
    public enum MediaError
    {
    }

    public class MediaPlayer : Java.Lang.Object
    {
        public interface IOnErrorListener
        {
            bool OnError(MediaPlayer mp, [Android.Runtime.GeneratedEnum] MediaError what, int extra);
        }
    }
}

namespace Android.Net
{
    /// <summary>A uri; "file" uris map to a path on this machine.</summary>
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        internal static Uri FromPath(string path) => new Uri(new System.Uri(System.IO.Path.GetFullPath(path)).AbsoluteUri);

        public string Path => System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? (u.IsFile ? u.LocalPath : u.AbsolutePath) : text;

        public override string ToString() => text;

        public override bool Equals(object obj) => obj is Uri u && u.text == text;

        public override int GetHashCode() => text.GetHashCode();
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
    }
}

namespace Android.Provider
{
    public class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
    }
}

namespace Android.Print
{
    public abstract class PrintDocumentAdapter : Java.Lang.Object
    {
    }
}
