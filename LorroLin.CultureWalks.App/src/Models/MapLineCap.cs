/*
 * Line cap styles for map lines, where each Description gives the lowercase style value.
 */
using System.ComponentModel;

namespace LorroLin.CultureWalks.App.Models
{
    internal enum MapLineCap
    {
        [Description("butt")]
        Butt,
        [Description("round")]
        Round,
        [Description("square")]
        Square
    }
}
