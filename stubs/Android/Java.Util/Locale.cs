// Stand-in for java.util.Locale, over .NET's cultures.
using System.Globalization;

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        readonly CultureInfo culture;

        Locale(CultureInfo culture)
        {
            this.culture = culture;
        }

        public static Locale Default => new Locale(CultureInfo.CurrentCulture);

        public static Locale English => new Locale(CultureInfo.GetCultureInfo("en"));

        /// <summary>
        /// A tag .NET rejects throws CultureNotFoundException, where Java returns an empty locale.
        /// </summary>
        public static Locale ForLanguageTag(string languageTag) => new Locale(CultureInfo.GetCultureInfo(languageTag));

        public string Country => culture.Name.Contains('-') ? new RegionInfo(culture.Name).TwoLetterISORegionName : "";

        public string DisplayName => culture.DisplayName;

        public override string ToString() => culture.Name.Replace('-', '_');
    }
}
