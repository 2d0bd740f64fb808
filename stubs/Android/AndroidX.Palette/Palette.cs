// Stand-in for androidx.palette.graphics.Palette: a simple quantiser. The bitmap (scaled down
// to a bounded area) is reduced to 5 bits per channel, filtered, then split by median cut into
// at most MaximumColorCount swatches; each target then takes the best-scoring swatch whose
// saturation and lightness are within its bounds.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;

namespace AndroidX.Palette.Graphics
{
    public sealed class Palette : Java.Lang.Object
    {
        public interface IFilter
        {
            bool IsAllowed(int rgb, float[] hsl);
        }

        readonly Dictionary<Target, Swatch> selected = new Dictionary<Target, Swatch>();

        Palette(IList<Swatch> swatches, IList<Target> targets)
        {
            Swatches = swatches;
            Targets = targets;
            DominantSwatch = swatches.OrderByDescending(s => s.Population).FirstOrDefault();

            var used = new HashSet<Swatch>();
            var maxPopulation = swatches.Count == 0 ? 1 : swatches.Max(s => s.Population);
            foreach (var target in targets)
            {
                var best = swatches
                    .Where(s => !used.Contains(s) && IsInBounds(s, target))
                    .OrderByDescending(s => Score(s, target, maxPopulation))
                    .FirstOrDefault();
                if (best != null)
                {
                    selected[target] = best;
                    if (target.IsExclusive)
                    {
                        used.Add(best);
                    }
                }
            }
        }

        static bool IsInBounds(Swatch swatch, Target target)
        {
            var hsl = swatch.GetHsl();
            return hsl[1] >= target.MinimumSaturation && hsl[1] <= target.MaximumSaturation
                && hsl[2] >= target.MinimumLightness && hsl[2] <= target.MaximumLightness;
        }

        static float Score(Swatch swatch, Target target, int maxPopulation)
        {
            var hsl = swatch.GetHsl();
            return target.SaturationWeight * (1 - Math.Abs(hsl[1] - target.TargetSaturation))
                + target.LightnessWeight * (1 - Math.Abs(hsl[2] - target.TargetLightness))
                + target.PopulationWeight * swatch.Population / maxPopulation;
        }

        public IList<Swatch> Swatches { get; }
        public IList<Target> Targets { get; }
        public Swatch DominantSwatch { get; }
        public Swatch VibrantSwatch => GetSwatchForTarget(Target.Vibrant);
        public Swatch LightVibrantSwatch => GetSwatchForTarget(Target.LightVibrant);
        public Swatch DarkVibrantSwatch => GetSwatchForTarget(Target.DarkVibrant);
        public Swatch MutedSwatch => GetSwatchForTarget(Target.Muted);
        public Swatch LightMutedSwatch => GetSwatchForTarget(Target.LightMuted);
        public Swatch DarkMutedSwatch => GetSwatchForTarget(Target.DarkMuted);

        public Swatch GetSwatchForTarget(Target target) => selected.TryGetValue(target, out var swatch) ? swatch : null;

        public int GetColorForTarget(Target target, int defaultColor) => GetSwatchForTarget(target)?.Rgb ?? defaultColor;

        public int GetVibrantColor(int defaultColor) => GetColorForTarget(Target.Vibrant, defaultColor);
        public int GetLightVibrantColor(int defaultColor) => GetColorForTarget(Target.LightVibrant, defaultColor);
        public int GetDarkVibrantColor(int defaultColor) => GetColorForTarget(Target.DarkVibrant, defaultColor);
        public int GetMutedColor(int defaultColor) => GetColorForTarget(Target.Muted, defaultColor);
        public int GetLightMutedColor(int defaultColor) => GetColorForTarget(Target.LightMuted, defaultColor);
        public int GetDarkMutedColor(int defaultColor) => GetColorForTarget(Target.DarkMuted, defaultColor);

        static List<Target> DefaultTargets() => new List<Target>
        {
            Target.LightVibrant, Target.Vibrant, Target.DarkVibrant, Target.LightMuted, Target.Muted, Target.DarkMuted,
        };

        public static Palette From(IList<Swatch> swatches) => new Palette(swatches.ToList(), DefaultTargets());

        /// <summary>
        /// The default filter leaves out near-black and near-white colours.
        /// </summary>
        class DefaultFilter : IFilter
        {
            /// <summary>
            /// Only lightness is checked here; the AndroidX default filter also drops reds near
            /// skin tones.
            /// </summary>
            public bool IsAllowed(int rgb, float[] hsl) => hsl[2] > 0.05f && hsl[2] < 0.95f;
        }

        public sealed class Builder : Java.Lang.Object
        {
            readonly Bitmap bitmap;
            readonly List<IFilter> filters = new List<IFilter> { new DefaultFilter() };
            List<Target> targets = DefaultTargets();
            int maxColors = 16;
            int resizeArea = 112 * 112;
            Rect region;

            public Builder(Bitmap bitmap)
            {
                this.bitmap = bitmap;
            }

            public Builder MaximumColorCount(int colors) { maxColors = colors; return this; }
            public Builder ResizeBitmapArea(int area) { resizeArea = area; return this; }
            public Builder ClearFilters() { filters.Clear(); return this; }
            public Builder AddFilter(IFilter filter) { filters.Add(filter); return this; }
            public Builder SetRegion(int left, int top, int right, int bottom) { region = new Rect(left, top, right, bottom); return this; }
            public Builder ClearRegion() { region = null; return this; }
            public Builder AddTarget(Target target) { targets.Add(target); return this; }
            public Builder ClearTargets() { targets = new List<Target>(); return this; }

            public Palette Generate()
            {
                var area = bitmap.Width * bitmap.Height;
                var scale = resizeArea > 0 && area > resizeArea ? Math.Sqrt((double)resizeArea / area) : 1.0;
                var scaled = scale < 1
                    ? Bitmap.CreateScaledBitmap(bitmap, Math.Max(1, (int)Math.Ceiling(bitmap.Width * scale)), Math.Max(1, (int)Math.Ceiling(bitmap.Height * scale)), false)
                    : bitmap;

                var left = region == null ? 0 : (int)Math.Floor(region.Left * scale);
                var top = region == null ? 0 : (int)Math.Floor(region.Top * scale);
                var right = region == null ? scaled.Width : Math.Min(scaled.Width, (int)Math.Ceiling(region.Right * scale));
                var bottom = region == null ? scaled.Height : Math.Min(scaled.Height, (int)Math.Ceiling(region.Bottom * scale));
                var width = right - left;
                var height = bottom - top;
                var pixels = new int[Math.Max(0, width * height)];
                if (pixels.Length > 0)
                {
                    scaled.GetPixels(pixels, 0, width, left, top, width, height);
                }
                if (scaled != bitmap)
                {
                    scaled.Dispose();
                }

                // Histogram of colours quantised to 5 bits per channel.
                var histogram = new Dictionary<int, int>();
                foreach (var pixel in pixels)
                {
                    var quantised = ((pixel >> 19) & 0x1F) << 10 | ((pixel >> 11) & 0x1F) << 5 | ((pixel >> 3) & 0x1F);
                    histogram[quantised] = histogram.TryGetValue(quantised, out var count) ? count + 1 : 1;
                }
                var colours = histogram
                    .Select(pair => (colour: pair.Key, population: pair.Value))
                    .Where(c => IsAllowed(Swatch.Expand(c.colour)))
                    .ToList();

                var boxes = new List<List<(int colour, int population)>> { colours };
                while (boxes.Count < maxColors)
                {
                    var box = boxes.Where(b => b.Count > 1).OrderByDescending(Volume).FirstOrDefault();
                    if (box == null)
                    {
                        break;
                    }
                    boxes.Remove(box);
                    boxes.AddRange(Split(box));
                }

                // Averaged colours are not run through the filters again here, while AndroidX
                // drops a box whose average colour a filter rejects.
                var swatches = boxes
                    .Where(b => b.Count > 0)
                    .Select(b => new Swatch(Average(b), b.Sum(c => c.population)))
                    .ToList();
                return new Palette(swatches, targets);
            }

            bool IsAllowed(int rgb)
            {
                var hsl = Swatch.ToHsl(rgb);
                return filters.All(f => f.IsAllowed(rgb, hsl));
            }

            static int Component(int quantised, int channel) => (quantised >> (10 - channel * 5)) & 0x1F;

            static int Volume(List<(int colour, int population)> box)
                => Enumerable.Range(0, 3).Aggregate(1, (volume, channel) =>
                    volume * (box.Max(c => Component(c.colour, channel)) - box.Min(c => Component(c.colour, channel)) + 1));

            /// <summary>
            /// Splits the box along its widest channel where half of its population lies on each
            /// side.
            /// </summary>
            static IEnumerable<List<(int colour, int population)>> Split(List<(int colour, int population)> box)
            {
                var channel = Enumerable.Range(0, 3)
                    .OrderByDescending(ch => box.Max(c => Component(c.colour, ch)) - box.Min(c => Component(c.colour, ch)))
                    .First();
                var sorted = box.OrderBy(c => Component(c.colour, channel)).ToList();
                var half = sorted.Sum(c => c.population) / 2.0;
                var splitAt = 1;
                for (var running = sorted[0].population; splitAt < sorted.Count - 1 && running < half; splitAt++)
                {
                    running += sorted[splitAt].population;
                }
                yield return sorted.Take(splitAt).ToList();
                yield return sorted.Skip(splitAt).ToList();
            }

            static int Average(List<(int colour, int population)> box)
            {
                var total = (double)box.Sum(c => c.population);
                int Mean(int channel) => (int)Math.Round(box.Sum(c => (double)Component(c.colour, channel) * c.population) / total);
                return Swatch.Expand(Mean(0) << 10 | Mean(1) << 5 | Mean(2));
            }
        }

        public sealed class Swatch : Java.Lang.Object
        {
            public Swatch(int color, int population)
            {
                // The alpha is forced opaque here, while AndroidX keeps the colour as it is
                // passed.
                Rgb = color | unchecked((int)0xFF000000);
                Population = population;
            }

            public int Rgb { get; }
            public int Population { get; }

            public float[] GetHsl() => ToHsl(Rgb);

            /// <summary>
            /// White or black, whichever stands out more against Rgb; title text is slightly
            /// translucent.
            /// </summary>
            public int BodyTextColor => GetHsl()[2] < 0.5f ? unchecked((int)0xFFFFFFFF) : unchecked((int)0xFF000000);
            /// <summary>
            /// Here lightness alone picks white or black, and the title alpha is fixed. AndroidX
            /// chooses by contrast ratio and gives each text colour the lowest alpha that still
            /// keeps enough contrast against Rgb.
            /// </summary>
            public int TitleTextColor => (BodyTextColor & 0x00FFFFFF) | unchecked((int)0xCC000000);

            /// <summary>
            /// 5-bit channels back to 8-bit, as an opaque ARGB colour.
            /// </summary>
            internal static int Expand(int quantised)
            {
                // Copies the top bits into the low ones, so 31 becomes 255, while AndroidX only
                // shifts left, so 31 becomes 248.
                int Channel(int shift) => (((quantised >> shift) & 0x1F) << 3) | (((quantised >> shift) & 0x1F) >> 2);
                return unchecked((int)0xFF000000) | Channel(10) << 16 | Channel(5) << 8 | Channel(0);
            }

            internal static float[] ToHsl(int rgb)
            {
                var r = ((rgb >> 16) & 0xFF) / 255f;
                var g = ((rgb >> 8) & 0xFF) / 255f;
                var b = (rgb & 0xFF) / 255f;
                var max = Math.Max(r, Math.Max(g, b));
                var min = Math.Min(r, Math.Min(g, b));
                var delta = max - min;
                var l = (max + min) / 2;
                if (delta == 0)
                {
                    return new[] { 0f, 0f, l };
                }
                var s = delta / (1 - Math.Abs(2 * l - 1));
                float h;
                if (max == r)
                {
                    h = ((g - b) / delta) % 6;
                }
                else if (max == g)
                {
                    h = (b - r) / delta + 2;
                }
                else
                {
                    h = (r - g) / delta + 4;
                }
                h *= 60;
                if (h < 0)
                {
                    h += 360;
                }
                return new[] { h, Math.Min(1, s), l };
            }

            public override string ToString() => $"Swatch [RGB: #{(uint)Rgb:X8}] [Population: {Population}]";
        }
    }
}
