// Stand-in for the native plugin GetBundleID (not available here): the application identifier, as the engine
// stand-in's Application holds it.
using UnityEngine;

public static class GetBundleID
{
    public static string GetAppBundleIdentifier()
    {
        return Application.identifier;
    }
}
