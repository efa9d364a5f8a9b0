/*
 * Pairs a desire type with an amount as a plain serializable record.
 */
using UnityEngine;

[System.Serializable]
public class DesireSatiation
{
    public Desire.Type type;
    public float value;

    public DesireSatiation(Desire.Type type, float value)
    {
        this.type = type;
        this.value = value;
    }
}
