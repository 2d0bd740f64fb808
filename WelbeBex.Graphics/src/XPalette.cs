/*
 * Wraps the AndroidX Palette API in types that work with XColour and XBitmap. A Builder made from
 * a bitmap collects options on the native AndroidX builder, and Generate runs the extraction and
 * returns an XPalette; a palette can also be rebuilt from existing swatches. The palette then
 * answers with Swatch wrappers for the named profiles or for Target objects, or with plain colours
 * that fall back to a caller default. Target.Builder sets saturation, lightness and weighting for
 * custom targets, and IFilter lets callers reject colours during generation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using AndroidX.Palette.Graphics;
using WelbeBex.Graphics.Internal;
using AndroidPalette = AndroidX.Palette.Graphics.Palette;

namespace WelbeBex.Graphics
{
    public class XPalette
    {
        /// <summary>
        /// Native palette that every property and method below reads from; within this class it is
        /// only assigned in the constructor.
        /// </summary>
        AndroidPalette palette;

        internal XPalette(AndroidPalette palette)
        {
            this.palette = palette;
        }

        /// <summary>
        /// Builds a fresh list of new Swatch wrappers on each access, so cache the result rather
        /// than reading it in a loop.
        /// </summary>
        public IReadOnlyList<Swatch> Swatches => palette
            .Swatches
            .Select(i => new Swatch(i))
            .ToList()
            .AsReadOnly();

        /// <summary>
        /// The returned Target objects are new wrappers, so they are not reference-equal to static
        /// presets such as Target.Vibrant, even for a preset profile.
        /// </summary>
        public IReadOnlyList<Target> Targets => palette
            .Targets
            .Select(i => new Target(i))
            .ToList()
            .AsReadOnly();

        /// <summary>
        /// Each profile property is null when the palette has no swatch for that profile, and
        /// otherwise wraps it anew on every read.
        /// </summary>
        public Swatch? VibrantSwatch => palette.VibrantSwatch is AndroidPalette.Swatch swatch ? new Swatch(swatch) : null;
        public Swatch? LightVibrantSwatch => palette.LightVibrantSwatch is AndroidPalette.Swatch swatch ? new Swatch(swatch) : null;
        public Swatch? DarkVibrantSwatch => palette.DarkVibrantSwatch is AndroidPalette.Swatch swatch ? new Swatch(swatch) : null;

        public Swatch? MutedSwatch => palette.MutedSwatch is AndroidPalette.Swatch swatch ? new Swatch(swatch) : null;
        public Swatch? LightMutedSwatch => palette.LightMutedSwatch is AndroidPalette.Swatch swatch ? new Swatch(swatch) : null;
        public Swatch? DarkMutedSwatch => palette.DarkMutedSwatch is AndroidPalette.Swatch swatch ? new Swatch(swatch) : null;

        public Swatch? DominantSwatch => palette.DominantSwatch is AndroidPalette.Swatch swatch ? new Swatch(swatch) : null;

        /// <summary>
        /// The default goes to AndroidX as an ARGB int and comes back unchanged through FromArgb
        /// when no vibrant swatch exists; the other Get...Colour methods follow the same pattern.
        /// </summary>
        public XColour GetVibrantColour(XColour defaultColour)
        {
            var colour = palette.GetVibrantColor(defaultColour.Argb);
            return XColour.FromArgb(colour);
        }

        public XColour GetLightVibrantColour(XColour defaultColour)
        {
            var colour = palette.GetLightVibrantColor(defaultColour.Argb);
            return XColour.FromArgb(colour);
        }

        public XColour GetDarkVibrantColour(XColour defaultColour)
        {
            var colour = palette.GetDarkVibrantColor(defaultColour.Argb);
            return XColour.FromArgb(colour);
        }

        public XColour GetMutedColour(XColour defaultColour)
        {
            var colour = palette.GetMutedColor(defaultColour.Argb);
            return XColour.FromArgb(colour);
        }

        public XColour GetLightMutedColour(XColour defaultColour)
        {
            var colour = palette.GetLightMutedColor(defaultColour.Argb);
            return XColour.FromArgb(colour);
        }

        public XColour GetDarkMutedColour(XColour defaultColour)
        {
            var colour = palette.GetDarkMutedColor(defaultColour.Argb);
            return XColour.FromArgb(colour);
        }

        /// <summary>
        /// Accepts presets or targets from Target.Builder, and yields null when the palette has no
        /// swatch selected for that target.
        /// </summary>
        public Swatch? GetSwatchForTarget(Target target)
        {
            var swatch = palette.GetSwatchForTarget(target.target);
            return swatch is null ? null : new Swatch(swatch);
        }

        public XColour GetColourForTarget(Target target, XColour defaultColour)
        {
            var colour = palette.GetColorForTarget(target.target, defaultColour.Argb);
            return XColour.FromArgb(colour);
        }

        /// <summary>
        /// The cast goes through XBitmap's implicit conversion, and the Builder constructor
        /// converts back to Bitmap, so the same Bitmap object reaches AndroidX.
        /// </summary>
        public static Builder From(Bitmap image) => new Builder((XBitmap)image);

        /// <summary>
        /// Unwraps each Swatch to its native object and builds a palette straight from them, with
        /// no bitmap involved.
        /// </summary>
        public static XPalette From(IEnumerable<Swatch> swatches)
        {
            var swatchList = swatches.Select(i => i.swatch).ToList();
            var xPalette = AndroidPalette.From(swatchList);
            return new XPalette(xPalette);
        }

        /// <summary>
        /// Each option call changes the one native AndroidX builder and returns this same instance,
        /// so options must be set before Generate to take effect.
        /// </summary>
        public class Builder
        {
            AndroidPalette.Builder builder;

            internal Builder(XBitmap bitmap)
            {
                builder = new AndroidPalette.Builder(bitmap);
            }

            public Builder MaximumColourCount(int colours)
            {
                builder.MaximumColorCount(colours);
                return this;
            }

            public Builder ResizeBitmapArea(int area)
            {
                builder.ResizeBitmapArea(area);
                return this;
            }

            public Builder ClearFilters()
            {
                builder.ClearFilters();
                return this;
            }

            /// <summary>
            /// The caller's IFilter is wrapped in PaletteFilterWrapper because the native builder
            /// only accepts its own filter type.
            /// </summary>
            public Builder AddFilter(IFilter filter)
            {
                builder.AddFilter(new PaletteFilterWrapper(filter));
                return this;
            }

            public Builder SetRegion(int left, int top, int right, int bottom)
            {
                builder.SetRegion(left, top, right, bottom);
                return this;
            }

            public Builder ClearRegion()
            {
                builder.ClearRegion();
                return this;
            }

            /// <summary>
            /// Adds to the targets AndroidX resolves, so GetSwatchForTarget on the generated
            /// palette can then find this target.
            /// </summary>
            public Builder AddTarget(Target target)
            {
                builder.AddTarget(target.target);
                return this;
            }

            public Builder ClearTargets()
            {
                builder.ClearTargets();
                return this;
            }

            /// <summary>
            /// Runs extraction synchronously on the calling thread, which can block it on large
            /// bitmaps; GenerateAsync moves the work off that thread.
            /// </summary>
            public XPalette Generate()
            {
                var palette = builder.Generate();
                return new XPalette(palette);
            }

            public async Task<XPalette> GenerateAsync()
            {
                // Runs the same Generate on a thread-pool thread against the shared builder, so
                // the builder should not be reconfigured until the task completes.
                var generateTask = Task.Run(Generate);
                // ConfigureAwait(false) avoids resuming on the caller's context just to return the
                // result; the caller's own await still decides where it resumes.
                var xPalette = await generateTask.ConfigureAwait(false);
                return xPalette;
            }
        }

        /// <summary>
        /// Read-only view of one native swatch; the internal field lets XPalette.From hand the
        /// native object back to AndroidX.
        /// </summary>
        public class Swatch
        {
            internal AndroidPalette.Swatch swatch;

            internal Swatch(AndroidPalette.Swatch swatch)
            {
                this.swatch = swatch;
            }


            /// <summary>
            /// Colour properties convert the native ARGB ints through XColour.FromArgb on every
            /// read.
            /// </summary>
            public XColour Rgb => XColour.FromArgb(swatch.Rgb);

            public float[] Hsl => swatch.GetHsl();

            public int Population => swatch.Population;

            public XColour TitleTextColour => XColour.FromArgb(swatch.TitleTextColor);

            public XColour BodyTextColour => XColour.FromArgb(swatch.BodyTextColor);

            public override string ToString() => swatch.ToString();
        }

        /// <summary>
        /// Wraps a native AndroidX target, which holds the saturation and lightness ranges, weights
        /// and exclusivity used to pick a swatch; every property reads straight through.
        /// </summary>
        public class Target
        {
            internal AndroidX.Palette.Graphics.Target target;

            internal Target(AndroidX.Palette.Graphics.Target target)
            {
                this.target = target;
            }

            public float MinimumSaturation => target.MinimumSaturation;

            public float TargetSaturation => target.TargetSaturation;

            public float MaximumSaturation => target.MaximumSaturation;

            public float MinimumLightness => target.MinimumLightness;

            public float TargetLightness => target.TargetLightness;

            public float MaximumLightness => target.MaximumLightness;

            public float SaturationWeight => target.SaturationWeight;

            public float LightnessWeight => target.LightnessWeight;

            public float PopulationWeight => target.PopulationWeight;

            public bool IsExclusive => target.IsExclusive;

            /// <summary>
            /// Created once, when the Target class is first used, and shared by all callers.
            /// </summary>
            public static readonly Target Vibrant = new Target(AndroidX.Palette.Graphics.Target.Vibrant);
            public static readonly Target LightVibrant = new Target(AndroidX.Palette.Graphics.Target.LightVibrant);
            public static readonly Target DarkVibrant = new Target(AndroidX.Palette.Graphics.Target.DarkVibrant);
            public static readonly Target Muted = new Target(AndroidX.Palette.Graphics.Target.Muted);
            public static readonly Target LightMuted = new Target(AndroidX.Palette.Graphics.Target.LightMuted);
            public static readonly Target DarkMuted = new Target(AndroidX.Palette.Graphics.Target.DarkMuted);

            /// <summary>
            /// Builder over a native target builder; the copy constructor starts from an existing
            /// target's values, such as a preset, so only the changed fields need setting.
            /// </summary>
            public class Builder
            {
                AndroidX.Palette.Graphics.Target.Builder builder;

                public Builder()
                {
                    builder = new AndroidX.Palette.Graphics.Target.Builder();
                }

                public Builder(Target target)
                {
                    builder = new AndroidX.Palette.Graphics.Target.Builder(target.target);
                }

                public Builder SetMinimumSaturation(float value)
                {
                    builder.SetMinimumSaturation(value);
                    return this;
                }

                public Builder SetTargetSaturation(float value)
                {
                    builder.SetTargetSaturation(value);
                    return this;
                }

                public Builder SetMaximumSaturation(float value)
                {
                    builder.SetMaximumSaturation(value);
                    return this;
                }

                public Builder SetMinimumLightness(float value)
                {
                    builder.SetMinimumLightness(value);
                    return this;
                }

                public Builder SetTargetLightness(float value)
                {
                    builder.SetTargetLightness(value);
                    return this;
                }

                public Builder SetMaximumLightness(float value)
                {
                    builder.SetMaximumLightness(value);
                    return this;
                }

                public Builder SetSaturationWeight(float weight)
                {
                    builder.SetSaturationWeight(weight);
                    return this;
                }

                public Builder SetLightnessWeight(float weight)
                {
                    builder.SetLightnessWeight(weight);
                    return this;
                }

                public Builder SetPopulationWeight(float weight)
                {
                    builder.SetPopulationWeight(weight);
                    return this;
                }

                public Builder SetExclusive(bool exclusive)
                {
                    builder.SetExclusive(exclusive);
                    return this;
                }

                /// <summary>
                /// A built target must also be passed to XPalette.Builder.AddTarget before Generate
                /// for the palette to resolve a swatch for it.
                /// </summary>
                public Target Build() => new Target(builder.Build());
            }
        }

        /// <summary>
        /// Implemented by callers to veto colours during generation: the colour arrives with its
        /// HSL values, and returning false excludes it.
        /// </summary>
        public interface IFilter
        {
            bool IsAllowed(XColour colour, float[] hsl);
        }
    }
}
