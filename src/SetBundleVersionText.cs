/*
 * Sets this object's Text to the localized ID_APP_VERSION label, or plain "Version" when no entry
 * exists, followed by a space and the bundle version.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Xml.Serialization;

public class SetBundleVersionText : MonoBehaviour
{
    void Awake()
    {
        string text = "Version";
   
        if (Localization.Exists("ID_APP_VERSION"))
        {
            text = Localization.Get("ID_APP_VERSION");
        }

        text += " " + GetBundleVersion.GetAppBundleVersion();

        GetComponent<Text>().text = text;
    }
}
