/*
 * Wraps a native map layer, mapping Visible onto the SDK's "visible"/"none" values and applying
 * filters; subclasses set NativeObject and Identifier.
 */
using WelbeBex.Graphics;
namespace LorroLin.CultureWalks.App.Models
{
	public abstract class MapLayer
	{
		public Com.Mapbox.Mapboxsdk.Style.Layers.Layer NativeObject { get; protected set; }
		public string Identifier { get; protected set; }

		public bool Visible
		{
			// A layer whose visibility was never set explicitly reports false.
			get => NativeObject.Visibility.IsValue && NativeObject.Visibility.Value?.ToString() == "visible";
			set => NativeObject.SetProperties(Com.Mapbox.Mapboxsdk.Style.Layers.PropertyFactory.Visibility(value ? "visible" : "none"));
		}

		public void SetFilter(MapExpressions.Expression filter)
		{
			// A null filter becomes a literal true, which matches every feature; layer types other
			// than these three are left unchanged.
			switch (NativeObject)
			{
				case Com.Mapbox.Mapboxsdk.Style.Layers.SymbolLayer l: l.Filter = filter?.NativeObject ?? MapExpressions.Expression.Literal(true).NativeObject; break;
				case Com.Mapbox.Mapboxsdk.Style.Layers.LineLayer l: l.Filter = filter?.NativeObject ?? MapExpressions.Expression.Literal(true).NativeObject; break;
				case Com.Mapbox.Mapboxsdk.Style.Layers.CircleLayer l: l.Filter = filter?.NativeObject ?? MapExpressions.Expression.Literal(true).NativeObject; break;
			}
		}
	}
}
