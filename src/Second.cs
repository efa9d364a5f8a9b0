/*
 * Serializable asset holding three integers named x, y and z.
 */
using UnityEngine;

[System.Serializable]
public class Second : ScriptableObject
{

    public int x;
    public int y;
    public int z;
}
