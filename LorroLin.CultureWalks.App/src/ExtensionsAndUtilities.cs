/*
 * Extension helpers for the Android app. BindDependencies fills properties marked with
 * InjectAttribute from the application's service provider. Other helpers read enum descriptions,
 * set accessibility labels, corner clipping and text shadows on views, convert density-independent
 * units, and produce lowercase hex MD5 digests. Two paired functions convert between a map zoom
 * level and a camera altitude in metres; each retraces the other's steps in reverse.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

using LorroLin.CultureWalks.API.Models;

using Microsoft.Extensions.DependencyInjection;

using WelbeBex.Graphics;
using WelbeBex.Xplat.UI;
using WelbeBex.Xplat.UI.Droid;

using Colour = WelbeBex.Xplat.UI.Colour;
using Extensions = Android.Content.Res.Resources;
using Path = System.IO.Path;
using Stream = System.IO.Stream;
using View = Android.Views.View;

namespace LorroLin.CultureWalks.App
{
    /// <summary>
    /// Marker with no data, read only by BindDependencies. It is looked up with inherit true, so
    /// overrides of a marked property also count as marked.
    /// </summary>
    [AttributeUsage ( AttributeTargets.Property )]
    public class InjectAttribute : Attribute
    {
    }

    public static class ExtensionsAndUtilities
    {
        /// <summary>
        /// Resolves every marked property through GetRequiredService, which throws if a service is
        /// not registered. GetProperties does not return private properties declared on base
        /// classes, so those are never injected. The property must have a setter whose type accepts
        /// the resolved value, or SetValue throws.
        /// </summary>
        public static void BindDependencies ( this object obj )
        {
            var serviceProvider = Application.Instance.Services;

            //http://stackoverflow.com/questions/1196991/get-property-value-from-string-using-reflection
            foreach ( var property in obj.GetType ().GetProperties ( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy ) )
            {
                var inject = property.GetCustomAttribute<InjectAttribute> ( true );
                if ( inject != null )
                {
                    object val;
                    // A property named Log gets ILogger<T>, where T is the runtime type of obj,
                    // not the class that declares the property.
                    if ( property.Name == "Log" )
                    {
                        var serviceType = typeof ( Microsoft.Extensions.Logging.ILogger<> ).MakeGenericType ( obj.GetType () );
                        val = (Microsoft.Extensions.Logging.ILogger) serviceProvider.GetRequiredService ( serviceType );
                    }
                    else
                    {
                        val = serviceProvider.GetRequiredService ( property.PropertyType );
                    }
                    property.SetValue ( obj,
                                        val,
                                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy,
                                        null,
                                        null,
                                        System.Globalization.CultureInfo.InvariantCulture );
                }
            }
        }

        /// <summary>
        /// Returns the DescriptionAttribute text, or the member name if the member has no
        /// attribute. The value must name exactly one declared member. For combined flags or
        /// undefined numbers, the ToString text matches no field, so GetField returns null.
        /// </summary>
        public static string GetDescription ( this Enum enumField )
        {
            var fi = enumField.GetType ().GetField ( enumField.ToString () );

            var attributes = (DescriptionAttribute[]) fi.GetCustomAttributes ( typeof ( DescriptionAttribute ), false );

            return attributes.FirstOrDefault ()?.Description ?? enumField.ToString ();
        }

        // This function adds the description to an element which is corresponds to an
        // accessibility label, a screen reader reads such description when a user focus is
        // on a given element
        //The description can be a string of any length
        public static void SetAccessibilityLabel ( this View view,
                                                   string   label )
        {
            view.ContentDescription = label;
        }

        public static void SetAccessibilityLabel ( this IView view,
                                                   string label )
        {
            view.AsNative ().SetAccessibilityLabel ( label );
        }

        /// <summary>
        /// ClipToOutline makes drawing follow the rounded outline. The radius passes through dp()
        /// before it reaches the outline provider.
        /// </summary>
        public static void SetCornerRadius ( this IView  view,
                                             float radius )
        {
            View nativeView = view.AsNative ();
            nativeView.ClipToOutline = true;
            nativeView.OutlineProvider = new Support.RoundRectOutlineProvider ( radius.dp () );
        }

        /// <summary>
        /// Only the radius goes through dp(); the x and y offsets are used as given, in pixels.
        /// </summary>
        public static void SetTextShadow ( this ILabel label, float radius, float xOffset, float yOffset, Colour colour )
        {
            label.AsNative<XLabel> ().SetShadowLayer ( radius.dp (), xOffset, yOffset, (Android.Graphics.Color) colour );
        }

        /// <summary>
        /// Scales the integer by the system display density, so 10 gives 20f on a display whose
        /// density factor is 2.
        /// </summary>
        public static float dpf ( this int dips )
        {
            return TypedValue.ApplyDimension ( ComplexUnitType.Dip,
                                               dips,
                                               Extensions.System.DisplayMetrics );
        }

        /// <summary>
        /// Hashes the whole stream from position 0, whatever its current position, and then
        /// restores that position. The result is 32 lowercase hex characters; a byte of 0x0A
        /// becomes "0a".
        /// </summary>
        public static string MD5Digest ( this Stream stream )
        {
            if ( !stream.CanRead )
            {
                throw new ArgumentException ( "stream must be readable." );
            }

            if ( !stream.CanSeek )
            {
                throw new ArgumentException ( "stream must be seekable." );
            }

            var savedPosition = stream.Position;

            stream.Position = 0;

            using var hasher = MD5.Create ();
            var result = string.Concat ( hasher.ComputeHash ( stream ).Select ( b => b.ToString ( "x2" ) ) );

            stream.Position = savedPosition;

            return result;
        }

        public static string MD5Digest ( this byte[] bytes )
        {
            using var hasher = MD5.Create ();
            return string.Concat ( hasher.ComputeHash ( bytes ).Select ( b => b.ToString ( "x2" ) ) );
        }

        /// <summary>
        /// The encoding defaults to UTF-8, so the same text in another encoding can give a
        /// different digest.
        /// </summary>
        public static string MD5Digest ( this string str,
                                         Encoding    encoding = null )
        {
            return (encoding ?? Encoding.UTF8).GetBytes ( str ).MD5Digest ();
        }

        // https://gis.stackexchange.com/q/187295
        // https://github.com/mapbox/mapbox-gl-js/blob/main/src/geo/transform.js
        const double LATITUDE_MAX = 85.0511287798066;
        const double M2PI = 2 * Math.PI;
        const double MPI2 = Math.PI / 2;
        const int EARTH_RADIUS_M = 6378137;
        const int ANGULAR_FIELD_OF_VIEW = 30; // mapboxState.fieldOfView in JavaScript version
        const int TILE_SIZE = 512;

        public static double DegreesToRadians ( double degrees ) => Math.PI / 180 * degrees;

        public static double RadiansToDegrees ( double radians ) => 180 / Math.PI * radians;

        /// <summary>
        /// Example at the equator with zoom 1: scale is 2, and pixelSize is 2π·6378137/(2·512) ≈
        /// 39135.76 m. Multiplying by mapHeightInPoints gives the metres shown. Halving that and
        /// dividing by tan(15°) gives the camera distance. Zoom is clamped to 0–25.5 and latitude
        /// to ±LATITUDE_MAX.
        /// </summary>
        public static double GetAltitudeFromZoom ( double               zoom,
                                                   GeoCoordinate        coordinate,
                                                   double               pitch,
                                                   double               mapHeightInPoints )
        {
            double clampedZ = Math.Clamp ( zoom, 0, 25.5d );
            double scale = Math.Pow ( 2d, clampedZ );

            double clampedLat = Math.Clamp ( coordinate.Latitude, -LATITUDE_MAX, LATITUDE_MAX );

            // https://wiki.openstreetmap.org/wiki/Zoom_levels
            double pixelSize =
                Math.Cos ( DegreesToRadians ( clampedLat ) ) * M2PI * EARTH_RADIUS_M / (scale * TILE_SIZE);

            double halfViewSize = pixelSize * mapHeightInPoints;

            // MAPBOX version: createAltitudeFromHalfViewSize
            double halfFovY = halfViewSize / 2d / Math.Tan ( DegreesToRadians ( ANGULAR_FIELD_OF_VIEW ) / 2d );

            // MAPBOX version: createAltitudeFromHalfFovAndPitch
            return halfFovY * Math.Sin ( MPI2 - DegreesToRadians ( pitch ) ) / Math.Sin ( MPI2 );
        }

        /// <summary>
        /// Reverses GetAltitudeFromZoom step by step. It does not clamp the result, so altitudes
        /// outside the forward function's range can give zooms below 0 or above 25.5.
        /// </summary>
        public static double GetZoomFromAltitude ( double        altitude,
                                                   GeoCoordinate coordinate,
                                                   double        pitch,
                                                   double        mapHeightInPoints )
        {
            double clampedLat = Math.Clamp ( coordinate.Latitude, -LATITUDE_MAX, LATITUDE_MAX );

            // MAPBOX version: createFovYFromAltitudeAndPitch
            double halfFovYRad = altitude / Math.Sin ( MPI2 - DegreesToRadians ( pitch ) ) * Math.Sin ( MPI2 );

            // MAPBOX version: createViewSizeFromAltitudeAndHalfFov
            double viewSize = halfFovYRad * 2d * Math.Tan ( DegreesToRadians ( ANGULAR_FIELD_OF_VIEW ) / 2d );

            // https://wiki.openstreetmap.org/wiki/Zoom_levels
            var pixelSize = viewSize / mapHeightInPoints;
            // This is 2^zoom·TILE_SIZE. Dividing by TILE_SIZE before the base-2 log recovers the
            // zoom, so an input from zoom 1 gives 1.
            var scale = Math.Cos ( DegreesToRadians ( clampedLat ) ) * M2PI * EARTH_RADIUS_M / pixelSize;
            return Math.Log ( scale / TILE_SIZE, 2 );
        }
    }
}
