/*
 * Line layer wrapper that either creates a LineLayer bound to a GeoJSON source's id or wraps an
 * existing one, and forwards write-only paint and layout expressions to it.
 */
using System;
using Android.Graphics;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using WelbeBex.Xplat.UI;

namespace LorroLin.CultureWalks.App.Models
{
	internal class MapLineLayer : MapLayer
	{
		public MapLineLayer(string identifier, MapGeoJsonSource source) : base()
		{
			NativeObject = new LineLayer(identifier, source.Identifier);
			Identifier = identifier;
		}

        public MapLineLayer(LineLayer nativeObject)
        {
            NativeObject = nativeObject;
            Identifier = nativeObject.Id;
        }

		/// <summary>
		/// Reads cast the base value back to LineLayer; writes go to the base, so MapLayer members
		/// see the same object.
		/// </summary>
		public new LineLayer NativeObject { get => (LineLayer)base.NativeObject; set => base.NativeObject = value; }

		public MapExpressions.Expression LineColour
		{
			set
			{
                if (value is MapExpressions.LiteralExpression literal && literal.Value is Colour color)
                {
                    // Only a literal Colour is accepted: it is converted to an Android Color and
                    // then to its packed int for the SDK's LineColor.
                    NativeObject.SetProperties(PropertyFactory.LineColor((int)(Color)color));
                }
                else
                {
                    throw new InvalidOperationException("CircleColour doesn't support non-literal expressions yet.");
                }
			}
		}

		public MapExpressions.Expression LineWidth { set => NativeObject.SetProperties(PropertyFactory.LineWidth(value?.NativeObject)); }
		public MapExpressions.Expression LineJoin { set => NativeObject.SetProperties(PropertyFactory.LineJoin(value?.NativeObject)); }
		public MapExpressions.Expression LineCap { set => NativeObject.SetProperties(PropertyFactory.LineCap(value?.NativeObject)); }
	}
}
