/*
 * Turns AI decisions, movement and water state into Animator clips and sounds.
 * PlayAnimationForDesire first filters out swimmers, heroes with a home, and Sven riders with no
 * target, then starts a coroutine. That coroutine plays the clip for the desire and calls
 * CharacterAI.DetermineTarget so that planning resumes. Update copies the pathfinder's movement
 * into the Walk and Idle bools every frame. Reactions such as Oof, Celebrate and Drop pause or
 * reset the AI, play a clip and re-plan after a fixed delay. SetSwimming acts only when the
 * swimming state changes, toggling the DesireSatisfier, the touch collider and the model's height.
 */
using UnityEngine;
using System.Collections;

public class CharacterAnimator : MonoBehaviour {

  public enum AnimationState {
    Walking, Idling, Talking, Looking, Dancing, Questing, RidingSven
  }

  public AudioClip waterEnterClip;
  public AudioClip waterExitClip;

  [System.Serializable]
  public class IdleAnimation {
    public string animName;
    public AudioClip audioClip;
  }

  public IdleAnimation[] idleAnims;

  AudioSource audio;
  public float minimumIdleTime;
  public float swimOffset;

  Animator animator;
  Character character;
  CharacterPathfinder pathfinder;

  public AnimationState animationState;

  Character.State characterState;

  bool handlingAnimation;
  /// <summary>
  /// Resting local height of the animated model, saved in Awake and restored in StopSwimming.
  /// </summary>
  float baseOffset;

  public bool swimming;

  AudioClip previousAudioClip;

  void Awake() {
    animator = GetComponentInChildren<Animator>();
    character = GetComponentInChildren<Character>();
    pathfinder = GetComponentInChildren<CharacterPathfinder>();
    animationState = AnimationState.Idling;
    audio = gameObject.AddComponent<AudioSource>();
    audio.volume = MusicManager.Instance.volume;
    baseOffset = animator.transform.localPosition.y;
  }

  void Start() {
    // Replaces the music volume set in Awake with the sound-effect volume.
    audio.volume = SoundManager.instance.volume;
  }
  
  public void PlayAnimationForDesire(Desire.Type desire, DesireSatisfier target) {
    if (swimming) {
      return;
    }
    
    if (GetComponent<HeroCharacter>() != null && GetComponent<HeroCharacter>().home != null) { // if he's a hero and has a home
      return;
    }

    // A Sven carrying a rider ignores reactions that have no target.
    if (target == null && GetComponent<SvenRide>() != null && GetComponent<SvenRide>().rider != null) {
      return;
    }

    // A character parented under a SvenRide, that is the rider, ignores reactions that have no
    // target.
    if (target == null && transform.parent != null && transform.parent.GetComponent<SvenRide>() != null) {
      return;
    }

     // Only reactions, which have a null target, overwrite the AI's desire; arrivals keep the
     // desire that was already chosen.
     if (target == null) {
      GetComponent<CharacterAI>().currentDesire = desire;
    }
    
    StartCoroutine(PlayAnimation(desire, target));
  }

  public void PlaySound(AudioClip clipToPlay) {
    // Sound plays only when the main camera is zoomed in below a field of view of 25 and can see
    // this position.
    if(Camera.main.fieldOfView < 25 && CameraHelper.CanSeeQuick(transform.position, Camera.main)){
      // A clip that repeats the previous one is suppressed only for a hero that has a home; every
      // other character replays it.
      if(clipToPlay != previousAudioClip || GetComponent<HeroCharacter>() == null || GetComponent<HeroCharacter>().home == null){
        audio.clip = clipToPlay;
        audio.Play();
        previousAudioClip = clipToPlay;
      }
    }
  }

  IEnumerator PlayAnimation(Desire.Type desire, DesireSatisfier target) {
    if (desire == Desire.Type.Dance) {
      Debug.Log(gameObject.name + " is Dancing");
      StartCoroutine(Dance());
      yield break;
    }
    if (desire == Desire.Type.Talk) {
      Debug.Log(gameObject.name + " is Talking");
      StartCoroutine(Talk());
      yield break;
    }
    if (desire == Desire.Type.Look) {
      animator.Play("Look");
    } else if (desire == Desire.Type.Ice) {
        animator.Play("Jump");
    } else if (desire == Desire.Type.Wander) {
      // Integer Random.Range excludes the upper bound, so any entry of idleAnims can be chosen;
      // the array must not be empty.
      IdleAnimation idleAnim = idleAnims[Random.Range(0, idleAnims.Length)];
      animator.Play(idleAnim.animName);
    } else if (desire == Desire.Type.Ride && target != null && target.GetComponent<SvenRide>() != null && target.GetComponent<SvenRide>().rider == null && target.GetComponent<CharacterAI>().currentDesire != Desire.Type.Quest && target.GetComponent<HeroCharacter>().home == null && !target.GetComponent<HeroCharacter>().pickedUp) {
      GetComponent<CharacterAI>().DetermineTarget();
      target.GetComponent<CharacterAI>().OverrideDesireAndWait();
      target.GetComponent<SvenRide>().SetRider(gameObject);
      animator.Play("RideSven");
      yield break;
    }
    // Look, Ice, Wander, a failed Ride and any other desire all play their clip, if they have one,
    // and re-plan at once.
    GetComponent<CharacterAI>().DetermineTarget();
    yield return null;
  }

  public void Drop() {
    if (GetComponent<DesireSatisfier>() != null) {
      GetComponent<DesireSatisfier>().enabled = true;
    }
    // Re-enables the satisfier that Wiggle turned off.
    StartCoroutine(PlayLand());
  }

  IEnumerator PlayLand() {
    animator.Play("Land");
    yield return new WaitForSeconds(1f);
    CharacterAI ai = GetComponent<CharacterAI>();
    // Forcing Wander first clears any Quest, so DetermineTarget does not return early.
    ai.currentDesire = Desire.Type.Wander;
    ai.DetermineTarget();
  }

  IEnumerator Dance() {
    string[] danceAnims = new string[] {"DanceA", "DanceB", "DanceC"};
    animator.Play(danceAnims[Random.Range(0, danceAnims.Length)]);
    GetComponent<CharacterAI>().DetermineTarget();
    yield return null;
  }

  IEnumerator Talk() {
    animator.Play("Talk");
    GetComponent<CharacterAI>().DetermineTarget();
    yield return null;
  }

  void Update() {
    if (animator != null) {
      animator.SetBool("Walk", pathfinder.MovedLastFrame());
      // Both bools come from the same movement check, so exactly one of them is true in each
      // frame.
      animator.SetBool("Idle", !pathfinder.MovedLastFrame());
    }

    if (!handlingAnimation) {
      SetWalking(pathfinder.MovedLastFrame());
    }
  }

  public void ChangeState(Character.State newState) {
    Debug.Log("This ChangeState() shouldn't be used anymore");

  }

  void SetWalking(bool isWalking) {
    // This only enters Walking and never switches animationState away from it.
    if (isWalking && character.state == Character.State.Walking) {
      animationState = AnimationState.Walking;
    }
  }

  public void PlayQuestIdle() {
    animator.Play("Quest");
  }

  /// <summary>
  /// Disabling the satisfier keeps this character from being chosen as a target until Drop or
  /// StopSwimming turns it back on.
  /// </summary>
  public void Wiggle() {
    if (GetComponent<DesireSatisfier>() != null) {
      GetComponent<DesireSatisfier>().enabled = false;
    }
    animator.Play("Wiggle");
  }
  
  public void Celebrate() {
    StartCoroutine(PlayCelebration());
  }

  public void Oof() {
    StartCoroutine(PlayOof());
  }
  
  public void Slide() {
    animator.Play("Slide");
  }

  IEnumerator PlayOof(){
    // A Sven carrying a rider, or a character on a Quest, ignores bumps.
    if(GetComponent<SvenRide>() != null && GetComponent<SvenRide>().rider != null)
      yield break;
    CharacterAI ai = GetComponent<CharacterAI>();
    if (ai.currentDesire == Desire.Type.Quest) {
      yield break;
    }
    ai.OverrideDesireAndWait();
    // Snowgies play Oof and every other character plays Annoyed, then the AI re-plans after 1.5
    // seconds.
    if(GetComponent<SnowgieCharacter>()!=null)
      animator.Play("Oof");
    else
      animator.Play("Annoyed");
    yield return new WaitForSeconds(1.5f);
    ai.DetermineTarget();
  }

  IEnumerator PlayCelebration(){
    CharacterAI ai = GetComponent<CharacterAI>();
    // Set before OverrideDesireAndWait so that a questing character still drops its target instead
    // of hitting the Quest guard.
    ai.currentDesire = Desire.Type.Wander;
    ai.OverrideDesireAndWait();
    Debug.Log("This character is celebrating!");
    animator.Play("Celebrate");
    yield return new WaitForSeconds(3f);
    ai.DetermineTarget();
  }

  public void PlayAttachmentAnimation(string animName) {
    animator.Play(animName);
  }

  /// <summary>
  /// Acts only on a change of state, so repeating the same value does nothing.
  /// </summary>
  public void SetSwimming(bool swimmingNow) {
    if (swimming == true && swimmingNow == false) {
      StopSwimming();
    } else if (swimming == false && swimmingNow == true) {
      StartSwimming();
    }
  }

  void StopSwimming() {
    if (GetComponent<DesireSatisfier>() != null) {
      GetComponent<DesireSatisfier>().enabled = true;
    }
    PlaySound(waterExitClip);
    animator.Play("Idle");
    Vector3 pos = animator.transform.localPosition;
    pos.y = baseOffset;
    animator.transform.localPosition = pos;
    swimming = false;
    // The touch collider stays off while swimming and comes back on here.
    GetComponentInChildren<TouchCollider>().GetComponent<Collider>().enabled = true;
    Instantiate(ParticleConfig.instance.exitWaterPrefab, animator.transform.position, ParticleConfig.instance.exitWaterPrefab.transform.rotation);
  }

  void StartSwimming() {
    if (GetComponent<DesireSatisfier>() != null) {
      GetComponent<DesireSatisfier>().enabled = false;
    }
    PlaySound(waterEnterClip);
    animator.Play("Swim");
    Vector3 pos = animator.transform.localPosition;
    // Moves the model down to swimOffset while it is in water.
    pos.y = swimOffset;
    animator.transform.localPosition = pos;
    swimming = true;
    GetComponentInChildren<TouchCollider>().GetComponent<Collider>().enabled = false;
    Instantiate(ParticleConfig.instance.enterWaterPrefab, animator.transform.position, ParticleConfig.instance.enterWaterPrefab.transform.rotation);
  }

}
