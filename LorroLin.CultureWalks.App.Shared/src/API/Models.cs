using System;

namespace LorroLin.CultureWalks.API.Models
{
    /// <summary>
    /// Everything the app shows: walk types, walks, points of interest and images. It travels as
    /// JSON with the property names as declared.
    /// </summary>
    public class AppData
    {
        public TourType[] TourTypes { get; set; } = Array.Empty<TourType>();
        public Tour[] Tours { get; set; } = Array.Empty<Tour>();
        public PointOfInterest[] PointsOfInterest { get; set; } = Array.Empty<PointOfInterest>();
        public Image[] Images { get; set; } = Array.Empty<Image>();
        public bool NswSatelliteMapsEnabled { get; set; }
    }

    public class TourType
    {
        public int Id { get; set; }
        public string ShortName { get; set; } = "";
        public string LongName { get; set; } = "";

        /// <summary>
        /// "#RRGGBB" or "#AARRGGBB".
        /// </summary>
        public string Colour { get; set; } = "";
    }

    /// <summary>
    /// A walk: its route (waypoints) and its stops, in the walk's order.
    /// </summary>
    public class Tour
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public string Tagline { get; set; } = "";
        public string? Introduction { get; set; }
        public string? Description { get; set; }
        public int TypeId { get; set; }
        public int ImageId { get; set; }
        public bool IsFeatured { get; set; }
        public int Ordinal { get; set; }
        public bool HideDurationDistance { get; set; }
        public string? BeginButtonLabel { get; set; }
        public GeoCoordinate[] Waypoints { get; set; } = Array.Empty<GeoCoordinate>();
        public TourPointOfInterest[] PointsOfInterest { get; set; } = Array.Empty<TourPointOfInterest>();
    }

    /// <summary>
    /// A stop on a walk, with what the walk says about it in place of the point's own text.
    /// </summary>
    public class TourPointOfInterest
    {
        public int PointOfInterestId { get; set; }
        public int Ordinal { get; set; }
        public string? LocationContext { get; set; }
        public string? Description { get; set; }
    }

    public class PointOfInterest
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public int DefaultTourTypeId { get; set; }
        public int[] ImageIds { get; set; } = Array.Empty<int>();
        public string? Description { get; set; }
        public string? LocationContext { get; set; }
        public string? ExtraInfo { get; set; }
        public string? AudioFilename { get; set; }
        public string? AudioCaption { get; set; }
        public string? AudioTranscript { get; set; }
        public string? DictionaryUrl { get; set; }
        public string? CityArtUrl { get; set; }
        public string? ExternalLink1Label { get; set; }
        public string? ExternalLink1Url { get; set; }
        public string? ExternalLink2Label { get; set; }
        public string? ExternalLink2Url { get; set; }
        public string? ExternalLink3Label { get; set; }
        public string? ExternalLink3Url { get; set; }
    }

    public class Image
    {
        public int Id { get; set; }
        public string? Caption { get; set; }
    }

    public enum ImageResizeMode
    {
        /// <summary>
        /// Covers the size asked for, cropping what spills over.
        /// </summary>
        Crop,

        /// <summary>
        /// Fits inside the size asked for.
        /// </summary>
        Fit,
    }

    /// <summary>
    /// The size an image is asked for in pixels; with no size, the image as it was uploaded.
    /// </summary>
    public class ImageOptions
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public ImageResizeMode ResizeMode { get; set; }
    }

    /// <summary>
    /// How to walk from the previous stop to this one.
    /// </summary>
    public class TourPointOfInterestDirections
    {
        public int DestinationPointOfInterestId { get; set; }
        public string[] Instructions { get; set; } = Array.Empty<string>();
    }

    public enum ClientTypes
    {
        mobile,
        Android,
    }

    public class GeoCoordinate
    {
        const double EarthRadiusMetres = 6371000;

        public GeoCoordinate()
        {
        }

        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>
        /// The great-circle distance in metres (haversine).
        /// </summary>
        public double DistanceTo(GeoCoordinate other)
        {
            static double Radians(double degrees) => degrees * Math.PI / 180;
            var dLat = Radians(other.Latitude - Latitude);
            var dLon = Radians(other.Longitude - Longitude);
            var a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(Radians(Latitude)) * Math.Cos(Radians(other.Latitude)) * Math.Pow(Math.Sin(dLon / 2), 2);
            return 2 * EarthRadiusMetres * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }
    }
}
