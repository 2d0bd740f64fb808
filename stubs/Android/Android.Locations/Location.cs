// Stand-in for android.location.Location; the device's own location and the app's location
// permission are set on Android.App.Device.
namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public float Bearing { get; set; }
    }
}
