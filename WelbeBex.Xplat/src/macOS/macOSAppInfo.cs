/*
 * Adds no members; its behaviour is entirely that of DarwinAppInfo.
 */
using WelbeBex.Xplat.Darwin;

namespace WelbeBex.Xplat.macOS
{
    public class macOSAppInfo : DarwinAppInfo
    {
    }
}
