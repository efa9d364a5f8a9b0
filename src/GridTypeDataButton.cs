/*
 * A button that shows one choice from a GridTypeData, tracked by index, and hands out that
 * choice's material, the choice itself and the data's particle prefab. The button hides itself
 * when no data is assigned. Select and Deselect only toggle a background image.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridTypeDataButton : MonoBehaviour {
    public GridTypeData data;
    public Image background;

    Button button;
    int index;

    void Awake () {
        button = GetComponent<Button>();
    }

    public void SetGridTypeData (GridTypeData data) {
        this.data = data;
        // New data always starts at its first choice.
        index = 0;
        DisplayData();
    }

    private void ChangeIndex(int value) {
        if (data != null) {
            index += value;
            // The index wraps both ways: with 3 choices, stepping +1 from 2 gives 0, and stepping
            // -1 from 0 gives 2.
            if (index > data.choices.Length - 1) {
                index = 0;
            }
            else if (index < 0) {
                index = data.choices.Length - 1;
            }
        }
        DisplayData();
    }

    public Material GenerateMaterial () {
        return data.GenerateMaterial(index);
    }

    public GridTypeDataChoice GetChoice () {
        return data.choices[index];
    }

    public GameObject GetDataParticlePrefab () {
        return data.particlePrefab;
    }

    public void Select() {
        background.gameObject.SetActive(true);
    }

    public void Deselect() {
        background.gameObject.SetActive(false);
    }

    private void DisplayData () {
        gameObject.SetActive(data != null);
        if (data != null) {
            data.SetDisplayIcon(index, button.image);
        }
    }
}
