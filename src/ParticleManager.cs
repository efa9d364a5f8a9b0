/*
 * Spawns particle effects at a position with no rotation, using prefabs taken from ParticleConfig.
 * The pickup and location-highlight calls also initialise the spawned follower so it tracks its
 * target and removes itself afterwards. instance is set in Awake and cleared in OnDestroy, so
 * callers see null after the manager is gone.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour {

    public static ParticleManager instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    // called by Character when it is picked up
    public void PickupCharacter(Character character)
    {
        // The same prefab is used for character and preview pickups, so it must carry a
        // TouchableParticleFollower.
        GameObject spawnedPickup = Instantiate(ParticleConfig.instance.pickedUpCharacterPrefab, character.transform.position, Quaternion.identity);
        spawnedPickup.GetComponent<TouchableParticleFollower>().Init(character);
    }

    public void DropObject(Vector3 target)
    {
        Instantiate(ParticleConfig.instance.droppedPrefab, target, Quaternion.identity);
    }
    
    public void DestroyObject(Vector3 target)
    {
        Instantiate(ParticleConfig.instance.destroyedPrefab, target, Quaternion.identity);
    }

    public void PickupPreview(ITouchable touchable)
    {
        GameObject spawnedPickup = Instantiate(ParticleConfig.instance.pickedUpCharacterPrefab, touchable.GetTransform().position, Quaternion.identity);
        spawnedPickup.GetComponent<TouchableParticleFollower>().Init( touchable );
    }

    /// <summary>
    /// The spawned object is returned to the caller. ParticleGridHighlight later calls
    /// RemoveParticles on this highlight when it cleans up.
    /// </summary>
    public GameObject HighlightLocation(GridLocationHighlight highlight)
    {
        GameObject locationHighlight = Instantiate(ParticleConfig.instance.locationHighlightPrefab, highlight.transform.position, Quaternion.identity);
        locationHighlight.GetComponent<ParticleGridHighlight>().Init(highlight);

        return locationHighlight;
    }

    public void RewardReveal(Vector3 position)
    {
        Instantiate(ParticleConfig.instance.revealRewardPrefab, position, Quaternion.identity);
    }

    public void QuestCompleted(Vector3 position)
    {
        Instantiate(ParticleConfig.instance.questCompletedPrefab, position, Quaternion.identity);
    }
}
