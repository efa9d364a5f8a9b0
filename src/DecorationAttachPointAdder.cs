/*
 * Hands every attach point in this object's children to the first decoration stage in the active
 * build's stage list that is neither finished nor current. It does nothing when there is no active
 * build or no such stage.
 */
using UnityEngine;

public class DecorationAttachPointAdder : MonoBehaviour
{
    public void AttachToNextDecorationStage()
    {
        ProcessDecorationBuildStage nextDecorationStage = FindNextDecorationStage();
        if (nextDecorationStage == null)
        {
            return;
        }

        DecorationAttachPoint[] attachPoints = GetComponentsInChildren<DecorationAttachPoint>();
        // The stage takes GameObjects, so each attach point component is mapped to its object in
        // the same order.
        GameObject[] objs = new GameObject[attachPoints.Length];
        for (int i = 0; i < attachPoints.Length; i++)
        {
            objs[i] = attachPoints[i].gameObject;
        }
        nextDecorationStage.AddDecorationPoints(objs);
    }

    private ProcessDecorationBuildStage FindNextDecorationStage()
    {
        if (ProcessBuildStages.activeProcessBuild == null)
        {
            return null;
        }

        // List order decides which later decoration stage receives the points.
        foreach (ProcessBuildStage stage in ProcessBuildStages.activeProcessBuild.stages)
        {
            if (stage.finishedStage)
            {
                continue;
            }

            // Currently in progress
            if (stage == ProcessBuildStages.activeProcessBuild.currentBuildStage)
            {
                continue;
            }

            if (stage is ProcessDecorationBuildStage)
            {
                return (ProcessDecorationBuildStage)stage;
            }
        }

        return null;
    }
}
