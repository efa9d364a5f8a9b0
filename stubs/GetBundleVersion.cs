// Stand-in for the native plugin GetBundleVersion (not available here): the application version, as the engine
// stand-in's Application holds it.
using UnityEngine;

public static class GetBundleVersion
{
    public static string GetAppBundleVersion()
    {
        return Application.version;
    }
}
