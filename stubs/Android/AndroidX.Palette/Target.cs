// Stand-in for androidx.palette.graphics.Target: the saturation and lightness a palette
// target looks for, and the weights used to score swatches against it.
namespace AndroidX.Palette.Graphics
{
    public sealed class Target : Java.Lang.Object
    {
        public float MinimumSaturation { get; private set; }
        public float TargetSaturation { get; private set; } = 0.5f;
        public float MaximumSaturation { get; private set; } = 1f;
        public float MinimumLightness { get; private set; }
        public float TargetLightness { get; private set; } = 0.5f;
        public float MaximumLightness { get; private set; } = 1f;
        public float SaturationWeight { get; private set; } = 0.24f;
        public float LightnessWeight { get; private set; } = 0.52f;
        public float PopulationWeight { get; private set; } = 0.24f;
        public bool IsExclusive { get; private set; } = true;

        Target Copy() => (Target)MemberwiseClone();

        static Target Make(float minL, float targetL, float maxL, float minS, float targetS, float maxS) => new Target
        {
            MinimumLightness = minL,
            TargetLightness = targetL,
            MaximumLightness = maxL,
            MinimumSaturation = minS,
            TargetSaturation = targetS,
            MaximumSaturation = maxS,
        };

        public static readonly Target LightVibrant = Make(0.55f, 0.74f, 1f, 0.35f, 1f, 1f);
        public static readonly Target Vibrant = Make(0.3f, 0.5f, 0.7f, 0.35f, 1f, 1f);
        public static readonly Target DarkVibrant = Make(0f, 0.26f, 0.45f, 0.35f, 1f, 1f);
        public static readonly Target LightMuted = Make(0.55f, 0.74f, 1f, 0f, 0.3f, 0.4f);
        public static readonly Target Muted = Make(0.3f, 0.5f, 0.7f, 0f, 0.3f, 0.4f);
        public static readonly Target DarkMuted = Make(0f, 0.26f, 0.45f, 0f, 0.3f, 0.4f);

        public sealed class Builder : Java.Lang.Object
        {
            readonly Target target;

            public Builder()
            {
                target = new Target();
            }

            public Builder(Target from)
            {
                target = from.Copy();
            }

            public Builder SetMinimumSaturation(float value) { target.MinimumSaturation = value; return this; }
            public Builder SetTargetSaturation(float value) { target.TargetSaturation = value; return this; }
            public Builder SetMaximumSaturation(float value) { target.MaximumSaturation = value; return this; }
            public Builder SetMinimumLightness(float value) { target.MinimumLightness = value; return this; }
            public Builder SetTargetLightness(float value) { target.TargetLightness = value; return this; }
            public Builder SetMaximumLightness(float value) { target.MaximumLightness = value; return this; }
            public Builder SetSaturationWeight(float weight) { target.SaturationWeight = weight; return this; }
            public Builder SetLightnessWeight(float weight) { target.LightnessWeight = weight; return this; }
            public Builder SetPopulationWeight(float weight) { target.PopulationWeight = weight; return this; }
            public Builder SetExclusive(bool exclusive) { target.IsExclusive = exclusive; return this; }

            /// <summary>
            /// Each Build returns a fresh copy, so setters called later leave built targets
            /// unchanged. The library's builder hands back its single target instead.
            /// </summary>
            public Target Build() => target.Copy();
        }
    }
}
