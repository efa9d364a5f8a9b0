/*
 * Records a placed decoration as an index into a decoration stage's prefab array and an index into
 * its point array, together with the placed object. It can also hold a snapshot of the object's
 * materials. The stage-based constructor works out both indices, and CheckUsesChoice and the
 * renderer map methods use them later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DecorationIndex
{
    /// <summary>
    /// Stays 0 when no prefab matches, the same as a match on the first prefab.
    /// </summary>
    public int prefabIndex;
    public int locationIndex;
    public GameObject target;

    Dictionary<Renderer, Material[]> rendererMap;

    public DecorationIndex(GameObject decoration, ProcessDecorationBuildStage decorationStage)
    {
        this.target = decoration;
        DeterminePrefabInstance(decoration, decorationStage);
        DetermineLocationIndex(decorationStage);
    }

    public DecorationIndex(int locationIndex, int prefabIndex, GameObject target)
    {
        this.locationIndex = locationIndex;
        this.prefabIndex = prefabIndex;
        this.target = target;
    }

    private void DeterminePrefabInstance(GameObject decoration, ProcessDecorationBuildStage decorationStage)
    {
        for (int i = 0; i < decorationStage.decorationPrefabs.Length; i++)
        {
            MeshFilter filter = decorationStage.decorationPrefabs[i].GetComponentInChildren<MeshFilter>();
            // A prefab counts as a match only when its mesh name is the same and the decoration's
            // name starts with the prefab's name. The first prefab that passes both tests is
            // taken.
            if (filter.mesh.name == decoration.GetComponentInChildren<MeshFilter>().mesh.name
                && decoration.name.StartsWith(decorationStage.decorationPrefabs[i].name))
            {
                Debug.Log("matching: " + decoration.name + " with: " + decorationStage.decorationPrefabs[i].name);
                prefabIndex = i;
                break;
            }
        }
    }

    private void DetermineLocationIndex(ProcessDecorationBuildStage decorationStage)
    {
        for (int i = 0; i < decorationStage.decorationPoints.Length; i++)
        {
            // The stored index is that of the point the stage currently targets. It stays 0 if
            // that point is not in the array.
            if (decorationStage.targetedDecorationPoint == decorationStage.decorationPoints[i])
            {
                locationIndex = i;
                break;
            }
        }
    }

    public ColorChoice CheckUsesChoice(ProcessDecorationBuildStage decorationStage)
    {
        GameObject prefab = decorationStage.decorationPrefabs[prefabIndex];
        foreach (ColorChoice choice in decorationStage.objectsToColor)
        {
            // Matching is by reference to the prefab. The result is null when no color choice
            // targets it.
            if (choice.target == prefab)
            {
                return choice;
            }
        }
        return null;
    }

    public void SaveRendererMap()
    {
        rendererMap = MaterialHelper.SaveMaterialsToRenderers(target.gameObject);
    }

    public void LoadRendererMap()
    {
        // This does nothing unless SaveRendererMap has run and the target still exists.
        if (rendererMap != null && target != null)
        {
            MaterialHelper.LoadMaterialsToRenderers(target, rendererMap);
        }
    }
}
