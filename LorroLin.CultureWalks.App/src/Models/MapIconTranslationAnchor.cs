/*
 * Icon translation anchors, where each Description holds the lowercase value written to the map
 * style.
 */
using System.ComponentModel;

namespace LorroLin.CultureWalks.App.Models
{
    public enum MapIconTranslationAnchor
    {
        [Description("map")]
        Map,
        [Description("viewport")]
        ViewPort
    }
}
