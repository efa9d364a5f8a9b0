using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The combine panel. It opens on a prop whose chain of four can merge and, where TripleConfig lets
/// the player choose, offers the next level's subtypes and colours in the preview tray; choosing
/// one (TriplePreviewObject) merges the chain into it. With nothing to choose the chain merges at
/// once into the majority's subtype and colour.
/// </summary>
public class TripleSelectionUI : SelectionUIController {
    /// <summary>
    /// True from the tap until the merge or the backout; touches on the world wait meanwhile.
    /// </summary>
    public bool combining { get; private set; }

    private TripleGridObject[] chain;
    private Material selectedMaterial;
    private float openTime;

    /// <summary>
    /// Final props never combine. Finding the chain plays the failed-space line when the merged
    /// prop would not fit.
    /// </summary>
    protected override bool CanSelect(GameObject selection) {
        TripleHandler handler = selection.GetComponent<TripleHandler>();
        chain = TripleConfig.instance.IsFinal(handler) ? null : handler.FindNonSquareCombination();
        return chain != null;
    }

    protected override void HandleSelect(GameObject selection) {
        combining = true;
        openTime = Time.time;
        selectedMaterial = null;
        // The chain hint is cleared so the props show their own colours again.
        foreach (TripleGridObject member in chain) {
            member.ShowAvailable(false);
        }
        TripleGridObject triple = selection.GetComponent<TripleGridObject>();
        bool useSubType = TripleConfig.instance.GetUseSubType(triple);
        bool useColor = TripleConfig.instance.GetUseColor(triple);
        if (!useSubType && !useColor) {
            SetSubTypeChoice(null);
            return;
        }
        TripleHandler handler = selection.GetComponent<TripleHandler>();
        GameObject[] subTypes = useSubType ? TripleConfig.instance.GetSubTypePrefabs(selection)
            : new GameObject[] { TripleConfig.instance.GetPrefab(handler.type, handler.level + 1, TripleConfig.GetSubType(chain)) };
        Color[] colors = useColor ? TripleConfig.instance.colorChoices : new Color[] { TripleConfig.instance.GetColorToUse(chain) };
        // Every subtype is offered in every colour; the tray lists its items in the order given.
        List<GameObject> choices = new List<GameObject>();
        foreach (GameObject subType in subTypes) {
            foreach (Color color in colors) {
                choices.Add(subType);
            }
        }
        PreviewManager.instance.DisplayGridObjectPreview(choices.ToArray(), false);
        for (int i = 0; i < choices.Count; i++) {
            foreach (Renderer rend in PreviewManager.instance.previewObjects[i].GetComponentsInChildren<Renderer>()) {
                rend.material.color = colors[i % colors.Length];
            }
        }
    }

    protected override void HandleDeselect(GameObject selection) {
        combining = false;
        PreviewManager.instance.TurnOff();
    }

    /// <summary>
    /// The colour of the chosen tray item, given the new prop by SetSubTypeChoice.
    /// </summary>
    public void SetSelectedMaterial(Material material) {
        selectedMaterial = material;
    }

    /// <summary>
    /// Merges the chain into the chosen prop (a null choice takes the majority's subtype), then
    /// closes the panel. The tray calls this on every drag step, so only the first call counts.
    /// </summary>
    public void SetSubTypeChoice(GameObject choice) {
        if (!combining) {
            return;
        }
        Color color = (selectedMaterial != null) ? selectedMaterial.color : TripleConfig.instance.GetColorToUse(chain);
        GameObject prefab = (choice != null) ? TripleConfig.instance.GetPrefab(choice) : null;
        GameObject created = Selection.GetComponent<TripleHandler>().FindAndCombine(prefab);
        if (created != null) {
            created.GetComponent<GridObjectHighlight>().SetDefaultColor(color);
            TripleHandler createdHandler = created.GetComponent<TripleHandler>();
            DialogueManager.instance.PlayDialogue(createdHandler.IsMarshmellow() ? DialogueManager.Type.MarshmellowAdded : DialogueManager.Type.QuadrupleSuccess, createdHandler.dialogueType);
            TripleAnalyticsHandler.RecordCreationEvent(created);
            if (choice != null) {
                TripleAnalyticsHandler.RecordCustomizationTime(Time.time - openTime);
            }
            // The merged props are gone a frame later, when the pathfinding and the chains nearby
            // are refreshed.
            foreach (TripleGridObject member in chain) {
                TripleConfig.instance.UpdatePathfinding(member.GetComponent<Collider>().bounds);
            }
            TripleConfig.instance.UpdatePathfinding(created.GetComponent<Collider>().bounds);
            TripleObjectManager.instance.UpdateNearbyConnections(created.GetComponent<TripleGridObject>());
        }
        SelectionManager.instance.Backout();
    }
}
