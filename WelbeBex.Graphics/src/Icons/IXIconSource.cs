/*
 * Describes a named, versioned icon set whose icon data is fetched by name.
 */
namespace WelbeBex.Graphics.Icons
{
    public interface IXIconSource
    {
        string DisplayName { get; }

        string DisplayVersion { get; }

        string[] GetIconNames ();

        XIconData GetIconData (string iconName);
    }
}
