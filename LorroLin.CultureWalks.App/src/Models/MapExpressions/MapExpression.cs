/*
 * Wraps Mapbox style expressions in a managed Expression type so that layer code can build them
 * without calling the Android binding directly. Every Expression carries its native expression in
 * NativeObject. The static factories unwrap each operand's NativeObject, call the matching Mapbox
 * factory and wrap the result. Plain values, given through the Literal overloads or through
 * implicit conversions, become LiteralExpression instances that also keep the original managed
 * value for consumers to inspect. Interpolation is built from an ExpressionInterpolator and Stop
 * objects, and each of these also wraps its native counterpart.
 */
using System;
using System.Linq;
using Com.Mapbox.Mapboxsdk.Maps;
using static Android.Views.View;
using Android.Util;
using WelbeBex.Graphics;

namespace LorroLin.CultureWalks.App.Models.MapExpressions
{
	public class Expression
	{
        /// <summary>
        /// Left for subclasses such as LiteralExpression, which build and assign NativeObject
        /// themselves.
        /// </summary>
        protected Expression()
		{
		}

        /// <summary>
        /// Used by the static factories to wrap an expression that the Mapbox factory has already
        /// built.
        /// </summary>
        private Expression(Com.Mapbox.Mapboxsdk.Style.Expressions.Expression nativeObject)
        {
			this.NativeObject = nativeObject;
        }

		/// <summary>
		/// The protected setter lets subclasses fill this in. The factories read it from every
		/// operand, so an operand whose NativeObject is null hands null to the native call.
		/// </summary>
		public Com.Mapbox.Mapboxsdk.Style.Expressions.Expression NativeObject { get; protected set; }

		/// <summary>
		/// The string goes straight to the native Get factory and is not turned into a
		/// LiteralExpression.
		/// </summary>
		public static Expression Get(string value)
		{
			return new Expression(Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Get(value));
		}

        /// <summary>
        /// Either operand can be a bare value through the implicit conversions. For example,
        /// Concat(Get("name"), " walk") wraps " walk" as a string literal before the native Concat
        /// is called.
        /// </summary>
        public static Expression Concat(Expression expressionA, Expression expressionB)
        {
            return new Expression(Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Concat(expressionA.NativeObject, expressionB.NativeObject));
        }

        public static Expression Eq(Expression first, Expression second)
        {
            return new Expression(Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Eq(first.NativeObject, second.NativeObject));
        }

        public static Expression Neq(Expression first, Expression second)
        {
            return new Expression(Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Neq(first.NativeObject, second.NativeObject));
        }

        public static Expression Literal(bool value)
		{
			return new LiteralExpression(value);
        }

        public static Expression Literal(float value)
        {
            return new LiteralExpression(value);
        }

        public static Expression Literal(double value)
        {
            return new LiteralExpression(value);
        }

        public static Expression Literal(int value)
        {
            return new LiteralExpression(value);
        }

        public static Expression Literal(string value)
        {
            return new LiteralExpression(value);
        }

        public static Expression Literal(WelbeBex.Xplat.UI.Colour value)
        {
            return new LiteralExpression(value);
        }

        public static Expression Literal(Enum value)
        {
            return new LiteralExpression(value);
        }

        public static Expression Literal(XPointF value)
        {
            return new LiteralExpression(value);
        }

        /// <summary>
        /// These conversions give the same results as the matching Literal overloads, so a bare
        /// value such as 12f or true can be assigned wherever an Expression is expected.
        /// </summary>
        public static implicit operator Expression(bool value)
        {
            return new LiteralExpression(value);
        }

        public static implicit operator Expression(string value)
        {
            return new LiteralExpression(value);
        }

        public static implicit operator Expression(float value)
        {
            return new LiteralExpression(value);
        }

        public static implicit operator Expression(double value)
        {
            return new LiteralExpression(value);
        }

        public static implicit operator Expression(int value)
        {
            return new LiteralExpression(value);
        }

        public static implicit operator Expression(Enum value)
        {
            return new LiteralExpression(value);
        }

        public static implicit operator Expression(WelbeBex.Xplat.UI.Colour value)
        {
            return new LiteralExpression(value);
        }

        public static implicit operator Expression(XPointF value)
        {
            return new LiteralExpression(value);
        }

		public static Expression Zoom()
		{
			return new Expression(Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Zoom());
		}

		/// <summary>
		/// Unwraps the interpolator, the input expression and each stop in the order given, then
		/// passes them to the native Interpolate. For example, Interpolate(Linear(), Zoom(),
		/// Stop(10, 1f), Stop(16, 2f)) builds one native interpolate over zoom with two stops.
		/// </summary>
		public static Expression Interpolate(ExpressionInterpolator interpolator, Expression number, params Stop[] stops)
		{
            return new Expression(Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Interpolate(interpolator.NativeObject, number.NativeObject, stops.Select(i => i.NativeObject).ToArray()));
        }

        /// <summary>
        /// Narrows the input to float and delegates to the float overload, so Stop(10.0, x) and
        /// Stop(10f, x) give the same native stop.
        /// </summary>
        public static Stop Stop(double input, Expression output)
        {
            return Stop((float)input, output);
        }

        /// <summary>
        /// The input is boxed as a Java Float for the native CreateStop, and the output is passed
        /// as its native expression.
        /// </summary>
        public static Stop Stop(float input, Expression output)
        {
            return new Stop(Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.CreateStop(Java.Lang.Float.ValueOf(input), output.NativeObject));
        }

        /// <summary>
        /// Returns a new LinearExpressionInterpolator on every call rather than a shared instance.
        /// </summary>
        public static ExpressionInterpolator Linear()
		{
			return new LinearExpressionInterpolator();
		}
    }

    /// <summary>
    /// Base for interpolators. Subclasses expose the native interpolator that Interpolate unwraps.
    /// </summary>
    public abstract class ExpressionInterpolator
	{
		public abstract Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Interpolator NativeObject { get; }
    }

    public class LinearExpressionInterpolator : ExpressionInterpolator
	{
		/// <summary>
		/// The native linear interpolator is created once here and held by the get-only property.
		/// </summary>
		public LinearExpressionInterpolator()
		{
			this.NativeObject = Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Linear();
		}

        public override Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Interpolator NativeObject { get; }
    }

    /// <summary>
    /// Keeps both the native literal and the managed Value it came from. MapSymbolLayer reads Value
    /// to choose the typed native overloads for string images and colours.
    /// </summary>
    internal class LiteralExpression : Expression
    {
        /// <summary>
        /// The bool, number and string constructors chain to the private constructor, which builds
        /// NativeObject before the body stores Value.
        /// </summary>
        public LiteralExpression(bool value) : this((Java.Lang.Object)(Java.Lang.Boolean)value)
		{
            this.Value = value;
        }

        public LiteralExpression(float value) : this((Java.Lang.Object)(Java.Lang.Float)value)
        {
            this.Value = value;
        }

        /// <summary>
        /// A double is narrowed to float before boxing, so 0.1 reaches Mapbox as the float nearest
        /// to 0.1 while Value keeps the double.
        /// </summary>
        public LiteralExpression(double value) : this((Java.Lang.Object)(Java.Lang.Float)(float)value)
        {
            this.Value = value;
        }
        public LiteralExpression(int value) : this((Java.Lang.Object)(Java.Lang.Integer)value)
        {
            this.Value = value;
        }

        public LiteralExpression(string value) : this((Java.Lang.Object)new Java.Lang.String(value))
        {
            this.Value = value;
        }

        /// <summary>
        /// Colours skip the native Literal. R, G, B and A are each boxed as a Java Float and passed
        /// to the native Rgba in that order.
        /// </summary>
        public LiteralExpression(WelbeBex.Xplat.UI.Colour value)
		{
			this.Value = value;

			var output = new float[] { value.R, value.G, value.B, value.A, };

			this.NativeObject = Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Rgba(Java.Lang.Float.ValueOf(output[0]), Java.Lang.Float.ValueOf(output[1]), Java.Lang.Float.ValueOf(output[2]), Java.Lang.Float.ValueOf(output[3]));
        }

        /// <summary>
        /// The native literal is built from value.GetDescription(), not from the enum itself, while
        /// Value still holds the enum.
        /// </summary>
        public LiteralExpression(System.Enum value)
        {
            this.Value = value;

			var output = value.GetDescription();

            this.NativeObject = Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Literal(output);
        }

        /// <summary>
        /// A point becomes a literal of a two-element Java Float array, X then Y. For example, (4,
        /// -2) gives the literal [4, -2].
        /// </summary>
        public LiteralExpression(XPointF value)
        {
            this.Value = value;

            Java.Lang.Object[] output = new Java.Lang.Float[] { Java.Lang.Float.ValueOf(value.X), Java.Lang.Float.ValueOf(value.Y), };

            this.NativeObject = Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Literal(output);
        }

        /// <summary>
        /// Shared by the boxing constructors, it wraps any Java object in the native Literal
        /// expression.
        /// </summary>
        private LiteralExpression(Java.Lang.Object value)
        {
            this.NativeObject = Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Literal(value);
        }

        /// <summary>
        /// Holds the value as given, before any boxing or narrowing.
        /// </summary>
        public object Value { get; }
    }

	/// <summary>
	/// Wraps one native interpolation stop. Instances come from Expression.Stop.
	/// </summary>
	public class Stop
	{
		public Stop(Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Stop nativeObject)
		{
			this.NativeObject = nativeObject;
		}

        public Com.Mapbox.Mapboxsdk.Style.Expressions.Expression.Stop NativeObject { get; }
    }
}
