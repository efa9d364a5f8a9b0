using System.Linq;
using UnityEngine;

/// <summary>
/// The gameplay scene's characters: CharacterConfig and CharacterManager, a hero prefab for each hero type
/// (Sven can be ridden), the snowgie, the party and the wander spots.
/// </summary>
public static partial class GameplayScene
{
    static partial void Characters()
    {
        GameObject party = SceneKit.Prefab("Party", typeof(SphereCollider));
        SceneKit.Add<PartyDesireSatisfier>(party, d => d.setupDesires = new[] { new DesireSatiation(Desire.Type.Dance, 1f) });
        SceneKit.Add<CharacterConfig>(managers, c =>
        {
            c.setupDesireIndicators = new DesireIndicator[0];
            c.characterFloatHeight = 1f;
            c.maxHeroVelocity = c.maxSnowgieVelocity = 2f;
            c.touchColliderZoomScaling = AnimationCurve.Linear(0f, 1f, 1f, 1f);
            c.characterLayer = LayerMask.GetMask("Character");
            c.characterBounceLayers = LayerMask.GetMask("Building");
            c.partyPrefab = party;
            c.npcPrefab = CharacterPrefab("Snowgie", Character.Type.Snowgie);
        });
        SceneKit.Add<CharacterManager>(managers);
        managers.GetComponent<CreationConfig>().characterPrefabs = new[] { Character.Type.Elsa, Character.Type.Anna, Character.Type.Kristoff, Character.Type.Olaf, Character.Type.Sven }
            .Select(type => CharacterPrefab(type.ToString(), type)).ToList();
        SceneKit.Add<WanderGridDesireSatisfier>(SceneKit.Obj("Wander", new Vector3(2.5f, 0f, 4f), null, typeof(SphereCollider)), w => { w.wanderDistance = 2f; w.setupDesires = new[] { new DesireSatiation(Desire.Type.Wander, 1f) }; });
    }

    /// <summary>
    /// A character prefab: a hero (the snowgie is a SnowgieCharacter) on the Character layer with one root
    /// collider, its AI, pathfinding, animator, sensor and desires, a child model with the Animator, and a
    /// child touch collider that the pointer hits.
    /// </summary>
    static GameObject CharacterPrefab(string name, Character.Type type)
    {
        bool snowgie = type == Character.Type.Snowgie;
        GameObject go = SceneKit.Prefab(name, typeof(CharacterController), typeof(Rigidbody));
        go.layer = LayerMask.NameToLayer("Character");
        go.GetComponent<CharacterController>().center = Vector3.up;
        Character character = snowgie ? (Character)go.AddComponent<SnowgieCharacter>() : SceneKit.Add<HeroCharacter>(go, h => { h.rideOffset = 1f; h.dialogueType = (DialogueManager.SubType)System.Enum.Parse(typeof(DialogueManager.SubType), name); });
        character.characterType = type;
        character.isHero = !snowgie;
        character.isFemale = type == Character.Type.Elsa || type == Character.Type.Anna;
        if (!snowgie)
        {
            SceneKit.Add<SaveableObject>(go, s => s.saveId = name);
            SceneKit.Add<PreviewObjectData>(go, d => { d.previewType = PreviewObjectData.PreviewType.Character; d.scale = 30f; });
        }
        GameObject model = Part("Model", go.transform, Vector3.zero);
        SceneKit.Add<Animator>(model, a => { a.defaultState = "Idle"; foreach (string state in new[] { "Land", "Wiggle", "Look", "Jump", "Talk", "Dance" }) a.stateLengths[state] = 1f; });
        SceneKit.Add<CameraTransformParameters>(go, c => { c.cameraTransform = new Vector3(0f, 4f, -5f); c.cameraFocusOffset = Vector3.up; c.followSpeed = 2f; });
        SceneKit.Add<CharacterAI>(go, a => a.desires = new[] { Desire.Type.Wander });
        SceneKit.Add<CharacterPathfinder>(go, p => p.sleepVelocity = 0.01f);
        SceneKit.Add<CharacterAnimator>(go, a => a.idleAnims = new[] { new CharacterAnimator.IdleAnimation { animName = "Idle" } });
        SceneKit.Add<CharacterSensor>(go, s => s.layersToCheck = LayerMask.GetMask("Character"));
        SceneKit.Add<CharacterDesireSatisfier>(go, d => d.setupDesires = new[] { new DesireSatiation(Desire.Type.Talk, 1f) }.Concat(type == Character.Type.Sven ? new[] { new DesireSatiation(Desire.Type.Ride, 1f) } : new DesireSatiation[0]).ToArray());
        go.AddComponent(snowgie ? typeof(SnowgieTouchHandler) : typeof(CharacterTouchHandler));
        if (type == Character.Type.Sven)
        {
            go.AddComponent<SvenRide>();
        }
        GameObject touch = SceneKit.Obj("TouchCollider", go.transform, typeof(SphereCollider), typeof(TouchCollider));
        touch.layer = LayerMask.NameToLayer("Touch");
        touch.transform.localPosition = Vector3.up;
        return go;
    }
}
