using System.Linq;
using UnityEngine;

/// <summary>
/// The gameplay scene's characters: CharacterConfig and CharacterManager, a hero prefab for each hero type
/// (Sven can be ridden), the snowgie, the party, the wander satisfier over the whole map, and a spot to look
/// from and one to play on the ice. The satisfiers are triggers on the Character layer that the sensors check.
/// </summary>
public static partial class GameplayScene
{
    static partial void Characters()
    {
        GameObject party = Satisfier<PartyDesireSatisfier>(SceneKit.Prefab("Party", typeof(SphereCollider)), 1f, Desire.Type.Dance).gameObject;
        AudioClip clip = SceneKit.Clip("Character");
        SceneKit.Add<CharacterConfig>(managers, c =>
        {
            c.setupDesireIndicators = new DesireIndicator[0];
            c.userActionRange = 2f;
            c.anchorDistance = 2f;
            c.characterFloatHeight = 1f;
            c.maxHeroVelocity = c.maxSnowgieVelocity = 2f;
            c.touchColliderZoomScaling = AnimationCurve.Linear(0f, 1f, 1f, 1f);
            c.characterLayer = LayerMask.GetMask("Character");
            c.characterBounceLayers = LayerMask.GetMask("Building");
            c.partyPrefab = party;
            c.npcPrefab = CharacterPrefab("Snowgie", Character.Type.Snowgie, clip, Desire.Type.Wander, Desire.Type.Talk);
            c.npcSpawnClip = clip;
        });
        SceneKit.Add<CharacterManager>(managers);
        ParticleConfig particles = managers.GetComponent<ParticleConfig>();
        particles.enterWaterPrefab = particles.exitWaterPrefab = SceneKit.Prefab("Splash", typeof(ParticleSystem));
        Desire.Type[] social = { Desire.Type.Wander, Desire.Type.Talk, Desire.Type.Dance, Desire.Type.Look };
        managers.GetComponent<CreationConfig>().characterPrefabs = new[]
        {
            CharacterPrefab("Elsa", Character.Type.Elsa, clip, social.Concat(new[] { Desire.Type.Ice }).ToArray()),
            CharacterPrefab("Anna", Character.Type.Anna, clip, social.Concat(new[] { Desire.Type.Ride }).ToArray()),
            CharacterPrefab("Kristoff", Character.Type.Kristoff, clip, social.Concat(new[] { Desire.Type.Ride }).ToArray()),
            CharacterPrefab("Olaf", Character.Type.Olaf, clip, social.Concat(new[] { Desire.Type.Ice }).ToArray()),
            CharacterPrefab("Sven", Character.Type.Sven, clip, Desire.Type.Wander, Desire.Type.Talk, Desire.Type.Look),
        }.ToList();
        WanderGridDesireSatisfier wander = Satisfier<WanderGridDesireSatisfier>(SceneKit.Obj("Wander", new Vector3(2.5f, 0f, 4f), null, typeof(SphereCollider)), 20f, Desire.Type.Wander);
        wander.wanderDistance = 2f;
        wander.satisfactionRange = 0.3f;
        // On the ground, where a hero's feet are: their range is measured from there in three dimensions.
        Satisfier<DesireSatisfier>(SceneKit.Obj("Lookout", new Vector3(4.5f, 0f, 5.5f), null, typeof(SphereCollider)), 0.5f, Desire.Type.Look).satisfactionRange = 1f;
        Satisfier<DesireSatisfier>(SceneKit.Obj("IcePatch", new Vector3(1.5f, 0f, 6f), null, typeof(SphereCollider)), 0.5f, Desire.Type.Ice).satisfactionRange = 1f;
    }

    /// <summary>A satisfier of one desire on the object, whose sphere is a trigger of the given radius on the Character layer.</summary>
    static T Satisfier<T>(GameObject go, float radius, Desire.Type desire) where T : DesireSatisfier
    {
        go.layer = LayerMask.NameToLayer("Character");
        SphereCollider sphere = go.GetComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = radius;
        return SceneKit.Add<T>(go, s => s.setupDesires = new[] { new DesireSatiation(desire, 1f) });
    }

    /// <summary>
    /// A character prefab: a hero (the snowgie is a SnowgieCharacter) on the Character layer with one root
    /// collider (a CharacterController standing on its feet one unit below), its AI with its desires, pathfinding
    /// with a swim probe in front, animator, sensor and, for a hero, what others' desires find in it; a child model
    /// with the Animator, and a child touch trigger that the pointer hits.
    /// </summary>
    static GameObject CharacterPrefab(string name, Character.Type type, AudioClip clip, params Desire.Type[] desires)
    {
        bool snowgie = type == Character.Type.Snowgie;
        GameObject go = SceneKit.Prefab(name, typeof(CharacterController), typeof(Rigidbody));
        go.layer = LayerMask.NameToLayer("Character");
        go.GetComponent<CharacterController>().radius = 0.3f;
        go.GetComponent<CharacterController>().center = Vector3.up;
        go.GetComponent<Rigidbody>().drag = 2f;
        Character character = snowgie ? (Character)go.AddComponent<SnowgieCharacter>() : SceneKit.Add<HeroCharacter>(go, h =>
        {
            h.rideOffset = 1f;
            h.dialogueType = (DialogueManager.SubType)System.Enum.Parse(typeof(DialogueManager.SubType), name);
            h.isFemale = type == Character.Type.Elsa || type == Character.Type.Anna;
            h.mapSprite = SceneKit.Sprite(name);
        });
        character.characterType = type;
        character.isHero = !snowgie;
        character.placedBefore = snowgie;
        if (!snowgie)
        {
            SceneKit.Add<SaveableObject>(go, s => s.saveId = name);
            SceneKit.Add<PreviewObjectData>(go, d => { d.previewType = PreviewObjectData.PreviewType.Character; d.scale = 30f; });
        }
        GameObject model = Part("Model", go.transform, Vector3.zero);
        SceneKit.Add<Animator>(model, a => { a.defaultState = "Idle"; foreach (string state in new[] { "Land", "Wiggle", "Look", "Jump", "Talk", "DanceA", "DanceB", "DanceC", "Annoyed", "Oof", "Celebrate", "Laugh" }) a.stateLengths[state] = 1f; });
        SceneKit.Add<CharacterAI>(go, a => a.desires = desires);
        Transform swimFront = SceneKit.Obj("SwimFront", go.transform).transform;
        swimFront.localPosition = new Vector3(0f, 0f, 0.4f);
        SceneKit.Add<CharacterPathfinder>(go, p => { p.speed = character.defaultSpeed; p.sleepVelocity = 0.01f; p.swimFront = swimFront; });
        SceneKit.Add<CharacterAnimator>(go, a => { a.idleAnims = new[] { new CharacterAnimator.IdleAnimation { animName = "Idle" } }; a.waterEnterClip = a.waterExitClip = clip; a.swimOffset = -0.5f; });
        SceneKit.Add<CharacterSensor>(go, s => { s.layersToCheck = LayerMask.GetMask("Character"); s.sensorRange = 4f; });
        if (!snowgie)
        {
            SceneKit.Add<CharacterDesireSatisfier>(go, d => d.setupDesires = new[] { new DesireSatiation(Desire.Type.Talk, 1f) }.Concat(type == Character.Type.Sven ? new[] { new DesireSatiation(Desire.Type.Ride, 1f) } : new DesireSatiation[0]).ToArray());
        }
        go.AddComponent(snowgie ? typeof(SnowgieTouchHandler) : typeof(CharacterTouchHandler));
        if (type == Character.Type.Sven)
        {
            go.AddComponent<SvenRide>();
        }
        GameObject touch = SceneKit.Obj("TouchCollider", go.transform, typeof(SphereCollider), typeof(TouchCollider));
        touch.GetComponent<SphereCollider>().isTrigger = true;
        touch.layer = LayerMask.NameToLayer("Touch");
        touch.transform.localPosition = Vector3.up;
        return go;
    }
}
