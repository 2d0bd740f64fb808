/*
 * The choice between street and satellite tiles for the map.
 */
namespace LorroLin.CultureWalks.App.Models
{
    public enum MapTileMode
    {
        Streets,
        Satellite
    }
}
