/*
 * Singleton that plays narration lines one at a time. PlayDialogue queues an instance built from
 * the entry for a type. Update starts a coroutine for the head of the queue whenever nothing is
 * current. A non-idle line plays once and then clears current. An idle line repeats with start
 * delays until a queued line may interrupt it or StopDialogue clears it. After each line plays
 * with a clip at nonzero volume, OnDialoguePlay tells listeners its type and subtype.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogueManager : MonoBehaviour
{
    public static DialogueManager instance;

    /// <summary>
    /// PlayerPrefs key. A value of 1, which is the default, makes narration audible; any other
    /// value sets the source volume to 0.
    /// </summary>
    public const string dialogueSettingsSave = "id_narration_on";

    public float delayForFirstPrompt;
    public DialogueEntry[] entries;
    public float suppressionTime;

    private AudioSource audioSource;
    /// <summary>
    /// Pending lines in request order; ManageQueue always takes the first.
    /// </summary>
    private List<DialogueInstance> queue = new List<DialogueInstance>();
    /// <summary>
    /// Filled in Awake; a duplicate type in entries makes Dictionary.Add throw.
    /// </summary>
    private Dictionary<Type, DialogueEntry> entryDict = new Dictionary<Type, DialogueEntry>();
    /// <summary>
    /// Time each clip last passed CheckSuppressSpam.
    /// </summary>
    private Dictionary<AudioClip, float> lastPlayTime = new Dictionary<AudioClip, float>();
    private DialogueInstance current;
    /// <summary>
    /// Until this is set, requests are dropped. Start sets it when a main menu exists; otherwise
    /// SetActivated must set it.
    /// </summary>
    private bool activated;
    /// <summary>
    /// True while a line's delay runs, which keeps ManageQueue from starting another line.
    /// </summary>
    private bool playingAudio;

    /// <summary>
    /// Starts as an empty lambda so it can be invoked with no subscribers.
    /// </summary>
    public static Action<Type, SubType> OnDialoguePlay = (_, __) => { };

    private void Awake()
    {
        DialogueManager.instance = this;
        this.audioSource = base.GetComponent<AudioSource>();
        this.audioSource.volume = ((PlayerPrefs.GetInt(DialogueManager.dialogueSettingsSave, 1) == 1) ? 1f : 0f);
        PlayerPrefsButton.OnSettingsChange += new Action<string>(this.UpdateDialogueOn);
        foreach (DialogueEntry dialogueEntry in this.entries)
        {
            this.entryDict.Add(dialogueEntry.type, dialogueEntry);
        }
    }

    private void OnDestroy()
    {
        PlayerPrefsButton.OnSettingsChange -= new Action<string>(this.UpdateDialogueOn);
        // Clears the static reference only if it still points here, so a newer instance is kept.
        if (DialogueManager.instance == this)
        {
            DialogueManager.instance = null;
        }
    }

    private void Start()
    {
        if (MainMenuManager.instance != null)
        {
            this.activated = true;
        }
    }

    private void UpdateDialogueOn(string preferenceSet)
    {
        if (preferenceSet == DialogueManager.dialogueSettingsSave)
        {
            this.audioSource.volume = ((PlayerPrefs.GetInt(DialogueManager.dialogueSettingsSave, 1) == 1) ? 1f : 0f);
        }
    }

    public void SetActivated(bool newState)
    {
        this.activated = newState;
    }

    /// <summary>
    /// The entryDict indexer throws KeyNotFoundException for a type that has no entry.
    /// </summary>
    public void PlayDialogue(Type type, SubType subType = SubType.None)
    {
        if (!this.activated)
        {
            return;
        }
        this.queue.Add(new DialogueInstance(this.entryDict[type], subType, this.audioSource));
    }

    /// <summary>
    /// An idle line gives way to queued lines through ManageIdle. Otherwise a new line starts only
    /// when nothing is current.
    /// </summary>
    private void Update()
    {
        if (this.current != null && this.current.entry.idle)
        {
            this.ManageIdle();
        }
        else if (this.current == null)
        {
            this.ManageQueue();
        }
    }

    private void ManageIdle()
    {
        if (this.current.CanInterrupt(this.queue))
        {
            this.current = null;
            this.playingAudio = false;
        }
    }

    private void ManageQueue()
    {
        if (this.queue.Count > 0 && !this.playingAudio)
        {
            base.StartCoroutine(this.PlayDialogue(this.queue[0]));
        }
    }

    /// <summary>
    /// Takes inst off the queue at once and loops while it stays current. An idle entry waits its
    /// start delay before each replay. The check after that wait drops a replay if the line was
    /// cleared during the wait.
    /// </summary>
    private IEnumerator PlayDialogue(DialogueInstance inst)
    {
        this.current = inst;
        this.queue.Remove(inst);
        while (this.current == inst)
        {
            if (inst.entry.idle)
            {
                yield return new WaitForSeconds(inst.GetStartDelay());
            }
            this.playingAudio = true;
            if (inst != this.current)
            {
                break;
            }
            this.HandlePlay(inst);
            yield return new WaitForSeconds(inst.GetDelay());
            this.playingAudio = false;
            if (!inst.entry.idle && inst == this.current)
            {
                this.current = null;
            }
        }
        // If the line was cleared rather than replaced, release playingAudio so the next queued
        // line can start.
        if (this.current == null)
        {
            this.playingAudio = false;
        }
        yield break;
    }

    private void HandlePlay(DialogueInstance inst)
    {
        inst.PlayDialogue();
        // Listeners get the subtype only when the instance used one. A missing clip or muted
        // narration raises no event.
        if (inst.usedClip != null && this.audioSource.volume > 0f)
        {
            if (inst.usedSubType)
            {
                DialogueManager.OnDialoguePlay(inst.entry.type, inst.subType);
            }
            else
            {
                DialogueManager.OnDialoguePlay(inst.entry.type, SubType.None);
            }
        }
    }

    public void StopDialogue(Type type)
    {
        if (this.current != null && this.current.entry.type == type)
        {
            this.current = null;
        }
        // Walks backwards so RemoveAt doesn't skip the element after each removal.
        for (int i = this.queue.Count - 1; i >= 0; i--)
        {
            if (this.queue[i].entry.type == type)
            {
                this.queue.RemoveAt(i);
            }
        }
    }

    public bool Empty()
    {
        return this.current == null && this.queue.Count == 0;
    }

    /// <summary>
    /// Returns true to mean skip: for a null clip, or for the same clip within suppressionTime of
    /// its last allowed play. With suppressionTime 5, calls at t=0, 3 and 6 give false, true,
    /// false, because t=3 doesn't update the stored time.
    /// </summary>
    public bool CheckSuppressSpam(AudioClip audioClip)
    {
        if (audioClip == null)
        {
            return true;
        }
        if (this.lastPlayTime.ContainsKey(audioClip))
        {
            if (Time.time - this.lastPlayTime[audioClip] > this.suppressionTime)
            {
                this.lastPlayTime[audioClip] = Time.time;
                return false;
            }
            return true;
        }
        else
        {
            this.lastPlayTime.Add(audioClip, Time.time);
        }
        return false;
    }

    /// <summary>
    /// Values from MissionIdle onward are explicit, and no member takes 28. Inspector fields store
    /// these values as integers.
    /// </summary>
    public enum Type
    {
        MainMenuEnter,
        MainMenuReturn,
        MainMenuIdle,
        IapUnavailable,
        MainMenuEnterAfterPurchase,
        EditSnowglobe,
        DeleteConfirmation,
        InGameIdle,
        MapScreenIdle,
        QuadrupleSuccess,
        BuildingSuccess,
        TapSnowflake,
        DragIdle,
        InvalidPlaceLocation,
        EnterShatterMode,
        ShatterModeIdle,
        AddCharacterToBuilding,
        StartMissionMale,
        Dance,
        BuildProgress,
        OoofAnimation,
        CelebrateAnimation,
        SnowgieAward,
        SnowgieBother,
        TrollStand,
        TrollCurlUp,
        MarshmellowAdded,
        IapPurchase,
        MissionIdle = 29,
        StartMissionFemale,
        MissionRevealed,
        PlaceOnLockedIap,
        EnterGameAfterIapPurchase,
        PropIdle,
        PlacedBuilding,
        PropPickup,
        PopSnowflake,
        FailedBuildingComponent,
        FailedMatchSpace,
        OlafMeltWarning
    }

    /// <summary>
    /// Starts at 1, so default(SubType), which is 0, matches no member.
    /// </summary>
    public enum SubType
    {
        None = 1,
        Elsa,
        Sven,
        Olaf,
        Kristoff,
        Anna,
        HomePrompt,
        BuildPrompt,
        IceTower,
        Sauna,
        StoneTower,
        LogCabin,
        Oaken,
        IcePalace,
        HotSprings,
        HouseFish,
        HouseGables,
        ArCastle,
        TrollNest,
        TrollAmpitheatre,
        FishingHut,
        Market,
        Fountain,
        TrollValley,
        Arendelle,
        Barrel,
        Bell,
        Snow,
        Tree,
        Mountain,
        Lake,
        Map
    }
}
