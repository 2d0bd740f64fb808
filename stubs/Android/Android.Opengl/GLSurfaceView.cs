// Stand-in for android.opengl.GLSurfaceView: the surface a map draws on; it draws nothing.
namespace Android.Opengl
{
    public class GLSurfaceView : Android.Views.View
    {
        public GLSurfaceView(Android.Content.Context context) : base(context)
        {
        }
    }
}
