// Stand-in for the native plug-in's utility (headless stand-in): the bundle identifier is the
// player's, and the store link is opened through Application.OpenURL, which logs it.
using UnityEngine;

public class NPUtility
{
    public string GetBundleIdentifier()
    {
        return Application.identifier;
    }

    public void OpenStoreLink(string applicationID)
    {
        Application.OpenURL("market://details?id=" + applicationID);
    }
}
