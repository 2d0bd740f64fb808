/*
 * Wraps a Mapbox SymbolLayer linked to a GeoJSON source and exposes its icon and text styling as
 * write-only Expression properties. Each setter unwraps the given Expression and calls
 * SetProperties on the native layer at once, so nothing can be read back through these properties.
 * Two setters, IconImageIdentifier and TextColour, look inside literal expressions so they can use
 * the native overloads that take a plain string or an integer colour. The layer keeps its native
 * object in the MapLayer base's storage.
 */
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using LorroLin.CultureWalks.App.Models.MapExpressions;
using static Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory;

namespace LorroLin.CultureWalks.App.Models
{
	internal class MapSymbolLayer : MapLayer
	{
		public MapSymbolLayer(string identifier,
		                      MapGeoJsonSource source)
		{
			// Links the layer to the source through the source's Identifier, while the layer keeps
			// its own identifier.
			NativeObject = new Com.Mapbox.Mapboxsdk.Style.Layers.SymbolLayer(identifier, source.Identifier);
			Identifier = identifier;
		}

		/// <summary>
		/// Wraps a layer that already exists natively and takes Identifier from its native Id.
		/// </summary>
		public MapSymbolLayer(Com.Mapbox.Mapboxsdk.Style.Layers.SymbolLayer nativeObject)
		{
			NativeObject = nativeObject;
			Identifier = nativeObject.Id;
		}

		/// <summary>
		/// Reads and writes base.NativeObject rather than a field of its own, so the base class and
		/// this class see the same layer. The getter's cast throws InvalidCastException if
		/// base.NativeObject holds a different layer type.
		/// </summary>
		public new Com.Mapbox.Mapboxsdk.Style.Layers.SymbolLayer NativeObject
		{
			get => (Com.Mapbox.Mapboxsdk.Style.Layers.SymbolLayer)base.NativeObject;
			set => base.NativeObject = value;
		}

        public Expression IconAllowsOverlap
		{
            set
            {
                // A null value passes null to the property factory rather than skipping the call.
                // The other setters behave the same way.
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.IconAllowOverlap(value?.NativeObject));
            }
        }
        public Expression IconIgnoresPlacement
        {
            set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.IconIgnorePlacement(value?.NativeObject));
            }
        }
        public Expression IconImageIdentifier
		{
			set
			{
				// A string literal goes to the IconImage(string) overload. For example,
				// IconImageIdentifier = "pin" sends the plain name "pin", while any other
				// expression, such as Get("icon"), is passed as a native expression.
				if (value is LiteralExpression literal && 
                    literal.Value is string imageIdentifier)
					NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.IconImage(imageIdentifier));
				else
					NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.IconImage(value?.NativeObject));
			}
		}

        /// <summary>
        /// An XPointF literal arrives here as the [X, Y] Float array built by LiteralExpression.
        /// </summary>
        public Expression IconTranslation
        {
            set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.IconTranslate(value?.NativeObject));
            }
        }
        public Expression IconTranslationAnchor
        {
            set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.IconTranslateAnchor(value?.NativeObject));
            }
        }
        /// <summary>
        /// Named IconScale here, but it sets the native icon size property.
        /// </summary>
        public Expression IconScale
		{
			set
			{
				NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.IconSize(value?.NativeObject));
			}
		}
        public Expression IconOpacity
        {
            set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.IconOpacity(value?.NativeObject));
            }
        }

        /// <summary>
        /// A plain string is passed as a native literal expression; this setter does not unwrap it
        /// as IconImageIdentifier does.
        /// </summary>
        public Expression TextField 
		{ 
			set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.TextField(value?.NativeObject));
            }
		}
        public Expression TextAllowsOverlap
        {
            set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.TextAllowOverlap(value?.NativeObject));
            }
        }
        public Expression TextIgnoresPlacement
        {
            set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.TextIgnorePlacement(value?.NativeObject));
            }
        }
        public Expression TextSize
        {
            set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.TextSize(value?.NativeObject));
            }
        }
        public Expression TextColour
        {
            set
            {
                // A colour literal is converted to an Android Color and then to an int, so it uses
                // the TextColor(int) overload instead of the Rgba expression built by
                // LiteralExpression. Any other expression is passed through unchanged.
                if (value is LiteralExpression literal && 
                    literal.Value is WelbeBex.Xplat.UI.Colour colour)
					NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.TextColor((int)(Android.Graphics.Color)colour));
				else
					NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.TextColor(value?.NativeObject));
            }
        }
        public Expression TextOpacity
        {
            set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.TextOpacity(value?.NativeObject));
            }
        }
        public Expression TextHaloColour
        {
			set
			{
                // Unlike TextColour, this setter passes a colour literal as its Rgba expression.
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.TextHaloColor(value?.NativeObject));
			}
        }
        public Expression TextHaloWidth
        {
            set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.TextHaloWidth(value?.NativeObject));
            }
        }
        public Expression TextHaloBlur
        {
            set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.TextHaloBlur(value?.NativeObject));
            }
        }
        public Expression TextTranslation
        {
            set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.TextTranslate(value?.NativeObject));
            }
        }
        public Expression TextTranslationAnchor
        {
            set
            {
                NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.TextTranslateAnchor(value?.NativeObject));
            }
        }
    }
}
