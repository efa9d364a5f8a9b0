/*
 * Keeps a static instance holding one Character per Character.Type, and switches character
 * GameObjects between a live state and a decoration state. SetupCharacterForDecoration disables
 * every MonoBehaviour, removes the touch handler and Rigidbody, and stores the Rigidbody's
 * constraints in a static field. EnableCharacter re-enables the behaviours, adds a new Rigidbody
 * with those stored constraints and registers the object. AddCharacter and SpawnSnowgie both
 * multiply local scale by characterScale.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    public static CharacterManager instance;
    public static float characterScale = 1f;

    /// <summary>
    /// Shared by all objects: it holds the constraints of the Rigidbody most recently removed by
    /// SetupCharacterForDecoration.
    /// </summary>
    private static RigidbodyConstraints constraints;

    public Dictionary<Character.Type, Character> characterDict = new Dictionary<Character.Type, Character>();

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void AddCharacter(Character character)
    {
        // One character per type: a newcomer replaces the stored one and the old GameObject is
        // destroyed, unless the stored one is this character.
        if (characterDict.ContainsKey(character.characterType))
        {
            if (characterDict[character.characterType] != character)
            {
                Destroy(characterDict[character.characterType].gameObject);
            }
            characterDict[character.characterType] = character;
        }
        else
        {
            characterDict.Add(character.characterType, character);
        }

        // The scale is multiplied on each call, so adding the same character twice with
        // characterScale 2 turns a scale of 1 into 2 and then into 4.
        character.transform.localScale = character.transform.localScale * characterScale;
    }

    public Character GetRandomCharacter()
    {
        Character[] characters = characterDict.Values.ToArray();
        if (characters.Length == 0)
        {
            return null;
        }

        // The int overload of Random.Range excludes its max, so with 3 characters the index is 0,
        // 1 or 2.
        return characters[Random.Range(0, characters.Length)];
    }

    /// <summary>
    /// If bounds are within camera frustum
    /// </summary>
    public bool IsPositionVisible(Bounds bounds)
    {
        Plane[] frustumPlanes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        return GeometryUtility.TestPlanesAABB(frustumPlanes, bounds);
    }

    public static void EnableCharacter(GameObject obj, ProcessGridObject toAttach = null)
    {
        List<MonoBehaviour> behaviours = obj.GetComponents<MonoBehaviour>().ToList();
        for (int i = 0; i < behaviours.Count; i++)
        {
            behaviours[i].enabled = true;
        }

        obj.AddComponent<CharacterTouchHandler>();
        obj.AddComponent<Rigidbody>();

        // If SetupCharacterForDecoration has not run yet, this is the enum default,
        // RigidbodyConstraints.None.
        obj.GetComponent<Rigidbody>().constraints = constraints;
        obj.GetComponent<Character>().SetAvailableForDrag();
        obj.GetComponent<HeroCharacter>().AttachToGridObject(toAttach);
        // Relies on the static instance, so a CharacterManager must already have run Awake.
        instance.AddCharacter(obj.GetComponent<HeroCharacter>());
    }

    public static void SetupCharacterForDecoration(GameObject obj)
    {
        List<MonoBehaviour> behaviours = obj.GetComponents<MonoBehaviour>().ToList();
        for (int i = 0; i < behaviours.Count; i++)
        {
            behaviours[i].enabled = false;
        }

        Destroy(obj.GetComponent<CharacterTouchHandler>());
        // Saved so that EnableCharacter can put the same constraints on the Rigidbody it adds
        // later.
        constraints = obj.GetComponent<Rigidbody>().constraints;
        Destroy(obj.GetComponent<Rigidbody>());

        obj.AddComponent<DecorationTouchHandler>();
        obj.AddComponent<Decoration>();
        obj.AddComponent<RotateTowardsCamera>();

        obj.GetComponent<Decoration>().Init(PreviewObjectData.PreviewType.Character);
    }

    public void SpawnSnowgie(Vector3 position)
    {
        // Nothing spawns until the tutorial has finished.
        if (TutorialManager.instance.Finished)
        {
            GameObject npc = Instantiate(CharacterConfig.instance.npcPrefab, position, Quaternion.identity);

            // The impulse is 5 upward, plus a random amount of up to 5 in either direction along x
            // and along z.
            npc.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-1f, 1f), 1, Random.Range(-1f, 1f)) * 5f, ForceMode.Impulse);

            SoundManager.instance.PlaySound(CharacterConfig.instance.npcSpawnClip, 1f);

            npc.transform.localScale = npc.transform.localScale * characterScale;

            DialogueManager.instance.PlayDialogue(DialogueManager.Type.SnowgieAward, DialogueManager.SubType.None);
        }
    }
}
