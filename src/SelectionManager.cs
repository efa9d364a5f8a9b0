/*
 * Tracks which selection panel is open and which grid object is selected, and shows or hides the
 * main HUD buttons to match. Panels register through SetCurrentSelectionUI, which closes the
 * previous panel, clears camera follow and works out button visibility from the open panel, the
 * creation panel flag, tutorial progress and uiOn. Other code reaches the manager through the
 * static instance, and CanTouch uses the open panel to decide whether world touches are allowed.
 */
using UnityEngine;

public class SelectionManager : MonoBehaviour {
    public static SelectionManager instance;

    public TripleSelectionUI tripleSelectionUI;
    public ProcessBuildingUI processBuildingUI;

    public IUIController currentSelectionUI;
    public GameObject creationPanel;
    public GameObject buildButton;
    public GameObject worldViewButton;
    public GameObject backoutButton;
    public GameObject destructionButton;
    public GameObject destructionExitButton;
    public GameObject mainMenuButton;
    bool creationPanelOn = true;
    public GridObject selected;
    public GameObject pointOverlay;

    public bool uiOn { get; private set; }

    void Awake () {
        instance = this;
        uiOn = true;
    }

    void OnDestroy () {
        instance = null;
    }

    public void SetUIOn (bool newState) {
        uiOn = newState;
        // Re-registering the current panel refreshes every button for the new uiOn value; as a
        // side effect, that panel is closed.
        SetCurrentSelectionUI(currentSelectionUI);
    }

    public void SetCurrentSelectionUI(IUIController current) {
        if (currentSelectionUI != null) {
            // ignoreEquality true closes the previous panel whatever it holds, even when the same
            // panel is being registered again.
            currentSelectionUI.Deselect(null, true);
            MainCameraController.instance.SetFollowParameters(null, true);
        }
        currentSelectionUI = current;
        // Each button needs no open panel and uiOn; the build and world-view buttons also need the
        // creation panel off.
        destructionButton.SetActive(currentSelectionUI == null && TutorialManager.instance.ShowDestructionButton() && uiOn);
        creationPanel.SetActive(currentSelectionUI == null && creationPanelOn && uiOn);
        buildButton.SetActive(currentSelectionUI == null && !creationPanelOn && TutorialManager.instance.ShowBuildButton() && uiOn);
        worldViewButton.SetActive(currentSelectionUI == null && !creationPanelOn && TutorialManager.instance.Finished && uiOn);
        // Opening any panel turns the preview off and stops idle dialogue.
        if (currentSelectionUI != null) {
            PreviewManager.instance.TurnOff();
            DialogueManager.instance.StopDialogue(DialogueManager.Type.InGameIdle);
        }
        SelectGridObject(null);
    }

    public void ResetUI () {
        SetCurrentSelectionUI(currentSelectionUI);
    }

    public void Backout () {
        Debug.Log("backing out of selection");
        SetCurrentSelectionUI(null);
        SelectGridObject(null);
    }

    public void ShowPreviewCamera(bool showing) {
    }

    public void SetCreationPanelOn(bool on) {
        creationPanelOn = on;
        // Here the creation panel depends only on the flag and uiOn, not on whether a panel is
        // open.
        creationPanel.SetActive(creationPanelOn && uiOn);
        buildButton.SetActive(currentSelectionUI == null && !creationPanelOn && TutorialManager.instance.ShowBuildButton() && uiOn);
        worldViewButton.SetActive(currentSelectionUI == null && !creationPanelOn && TutorialManager.instance.ShowBuildButton() && uiOn);
        SelectGridObject(null);
    }

    public static bool CanTouch() {
        if (instance == null) {
            return true;
        }
        // Touches are allowed when no manager exists; otherwise only when no panel is open or the
        // open panel is the process building panel.
        return instance.currentSelectionUI == null || instance.currentSelectionUI == instance.processBuildingUI;
    }

    public void EnterDestructionMode(bool destructionOn) {
        if (destructionOn) {
            PreviewManager.instance.TurnOff();
        }
        // Backout closes any open panel before the buttons are set; the mode itself is switched in
        // DestructionManager only after that.
        SelectionManager.instance.Backout();
        buildButton.SetActive(!destructionOn && uiOn);
        worldViewButton.SetActive(!destructionOn && uiOn);
        destructionButton.SetActive(!destructionOn && uiOn);
        mainMenuButton.SetActive(!destructionOn && uiOn);
        destructionExitButton.SetActive(destructionOn && uiOn);
        DestructionManager.instance.SetDestructionMode(destructionOn);
    }

    public void SelectGridObject (GridObject newSelection) {
        // Changing or clearing the selection turns off the previous object's waiting-for-drag;
        // selecting the same object again leaves it as it is.
        if (selected != null && selected != newSelection) {
            selected.SetWaitingForDrag(false);
        }
        selected = newSelection;
    }

    public enum SelectionType {Building, Character}
}
