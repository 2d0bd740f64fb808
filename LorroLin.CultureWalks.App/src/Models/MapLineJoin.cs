/*
 * Line join styles for map lines, where each Description gives the lowercase style value.
 */
using System.ComponentModel;

namespace LorroLin.CultureWalks.App.Models
{
    internal enum MapLineJoin
    {
        [Description("bevel")]
        Bevel,
        [Description("round")]
        Round,
        [Description("miter")]
        Miter
    }
}
