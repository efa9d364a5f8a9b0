/*
 * Picks and plays one clip for a dialogue entry and subtype on a given AudioSource. DetermineClip
 * rolls once to choose between a subtype clip and a primary clip. PlayDialogue then skips playback
 * when the same clip is already playing under suppression, or when DialogueManager reports spam.
 * GetDelay and GetStartDelay give the scheduler the clip length and the idle wait.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DialogueInstance
{
    public DialogueEntry entry;
    public DialogueManager.SubType subType;
    public AudioClip usedClip { get; private set; }
    public bool usedSubType { get; private set; }

    private AudioSource audioSource;

    public DialogueInstance(DialogueEntry entry, 
                            DialogueManager.SubType subType,
                            AudioSource audioSource)
    {
        this.entry = entry;
        this.subType = subType;
        this.audioSource = audioSource;
    }

    /// <summary>
    /// True only for idle entries while other dialogue is waiting in the queue.
    /// </summary>
    public bool CanInterrupt(List<DialogueInstance> queue)
    {
        if (!entry.idle)
        {
            return false;
        }

        if (queue.Count > 0)
        {
            return true;
        }

        return false;
    }

    public void PlayDialogue()
    {
        DetermineClip();

        
        if (audioSource.clip == usedClip && 
            audioSource.isPlaying && 
            this.entry.useSuppression)
        {
            return;
        }

        else if (DialogueManager.instance.CheckSuppressSpam(usedClip))
        {
            return;
        }

        audioSource.clip = usedClip;
        audioSource.Play();
    }

    public float GetDelay()
    {
        // Zero when no clip was chosen, so a caller that waits on this value does not pause.
        return usedClip != null ? usedClip.length : 0f;
    }

    public float GetStartDelay()
    {
        return entry.idle ? entry.idleTime : 0f;
    }

    private void DetermineClip()
    {
        float chanceRoll = UnityEngine.Random.value;

        // GetChance is reached only when subtype clips exist, and it records the subtype, so the
        // first roll for that subtype is compared against 1. Example with subTypeClipPercent 0.3,
        // primaryClipPercent 1, a repeated subtype and a roll of 0.5: the subtype check fails (0.5
        // is not below 0.3) and the primary check passes (0.5 - 0.3 = 0.2, which is below 1).
        bool useSubClip = entry.subTypeClips.Length > 0 && chanceRoll < entry.GetChance(subType);
        bool usePrimaryClip = ((entry.clips.Length > 0 &&
                                chanceRoll - entry.subTypeClipPercent < entry.primaryClipPercent) ||
                              (entry.subTypeClips.Length == 0 && entry.primaryClipPercent == 0f));

        if (useSubClip)
        {
            usedSubType = true;
            usedClip = entry.GetClip(subType);

            if (usedClip != null)
            {
                usePrimaryClip = false;
            }
        }

        if (usePrimaryClip)
        {
            usedSubType = false;

            if (entry.clips.Length > 0)
            {
                usedClip = entry.clips[UnityEngine.Random.Range(0, entry.clips.Length)];
            }
        }
    }
}
