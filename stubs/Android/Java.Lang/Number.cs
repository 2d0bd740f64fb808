// Stand-in for the boxed Java values (java.lang.Integer, Long, Float, Double, Boolean) and the
// conversions Xamarin.Android gives Java.Lang.Object to and from C# values.
using Android.Runtime;

namespace Java.Lang
{
    public abstract class Number : Object
    {
        internal abstract double Value { get; }

        public int IntValue() => (int)Value;
        /// <summary>
        /// Goes through the double in Value, so a Long above 2^53 loses precision: 9007199254740993
        /// comes back as 9007199254740992, where Java's Long.longValue returns it exactly.
        /// </summary>
        public long LongValue() => (long)Value;
        public float FloatValue() => (float)Value;
        public double DoubleValue() => Value;
    }

    public sealed class Integer : Number
    {
        readonly int value;

        public Integer(int value)
        {
            this.value = value;
        }

        internal override double Value => value;

        /// <summary>
        /// Always makes a new instance, where Java's Integer.valueOf returns a cached one for -128
        /// to 127.
        /// </summary>
        public static Integer ValueOf(int i) => new Integer(i);

        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public static explicit operator Integer(int value) => new Integer(value);
    }

    public sealed class Long : Number
    {
        readonly long value;

        public Long(long value)
        {
            this.value = value;
        }

        internal override double Value => value;

        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public sealed class Float : Number
    {
        readonly float value;

        public Float(float value)
        {
            this.value = value;
        }

        internal override double Value => value;

        public static Float ValueOf(float f) => new Float(f);

        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public static explicit operator Float(float value) => new Float(value);
    }

    public sealed class Double : Number
    {
        readonly double value;

        public Double(double value)
        {
            this.value = value;
        }

        internal override double Value => value;

        public static Double ValueOf(double d) => new Double(d);

        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public static explicit operator Double(double value) => new Double(value);
    }

    public sealed class Boolean : Object
    {
        public Boolean(bool value)
        {
            BooleanValue = value;
        }

        public bool BooleanValue { get; }

        public static Boolean ValueOf(bool b) => new Boolean(b);

        public override string ToString() => BooleanValue ? "true" : "false";

        public static explicit operator Boolean(bool value) => new Boolean(value);
    }

    public partial class Object
    {
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(float value) => new Float(value);
        public static implicit operator Object(double value) => new Double(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static explicit operator int(Object value) => ((Number)value).IntValue();
        public static explicit operator long(Object value) => ((Number)value).LongValue();
        public static explicit operator float(Object value) => ((Number)value).FloatValue();
        public static explicit operator double(Object value) => ((Number)value).DoubleValue();
        public static explicit operator bool(Object value) => ((Boolean)value).BooleanValue;
        public static explicit operator string(Object value) => value?.ToString();

        /// <summary>
        /// A throwable seen as a Java object: a peer for the same handle.
        /// </summary>
        public static explicit operator Object(Throwable value) => value == null ? null : new Object(value.Handle, JniHandleOwnership.DoNotTransfer);
    }
}
