/*
 * Pairs a desire type with the sprite used to show it.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct DesireIndicator
{
    public Desire.Type type;
    public Sprite icon;
}
