/*
 * Records the RectTransform's anchored position on Awake and restores it on every disable, so the
 * content reopens at its start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollSnapOnEnable : MonoBehaviour
{
    private Vector2 initialPos;

    private void Awake()
    {
        this.initialPos = GetComponent<RectTransform>().anchoredPosition;
    }

    private void OnDisable()
    {
        GetComponent<RectTransform>().anchoredPosition = this.initialPos;
    }
}
