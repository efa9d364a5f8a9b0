/*
 * Coordinates material blocks dropped onto a processing building. Occupy gives a block to the
 * block location nearest the current touch point. WatchForMaterials starts a coroutine that builds
 * the locations and plays an idle dialogue until every location is filled. It then writes each
 * block's material index into the build stages and clears the locations while keeping the blocks.
 * Finally it waits for the block preview setup before setting finishedMaterialPlace.
 */
using System;
using System.Collections;
using UnityEngine;

public class ProcessBlockHandler : MonoBehaviour {
    public BuildBlockGridObject.BlockType constructionType;
    public BlockLocation[] blockLocations;
    public bool finishedMaterialPlace { get; private set; }

    public Vector3 Occupy(BuildBlockGridObject block) {

        BlockLocation willOccupy = null;
        float bestDistance = float.MaxValue;
        // At least one location is needed; with none, willOccupy stays null and the call below
        // fails.
        foreach (BlockLocation loc in blockLocations) {
            if (Vector3.Distance(loc.transform.position, TouchManager.instance.GetWorldPosition()) < bestDistance) {
                bestDistance = Vector3.Distance(loc.transform.position, TouchManager.instance.GetWorldPosition());
                willOccupy = loc;
            }
        }

        willOccupy.Occupy(block);
        return willOccupy.transform.position;

    }

    public void WatchForMaterials() {
        StartCoroutine(WatchForFinishBuild());
    }

    private bool EmptyBlocks() {
        foreach (BlockLocation loc in blockLocations) {
            if (loc.occupier == null)
                return true;
        }
        return false;
    }

    public GridLocation[] GetHighlighted() {
        return GetComponent<ProcessGridObject>().GetHighlighted();
    }

    private IEnumerator WatchForFinishBuild() {
        // The one-frame wait comes before the locations are built from the ProcessGridObject.
        yield return null;
        blockLocations = BlockLocation.ConstructBlockLocations(GetComponent<ProcessGridObject>());
        DialogueManager.instance.PlayDialogue(DialogueManager.Type.DragIdle, DialogueManager.SubType.None);
        // Each frame, this checks whether any location still has no occupier.
        while (EmptyBlocks()) {
            yield return null;
        }

        DialogueManager.instance.StopDialogue(DialogueManager.Type.DragIdle);
        BlockPreviewManager.instance.Setup(BlockLocation.GetBlockGameObjects(blockLocations));

        // Up to four materials are recorded, in the order GetBlocks returns the blocks; a fifth
        // block would run past the array.
        int[] selectedMaterials = new int[4];
        int index = 0;
        foreach (BuildBlockGridObject blockObj in BlockLocation.GetBlocks(blockLocations)) {
            selectedMaterials[index] = blockObj.matIndex;
            index++;
        }

        GetComponent<ProcessBuildStages>().ApplySelectedChoices(selectedMaterials);

        // Passing false keeps the placed blocks, which the preview manager now uses; OnDestroy
        // uses the default true to clean them up as well.
        CleanupBlockLocations(false);
        PreviewManager.instance.TurnOff();
        while (!BlockPreviewManager.instance.finishedSetup) {
            yield return null;
        }

        finishedMaterialPlace = true;
    }

    private void CleanupBlockLocations(bool cleanupBlocks = true) {
        if (blockLocations != null) {
            foreach (BlockLocation location in blockLocations) {
                location.Cleanup(cleanupBlocks);
            }
            // Nulling the array makes a later cleanup, such as the one in OnDestroy, do nothing.
            blockLocations = null;
        }
    }

    private void OnDestroy() {
        CleanupBlockLocations();
    }
}
