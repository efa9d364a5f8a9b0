using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A settings switch: its tap flips an on/off PlayerPrefs key (on when missing) and tells the listeners which
/// key changed. Its image shows the current choice.
/// </summary>
public class PlayerPrefsButton : MonoBehaviour
{
    public static event Action<string> OnSettingsChange = delegate { };

    public string preferenceKey;
    public Sprite onSprite;
    public Sprite offSprite;

    void Start()
    {
        UpdateImage();
    }

    /// <summary>
    /// Wired to the button's click.
    /// </summary>
    public void Toggle()
    {
        PlayerPrefs.SetInt(preferenceKey, IsOn() ? 0 : 1);
        PlayerPrefs.Save();
        UpdateImage();
        OnSettingsChange(preferenceKey);
    }

    bool IsOn()
    {
        return PlayerPrefs.GetInt(preferenceKey, 1) == 1;
    }

    void UpdateImage()
    {
        GetComponent<Image>().sprite = IsOn() ? onSprite : offSprite;
    }
}
