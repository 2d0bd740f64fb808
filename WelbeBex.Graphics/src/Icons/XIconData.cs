using System;
using System.Globalization;
using System.Xml.Linq;

namespace WelbeBex.Graphics.Icons
{
    /// <summary>
    /// Represents an extracted vector graphic.
    /// </summary>
    public class XIconData
    {
        /// <summary>
        /// Gets the recommended canvas size for drawing the graphic.
        /// </summary>
        public XSizeF CanvasSize { get; set; } = new XSizeF(512, 512);

        /// <summary>
        /// Gets an array of the graphic's paths.
        /// </summary>
        public XIconPath[] Paths { get; set; } = new XIconPath[0];

        /// <summary>
        /// Opacity multiplier for colour values in secondary paths
        /// </summary>
        public float SecondaryPathOpacity { get; set; } = 1.0f;

        /// <summary>
        /// Converts a SVG viewbox attribute (x, y, width, height) into an XRectangleF.
        /// </summary>
        /// <param name="svgRootElement">The root element of the SVG document</param>
        /// <returns>The viewport</returns>
        public static XRectangleF ParseSvgViewBox(XElement svgRootElement)
        {
            // Reads the SVG viewBox as x, y, width and height.
            if (svgRootElement.Name.LocalName != "svg")
            {
                throw new Exception($"Expected SVG <svg> element, got <{svgRootElement.Name.LocalName}>.");
            }
            var viewBoxAttr = svgRootElement.Attribute("viewBox")?.Value;
            if (viewBoxAttr == null)
            {
                throw new Exception("SVG <svg> data invalid (no viewBox attribute).");
            }
            // The value is split on single spaces only. "0 0 24 24" gives (0, 0, 24, 24). Commas,
            // tabs or repeated spaces make the count or the parse fail, and the method throws.
            var viewBoxParams = viewBoxAttr.Split(' ');
            if (viewBoxParams != null && viewBoxParams.Length == 4 &&
                float.TryParse(viewBoxParams[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x) &&
                float.TryParse(viewBoxParams[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y) &&
                float.TryParse(viewBoxParams[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var width) &&
                float.TryParse(viewBoxParams[3], NumberStyles.Float, CultureInfo.InvariantCulture, out var height))
            {
                // The values are returned as given. A zero or negative width or height is not
                // rejected here.
                return new XRectangleF(x, y, width, height);
            }
            else
            {
                throw new Exception($"SVG <svg> viewBox value '{viewBoxAttr}' invalid..");
            }
        }
    }
}
