/*
 * Counts how long the player stays idle after the tutorial and uses that time to trigger hint
 * dialogue in two steps. Update adds frame time only while Idle finds no process build, no
 * disabled main camera, no open triple selection panel and no destruction mode. When the count
 * reaches timeUntilPropCheck, CheckProps runs once and may play a line about a visible snowflake
 * or a visible prop. When it reaches timeUntilGameIdle, CheckGameIdle plays a general idle line
 * and starts the cycle again. HandleEvent lets other code restart the count when the player does
 * something.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivityManager : MonoBehaviour {
    public static ActivityManager instance;

    public float timeUntilPropCheck;
    public float timeUntilGameIdle;
    public DialogueManager.SubType[] idleSubTypes;

    private float currentTime;
    private bool checkedProps;

    void Awake () {
        instance = this;
    }

    void OnDestroy () {
        instance = null;
    }

    void Update () {
        if (!TutorialManager.instance.Finished) {
            return;
        }
        // Non-idle frames pause the count rather than reset it; only CheckGameIdle and
        // CheckResetCount set it back to zero.
        if (Idle()) {
            currentTime += Time.deltaTime;
        }
        // Both thresholds use the same counter from its last reset, so with timeUntilPropCheck 10
        // and timeUntilGameIdle 30 the prop hint comes at 10 idle seconds and the idle line at 30;
        // the else-if lets only one check run per frame.
        if (!checkedProps && currentTime >= timeUntilPropCheck) {
            CheckProps();
        }
        else if (checkedProps && currentTime >= timeUntilGameIdle) {
            CheckGameIdle();
        }
    }

    private bool Idle () {
        if (ProcessBuildStages.activeProcessBuild != null) {
            return false;
        }
        if (!MainCameraController.instance.cam.enabled) {
            return false;
        }
        if (SelectionManager.instance.tripleSelectionUI.gameObject.activeSelf) {
            return false;
        }
        if (DestructionManager.instance.destructionMode) {
            return false;
        }
        return true;
    }

    private void CheckProps () {
        // Set before anything else so the prop check fires once per cycle even when neither
        // dialogue plays.
        checkedProps = true;
        bool snowflakeInView = CheckSnowflakes();
        List<DialogueManager.SubType> typesSeen = CheckSeenProps();
        // A visible snowflake takes priority over any visible prop.
        if (snowflakeInView) {
            DialogueManager.instance.PlayDialogue(DialogueManager.Type.TapSnowflake, DialogueManager.SubType.None);
        }
        else if (typesSeen.Count > 0) {
            // Random.Range with ints excludes its upper bound, so any of the distinct seen
            // subtypes can be picked.
            DialogueManager.instance.PlayDialogue(DialogueManager.Type.PropIdle, typesSeen[Random.Range(0, typesSeen.Count)]);
        }
    }

    private void CheckGameIdle () {
        checkedProps = false;
        currentTime = 0;
        // idleSubTypes needs at least one entry, because the index is drawn from 0 up to its
        // length minus one.
        DialogueManager.SubType subType = idleSubTypes[Random.Range(0, idleSubTypes.Length)];
        DialogueManager.instance.PlayDialogue(DialogueManager.Type.InGameIdle, subType);
    }

    public void HandleEvent (EventType eventType) {
        CheckResetCount(eventType);
    }

    private void CheckResetCount (EventType eventType) {
        // Starting a drone or going to the map leaves the count running; every other event
        // restarts it and re-arms the prop check.
        if (eventType != EventType.StartDrone && eventType != EventType.GoToMap) {
            currentTime = 0;
            checkedProps = false;
        }
    }

    private bool CheckSnowflakes () {
        // FindGameObjectsWithTag returns only active objects, and the first one the main camera
        // can see ends the search.
        GameObject[] snowflakes = GameObject.FindGameObjectsWithTag("Snowflake");
        foreach (GameObject snowflake in snowflakes) {
            if (CameraHelper.CanSeeQuick(snowflake.transform.position, MainCameraController.instance.cam)) {
                return true;
            }
        }
        return false;
    }

    private List<DialogueManager.SubType> CheckSeenProps () {
        List<DialogueManager.SubType> typesSeen = new List<DialogueManager.SubType>();
        List<GameObject> triples = TripleObjectManager.instance.GetAvailableTriples();
        foreach (GameObject triple in triples) {
            if (!CameraHelper.CanSeeQuick(triple.transform.position, MainCameraController.instance.cam)) {
                continue;
            }
            var handler = triple.GetComponent<TripleHandler>();
            DialogueManager.SubType type = handler.dialogueType;
            // Trees qualify only at level 1 and every other type only at level 0; the Contains
            // check keeps each subtype in the list once.
            bool qualifies = (type == DialogueManager.SubType.Tree) ? (handler.level == 1) : (handler.level == 0);
            if (qualifies && !typesSeen.Contains(type)) {
                typesSeen.Add(type);
            }
        }
        return typesSeen;
    }

    public enum EventType {StartBuilding, CombineTriple, AttachCharacter, StartDrone, GoToMap, EnterDestruction, RevealQuest};
}
