// Stand-in for the Mapbox SDK's geometry and camera types: they keep their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.Mapbox.Mapboxsdk.Geometry
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            // Any values are kept here, where the SDK's LatLng throws IllegalArgumentException for
            // a NaN latitude, a latitude outside -90 to 90, or a NaN or infinite longitude.
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public override string ToString() => $"LatLng [latitude={Latitude}, longitude={Longitude}]";
    }

    public class LatLngBounds : Java.Lang.Object
    {
        LatLngBounds(double north, double east, double south, double west)
        {
            (LatNorth, LonEast, LatSouth, LonWest) = (north, east, south, west);
        }

        public double LatNorth { get; }
        public double LonEast { get; }
        public double LatSouth { get; }
        public double LonWest { get; }

        /// <summary>
        /// The longitudes are averaged, so bounds that cross the 180th meridian, say west 170 and
        /// east -170, get a centre of longitude 0 on the far side of the globe, where the SDK's
        /// centre wraps to 180.
        /// </summary>
        public LatLng Center => new LatLng((LatNorth + LatSouth) / 2, (LonEast + LonWest) / 2);

        public bool Contains(LatLng point) => point.Latitude <= LatNorth && point.Latitude >= LatSouth && point.Longitude <= LonEast && point.Longitude >= LonWest;

        public static LatLngBounds From(double latNorth, double lonEast, double latSouth, double lonWest) => new LatLngBounds(latNorth, lonEast, latSouth, lonWest);

        public class Builder : Java.Lang.Object
        {
            readonly List<LatLng> points = new List<LatLng>();

            public Builder Include(LatLng latLng)
            {
                points.Add(latLng);
                return this;
            }

            public Builder Includes(IList<LatLng> latLngs)
            {
                points.AddRange(latLngs);
                return this;
            }

            /// <summary>
            /// Throws when fewer than two points were given, as the SDK does.
            /// </summary>
            public LatLngBounds Build()
            {
                if (points.Count < 2)
                    throw new InvalidOperationException("Cannot create a LatLngBounds from less than 2 points");
                return new LatLngBounds(points.Max(p => p.Latitude), points.Max(p => p.Longitude), points.Min(p => p.Latitude), points.Min(p => p.Longitude));
            }
        }
    }
}

namespace Com.Mapbox.Mapboxsdk.Camera
{
    using Com.Mapbox.Mapboxsdk.Geometry;
    using Com.Mapbox.Mapboxsdk.Maps;

    public class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, double zoom, double tilt, double bearing, double[] padding)
        {
            (Target, Zoom, Tilt, Bearing, Padding) = (target, zoom, tilt, bearing, padding ?? new double[4]);
        }

        public LatLng Target { get; }
        public double Zoom { get; }
        public double Tilt { get; }
        public double Bearing { get; }
        public double[] Padding { get; }

        public class Builder : Java.Lang.Object
        {
            LatLng target;
            /// <summary>
            /// Zoom, tilt and bearing that are never set stay 0 here, where the SDK's builder
            /// starts them at -1.
            /// </summary>
            double zoom, tilt, bearing;
            double[] padding;

            public Builder()
            {
            }

            public Builder(CameraPosition previous)
            {
                (target, zoom, tilt, bearing, padding) = (previous.Target, previous.Zoom, previous.Tilt, previous.Bearing, previous.Padding);
            }

            public Builder Target(LatLng location)
            {
                target = location;
                return this;
            }

            public Builder Zoom(double zoom)
            {
                this.zoom = zoom;
                return this;
            }

            public Builder Tilt(double tilt)
            {
                this.tilt = tilt;
                return this;
            }

            public Builder Bearing(double bearing)
            {
                this.bearing = bearing;
                return this;
            }

            public Builder Padding(double[] padding)
            {
                this.padding = padding;
                return this;
            }

            public CameraPosition Build() => new CameraPosition(target, zoom, tilt, bearing, padding);
        }
    }

    public interface ICameraUpdate : global::Android.Runtime.IJavaObject
    {
        CameraPosition GetCameraPosition(MapboxMap mapboxMap);
    }

    public static class CameraUpdateFactory
    {
        sealed class Update : Java.Lang.Object, ICameraUpdate
        {
            readonly Func<MapboxMap, CameraPosition> position;

            public Update(Func<MapboxMap, CameraPosition> position)
            {
                this.position = position;
            }

            public CameraPosition GetCameraPosition(MapboxMap mapboxMap) => position(mapboxMap);
        }

        public static ICameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new Update(_ => cameraPosition);

        public static ICameraUpdate NewLatLng(LatLng latLng) => new Update(map => new CameraPosition.Builder(map.CameraPosition).Target(latLng).Build());

        public static ICameraUpdate NewLatLngZoom(LatLng latLng, double zoom) => new Update(map => new CameraPosition.Builder(map.CameraPosition).Target(latLng).Zoom(zoom).Build());

        /// <summary>
        /// The camera that shows the whole of the bounds inside the map less the padding.
        /// </summary>
        public static ICameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding)
            => new Update(map => map.CameraForBounds(bounds, new double[] { padding, padding, padding, padding }));

        public static ICameraUpdate PaddingTo(double left, double top, double right, double bottom)
            => new Update(map => new CameraPosition.Builder(map.CameraPosition).Padding(new[] { left, top, right, bottom }).Build());
    }
}
