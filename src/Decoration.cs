/*
 * Drives a piece being dragged into a build. Each fixed step it first asks the active build for a
 * snap point, then takes one of two paths: paint-style decorations pass themselves to the current
 * stage whenever they are in range, while the rest snap to the point or ease toward the touch
 * target. Init must run first, because it sets the ranges, the mode and a vertical offset so that
 * a reference point, not the pivot, follows the target. The touch handler supplies targetLocation
 * and snapPos, and Drop either places the object at snapPos or destroys it. placingDecoration is
 * static and shared by every instance.
 */
using UnityEngine;

public class Decoration : MovableObject
{
    public bool snappedIn { get; private set; }
    /// <summary>
    /// Set by Init for Decoration previews and cleared by Drop.
    /// </summary>
    public static bool placingDecoration;

    const float MAX_LERP_DISTANCE = 5f;
    const float SPEED = 5f;

    Vector3 snapPos;
    Vector3 targetLocation;
    GameObject ghost;
    /// <summary>
    /// Added to the pivot to get the point that tracks targets; it stays zero unless Init sets it.
    /// </summary>
    Vector3 offset = Vector3.zero;

    float snapRange;
    float detachRange;
    bool autoDecorate;

    PreviewObjectData.PreviewType previewType;

    /******************************************************** 
     * Setup
     * *****************************************************/
    public void Init(PreviewObjectData.PreviewType previewType)
    {
        snapRange = CreationConfig.instance.GetSnapRange(previewType);
        // Leaving needs more distance than entering, so snapping does not flicker at the edge. For
        // example, a snap range of 2 gives a detach range of 3.
        detachRange = snapRange * 1.5f;
        this.previewType = previewType;

        if (previewType == PreviewObjectData.PreviewType.Decoration)
        {
            autoDecorate = true;
            gameObject.layer = LayerMask.NameToLayer("Decoration");
            placingDecoration = true;
        }
        else if (previewType == PreviewObjectData.PreviewType.ModelComponent)
        {
            MaterialHelper.ApplySnowShadingToMaterials(gameObject);

            if (ProcessBuildStages.activeProcessBuild != null
                && ProcessBuildStages.activeProcessBuild.currentBuildStage is ProcessStructureBuildStage)
            {
                // Only a structure stage supplies a per-object offset; otherwise the offset stays
                // zero.
                offset = ((ProcessStructureBuildStage)ProcessBuildStages.activeProcessBuild.currentBuildStage).GetDecorationOffset(gameObject);
            }
        }
        else if (previewType == PreviewObjectData.PreviewType.Character)
        {
            Collider coll = GetComponent<Collider>();
            // The tracked point sits half the collider's height below the pivot.
            offset = coll.bounds.extents.y * Vector3.down;
        }
    }

    /******************************************************** 
     * Update Loop
     * *****************************************************/
    private void FixedUpdate()
    {
        // Runs first so that both handlers below test against this step's snap point.
        DetermineSnapPosition();
        if (autoDecorate)
        {
            HandlePaintingDecoration();
        }
        else
        {
            HandleSnapDrag();
        }
    }

    private void HandlePaintingDecoration()
    {
        if (WithinRange(snapPos, snapRange))
        {
            HandleDecorate();
        }
        else
        {
            Debug.Log("Not within snap range");
        }

        MoveTowardsTarget();
    }

    private void HandleSnapDrag()
    {
        if (ghost == null)
        {
            MakeGhost(snapPos);
        }

        // Snapping needs two things: the collider must be near the snap point, and the finger must
        // still be within the detach range of it.
        if (WithinRange(snapPos, snapRange) && (Vector3.Distance(targetLocation, snapPos) < detachRange))
        {
            HandleSnap(snapPos);
            SetSnapped(true);
        }
        else
        {
            SetSnapped(false);
            MoveTowardsTarget();
        }
    }

    /// <summary>
    /// A sound plays only when the state changes, in either direction. Random.Range with ints
    /// excludes the upper bound, so the index stays in the array.
    /// </summary>
    private void SetSnapped(bool isSnapped)
    {
        if (snappedIn && !isSnapped)
        {
            SoundManager.instance.PlaySound(SoundConfig.instance.decorationSounds[UnityEngine.Random.Range(0, SoundConfig.instance.decorationSounds.Length)], 1f);
        }
        else if (!snappedIn && isSnapped)
        {
            SoundManager.instance.PlaySound(SoundConfig.instance.decorationSounds[UnityEngine.Random.Range(0, SoundConfig.instance.decorationSounds.Length)], 1f);
        }

        snappedIn = isSnapped;
    }

    // Lerps to targetLocation
    private void MoveTowardsTarget()
    {
        Vector3 offsetPoint = transform.position + offset;
        // Within 5 units the point closes a fixed fraction of the gap each step, for example 0.02
        // s × 5 = 10% per step. Farther away it jumps straight to the target.
        if (Vector3.Distance(offsetPoint, targetLocation) < MAX_LERP_DISTANCE)
        {
            offsetPoint = Vector3.Lerp(offsetPoint, targetLocation, Time.fixedDeltaTime * SPEED);
        }
        else
        {
            offsetPoint = targetLocation;
        }

        // The clamp applies to the tracked point; subtracting the offset then turns it back into a
        // pivot position.
        offsetPoint.y = Mathf.Max(ProcessConfig.instance.minDecorationY, offsetPoint.y);
        transform.position = offsetPoint - offset;
    }


    public override void Drop()
    {
        ParticleSystem ps = GetComponentInChildren<ParticleSystem>();
        if (ps)
        {
            // The scale is reset before playing, so the effect is not shrunk or stretched by the
            // scale used while dragging.
            ps.transform.localScale = Vector3.one;
            ps.Play();
        }

        if (previewType == PreviewObjectData.PreviewType.Decoration)
        {
            placingDecoration = false;
        }

        Destroy(ghost);
        // Placement happens only in snap-drag mode, with a grid location and with snapPos in
        // range. Paint-style pieces always fall to the else branch and are destroyed, because
        // their effect went through HandleChoice during the drag.
        if (!autoDecorate && TouchManager.instance.GetGridLocation() != null && WithinRange(snapPos, snapRange))
        {
            ProcessBuildStages.activeProcessBuild.PlaceChosenObject(gameObject, snapPos);
            SoundManager.instance.PlaySound(SoundConfig.instance.decorationSounds[UnityEngine.Random.Range(0, SoundConfig.instance.decorationSounds.Length)], 1f);
        }
        else
        {
            if (!autoDecorate)
            {
                DialogueManager.instance.PlayDialogue(DialogueManager.Type.FailedBuildingComponent, DialogueManager.SubType.None);
            }
            ProcessManager.instance.SelectHighlight(null);
            Destroy(gameObject);
        }
    }

    public void SetTargetLocation(Vector3 newLoc)
    {
        targetLocation = newLoc;
    }

    private bool WithinRange(Vector3 finalPosition, float range)
    {
        // The distance is measured from the point to the nearest spot on the first child
        // collider's bounds. It is zero when the point lies inside them, so that case counts as in
        // range.
        if (GetComponentInChildren<Collider>() != null)
        {
            return Vector3.Distance(finalPosition, GetComponentInChildren<Collider>().ClosestPointOnBounds(finalPosition)) < range;
        }
        else
        {
            return Vector3.Distance(finalPosition, transform.position + offset) < range;
        }
    }

    private void HandleGhost(Vector3 ghostPosition)
    {
        if (ghost == null)
        {
            MakeGhost(ghostPosition);
        }
        else
        {
            ghost.SetActive(true);
            ghost.transform.position = ghostPosition;
        }
    }

    private void HandleSnap(Vector3 snapPosition)
    {
        Vector3 newSnapPos = snapPosition;

        Vector3 directionToObject = targetLocation - newSnapPos;
        float distanceToObject = Vector3.Distance(snapPosition, targetLocation);

        // The snap point is pulled toward the finger by a curve of the distance. For example, a
        // curve value of 0.2 with the finger 1 unit away shifts it 0.2 units.
        newSnapPos += directionToObject * ProcessConfig.instance.snapShiftTowardsMouse.Evaluate(distanceToObject);

        this.transform.position = newSnapPos - offset;
    }

    private void HandleDecorate()
    {
        ProcessBuildStages.activeProcessBuild.currentBuildStage.HandleChoice(gameObject, gameObject.transform.position);
    }

    private void MakeGhost(Vector3 ghostPosition)
    {
        if (ghost == null)
        {
            ghost = GameObject.Instantiate(ProcessConfig.instance.ghostPrefab, ghostPosition, ProcessConfig.instance.ghostPrefab.transform.rotation);
        }
    }

    /******************************************************** 
     * Movable Logic
     * *****************************************************/
    private void DetermineSnapPosition()
    {
        if (ProcessBuildStages.activeProcessBuild != null
            && ProcessBuildStages.activeProcessBuild.currentBuildStage is ProcessStructureBuildStage)
        {
            // This is recomputed every fixed step, and it replaces any value given through
            // SetSnapPosition.
            snapPos = ((ProcessStructureBuildStage)ProcessBuildStages.activeProcessBuild.currentBuildStage).GetTargetPosition(gameObject);
        }
        else
        {
            snapPos = ProcessBuildStages.NextTargetPosition();
        }
    }

    public void SetSnapPosition(Vector3 newSnapPos)
    {
        this.snapPos = newSnapPos;
    }
}
