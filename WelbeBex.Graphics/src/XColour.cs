/*
 * An immutable colour packed into one int, with alpha in the top byte and red, green and blue
 * below it. Equality, hashing and the operators compare that int alone. Conversions exist to
 * Android's Color, and WithAlpha swaps only the alpha byte.
 */
using System;

namespace WelbeBex.Graphics
{
    /// <summary>
    /// A 32-bit ARGB colour. Empty (all zero) is the transparent default.
    /// </summary>
    public struct XColour : IEquatable<XColour>
    {
        public XColour(int argb)
        {
            Argb = argb;
        }

        public int Argb { get; }

        public static XColour Empty => new XColour(0);
        /// <summary>
        /// unchecked because 0xFF000000 is larger than int.MaxValue and only fits as a negative
        /// int.
        /// </summary>
        public static XColour Black => FromArgb(unchecked((int)0xFF000000));
        public static XColour White => FromArgb(unchecked((int)0xFFFFFFFF));

        public static XColour FromArgb(int argb) => new XColour(argb);

        /// <summary>
        /// Keeps the colour channels and replaces alpha with alpha0to1 (clamped to 0–1) × 255.
        /// </summary>
        public XColour WithAlpha(double alpha0to1)
        {
            // Math.Round rounds halves to even: 0.5 gives 127.5, which rounds to 128; inputs of
            // 1.7 or -2 are clamped to give 255 or 0.
            var alpha = (int)Math.Round(Math.Clamp(alpha0to1, 0, 1) * 255);
            // The mask keeps the low 24 colour bits, and the shifted alpha fills the top byte;
            // alpha of 128 or more sets the sign bit.
            return new XColour((alpha << 24) | (Argb & 0x00FFFFFF));
        }

        public bool Equals(XColour other) => Argb == other.Argb;
        public override bool Equals(object obj) => obj is XColour other && Equals(other);
        public override int GetHashCode() => Argb;
        /// <summary>
        /// The uint cast keeps negative values, meaning alpha of 0x80 or more, as eight hex digits;
        /// Black prints "#FF000000".
        /// </summary>
        public override string ToString() => $"#{(uint)Argb:X8}";

        public static bool operator ==(XColour a, XColour b) => a.Argb == b.Argb;
        public static bool operator !=(XColour a, XColour b) => a.Argb != b.Argb;

        public static implicit operator Android.Graphics.Color(XColour colour) => new Android.Graphics.Color(colour.Argb);
    }
}
