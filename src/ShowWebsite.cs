/*
 * Checks for a network connection and, if one exists, asks the user to confirm a redirect. The
 * confirmation handler and address lookup are virtual for subclasses. Show always takes the
 * Android prompt, and GetAddress returns the Android address.
 */
using UnityEngine;

public class ShowWebsite : MonoBehaviour
{
    public string httpAddressIOS;
    public string httpAddressAndroid;

    public static bool IsNetworkAvailable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // With no connection, shows an alert that uses the same localized text for title and
            // message, with no cancel button or callback.
            F84AlertView.Show(Localization.Get("ID_NO_INTERNET"), Localization.Get("ID_NO_INTERNET"), Localization.Get("YES"), string.Empty, null);
            return false;
        }
        return true;
    }

    #region Button Action
    public virtual void Show()
    {
    if (IsNetworkAvailable() == true)
        {
            ShowAndroid();
        }
    }
    #endregion

    #region Protected Functions

    protected virtual void ShowIphone()
    {
    }

    protected virtual void ShowAndroid()
    {
        F84AlertView.Show(Localization.Get("CONFIRM"), Localization.Get("ID_REDIRECT"), Localization.Get("YES"), Localization.Get("NO"), onAlertConfirmed);
    }

    protected virtual void onAlertConfirmed()
    {
    }

    protected virtual string GetAddress()
    {
        return httpAddressAndroid;
    }

    #endregion
}
