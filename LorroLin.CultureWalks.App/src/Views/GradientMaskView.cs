using System.Linq;

using View = Android.Views.View;
using ViewStates = Android.Views.ViewStates;
using Canvas = Android.Graphics.Canvas;
using Paint = Android.Graphics.Paint;
using Xfermode = Android.Graphics.Xfermode;
using PorterDuffXfermode = Android.Graphics.PorterDuffXfermode;
using PorterDuff = Android.Graphics.PorterDuff;
using SaveFlags = Android.Graphics.SaveFlags;
using LinearGradient = Android.Graphics.LinearGradient;
using Shader = Android.Graphics.Shader;
using Path = System.IO.Path;
using Application = Android.App.Application;
using PaintFlags = Android.Graphics.PaintFlags;
using Color = WelbeBex.Xplat.UI.Colour;

namespace LorroLin.CultureWalks.App.Views
{
    // https://stackoverflow.com/questions/40726087/correct-way-to-implement-gradient-overlay-on-webview
    public class GradientMaskView : Android.Widget.FrameLayout
    {
        /// <summary>
        /// Its DstIn transfer mode keeps the children's pixels only where the gradient is opaque,
        /// scaled by its alpha.
        /// </summary>
        Paint GradientPaint { get; set; }
        float[] Stops { get; }
        Color[] Colours { get; }

        void InitNative ()
        {
            GradientPaint = new Paint ( PaintFlags.AntiAlias );
            GradientPaint.SetXfermode ( new PorterDuffXfermode ( PorterDuff.Mode.DstIn ) );
        }

        /// <summary>
        /// Draws the children into an offscreen layer, then multiplies that layer by a vertical
        /// gradient so the content fades.
        /// </summary>
        protected override void DispatchDraw ( Canvas canvas )
        {
            //This condition prevents an exception being thrown by the
            //LinearGradient shader when the view is gone or has a width or height of 0
            if ( this.Visibility == ViewStates.Gone || Width == 0 || Height == 0 )
            {
                base.DispatchDraw ( canvas );
                return;
            }

            // Setting the color along with the alpha of the color. ARGB stands for alpha, red, green and blue.
            int[] colours = Colours.Select ( i => (int) (Android.Graphics.Color) i ).ToArray ();

            //x1 and y1 define the gradient starting point
            //x2 and y2 define the gradient ending point
            var gradient =
                new LinearGradient ( Width / 2f, 0,
                                     Width / 2f, Height,
                                     colours, Stops,
                                     Shader.TileMode.Clamp );

            GradientPaint.SetShader ( gradient );

            // The separate layer makes DstIn apply only to this view's drawing and not to whatever
            // sits behind it.
            int checkpoint = canvas.SaveLayer ( 0, 0, Width, Height, null, SaveFlags.All );
            base.DispatchDraw ( canvas );
            canvas.DrawRect ( 0, 0, Width, Height, GradientPaint );
            // Restoring the layer blends the masked result back onto the canvas.
            canvas.RestoreToCount ( checkpoint );
        }

        /// <summary>
        /// Stops and colours are passed straight to LinearGradient, so they must have the same
        /// length.
        /// </summary>
        public GradientMaskView ( float[] stops, Color[] colours )
            : base ( Application.Context )
        {
            Stops = stops;
            Colours = colours;
            InitNative ();
        }
    }
}
