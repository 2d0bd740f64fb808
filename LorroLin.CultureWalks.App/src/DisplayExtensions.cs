using System;
using System.Globalization;
using System.Linq;

using LorroLin.CultureWalks.API.Models;

namespace LorroLin.CultureWalks
{
    /// <summary>
    /// Distances and walking times as the app shows them.
    /// </summary>
    public static class ExtensionsAndUtilities
    {
        private const double MetresPerMile = 1609.344;
        private const double MetresPerFoot = 0.3048;
        private const double WalkingMetresPerMinute = 80;

        public static string DisplayDistance(double metres, bool usesMetricUnits, string decimalSeparator)
        {
            if (usesMetricUnits)
            {
                return metres < 1000
                    ? $"{Math.Round(metres).ToString(CultureInfo.InvariantCulture)} m"
                    : $"{(metres / 1000).ToString("0.0", CultureInfo.InvariantCulture).Replace(".", decimalSeparator)} km";
            }

            var miles = metres / MetresPerMile;
            return miles < 0.1
                ? $"{Math.Round(metres / MetresPerFoot).ToString(CultureInfo.InvariantCulture)} ft"
                : $"{miles.ToString("0.0", CultureInfo.InvariantCulture).Replace(".", decimalSeparator)} mi";
        }

        /// <summary>
        /// The length of the tour's route, along its waypoints.
        /// </summary>
        public static string DisplayDistance(this Tour tour, bool usesMetricUnits, string decimalSeparator) =>
            DisplayDistance(RouteMetres(tour), usesMetricUnits, decimalSeparator);

        /// <summary>
        /// The walking time of the route: minutes under an hour, else a range of whole hours
        /// ("1–2 h"). Spoken, the units are written out and the range reads "1 to 2 hours".
        /// </summary>
        public static string DisplayDuration(this Tour tour, bool spoken = false)
        {
            var minutes = RouteMetres(tour) / WalkingMetresPerMinute;
            if (minutes < 60)
            {
                var rounded = Math.Max(5, (int)Math.Round(minutes / 5) * 5);
                return spoken ? $"{rounded} minutes" : $"{rounded} min";
            }

            var lower = (int)Math.Floor(minutes / 60);
            var upper = (int)Math.Ceiling(minutes / 60);
            if (lower == upper)
            {
                return spoken ? $"{lower} {(lower == 1 ? "hour" : "hours")}" : $"{lower} h";
            }

            return spoken ? $"{lower} to {upper} hours" : $"{lower}–{upper} h";
        }

        private static double RouteMetres(Tour tour) =>
            tour.Waypoints.Zip(tour.Waypoints.Skip(1), (from, to) => from.DistanceTo(to)).Sum();
    }
}
