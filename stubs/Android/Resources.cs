// Stand-in for Android's resource system and layout inflater: reads the XML the app embeds
// ("Resources/layout/NAME.xml", "Resources/values/*.xml", "Resources/menu/NAME.xml",
// "Properties/AndroidManifest.xml") and maps numbers to names through the app's Resource class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidStub
{
    internal class ResourceTable
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly Assembly app;
        readonly Dictionary<string, Dictionary<string, int>> ids = new Dictionary<string, Dictionary<string, int>>();
        readonly Dictionary<string, Dictionary<int, string>> names = new Dictionary<string, Dictionary<int, string>>();
        // values by "kind/name", per language ("" = values/)
        readonly Dictionary<string, Dictionary<string, object>> values = new Dictionary<string, Dictionary<string, object>>();
        readonly Dictionary<string, XDocument> xml = new Dictionary<string, XDocument>();
        Dictionary<string, Type> viewTypes;

        public string Package = "", VersionName = "", Language = "";
        public int VersionCode;

        public ResourceTable(Assembly app)
        {
            this.app = app;
            var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null && t.GetNestedType("Layout") != null)
                ?? throw new InvalidOperationException("The app has no Resource class with nested Id and Layout classes");
            foreach (var kind in resource.GetNestedTypes())
            {
                var k = kind.Name.ToLowerInvariant();
                ids[k] = new Dictionary<string, int>();
                names[k] = new Dictionary<int, string>();
                foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var v = (int)f.GetValue(null);
                    ids[k][f.Name] = v;
                    names[k].TryAdd(v, f.Name);
                }
            }
            foreach (var name in app.GetManifestResourceNames().Where(n => n.StartsWith("Resources/values")))
            {
                var folder = name.Split('/')[1];
                // Everything after the first '-' of the folder name becomes the language key. So
                // values-v21 is filed under "v21" and values-pt-rBR under "pt-rBR". Android parses
                // each qualifier separately.
                var lang = folder.Contains('-') ? folder.Substring(folder.IndexOf('-') + 1) : "";
                if (!values.TryGetValue(lang, out var table))
                {
                    values[lang] = table = new Dictionary<string, object>();
                }
                foreach (var e in Load(name).Root.Elements())
                {
                    var n = e.Attribute("name")?.Value;
                    switch (e.Name.LocalName)
                    {
                        case "string": table["string/" + n] = Unescape(e.Value); break;
                        case "color": table["color/" + n] = e.Value.Trim(); break;
                        case "string-array":
                        case "array": table["array/" + n] = e.Elements("item").Select(i => i.Value).ToArray(); break;
                    }
                }
            }
            var manifest = app.GetManifestResourceNames().Contains("Properties/AndroidManifest.xml") ? Load("Properties/AndroidManifest.xml").Root : null;
            Package = manifest?.Attribute("package")?.Value ?? "";
            VersionName = manifest?.Attribute(XName.Get("versionName", AndroidNs))?.Value ?? "";
            int.TryParse(manifest?.Attribute(XName.Get("versionCode", AndroidNs))?.Value, out VersionCode);
        }

        XDocument Load(string name)
        {
            using var s = app.GetManifestResourceStream(name) ?? throw new Android.Content.Res.Resources.NotFoundException(name);
            return XDocument.Load(s);
        }

        public bool Has(string kind, int id) => names.TryGetValue(kind, out var n) && n.ContainsKey(id);

        public string Name(string kind, int id) =>
            names.TryGetValue(kind, out var n) && n.TryGetValue(id, out var name) ? name
            : throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + " (" + kind + ")");

        /// <summary>"@kind/name", or null when the number is not a resource of that kind.</summary>
        public string Ref(string kind, int id) => Has(kind, id) ? "@" + kind + "/" + Name(kind, id) : null;

        public int Id(string kind, string name) => ids.TryGetValue(kind, out var d) && d.TryGetValue(name, out var v) ? v : 0;

        /// <summary>The number of "@+id/x", "@id/x", "@layout/x", "@android:id/home"...; 0 when unknown.</summary>
        public int IdOf(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@')
            {
                return 0;
            }
            var parts = reference.TrimStart('@', '+').Split('/');
            if (parts.Length != 2)
            {
                return 0;
            }
            if (parts[0].StartsWith("android:"))
            {
                // Only home and text1 are known here; any other framework id gives 0. Android
                // resolves every android:id.
                return parts[1] == "home" ? Android.Resource.Id.Home : parts[1] == "text1" ? Android.Resource.Id.Text1 : 0;
            }
            return Id(parts[0], parts[1]);
        }

        public XDocument Xml(string kind, int id)
        {
            var name = "Resources/" + kind + "/" + Name(kind, id) + ".xml";
            lock (xml)
            {
                if (!xml.TryGetValue(name, out var doc))
                {
                    var real = app.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)) ?? name;
                    xml[name] = doc = Load(real);
                }
                return doc;
            }
        }

        object Value(string kind, int id)
        {
            var key = kind + "/" + Name(kind, id);
            // Only the exact Language table is tried before values/. For "pt-rBR" there is no step
            // through "pt" as there is in Android, which falls back from region to language.
            if (Language != "" && values.TryGetValue(Language, out var local) && local.TryGetValue(key, out var v))
            {
                return v;
            }
            return values.TryGetValue("", out var table) && table.TryGetValue(key, out v) ? v
                : throw new Android.Content.Res.Resources.NotFoundException("No value for @" + key);
        }

        public string GetString(int id) => (string)Value("string", id);

        public string[] GetStringArray(int id) => ((string[])Value("array", id)).Select(Text).ToArray();

        public Android.Graphics.Color GetColor(int id)
        {
            var v = (string)Value("color", id);
            return v.StartsWith("@color/") ? GetColor(Id("color", v.Substring(7))) : Android.Graphics.Color.ParseColor(v);
        }

        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            if (!Has("drawable", id) && !Has("mipmap", id))
            {
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
            // No image is read; the drawable only records its id. Android decodes the bitmap or
            // XML behind that id.
            return new Android.Graphics.Drawables.ResourceDrawable { ResourceId = id };
        }

        /// <summary>An attribute's text: "@string/x" is looked up, anything else is the literal.</summary>
        public string Text(string value)
        {
            if (value == null)
            {
                return null;
            }
            if (value.StartsWith("@string/"))
            {
                return GetString(Id("string", value.Substring(8)));
            }
            // "@android:string/ok" gives just "ok" here. Android returns the framework's
            // translated text.
            return value.StartsWith("@android:string/") ? value.Substring(16) : Unescape(value);
        }

        static string Unescape(string s)
        {
            s = s.Trim();
            if (s.Length > 1 && s[0] == '"' && s[s.Length - 1] == '"')
            {
                s = s.Substring(1, s.Length - 2);
            }
            var sb = new StringBuilder();
            for (var i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    var c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        public string ActivityLabel(Type activity) => Text(activity.GetCustomAttribute<Android.App.ActivityAttribute>()?.Label);

        /// <summary>A plain tag names an Android.Widget/Views/Webkit type; a dotted tag is a full type name,
        /// matched without regard to case among the stand-in's and the app's views.</summary>
        public Type ViewType(string tag)
        {
            lock (xml)
            {
                viewTypes ??= new[] { typeof(View).Assembly, app }.SelectMany(a => a.GetTypes())
                    .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract)
                    .GroupBy(t => t.FullName, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
            }
            if (tag.Contains('.'))
            {
                return viewTypes.TryGetValue(tag, out var t) ? t : null;
            }
            foreach (var ns in new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." })
            {
                if (viewTypes.TryGetValue(ns + tag, out var t) && t.FullName == ns + tag)
                {
                    return t;
                }
            }
            return null;
        }
    }

    /// <summary>Makes one view per layout element, gives it its id, text, hint, visibility, enabled and
    /// checked state; &lt;include layout="@layout/x"/&gt; inserts that layout.</summary>
    internal static class Inflater
    {
        internal class Attrs : Java.Lang.Object, IAttributeSet
        {
            readonly XElement e;
            readonly ResourceTable res;

            public Attrs(XElement e, ResourceTable res) { this.e = e; this.res = res; }

            /// <summary>The attribute of that local name, android: first.</summary>
            public string this[string name] =>
                e.Attributes().Where(a => a.Name.LocalName == name).OrderBy(a => a.Name.NamespaceName.EndsWith("/android") ? 0 : 1).FirstOrDefault()?.Value;

            public string Text(string name) => res.Text(this[name]);
        }

        internal static View Inflate(Context context, int layoutId)
        {
            var res = context.Device.Res;
            return Build(context, res, res.Xml("layout", layoutId).Root);
        }

        static View Build(Context context, ResourceTable res, XElement e)
        {
            var a = new Attrs(e, res);
            var tag = e.Name.LocalName;
            View view;
            if (tag == "include")
            {
                view = Inflate(context, res.IdOf(a["layout"]));
            }
            else
            {
                if (tag == "view")
                {
                    tag = e.Attribute("class")?.Value ?? tag;
                }
                var type = res.ViewType(tag);
                if (type == null)
                {
                    // An unknown tag falls back to a plain ViewGroup, or to a View when it has no
                    // children. Android's inflater throws an InflateException for a class it
                    // cannot find.
                    type = e.HasElements ? typeof(ViewGroup) : typeof(View);
                }
                var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                try
                {
                    view = (View)(withAttrs != null ? withAttrs.Invoke(new object[] { context, a })
                        : Activator.CreateInstance(type, context));
                }
                catch (TargetInvocationException ex)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
                if (view is Android.Widget.TextView tv)
                {
                    tv.Text = a.Text("text") ?? "";
                    tv.Hint = a.Text("hint");
                }
                if (view is Android.Widget.CompoundButton cb)
                {
                    cb.Checked = a["checked"] == "true";
                }
                if (a["enabled"] == "false")
                {
                    view.Enabled = false;
                }
                if (view is ViewGroup g)
                {
                    foreach (var child in e.Elements().Where(c => c.Name.LocalName != "requestFocus" && c.Name.LocalName != "tag"))
                    {
                        g.AddView(Build(context, res, child));
                    }
                }
                view.OnInflated(a);
            }
            if (a["id"] != null)
            {
                view.Id = res.IdOf(a["id"]);
            }
            switch (a["visibility"])
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
                case "visible": view.Visibility = ViewStates.Visible; break;
            }
            return view;
        }
    }
}
