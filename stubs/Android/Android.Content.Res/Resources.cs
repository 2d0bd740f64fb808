// Stand-in for android.content.res: Resources with the device's display metrics (a 1080x1920
// pixel screen at density 3, 480 dpi), the assets folder (assets/ beside the program) and
// colour state lists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        /// <summary>
        /// Library resources the device holds, by name: AppCompat's back arrow.
        /// </summary>
        internal static readonly Dictionary<string, int> LibraryDrawables = new Dictionary<string, int> { ["abc_ic_ab_back_material"] = 0x7f080001 };

        public virtual int GetIdentifier(string name, string defType, string defPackage)
            => defType == "drawable" && LibraryDrawables.TryGetValue(name, out var id) ? id : 0;

        /// <summary>
        /// The device's dimensions: the action bar's height (56dp).
        /// </summary>
        internal const int ActionBarDefaultHeight = 0x7f070001;

        public virtual int GetDimensionPixelSize(int id) => id == ActionBarDefaultHeight
            ? (int)(56 * DisplayMetrics.Density)
            : throw new NotFoundException($"Resource ID #0x{id:x}");

        /// <summary>
        /// The app's theme: its action bar size is the device's.
        /// </summary>
        public class Theme : Java.Lang.Object
        {
            public bool ResolveAttribute(int resid, Android.Util.TypedValue outValue, bool resolveRefs)
            {
                if (resid != Android.Resource.Attribute.ActionBarSize) return false;
                outValue.ResourceId = ActionBarDefaultHeight;
                return true;
            }
        }

        /// <summary>
        /// The app's drawable with this id: its name is the field of the app's generated
        /// Resource.Drawable class that holds the id, and its file res/drawable/NAME.xml beside
        /// the program, a shape with a solid colour and corner radius.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id, Theme theme)
        {
            var name = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(a.GetName().Name + ".Resource+Drawable", false))
                .Where(t => t != null)
                .SelectMany(t => t.GetFields())
                .FirstOrDefault(f => f.IsLiteral && f.GetRawConstantValue() is int value && value == id)?.Name;
            var file = name == null ? null : Path.Combine(AppContext.BaseDirectory, "res", "drawable", name + ".xml");
            if (file == null || !File.Exists(file))
                throw new NotFoundException($"Resource ID #0x{id:x}");
            var shape = global::System.Xml.Linq.XDocument.Load(file).Root;
            string Attribute(string element, string attribute) => shape.Element(element)?.Attribute(global::System.Xml.Linq.XName.Get(attribute, "http://schemas.android.com/apk/res/android"))?.Value;
            var drawable = new Android.Graphics.Drawables.GradientDrawable();
            if (Attribute("solid", "color") is string colour)
                drawable.SetColor(Android.Graphics.Color.ParseColor(colour));
            if (Attribute("corners", "radius") is string radius)
                drawable.SetCornerRadius(float.Parse(radius.Replace("dp", ""), global::System.Globalization.CultureInfo.InvariantCulture) * DisplayMetrics.Density);
            return drawable;
        }

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics
        {
            Density = 3,
            ScaledDensity = 3,
            DensityDpi = 480,
            WidthPixels = 1080,
            HeightPixels = 1920,
        };
    }

    public sealed class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Bundled = new AssetManager(Path.Combine(AppContext.BaseDirectory, "assets"));

        readonly string root;

        AssetManager(string root)
        {
            this.root = root;
        }

        /// <summary>
        /// Throws Java.IO.FileNotFoundException when there's no such asset.
        /// </summary>
        public Stream Open(string fileName)
        {
            var path = Path.Combine(root, fileName);
            return File.Exists(path) ? File.OpenRead(path) : throw new Java.IO.FileNotFoundException(fileName);
        }

        /// <summary>
        /// The names of the files and folders in an assets folder; empty when there is none.
        /// </summary>
        public string[] List(string path)
        {
            var directory = Path.Combine(root, path);
            return Directory.Exists(directory) ? Directory.EnumerateFileSystemEntries(directory).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray() : Array.Empty<string>();
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        readonly int[][] states;
        readonly int[] colors;

        public ColorStateList(int[][] states, int[] colors)
        {
            this.states = states;
            this.colors = colors;
        }

        public int DefaultColor => colors.Length > 0 ? colors[^1] : 0;

        public static ColorStateList ValueOf(Graphics.Color color) => new ColorStateList(new[] { new int[0] }, new[] { color.ToArgb() });

        /// <summary>
        /// The colour of the first state set that the view's states all satisfy; a negative
        /// state means that state must be off.
        /// </summary>
        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            for (var i = 0; i < states.Length; i++)
            {
                if (states[i].All(s => s > 0 ? stateSet.Contains(s) : !stateSet.Contains(-s)))
                    return colors[i];
            }
            return defaultColor;
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public float ScaledDensity { get; set; }
        public int DensityDpi { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    public class TypedValue : Java.Lang.Object
    {
        public int ResourceId { get; set; }

        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            ComplexUnitType.Pt => value * metrics.DensityDpi / 72f,
            ComplexUnitType.In => value * metrics.DensityDpi,
            ComplexUnitType.Mm => value * metrics.DensityDpi / 25.4f,
            _ => value,
        };
    }
}
