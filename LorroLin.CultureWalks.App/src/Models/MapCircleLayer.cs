/*
 * Wraps a Mapbox CircleLayer and exposes its styling as write-only Expression properties, each of
 * which pushes one property onto the native layer straight away. A layer is built either fresh,
 * bound to a GeoJSON source by that source's identifier, or around a native layer that already
 * exists. The colour setters accept only a literal Colour, which is converted to an Android colour
 * integer. The other setters hand over the expression's native object as it is.
 */
namespace LorroLin.CultureWalks.App.Models;

using Com.Mapbox.Geojson;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using Com.Mapbox.Mapboxsdk.Style.Sources;
using System;
using System.Linq;
using WelbeBex.Xplat.UI;
using LorroLin.CultureWalks.App.Models.MapExpressions;

internal class MapCircleLayer : MapLayer
{
    public MapCircleLayer(string identifier, MapGeoJsonSource source)
    {
        // The layer refers to its data only by the source's identifier string, not by the source
        // object.
        NativeObject = new CircleLayer(identifier, source.Identifier);
        Identifier = identifier;
    }

    public MapCircleLayer(CircleLayer nativeObject)
    {
        NativeObject = nativeObject;
        Identifier = nativeObject.Id;
    }

    /// <summary>
    /// Hides the base property with a typed view of the same stored object; the getter's cast fails
    /// if the base holds a layer of another kind.
    /// </summary>
    public new CircleLayer NativeObject
    {
        get => (CircleLayer)base.NativeObject;
        set => base.NativeObject = value;
    }

    public Expression CircleColour
    {
        set
        {
            // Since we can't pass expressions from .Net (needs implementing properly) we just take Colours for now (in ARGB format).
            if (value is LiteralExpression literalExpression && literalExpression.Value is Colour colour)
            {
                NativeObject.SetProperties(PropertyFactory.CircleColor((int)((Android.Graphics.Color)colour)));
            }
            else
            {
                throw new InvalidOperationException("CircleColour doesn't support non-literal expressions yet.");
            }
        }
    }

    public Expression CircleRadius
    {
        set
        {
            // A null expression passes null to the property factory rather than being skipped.
            NativeObject.SetProperties(PropertyFactory.CircleRadius(value?.NativeObject));
        }
    }

    public Expression CircleStrokeColour
    {
        set
        {
            // Follows the same literal-only rule as CircleColour, throwing for anything but a
            // literal Colour.
            if (value is LiteralExpression literalExpression && literalExpression.Value is Colour colour)
            {
                NativeObject.SetProperties(PropertyFactory.CircleStrokeColor((int)((Android.Graphics.Color)colour)));
            }
            else
            {
                throw new InvalidOperationException("CircleStrokeColor doesn't support non-literal expressions yet.");
            }
        }
    }

    public Expression CircleStrokeWidth
    {
        set
        {
            NativeObject.SetProperties(PropertyFactory.CircleStrokeWidth(value?.NativeObject));
        }
    }

    public Expression CircleBlur
    {
        set
        {
            NativeObject.SetProperties(PropertyFactory.CircleBlur(value?.NativeObject));
        }
    }

    public Expression CircleTranslation
    {
        set
        {
            NativeObject.SetProperties(PropertyFactory.CircleTranslate(value?.NativeObject));
        }
    }
}
