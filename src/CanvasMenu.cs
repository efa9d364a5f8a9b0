using UnityEngine;

/// <summary>
/// A menu on its own canvas, opened and closed by the scene's buttons: while it is open it stands in place of
/// the menu it covers, which shows again when it closes.
/// </summary>
public class CanvasMenu : MonoBehaviour
{
    public GameObject coveredMenu;

    public void Open()
    {
        coveredMenu.SetActive(false);
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        coveredMenu.SetActive(true);
    }
}
