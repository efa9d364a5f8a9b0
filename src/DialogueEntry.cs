/*
 * Configures one kind of dialogue: its primary clips, its per-subtype clip sets, and the chances
 * that pick between them. GetChance returns a chance of 1 the first time a subtype is requested
 * and subTypeClipPercent after that.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class DialogueEntry
{
    public DialogueManager.Type type;
    public AudioClip[] clips;
    public SubTypeSound[] subTypeClips;
    public float primaryClipPercent = 1.0f;
    public float idleTime;
    public float subTypeClipPercent;
    public bool idle;
    public bool useSuppression;

    /// <summary>
    /// Not serialized, so it starts empty for each loaded entry and collects the subtypes already
    /// requested.
    /// </summary>
    private List<DialogueManager.SubType> playedBefore = new List<DialogueManager.SubType>();

    public DialogueManager.SubType GetRandomSubType()
    {
        // Needs at least one subTypeClips element; with none, index 0 is out of range.
        return subTypeClips[UnityEngine.Random.Range(0, subTypeClips.Length)].subType;
    }

    public AudioClip GetClip(DialogueManager.SubType subType)
    {
        foreach (var subTypeClip in subTypeClips)
        {
            if (subTypeClip.subType == subType)
            {
                return subTypeClip.GetRandom();
            }
        }

        // Null when no SubTypeSound matches the requested subtype.
        return null;
    }

    public float GetChance(DialogueManager.SubType subType) 
    {
      if(playedBefore.Contains(subType))
      {
        return subTypeClipPercent;
      }

      playedBefore.Add(subType);
      return 1f;
    }
}

[Serializable]
public class SubTypeSound
{
    public DialogueManager.SubType subType;
    public AudioClip[] clips;

    public AudioClip GetRandom()
    {
        return clips[UnityEngine.Random.Range(0, clips.Length)];
    }
}
