/*
 * Flashes a UI Image when DialogueManager reports a line with a matching type and subtype. A
 * coroutine scales the object and blends its color toward flashColor along two curves for
 * flashTime seconds. It then restores the scale and color recorded in Awake.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FlashOnDialogueEvent : MonoBehaviour
{
    public DialogueManager.Type type;
    public DialogueManager.SubType subType;

    public AnimationCurve scaleCurve;
    public AnimationCurve colorCurve;
    public Color flashColor;
    public float flashTime = 2f;

    private Vector3 startScale;
    private float currentFlashTime;
    private bool flashing;
    private Color startColor;

    private void Awake()
    {
        // Subscribed from Awake to OnDestroy, so events still arrive while the object is inactive;
        // CheckFlash ignores them then.
        DialogueManager.OnDialoguePlay += new Action<DialogueManager.Type, DialogueManager.SubType>(this.CheckFlash);
        this.startScale = base.transform.localScale;
        this.startColor = this.GetComponent<Image>().color;
    }

    private void OnDestroy()
    {
        DialogueManager.OnDialoguePlay -= new Action<DialogueManager.Type, DialogueManager.SubType>(this.CheckFlash);
    }

    private void OnDisable()
    {
        // Restores scale and color and clears flashing, so a flash cut short leaves no enlarged or
        // tinted state and the next event can start a new one.
        this.Reset();
    }

    private void Reset()
    {
        this.GetComponent<Image>().color = this.startColor;
        base.transform.localScale = this.startScale;
        this.flashing = false;
    }

    private void CheckFlash(DialogueManager.Type usedType, DialogueManager.SubType usedSubType)
    {
        if (!base.gameObject.activeInHierarchy)
        {
            return;
        }
        if (this.type == usedType && this.subType == usedSubType)
        {
            // A repeat event during a flash restarts its timer instead of starting a second
            // coroutine.
            this.currentFlashTime = 0f;
            if (!this.flashing)
            {
                base.StartCoroutine(this.Flash());
            }
        }
    }

    private IEnumerator Flash()
    {
        this.flashing = true;
        while (this.currentFlashTime < this.flashTime && this.flashing)
        {
            this.currentFlashTime += Time.deltaTime;
            // Curves are read with elapsed seconds, not a 0 to 1 fraction. With flashTime 2, the
            // halfway point samples them at 1.
            base.transform.localScale = this.startScale * this.scaleCurve.Evaluate(this.currentFlashTime);
            this.GetComponent<Image>().color = Color.Lerp(this.startColor, this.flashColor, this.colorCurve.Evaluate(this.currentFlashTime));
            yield return null;
        }
        this.Reset();
        yield break;
    }
}
