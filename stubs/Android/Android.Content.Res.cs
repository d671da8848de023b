// Stand-in for Mono.Android's Android.Content.Res namespace (Resources over the app's Resource ids and values/*.xml).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.OS;

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2, Square = 3 }

    [Flags]
    public enum UiMode
    {
        TypeUndefined = 0, TypeNormal = 1, TypeDesk = 2, TypeCar = 3, TypeTelevision = 4, TypeAppliance = 5, TypeWatch = 6,
        TypeMask = 0x0f, NightNo = 0x10, NightYes = 0x20, NightMask = 0x30
    }

    public partial class Configuration : Java.Lang.Object, IParcelable
    {
        public Configuration() { }
        public Configuration(Configuration o) { Orientation = o.Orientation; UiMode = o.UiMode; ScreenWidthDp = o.ScreenWidthDp; ScreenHeightDp = o.ScreenHeightDp; }
        /// <summary>
        /// A new Configuration here starts as a portrait, normal, non-night 411x891 dp screen. On
        /// Android, a new Configuration starts with these fields undefined.
        /// </summary>
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public UiMode UiMode { get; set; } = UiMode.TypeNormal | UiMode.NightNo;
        public int ScreenWidthDp { get; set; } = 411;
        public int ScreenHeightDp { get; set; } = 891;
    }

    public partial class Resources : Java.Lang.Object
    {
        public static string ResourceDirectory = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static Resources System { get; } = new Resources();
        internal static Theme DefaultTheme { get; } = new Theme();

        static Dictionary<int, (string Kind, string Name)> sIds;
        static readonly Dictionary<string, Dictionary<string, string>> sValues = new Dictionary<string, Dictionary<string, string>>();

        public Configuration Configuration { get; } = new Configuration();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        static Dictionary<int, (string Kind, string Name)> ids()
        {
            if (sIds != null) return sIds;
            var map = new Dictionary<int, (string, string)>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == typeof(Resources).Assembly))
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var kind in types.Where(t => t.IsNested && t.DeclaringType.Name == "Resource"))
                    foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    {
                        int id = (int)f.GetValue(null);
                        if (!map.ContainsKey(id)) map[id] = (kind.Name, f.Name);
                    }
            }
            return sIds = map;
        }

        static string kindName(string defType) => defType switch
        {
            "string" => "String", "dimen" => "Dimension", "color" => "Color", "layout" => "Layout", "id" => "Id",
            "drawable" => "Drawable", "mipmap" => "Mipmap", "attr" => "Attribute", "style" => "Style", _ => defType
        };

        static string valueOf(string file, string element, string name)
        {
            Dictionary<string, string> table;
            lock (sValues)
            {
                if (!sValues.TryGetValue(file, out table))
                {
                    table = new Dictionary<string, string>();
                    string path = Path.Combine(ResourceDirectory, "values", file);
                    if (File.Exists(path))
                        foreach (var e in XDocument.Load(path).Root.Elements())
                            if (e.Attribute("name") != null) table[e.Name.LocalName + "/" + e.Attribute("name").Value] = e.Value;
                    sValues[file] = table;
                }
            }
            return table.TryGetValue(element + "/" + name, out var v) ? v : null;
        }

        public string GetResourceEntryName(int resid) =>
            ids().TryGetValue(resid, out var e) ? e.Name : throw new NotFoundException("Resource ID #0x" + resid.ToString("x"));
        public string GetResourceTypeName(int resid) =>
            ids().TryGetValue(resid, out var e) ? e.Kind : throw new NotFoundException("Resource ID #0x" + resid.ToString("x"));

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            string kind = kindName(defType);
            return ids().Where(kv => kv.Value.Kind == kind && kv.Value.Name == name).Select(kv => kv.Key).FirstOrDefault();
        }

        public string GetString(int id)
        {
            string name = GetResourceEntryName(id);
            return (valueOf("strings.xml", "string", name) ?? name).Replace("\\'", "'").Replace("\\n", "\n");
        }

        /// <summary>
        /// Only %s and %d are replaced, and arguments are used in order, ignoring any n$ index. If
        /// there are too few arguments, the leftover placeholders stay as they are. Android formats
        /// with the full Java String.format rules.
        /// </summary>
        public string GetString(int id, params Java.Lang.Object[] formatArgs)
        {
            string format = GetString(id);
            int i = 0;
            return global::System.Text.RegularExpressions.Regex.Replace(format, "%(\\d+\\$)?[sd]", m => formatArgs != null && i < formatArgs.Length ? formatArgs[i++]?.ToString() : m.Value);
        }

        public string GetText(int id) => GetString(id);

        /// <summary>
        /// A missing value counts as 0, not an error. A "px" value is returned as is, and every
        /// other unit, including sp, pt, in and mm, is multiplied by the density. Android converts
        /// each unit by its own rule.
        /// </summary>
        public float GetDimension(int id)
        {
            string text = valueOf("dimens.xml", "dimen", GetResourceEntryName(id)) ?? "0dp";
            var num = new string(text.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            float value = float.TryParse(num, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0;
            return text.EndsWith("px") ? value : value * DisplayMetrics.Density;
        }

        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));
        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);

        /// <summary>
        /// A color that is missing or not written in # form gives Transparent here, where Android
        /// throws or resolves the reference.
        /// </summary>
        public Android.Graphics.Color GetColor(int id)
        {
            string text = valueOf("colors.xml", "color", GetResourceEntryName(id));
            return text != null && text.StartsWith("#") ? Android.Graphics.Color.ParseColor(text) : Android.Graphics.Color.Transparent;
        }

        public Android.Graphics.Color GetColor(int id, Theme theme) => GetColor(id);
        /// <summary>
        /// Any id gives a transparent ColorDrawable.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.Transparent);
        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

        public partial class Theme : Java.Lang.Object
        {
            public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs)
            {
                // Only ActionBarSize resolves, to a fixed value. Android resolves any attribute
                // the theme defines.
                if (resid != Android.Resource.Attribute.ActionBarSize) return false;
                outValue.Data = (56 << 8) | 1;
                return true;
            }
        }

        public partial class NotFoundException : Exception
        {
            public NotFoundException() { }
            public NotFoundException(string message) : base(message) { }
        }
    }
}
