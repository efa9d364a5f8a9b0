using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Once the tutorial is finished, gives a random hero a request for a building or a prop every so often and
/// runs it: the hero walks to a free spot the camera sees, a tap on it there reveals the request, and the
/// asked object standing on the request's cells earns a snowgie. A request that ends otherwise (picked up,
/// dropped elsewhere, led away) is dropped and a new one comes later.
/// </summary>
public class QuestManager : MonoBehaviour
{
    #region Singleton Members
    public static QuestManager instance;
    #endregion

    #region Serialized Fields
    /// <summary>
    /// Seconds without a request before a hero takes a new one.
    /// </summary>
    public float timeBetweenRequests = 30f;
    /// <summary>
    /// The share of requests that ask for a building; the others ask for a prop.
    /// </summary>
    public float buildingRequestChance = 0.5f;
    #endregion

    #region Public Fields
    public QuestRequest currentRequest;
    #endregion

    private float timeUntilRequest;
    private bool heroMovingIn;

    #region Instance Methods
    private void Awake()
    {
        instance = this;
        timeUntilRequest = timeBetweenRequests;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private void Update()
    {
        if (!TutorialManager.instance.Finished)
        {
            return;
        }
        if (currentRequest == null)
        {
            timeUntilRequest -= Time.deltaTime;
            if (timeUntilRequest <= 0 && ProcessBuildStages.activeProcessBuild == null)
            {
                StartRequest();
            }
        }
        // While the hero moves into the building that completes the request, it is not counted as led
        // away from the quest point.
        else if (!(heroMovingIn && ProcessBuildStages.activeProcessBuild != null) && !currentRequest.HandleQuest())
        {
            if (currentRequest.finished)
            {
                // A prop has no build to spawn the reward, so it is spawned here.
                Vector3 spawnPoint = currentRequest.character.transform.position + Vector3.up;
                Complete();
                CharacterManager.instance.SpawnSnowgie(spawnPoint);
                MusicManager.Instance.PlayQuestStinger();
            }
            else
            {
                EndRequest();
            }
        }
    }

    /// <summary>
    /// A tap on the request's hero standing at the quest point reveals the request.
    /// </summary>
    public void CheckShowRequest(Character character)
    {
        if (currentRequest == null || !currentRequest.CanShow(character) || currentRequest.hasShownRequest)
        {
            return;
        }
        currentRequest.Show();
        if (currentRequest.hasShownRequest)
        {
            DialogueManager.instance.StopDialogue(DialogueManager.Type.MissionIdle);
            DialogueManager.instance.PlayDialogue(DialogueManager.Type.MissionRevealed, character.GetComponent<HeroCharacter>().dialogueType);
            ActivityManager.instance.HandleEvent(ActivityManager.EventType.RevealQuest);
        }
    }

    /// <summary>
    /// Asked at the character stage: whether the building completes the revealed request, in which case
    /// the request's hero moves in by itself.
    /// </summary>
    public bool CheckCompletion(GameObject building)
    {
        heroMovingIn = currentRequest != null && currentRequest.AvailableForCompletion() && currentRequest.Completes(building);
        return heroMovingIn;
    }

    /// <summary>
    /// Asked when a building is finished: whether it completes the revealed request, which earns a snowgie.
    /// </summary>
    public bool AttemptFinish(GameObject constructed)
    {
        if (currentRequest == null || !currentRequest.AvailableForCompletion() || !currentRequest.Completes(constructed))
        {
            return false;
        }
        Complete();
        return true;
    }
    #endregion

    #region Private Methods
    private void StartRequest()
    {
        timeUntilRequest = timeBetweenRequests;
        Character character = CharacterManager.instance.GetRandomCharacter();
        if (character == null)
        {
            return;
        }
        QuestRequest request = new QuestRequest(ChooseRequestPrefab(), character);
        // No free spot fits what was drawn; a later try may.
        if (request.gridLocations == null)
        {
            return;
        }
        currentRequest = request;
        DialogueManager.Type line = character.isFemale ? DialogueManager.Type.StartMissionFemale : DialogueManager.Type.StartMissionMale;
        DialogueManager.instance.PlayDialogue(line, character.GetComponent<HeroCharacter>().dialogueType);
        DialogueManager.instance.PlayDialogue(DialogueManager.Type.MissionIdle);
    }

    private GameObject ChooseRequestPrefab()
    {
        List<GameObject> buildings = new List<GameObject>();
        // Only what the player has: a group included by default or bought.
        foreach (GameObject option in CreationConfig.instance.creationOptions.Where(g => g.isDefaultIncluded || StoreManager.Instance.IsProductPurchased(g.iap)).SelectMany(g => g.unlockables))
        {
            if (option.GetComponent<ProcessGridObject>() != null)
            {
                buildings.Add(option);
            }
        }
        if (buildings.Count > 0 && Random.value < buildingRequestChance)
        {
            return buildings[Random.Range(0, buildings.Count)];
        }
        return TripleConfig.instance.GetRandomQuest();
    }

    private void Complete()
    {
        Character character = currentRequest.character;
        QuestAnalyticsHandler.RecordFinishedQuest(character, currentRequest.requestId);
        // Ended first, so that the hero let go from the quest point celebrates.
        EndRequest();
        ParticleManager.instance.QuestCompleted(character.transform.position);
        character.QuestCompleted();
    }

    private void EndRequest()
    {
        DialogueManager.instance.StopDialogue(DialogueManager.Type.MissionIdle);
        currentRequest.Cleanup();
        // The quest desire locks the hero's AI, and the quest point holds the hero; both let it go here.
        Character character = currentRequest.character;
        if (character != null && character.GetComponent<CharacterAI>().currentDesire == Desire.Type.Quest)
        {
            HeroCharacterAttachPoint home = character.GetComponent<HeroCharacter>().home;
            if (home != null && home.GetComponent<DesireSatisfier>() != null)
            {
                home.Release();
            }
            character.GetComponent<CharacterAI>().currentDesire = Desire.Type.Wander;
            character.GetComponent<CharacterAI>().DetermineTarget();
        }
        currentRequest = null;
        heroMovingIn = false;
        timeUntilRequest = timeBetweenRequests;
    }
    #endregion
}
