/*
 * Turns single SVG shape elements (path, circle, ellipse, rect, polygon, line, polyline) into Skia
 * geometry paired with a paint. Every ParseFromSvg*Element method checks the element's local name
 * and parses its geometry attributes with the invariant culture. It then builds an SKPath, applies
 * the element's own transform attribute through Transform, attaches the paint built by Style and
 * lets SetFillType switch to even-odd filling. Style reads presentation values from the element
 * and all its ancestors, while Transform and SetFillType read the element alone. Bad input throws
 * a plain Exception naming the element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using SkiaSharp;
namespace WelbeBex.Graphics.Icons
{
    /// <summary>
    /// Holds one shape's geometry in icon coordinates, its optional paint and its Primary or
    /// Secondary role. Instances come from the constructors or the static parsers and are drawn by
    /// XIconService.Create, which picks the colour from Type rather than from the paint.
    /// </summary>
    public class XIconPath
    {
        /// <summary>
        /// Geometry in the icon's own coordinate space. Create copies it into a new SKPath before
        /// scaling and translating, so drawing leaves this path unchanged and the same XIconPath
        /// can be drawn at several sizes.
        /// </summary>
        internal SKPath impPath;

        /// <summary>
        /// Paint from Style, or null when built by the first two constructors. Create checks for
        /// null and copies only IsStroke, stroke width (multiplied by the draw scale), join, cap
        /// and miter; Create does not read the colour stored here.
        /// </summary>
        internal SKPaint impPaint;
        public float DefaultOpacity { get; set; } = 1.0F;

        /// <summary>
        /// Create an empty icon path.
        /// </summary>
        public XIconPath()
        {
            // Leaves impPaint null, so Create draws this path with its own default paint apart
            // from colour and antialiasing.
            impPath = new SKPath();
        }

        /// <summary>
        /// Create an icon path.
        /// </summary>
        /// <param name="skiaPath">The path.</param>
        public XIconPath(SKPath skiaPath)
        {
            // The given SKPath reference is stored without copying, so later changes the caller
            // makes to that object show up here; impPaint stays null.
            impPath = skiaPath;
        }

        /// <summary>
        /// Create an icon path.
        /// </summary>
        /// <param name="skiaPath">The path.</param>
        /// <param name="skiaPaint">The paint that describes the path's style.</param>
        public XIconPath(SKPath skiaPath, SKPaint skiaPaint)
        {
            // Used by every parser below, which pass a path that has already been transformed and
            // a paint that Style has already built.
            impPath = skiaPath;
            impPaint = skiaPaint;
        }

        /// <summary>
        /// Selects the colour at draw time: Create uses primaryColour for Primary and
        /// secondaryColour for any other value.
        /// </summary>
        public enum PathType
        {
            Primary,
            Secondary
        }

        /// <summary>
        /// Not set by any constructor or parser here, so it starts as Primary, the enum's zero
        /// value, until a caller changes it.
        /// </summary>
        public PathType Type { get; set; }

        private enum FillRules
        {
            NonZero,
            EvenOdd
        }

        private FillRules FillRule { get; set; } = FillRules.NonZero;

        /// <summary>
        /// Only the exact lowercase text "evenodd" switches the path to even-odd filling;
        /// "nonzero", "EvenOdd", a missing attribute or any other value keeps the fill type the
        /// path already has. The value comes from this element only, so a fill-rule set on a parent
        /// group has no effect, unlike the values Style gathers.
        /// </summary>
        private static void SetFillType(XIconPath path, XElement element)
        {
            var fillRuleAttr = element.Attribute("fill-rule")?.Value;

            if (fillRuleAttr == "evenodd")
            {
                path.impPath.FillType = SKPathFillType.EvenOdd;
            }
        }

        /// <summary>
        /// Steps run in this order: name check, d present, currentColor rewrite, parse, transform,
        /// style, fill rule. A failure at any step throws before an XIconPath exists.
        /// </summary>
        public static XIconPath ParseFromSvgPathElement(XElement svgPathElement)
        {
            if (svgPathElement.Name.LocalName != "path")
            {
                throw new Exception($"Expected SVG <path> element, got <{svgPathElement.Name.LocalName}>.");
            }

            var pathData = svgPathElement.Attribute("d")?.Value;

            if (pathData == null)
            {
                throw new Exception("SVG <path> data invalid.");
            }

            // The rewrite changes the caller's XElement in place, before the path data is
            // validated, so the attribute stays "#000000" even if parsing later throws. Only the
            // fill and stroke attributes of this element are checked; currentColor inside a style
            // attribute or on an ancestor reaches Style unchanged.
            if (svgPathElement.Attribute("fill")?.Value == "currentColor")
            {
                svgPathElement.Attribute("fill").Value = "#000000";
            }

            if (svgPathElement.Attribute("stroke")?.Value == "currentColor")
            {
                svgPathElement.Attribute("stroke").Value = "#000000";
            }

            // A null result for data Skia cannot parse is turned into the same error as a missing
            // d attribute.
            var skiaPath = SKPath.ParseSvgPathData(pathData);

            if (skiaPath == null)
            {
                throw new Exception("SVG <path> data invalid.");
            }

            // Transform moves the points of skiaPath itself, so the stored geometry already
            // includes the element's transform and Create only has to add its own scale and
            // offset.
            Transform(svgPathElement, skiaPath);

            XIconPath path = new XIconPath(skiaPath, Style(svgPathElement));
            SetFillType(path, svgPathElement);
            return path;
        }

        /// <summary>
        /// Builds a full circle centred on cx, cy. For cx="12" cy="12" r="10" the circle spans 2 to
        /// 22 on both axes; with all three missing the radius is 0.
        /// </summary>
        public static XIconPath ParseFromSvgCircleElement(XElement svgCircleElement)
        {
            if (svgCircleElement.Name.LocalName != "circle")
            {
                throw new Exception($"Expected SVG <circle> element, got <{svgCircleElement.Name.LocalName}>.");
            }

            // Missing cx, cy or r default to "0". Attributes that are present but unparsable make
            // TryParse fail, which throws below. The values are parsed with the invariant culture,
            // so '.' is the decimal separator on every device.
            var cx = svgCircleElement.Attribute("cx")?.Value ?? "0";
            var cy = svgCircleElement.Attribute("cy")?.Value ?? "0";
            var r = svgCircleElement.Attribute("r")?.Value ?? "0";

            // Using &= rather than && means every TryParse runs, and a single failure is enough to
            // leave parseSuccess false.
            var parseSuccess = float.TryParse(cx, NumberStyles.Float, CultureInfo.InvariantCulture, out var x);
            parseSuccess &= float.TryParse(cy, NumberStyles.Float, CultureInfo.InvariantCulture, out var y);
            parseSuccess &= float.TryParse(r, NumberStyles.Float, CultureInfo.InvariantCulture, out var radius);

            if (parseSuccess)
            {
                var skiaPath = new SKPath();
                skiaPath.AddCircle(x, y, radius);
               
                Transform(svgCircleElement, skiaPath);

                XIconPath path = new XIconPath(skiaPath, Style(svgCircleElement));
                SetFillType(path, svgCircleElement);
                return path;
            }
            throw new Exception("SVG <circle> data invalid.");
        }

        /// <summary>
        /// Same defaults and invariant-culture parsing as the circle parser; rx and ry each default
        /// to 0 on their own and are not copied from each other, unlike in the rect parser.
        /// </summary>
        public static XIconPath ParseFromSvgEllipseElement(XElement svgEllipseElement)
        {
            if (svgEllipseElement.Name.LocalName != "ellipse")
            {
                throw new Exception($"Expected SVG <ellipse> element, got <{svgEllipseElement.Name.LocalName}>.");
            }

            var cx = svgEllipseElement.Attribute("cx")?.Value ?? "0";
            var cy = svgEllipseElement.Attribute("cy")?.Value ?? "0";
            var rx = svgEllipseElement.Attribute("rx")?.Value ?? "0";
            var ry = svgEllipseElement.Attribute("ry")?.Value ?? "0";

            var parseSuccess = float.TryParse(cx, NumberStyles.Float, CultureInfo.InvariantCulture, out var x);
            parseSuccess &= float.TryParse(cy, NumberStyles.Float, CultureInfo.InvariantCulture, out var y);
            parseSuccess &= float.TryParse(rx, NumberStyles.Float, CultureInfo.InvariantCulture, out var width);
            parseSuccess &= float.TryParse(ry, NumberStyles.Float, CultureInfo.InvariantCulture, out var height);

            if (parseSuccess)
            {
                var skiaPath = new SKPath();
                // rx and ry are radii, so the bounding box is twice their size. For cx=10, cy=5,
                // rx=4, ry=2 the rectangle starts at (6, 3) and is 8 wide and 4 high.
                skiaPath.AddOval(SKRect.Create(x - width, y - height, width * 2, height * 2));
               
                Transform(svgEllipseElement, skiaPath);

                XIconPath path = new XIconPath(skiaPath, Style(svgEllipseElement));
                SetFillType(path, svgEllipseElement);
                return path;
            }
            throw new Exception("SVG <ellipse> data invalid.");
        }

        /// <summary>
        /// width and height have no default: when either is missing TryParse gets null, returns
        /// false, and the method throws. x, y, rx and ry default to 0.
        /// </summary>
        public static XIconPath ParseFromSvgRectElement(XElement svgRectElement)
        {
            if (svgRectElement.Name.LocalName != "rect")
            {
                throw new Exception($"Expected SVG <rect> element, got <{svgRectElement.Name.LocalName}>.");
            }

            var width = svgRectElement.Attribute("width")?.Value;
            var height = svgRectElement.Attribute("height")?.Value;
            var x = svgRectElement.Attribute("x")?.Value ?? "0";
            var y = svgRectElement.Attribute("y")?.Value ?? "0";
            var rx = svgRectElement.Attribute("rx")?.Value ?? "0";
            var ry = svgRectElement.Attribute("ry")?.Value ?? "0";

            var parseSuccess = float.TryParse(width, NumberStyles.Float, CultureInfo.InvariantCulture, out var sWidth);
            parseSuccess &= float.TryParse(height, NumberStyles.Float, CultureInfo.InvariantCulture, out var sHeight);
            parseSuccess &= float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out var sX);
            parseSuccess &= float.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out var sY);
            parseSuccess &= float.TryParse(rx, NumberStyles.Float, CultureInfo.InvariantCulture, out var rX);
            parseSuccess &= float.TryParse(ry, NumberStyles.Float, CultureInfo.InvariantCulture, out var rY);


            if (parseSuccess)
            {

                // Negative corner radii are raised to 0 first, then rX is capped at half the
                // width; rY is not compared with the height here.
                rX = Math.Max(rX, 0);
                rY = Math.Max(rY, 0);
                rX = Math.Min(rX, sWidth / 2); // For rounding only half the size of the rect
                // A zero radius takes the other's value. Example: width=10, rx="8", no ry gives rX
                // = min(8, 5) = 5, then rY = 5. With rx missing and ry="3", rX is 0 after the cap
                // and then becomes 3 without being capped again.
                if (rY == 0)
                {
                    rY = rX;
                }
                if (rX == 0)
                {
                    rX = rY;
                }

                var skiaPath = new SKPath();
                // When both radii end at 0 this is a plain rectangle from (x, y) with the given
                // width and height.
                skiaPath.AddRoundRect(new SKRoundRect(SKRect.Create(sX, sY, sWidth, sHeight), rX, rY));
                
                Transform(svgRectElement, skiaPath);

                XIconPath path = new XIconPath(skiaPath, Style(svgRectElement));
                SetFillType(path, svgRectElement);
                return path;
            }
            throw new Exception("SVG <rect> data invalid."); ;
        }

        /// <summary>
        /// Reads the points list as a closed shape; the first point need not be repeated at the
        /// end, because AddPoly with close set adds the closing edge.
        /// </summary>
        public static XIconPath ParseFromSvgPolygonElement(XElement svgPolygonElement)
        {
            if (svgPolygonElement.Name.LocalName != "polygon")
            {
                throw new Exception($"Expected SVG <polygon> element, got <{svgPolygonElement.Name.LocalName}>.");
            }

            // A missing points attribute becomes an empty string, which splits into no tokens and
            // fails the count check below.
            var pointsValue = svgPolygonElement.Attribute("points")?.Value ?? "";

            // Points are split on spaces and commas, so "10,20" and "10 20" give the same pair.
            // A token that is not a number makes float.Parse throw a FormatException.
            var pointStrings = pointsValue.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

            // At least six numbers (three points) are needed, and the count must be even so every
            // x has a y. "0,0 10,0 10" has five tokens and throws; "0,0 10,0 5,8" passes.
            if (pointStrings.Length >= 6 && pointStrings.Length % 2 == 0)
            {
                var pointFloats = pointStrings.Select(i => float.Parse(i, CultureInfo.InvariantCulture)).ToArray();
                (float x, float y)[] pointTuples = new(float, float)[pointFloats.Length / 2];
                var index = 0;
                // Pairs consecutive numbers: the tokens of "0,0 10,0 5,8" give the points (0,0),
                // (10,0) and (5,8); i steps over numbers two at a time while index counts points.
                for (var i = 0; i < pointFloats.Length; i+=2)
                {
                    var x = pointFloats[i];
                    var y = pointFloats[i+1];
                    pointTuples[index] = (x, y);
                    index++;
                }

                var skiaPath = new SKPath();
                // close: true makes Skia add the edge from the last point back to the first, from
                // (5,8) to (0,0) in the example above.
                skiaPath.AddPoly(pointTuples.Select(i => new SKPoint(i.x, i.y)).ToArray(), close: true);
                
                Transform(svgPolygonElement, skiaPath);

                XIconPath path = new XIconPath(skiaPath, Style(svgPolygonElement));
                SetFillType(path, svgPolygonElement);
                return path;
            }
            throw new Exception("SVG <polygon> data invalid."); ;
        }

        /// <summary>
        /// Builds a single segment. All four coordinates default to 0, so an element with none of
        /// them gives a zero-length segment at the origin rather than an error.
        /// </summary>
        public static XIconPath ParseFromSvgLineElement(XElement svgLineElement)
        {
            if (svgLineElement.Name.LocalName != "line")
            {
                throw new Exception($"Expected SVG <line> element, got <{svgLineElement.Name.LocalName}>.");
            }

            var x1 = svgLineElement.Attribute("x1")?.Value ?? "0";
            var y1 = svgLineElement.Attribute("y1")?.Value ?? "0";
            var x2 = svgLineElement.Attribute("x2")?.Value ?? "0";
            var y2 = svgLineElement.Attribute("y2")?.Value ?? "0";


            var parseSuccess = float.TryParse(x1, NumberStyles.Float, CultureInfo.InvariantCulture, out var fX1);
            parseSuccess &= float.TryParse(y1, NumberStyles.Float, CultureInfo.InvariantCulture, out var fY1);
            parseSuccess &= float.TryParse(x2, NumberStyles.Float, CultureInfo.InvariantCulture, out var fX2);
            parseSuccess &= float.TryParse(y2, NumberStyles.Float, CultureInfo.InvariantCulture, out var fY2);


            if (parseSuccess)
            {
                var skiaPath = new SKPath();
                // Two points with close false give one open contour from (x1, y1) to (x2, y2).
                skiaPath.AddPoly(new SKPoint[] { new SKPoint(fX1, fY1), new SKPoint(fX2, fY2) }, close: false);
                
                Transform(svgLineElement, skiaPath);

                XIconPath path = new XIconPath(skiaPath, Style(svgLineElement));
                SetFillType(path, svgLineElement);
                return path;
            }
            throw new Exception("SVG <line> data invalid.");
        }

        /// <summary>
        /// Same parsing and count rules as the polygon parser, but the shape is left open. Because
        /// at least six numbers are required, a polyline of only two points such as "0,0 10,10" is
        /// rejected.
        /// </summary>
        public static XIconPath ParseFromSvgPolylineElement(XElement svgPolylineElement)
        {
            if (svgPolylineElement.Name.LocalName != "polyline")
            {
                throw new Exception($"Expected SVG <polyline> element, got <{svgPolylineElement.Name.LocalName}>.");
            }

            var pointsValue = svgPolylineElement.Attribute("points")?.Value ?? "";

            var pointStrings = pointsValue.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (pointStrings.Length >= 6 && pointStrings.Length % 2 == 0)
            {
                var pointFloats = pointStrings.Select(i => float.Parse(i, CultureInfo.InvariantCulture)).ToArray();
                (float x, float y)[] pointTuples = new(float, float)[pointFloats.Length / 2];
                var index = 0;
                for (var i = 0; i < pointFloats.Length; i += 2)
                {
                    var x = pointFloats[i];
                    var y = pointFloats[i + 1];
                    pointTuples[index] = (x, y);
                    index++;
                }

                var skiaPath = new SKPath();
                // close: false adds no edge from the last point back to the first.
                skiaPath.AddPoly(pointTuples.Select(i => new SKPoint(i.x, i.y)).ToArray(), close: false);
                
                Transform(svgPolylineElement, skiaPath);

                XIconPath path = new XIconPath(skiaPath, Style(svgPolylineElement));
                SetFillType(path, svgPolylineElement);
                return path;
            }
            throw new Exception("SVG <polyline> data invalid."); ;
        }

        public enum LineCap
        {
            Butt,
            Round,
            Square
        }

        public enum LineJoin
        {
            Bevel,
            Miter,
            Round
        }

        /// <summary>
        /// Builds the SKPaint for one shape in two passes: first it collects name and value text
        /// from the element and its ancestors, then it turns the collected values into paint
        /// settings. Throws when stroke-width or stroke-mitrelimit is not a number after removing
        /// "px", or when a line cap or join name is unknown.
        /// </summary>
        private static SKPaint Style(XElement element)
        {
            var paint = new SKPaint();

            //default paint
            paint.Color = SKColor.Empty;
            // A stroke width of 1 applies when no stroke-width is found on the element or any
            // ancestor.
            paint.StrokeWidth = 1.0f;
            
            // Only these six names are collected; anything else, such as opacity or fill-opacity,
            // is ignored. Names must match this list exactly as written.
            var stylableProperties = new[] {
                            "fill",
                            "stroke",
                            "stroke-width",
                            "stroke-linecap",
                            "stroke-linejoin",
                            "stroke-mitrelimit"
                        };
            // Maps each property to its winning value; a key is added once, by the first element
            // in hierarchy order that supplies it.
            var styles = new Dictionary<string, string>();

            // hierarchy runs from the element itself up to the root, so nearer elements are
            // visited first and win. For a path with fill="red" inside a group with fill="blue"
            // and stroke="black", styles ends with fill red from the path and stroke black from
            // the group.
            var hierarchy = new List<XElement>();
            hierarchy.Add(element);
            var parent = element.Parent;
            while (parent != null)
            {
                hierarchy.Add(parent);
                parent = parent.Parent;
            }
            foreach (var container in hierarchy)
            {
                // Taken before this container's attributes are added, so it holds exactly the keys
                // set by nearer elements.
                var inherited = new HashSet<string>(styles.Keys);
                //element and all parents
                foreach (var attribute in container.Attributes())
                {
                    // Attribute names are lowercased before the check, so Fill or STROKE on an
                    // element still match.
                    var name = attribute.Name.LocalName.ToLower();
                    if (stylableProperties.Contains(name) && !styles.ContainsKey(name))
                    {
                        styles.Add(name, attribute.Value);
                    }

                }
                // Entries from a style attribute are written with the indexer, so they replace a
                // value stored from the same element's attributes, but not one from a nearer
                // element. A pair with no colon gives the same text for
                // key and value.
                foreach (var pairString in (container.Attribute("style")?.Value?.Trim().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries) ?? new string[0]))
                {
                    // The key is the text before the first colon and the value the text after the
                    // last colon, both trimmed: " fill : #fff " gives ("fill", "#fff").
                    var pair = new KeyValuePair<string, string>(pairString.Split(':').First().Trim(), pairString.Split(':').LastOrDefault()?.Trim());
                    
                    // Unlike attribute names, style keys are checked before lowercasing, so a key
                    // such as "Fill" fails the check and is dropped; the ToLower below only ever
                    // sees keys that are already lowercase.
                    if(stylableProperties.Contains(pair.Key) && !inherited.Contains(pair.Key))
                    {
                        styles[pair.Key.ToLower()] = pair.Value;
                    }
                }

            }

            var fillIsSet = false;
            var strokeIsSet = false;
            // Both fill and stroke write paint.Color, so when both are present the colour that
            // remains comes from whichever entry this loop reaches last; the two flags record only
            // that each was set.
            foreach (var pair in styles)
            {
                var key = pair.Key;
                switch (key)
                {
                    case "fill":
                        // fill="none" leaves both the colour and the flag untouched. A value that
                        // SKColor.TryParse cannot read still counts as set and falls back to
                        // black.
                        if (pair.Value != null && pair.Value != "none")
                        {
                            if (SKColor.TryParse(pair.Value, out var fillColour))
                            {
                                paint.Color = fillColour;
                            }
                            else
                            {
                                paint.Color = SKColors.Black;
                            }
                            fillIsSet = true;
                        }
                        break;
                    case "stroke":
                        // Same rules as fill: none is skipped, and an unreadable colour becomes
                        // black and still marks the stroke as set.
                        if (pair.Value != null && pair.Value != "none")
                        {
                            if (SKColor.TryParse(pair.Value, out var strokeColour))
                            {
                                paint.Color = strokeColour;
                                strokeIsSet = true;
                            }
                            else
                            {
                                paint.Color = SKColors.Black;
                                strokeIsSet = true;
                            }
                        }
                        break;
                    case "stroke-width":
                        if (pair.Value != null)
                        {
                            // Removing "px" lets "2px" and "2" both parse to 2; other units such
                            // as "2em", or percentages, fail and throw.
                            var s = pair.Value.Replace("px", "");
                            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var strokeWidth))
                            {
                                paint.StrokeWidth = strokeWidth;
                            }
                            else
                            {
                                throw new Exception($"Only px values are supported for '{pair.Key}' styles.");
                            }
                        }
                        break;
                    case "stroke-linecap":
                        if (pair.Value != null)
                        {
                            // Matches SKStrokeCap names ignoring case, so the SVG values butt,
                            // round and square map to Butt, Round and Square; Enum.TryParse also
                            // accepts numeric text such as "1".
                            if (Enum.TryParse<SKStrokeCap>(pair.Value, ignoreCase: true, out var cap))
                            {
                                paint.StrokeCap = cap;
                            }
                            else
                            {
                                throw new Exception($"Unsupported '{pair.Key}' value '{pair.Value}'.");
                            }
                        }
                        break;
                    case "stroke-linejoin":
                        if (pair.Value != null)
                        {
                            // The SVG values miter, round and bevel match SKStrokeJoin names
                            // ignoring case; any other join value throws.
                            if (Enum.TryParse<SKStrokeJoin>(pair.Value, ignoreCase: true, out var join))
                            {
                                paint.StrokeJoin = join;
                            }
                            else
                            {
                                throw new Exception($"Unsupported '{pair.Key}' value '{pair.Value}'.");
                            }
                        }
                        break;
                    case "stroke-mitrelimit":
                        if (pair.Value != null)
                        {
                            // Parsed like stroke-width: "px" is stripped and anything else that is
                            // not numeric throws.
                            var s = pair.Value.Replace("px", "");
                            if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var strokeMiter))
                            {
                                paint.StrokeMiter = strokeMiter;
                            }
                            else
                            {
                                throw new Exception($"Only px values are supported for '{pair.Key}' styles.");
                            }
                        }
                        break;
                }
                // Re-evaluated after every entry, so after the loop it reflects the final flags:
                // both set gives StrokeAndFill, and one alone gives Fill or Stroke. With neither
                // set, the paint keeps SKPaint's default style.
                if (fillIsSet && strokeIsSet)
                {
                    paint.Style = SKPaintStyle.StrokeAndFill;
                }
                else if (fillIsSet)
                {
                    paint.Style = SKPaintStyle.Fill;
                }
                else if (strokeIsSet)
                {
                    paint.Style = SKPaintStyle.Stroke;
                }
            }

            return paint;
        }

        /// <summary>
        /// The values group accepts only digits, whitespace, ',', '.' and '-'. A function written
        /// with exponents does not match and is skipped without an error.
        /// </summary>
        private static readonly Regex transformRegex = new Regex(@"(?<function>(matrix|rotate|translate|scale|skewX|skewY))\s?\((?<values>[\d\s.,-]+)\)");


        /// <summary>
        /// Applies the element's own transform attribute to skPath in place; transforms on ancestor
        /// elements are not read. Missing or blank text leaves the path untouched.
        /// </summary>
        private static void Transform(XElement element, SKPath skPath)
        {
            var transformAttribute = element.Attribute("transform")?.Value?.Trim();
            if (!string.IsNullOrEmpty(transformAttribute))
            {
                // Only text the regex matches is used; text between or around matches, including
                // unknown function names, is skipped without an error.
                var functions = transformRegex.Matches(transformAttribute);
                // Each function is appended with Concat(matrix, next), so the function written
                // last acts on the points first, as in SVG. For "translate(10,0) scale(2)" the
                // point (1,0) is scaled to (2,0) and then moved to (12,0).
                var matrix = SKMatrix.Identity;
                // Skew values are not concatenated in place: each skewX or skewY call overwrites
                // the stored value, and the pair is added once after the loop.
                var skewX = 0.0f;
                var skewY = 0.0f;

                foreach (Match function in functions)
                {
                    try
                    {
                        var name = function.Groups["function"].Value;
                        // Arguments are split on spaces and commas and parsed with float.Parse. Any
                        // parse failure is caught below and rethrown with the function text.
                        var arguments = function.Groups["values"].Value.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(i => float.Parse(i, CultureInfo.InvariantCulture)).ToArray();
                        // name is always one of the six functions the regex allows, so the switch
                        // needs no default case.
                        switch (name)
                        {
                            case "rotate":
                                if (arguments.Length == 1)
                                {
                                    // One argument rotates about the origin; three arguments
                                    // rotate about the pivot (arguments[1], arguments[2]). Angles
                                    // are in degrees.
                                    matrix = SKMatrix.Concat(matrix, SKMatrix.CreateRotationDegrees(arguments[0]));
                                }
                                else if (arguments.Length == 3)
                                {
                                    matrix = SKMatrix.Concat(matrix, SKMatrix.CreateRotationDegrees(arguments[0], arguments[1], arguments[2]));
                                }
                                else
                                {
                                    throw new Exception("rotate() must have one parameter (degrees) or three parameters (degrees pivotX pivotY).");
                                }
                                break;
                            case "translate":
                                if (arguments.Length == 2)
                                {
                                    matrix = SKMatrix.Concat(matrix, SKMatrix.CreateTranslation(arguments[0], arguments[1]));
                                }
                                else if (arguments.Length == 1)
                                {
                                    // A single value translates along x only, so translate(5)
                                    // equals translate(5, 0).
                                    matrix = SKMatrix.Concat(matrix, SKMatrix.CreateTranslation(arguments[0], 0));
                                }
                                else
                                {
                                    throw new Exception("translate() must have two parameters (x y) or one parameter (x).");
                                }
                                break;
                            case "scale":
                                if (arguments.Length == 2)
                                {
                                    matrix = SKMatrix.Concat(matrix, SKMatrix.CreateScale(arguments[0], arguments[1]));
                                }
                                else if (arguments.Length == 1)
                                {
                                    // A single value scales both axes equally: scale(2) equals
                                    // scale(2, 2).
                                    matrix = SKMatrix.Concat(matrix, SKMatrix.CreateScale(arguments[0], arguments[0]));
                                }
                                else
                                {
                                    throw new Exception("scale() must have two parameters (x y) or one parameter (x).");
                                }
                                break;
                            case "skewX":
                                if (arguments.Length == 1)
                                {
                                    skewX = arguments[0];
                                }
                                else
                                {
                                    throw new Exception("skewX() must have one parameter (degrees).");
                                }
                                break;
                            case "skewY":
                                if (arguments.Length == 1)
                                {
                                    skewY = arguments[0];
                                }
                                else
                                {
                                    throw new Exception("skewY() must have one parameter (degrees).");
                                }
                                break;
                            case "matrix":
                                if (arguments.Length == 6)
                                {
                                    var arg = arguments;
                                    // SVG matrix(a b c d e f) maps x' = a·x + c·y + e and y' = b·x
                                    // + d·y + f, so b fills skewY and c fills skewX in Skia's
                                    // layout; the perspective row is fixed at 0, 0, 1.
                                    var m = new SKMatrix(
                                        scaleX: arg[0], skewY: arg[1], persp0: 0.0f,
                                        skewX: arg[2], scaleY: arg[3], persp1: 0.0f,
                                        transX: arg[4], transY: arg[5], persp2: 1.0f);
                                    matrix = SKMatrix.Concat(matrix, m);
                                }
                                else
                                {
                                    throw new Exception("matrix() must have 6 parameters (a b c d e f).");
                                }
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        // Wraps every failure in this function into one message quoting the
                        // function and its argument text, including argument-count errors and a
                        // FormatException from float.Parse. The first bad function stops the whole
                        // transform, and the path is left unchanged.
                        throw new Exception($"SVG transform '{function.Groups["function"].Value}({function.Groups["values"].Value})' not supported or invalid. Check inner exception.", e);
                    }

                }

                if (skewX != 0.0f || skewY != 0.0f)
                {
                    // Appended last, so the skew acts on points before every other function,
                    // wherever skewX or skewY appeared in the attribute. The stored numbers are
                    // passed to CreateSkew as given.
                    matrix = SKMatrix.Concat(matrix, SKMatrix.CreateSkew(skewX, skewY));
                }

                // Transforms the caller's path object itself; nothing is returned.
                skPath.Transform(matrix);
            }
        }
    }
}
