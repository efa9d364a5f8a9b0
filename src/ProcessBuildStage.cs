/*
 * Build stages of a processing building. Each stage colours its target objects with materials
 * chosen by index through the parent ProcessBuildStages, and it can reveal them with a scale
 * animation. ColorChoice maps one target to a slot in the builder's materialChoices and picks a
 * normal or cutout material, preferring its own custom arrays. The base stage reveals its coloured
 * targets and display objects one after another, working down into descendants that are also in
 * the list, then sets finishedStage. AnimateObject can hold an object back until a preview block
 * reveal finishes.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class ProcessBaseBuildStage : ProcessBuildStage
{
    /// <summary>
    /// Extra objects revealed with the coloured targets: after them by default, or before them when
    /// toDisplayBeforeColor is set.
    /// </summary>
    public GameObject[] toDisplay;
    public bool toDisplayBeforeColor;
    public override void SetupChoice()
    {
        ApplyChoices(true);
    }
    public override void ApplyChoices(bool animate = false)
    {
        // Materials are applied first in both paths. With animate false the stage finishes at once
        // and every child is set to full scale.
        ApplyMaterial();

        transform.localScale = Vector3.one;
        if (animate)
        {
            StartCoroutine(AnimateReveal());
        }
        else
        {
            finishedStage = true;
            ExpandShown();
        }
    }
    private System.Collections.IEnumerator AnimateReveal()
    {
        TutorialManager.instance.StopIdleDialogue();

        // The whole list is passed to each AnimateObject call, so listed descendants are revealed
        // as part of their parent rather than on their own.
        List<GameObject> toColor = new List<GameObject>();
        foreach (ColorChoice choice in objectsToColor)
        {
            toColor.Add(choice.target);
        }

        if (toDisplayBeforeColor) { toColor.InsertRange(0, toDisplay); }
        else { toColor.AddRange(toDisplay); }

        foreach (GameObject g in toColor)
        {
            // Each object waits for the one before it to finish.
            yield return StartCoroutine(AnimateObject(g, toColor)); 
        }

        FinishSetup();
    }

    private void FinishSetup()
    {
        finishedStage = true;
    }

    public override void HandleChoice(GameObject choice, Vector3 position)
    {
        Debug.Log("needs to be implemented");
    }
}

[Serializable]
public class ColorChoice
{
    public GameObject target;
    public int materialChoice;
    public Material[] customChoices;
    public Material[] customCutoutChoices;
    public Renderer[] toIgnore;

    public Material GetMaterialToUse(ProcessBuildStages buildStages) {

        if(customChoices == null || customChoices.Length == 0) {
            // There are two levels of index. For example, materialChoice 2 reads
            // builder.materialChoices[2]; if that holds 5, the result is objectMaterials[5].
            return buildStages.objectMaterials[buildStages.materialChoices[materialChoice]];
        }

        return customChoices[buildStages.materialChoices[materialChoice]];
    }

    public Material GetCutoutMaterialToUse(ProcessBuildStages buildStages) {
        // The cutout lookup falls back in order: the choice's own cutout array, then the builder's
        // cutoutReplacements, then the normal material.
        if(customCutoutChoices != null && customCutoutChoices.Length > 0) {
            return customCutoutChoices[buildStages.materialChoices[materialChoice]];
        }

        if(buildStages.cutoutReplacements != null && buildStages.cutoutReplacements.Length > 0) {
            return buildStages.cutoutReplacements[buildStages.materialChoices[materialChoice]];
        }

        return GetMaterialToUse(buildStages);
    }

}

public class ProcessBuildStage : MonoBehaviour
{
    public ColorChoice[] objectsToColor;
    public bool finishedStage { get; protected set; }

    protected ProcessBuildStages builder;
    public bool setAllTextures;

    /// <summary>
    /// Only objects reached as children of an animated object are recorded here, so listed
    /// descendants are not animated twice; top-level objects are not recorded.
    /// </summary>
    protected List<GameObject> animated = new List<GameObject>();
    void Awake()
    {
        // The builder is looked up in the parents at Awake, and LoadValues repeats the lookup.
        builder = GetComponentInParent<ProcessBuildStages>();
    }

    /// <summary>
    /// Only direct children are scaled to zero, but particle systems and colliders are turned off
    /// on every descendant.
    /// </summary>
    public virtual void HideAll()
    {
        for(int i = 0; i < transform.childCount; i++) {
            transform.GetChild(i).localScale = Vector3.zero;
        }
        
        ParticleSystem[] childEffects = GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem effect in childEffects) {
            effect.gameObject.SetActive(false);
        }
        
        Collider[] colliders = GetComponentsInChildren<Collider>();
        foreach (Collider collider in colliders)
        {
            collider.enabled = false;
        }
    }
    public virtual void ExpandShown()
    {
        // Every transform is set to full scale, including this one; colliders and particle systems
        // stay off, so SetupForDisplay leaves the stage visible with those still disabled.
        foreach(Transform childTransform in GetComponentsInChildren<Transform>()) {
	    	childTransform.localScale = Vector3.one;
	    }
    }

    public virtual void SetupChoice()
    {
        Debug.Log("needs to be implemented");
    }

    public virtual void HandleChoice(GameObject choice, Vector3 position)
    {
        Debug.Log("needs to be implemented");
    }

    public void SetupForDisplay()
    {
        HideAll();
        ExpandShown();
    }

    public virtual void ApplyChoices(bool animate = false)
    {
    }

    public virtual Vector3 GetTargetPosition() {
        return transform.position;
    }

    public virtual GameObject[] GetDecorationPoints() {
        return null;
    }

    public virtual void Finish() {
        finishedStage = true;
    }

    protected void ApplyMaterial() {
        // Without setAllTextures, each choice goes through ApplyMaterial, which honours toIgnore
        // and detects cutout materials. With it, every renderer under the target gets both
        // materials through ApplyMaterialToAll. A materialChoice of -1 skips the target in both
        // paths.
        if(!setAllTextures) {
            foreach(ColorChoice choice in objectsToColor) {
                ApplyMaterial(choice.target, choice);
            }
            return;
        }
        
        foreach(ColorChoice choice in objectsToColor) {
            if(choice.materialChoice == -1)
                continue;

            foreach(Renderer r in choice.target.GetComponentsInChildren<Renderer>()) {
                MaterialHelper.ApplyMaterialToAll(choice.GetMaterialToUse(builder), r, choice.GetCutoutMaterialToUse(builder));
            }
        }
    }

    protected void ApplyMaterial(GameObject toColor, int materialChoice)
    {
        if (toColor == null || materialChoice == -1)
            return;

        foreach (Renderer obj in toColor.GetComponentsInChildren<Renderer>())
        {
            // The cutout replacement is used only when cutoutReplacements is long enough for the
            // selected index; otherwise the normal material is used.
            if (MaterialHelper.IsCutoutMaterial(obj.material) && builder.cutoutReplacements.Length > builder.materialChoices[materialChoice])
            { //For render queue sorting, assumed that entire list will always be larger
                obj.material = builder.cutoutReplacements[builder.materialChoices[materialChoice]];
            }
            else
            {
                obj.material = builder.objectMaterials[builder.materialChoices[materialChoice]];
            }
        }
    }

    protected void ApplyMaterial(GameObject toColor, ColorChoice choice)
    {
        if (toColor == null || choice.materialChoice == -1)
            return;

        List<Renderer> renderers = toColor.GetComponentsInChildren<Renderer>().ToList();

        // The last argument tells the helper whether this stage is a decoration stage.
        renderers = MaterialHelper.RemoveIgnoredRenderers(renderers, choice, (this is ProcessDecorationBuildStage));

        foreach (Renderer obj in renderers)
        {
            if (MaterialHelper.IsCutoutMaterial(obj.material))
            {
                obj.material = choice.GetCutoutMaterialToUse(builder);
            }
            else
            {
                obj.material = choice.GetMaterialToUse(builder);
            }
        }
    }

    public virtual void LoadValues() {
        builder = GetComponentInParent<ProcessBuildStages>();
        ApplyMaterial();
    }

    protected bool CheckAnimatePreviewBlock(GameObject toCheck)
    {
        // The first choice whose target matches decides the result, and an unlisted object returns
        // false.
        foreach (ColorChoice choice in objectsToColor)
        {
            if (choice.target == toCheck)
            {
                return BlockPreviewManager.instance.CheckCanBlockPlace(choice.materialChoice);
            }
        }
        return false;
    }

    protected void AttemptAnimatePreviewBlock(GameObject toCheck)
    {
        foreach (ColorChoice choice in objectsToColor)
        {
            if (choice.target == toCheck)
            {
                BlockPreviewManager.instance.AttemptBlockPlace(toCheck.transform.position, choice.materialChoice);
                break;
            }
        }
        return;
    }

    /* 
     * animates object, then animates all children in othersToAnimate that aren't already done
     * then animates children in both of these as well if they haven't been done already
     * assumes object starts at 0 scale to blend down to full scale
     */
    protected IEnumerator AnimateObject(GameObject g, List<GameObject> othersToAnimate, List<GameObject> onlyBlend = null, float speedMod = 1) {

		// The close button is switched off at the start of every call, including the recursive
		// ones, and nothing here switches it back on.
		SelectionManager.instance.processBuildingUI.SetCloseButtonOn(false);
        // Null, inactive or already animated objects are skipped with no wait.
        if (g != null && g.activeSelf && !animated.Contains(g) ) {
            bool waitingForBlock = CheckAnimatePreviewBlock(g);

            bool useBlend = (waitingForBlock || ChildOfBlend(g, onlyBlend));

            List<GameObject> childrenToExpand = DetermineChildren(g, othersToAnimate);

            // A temporary AnimateBuildingComponents is set up before any block wait, started by
            // Init after it, and removed once isDone.
            AnimateBuildingComponents animator = g.AddComponent<AnimateBuildingComponents>();
            animator.Setup(useBlend, speedMod);

            //ensure to children null their scale
            foreach (GameObject child in childrenToExpand) {
                // Matching children are shrunk to zero so they stay hidden until their own turn,
                // unless they sit under an onlyBlend object.
                if (!ChildOfBlend(child, onlyBlend))
                    child.transform.localScale = Vector3.zero;
            }

            if (waitingForBlock) {
                AttemptAnimatePreviewBlock(g);
                // The wait is on the manager's shared finishedBlockReveal flag.
                while (!BlockPreviewManager.instance.finishedBlockReveal) {
                    yield return null;
                }
            }

            animator.Init();

            while (!animator.isDone) {
                yield return null;
            }
            Destroy(g.GetComponent<AnimateBuildingComponents>());

            foreach (GameObject child in childrenToExpand) {
                // Recursive calls pass no onlyBlend and the default speed, so children blend only
                // when they wait on a preview block.
                yield return StartCoroutine(AnimateObject(child, othersToAnimate));
                animated.Add(child);
            }
        }
    }

    /// <summary>
    /// This is true when g or any of its ancestors is in onlyBlend.
    /// </summary>
    private bool ChildOfBlend(GameObject g, List<GameObject> onlyBlend) {
        if (onlyBlend == null) {
            return false;
        }

        if (onlyBlend.Contains(g)) {
            return true;
        }

        if (g.transform.parent != null)
            return ChildOfBlend(g.transform.parent.gameObject, onlyBlend);

        return false;
    }

    private List<GameObject> DetermineChildren(GameObject parent, List<GameObject> potentialChildren) {
        List<GameObject> children = new List<GameObject>();
        if (parent == null)
            return children;

        for (int i = 0; i < parent.transform.childCount; i++) {
            CheckChild(parent.transform.GetChild(i).gameObject, potentialChildren, children);
        }

        return children;
    }

    /// <summary>
    /// The search down a branch stops at the first listed object. If A contains B and B contains C,
    /// and all three are listed, DetermineChildren(A) returns only B, and C is found when B
    /// animates.
    /// </summary>
    private void CheckChild(GameObject toCheck, List<GameObject> potential, List<GameObject> found) {
        if (potential.Contains(toCheck)) {
            found.Add(toCheck);
            return;
        }

        for (int i = 0; i < toCheck.transform.childCount; i++) {
            CheckChild(toCheck.transform.GetChild(i).gameObject, potential, found);
        }
    }

    public virtual void SetAttachPoint(GameObject newAttachPoint) {

    }

    public virtual float GetComponentScale() {
        // The scale is the x scale of the parent ProcessBuildStages, not of this stage.
        return GetComponentInParent<ProcessBuildStages>().transform.localScale.x;
    }
}
