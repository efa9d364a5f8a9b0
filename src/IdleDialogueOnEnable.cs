/*
 * While enabled, counts down timeToWait and then asks DialogueManager for an idle line. It skips
 * the request if a suppressor is active or a line is current or queued. Any dialogue played
 * anywhere restarts the countdown.
 */
using System.Collections;
using UnityEngine;

public class IdleDialogueOnEnable : MonoBehaviour
{
    public float timeToWait;
    public DialogueManager.Type type;
    public GameObject[] suppressors;

    private float countdown;

    private void OnEnable()
    {
        this.countdown = this.timeToWait;
        base.StartCoroutine(this.IdleDialogue());
        DialogueManager.OnDialoguePlay += new System.Action<DialogueManager.Type, DialogueManager.SubType>(this.ResetCountdown);
    }

    private void OnDisable()
    {
        // Stops the countdown and unsubscribes, so re-enabling starts fresh with a single
        // subscription.
        base.StopAllCoroutines();
        DialogueManager.OnDialoguePlay -= new System.Action<DialogueManager.Type, DialogueManager.SubType>(this.ResetCountdown);
    }

    private void ResetCountdown(DialogueManager.Type type, DialogueManager.SubType subType)
    {
        this.countdown = this.timeToWait;
    }

    private IEnumerator IdleDialogue()
    {
        while (true)
        {
            while (this.countdown > 0f)
            {
                // Counts down in frame time; with timeToWait 10, a request comes after about 10 s
                // with no dialogue.
                this.countdown -= Time.deltaTime;
                yield return null;
            }
            // activeSelf checks only this object, not its parents.
            if (base.gameObject.activeSelf && !this.CheckSuppressed() && DialogueManager.instance.Empty())
            {
                DialogueManager.instance.PlayDialogue(this.type, DialogueManager.SubType.None);
            }
            // Resets whether or not a line was requested, so a suppressed period waits another
            // full timeToWait.
            this.countdown = this.timeToWait;
        }
    }

    private bool CheckSuppressed()
    {
        // One active suppressor is enough; an empty array suppresses nothing.
        foreach (GameObject suppressor in this.suppressors)
        {
            if (suppressor.activeSelf)
            {
                return true;
            }
        }
        return false;
    }
}
