/*
 * Makes a character draggable and drives its desire-based behaviour. While pickedUp, Update pins
 * it to the target set by SetMoveTarget and FixedUpdate pulls its rigidbody toward that same
 * target. ChangeDesire swaps the current DesireSatisfier, picks the pathfinder speed and derives
 * the animation state, and a quest satisfier blocks further changes. Pickup turns off gravity,
 * pathfinding and AI, and Drop turns them back on and clamps the velocity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Character : MovableObject
{
    // Character Instantiation
    public bool isHero = true;

    // Character AI/DesireSatisfying
    public const float FREQUENCY_OF_REQUEST = 10.0f;
    public const float OFF_GROUND_HEIGHT = 0.3f;
    public Type characterType;
    public State state;
    public Desire.Type currentDesire;
    /// <summary>
    /// The current satisfier; null means Idle. While it holds a Quest desire, ChangeDesire ignores
    /// every new satisfier.
    /// </summary>
    public DesireSatisfier satisfactionGenerator;
    /// <summary>
    /// Set by SetAvailableForDrag; Update moves a held character only once this is true.
    /// </summary>
    public bool placedBefore;
    public bool isFemale;
    
    // Movement Info
    CharacterPathfinder pathfinder;
    /// <summary>
    /// Gain in FixedUpdate: drag velocity grows with both this value and the distance to target.
    /// </summary>
    public float dragSpeed = 2f;
    /// <summary>
    /// ChangeDesire gives the pathfinder defaultSpeed for ordinary or null satisfiers and
    /// questSpeed for a quest satisfier.
    /// </summary>
    public float defaultSpeed = 0.03f;
    public float questSpeed = 0.05f;
    
    /// <summary>
    /// These start as empty delegates, so Pickup can invoke OnPickedUp without a null check.
    /// </summary>
    public System.Action OnPickedUp = () => { };
    public System.Action OnDropped = () => { };


    float timeUntilRequestDesire = 0;

    Vector3 target;
    bool jumping = false;

    public enum State {
        Walking,
        Talking,
        Working,
        Looking,
        Eating,
        Idle,
        Playing,
        Running,
        Dancing,
        Questing,
        Riding,
        Galloping
    }

    public enum Type {
        Elsa,
        Snowgie,
        Anna,
        Kristoff,
        Olaf,
        Sven
    }

    CharacterAnimator characterAnimator;


    void Awake()
    {
        characterAnimator = GetComponentInChildren<CharacterAnimator>();
        pathfinder = GetComponentInChildren<CharacterPathfinder>();
        gameObject.AddComponent<CharacterAnalyticsHandler>();
    }

    void Update()
    {
        if (!pickedUp)
        {
            return;
        }

        // The edge value comes from the mouse position scaled by screenRes and is handed to the
        // camera controller.
        if (pickedUp && placedBefore && Input.GetMouseButton(0))
        {

            float edge =
                CameraHelper.AtEdgeOfScreen(Input.mousePosition * CreateMainCameraRT.screenRes);
            MainCameraController.instance.MoveTowards(gameObject, edge);

            GetComponentInChildren<Animator>().SetFloat("speed", 0);


            // Over an occupied grid cell the character sits exactly at target; otherwise it hovers
            // two units above it.
            if (!CheckOverObject())
            {
                transform.position = target + (Vector3.up * 2);
            }
            else
            {
                transform.position = target;
            }


        }
    }

    void FixedUpdate()
    {
        if (pickedUp && Input.GetMouseButton(0))
        {
            LookAtCamera();
            bool overObject = CheckOverObject();

            if (!overObject)
            {
                // targetDir.normalized times the distance is just targetDir, so speed is
                // proportional to distance. At 5 units away, with dragSpeed 2 and a 0.02 s step,
                // the speed is 0.2. Over an occupied cell no velocity is set here.
                Vector3 targetDir = target - transform.position;
                Vector3 velocity = targetDir.normalized * Vector3.Distance(target, transform.position) *
                                   dragSpeed * Time.fixedDeltaTime;
                GetComponentInChildren<Rigidbody>().velocity = velocity;
            }
        }
    }

    public void LookAtCamera()
    {
        Vector3 cameraPos = Camera.main.transform.position;
        // Flattening the camera position to the character's height makes LookAt turn the character
        // only around the vertical axis.
        cameraPos.y = transform.position.y;
        transform.LookAt(cameraPos);
    }

    /// <summary>
    /// Returns true only when a cell is under the touch, IsAvailable is true and the cell has an
    /// Occupier. Every other case gives false.
    /// </summary>
    bool CheckOverObject()
    {
        GridLocation grid = TouchManager.instance.GetGridLocation();
        
        if(grid == null)
        {
            return false;
        }
        
        if(grid.IsAvailable())
        {
            if(grid.Occupier == null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Needs a touched cell with an Occupier. It uses the occupier's attach point if there is one,
    /// else the top of the collider bounds plus 10% of the half-height: center y 1 and extents y
    /// 0.5 give 1.55.
    /// </summary>
    Vector3 GetHoverPosition()
    {
        GridLocation grid = TouchManager.instance.GetGridLocation();
        HeroCharacterAttachPoint attachPoint = grid.Occupier.GetComponentInChildren<HeroCharacterAttachPoint>();
        if (attachPoint == null)
        {
            Bounds bounds = grid.Occupier.GetComponentInChildren<Collider>().bounds;
            return bounds.center + bounds.extents.y * Vector3.up * 1.1f;
        }
        return attachPoint.transform.position;
    }

    public void SetMoveTarget(Vector3 target)
    {
        this.target = target;
    }

    public bool CanInteractWith(DesireSatisfier satisfier)
    {
        // The checks short-circuit in order, so a null satisfier never reaches the area or facing
        // tests. The facing check uses a tolerance of 20.
        return (satisfier != null &&
                state != State.Walking &&
                state != State.Running &&
                satisfier.WithinSatisfactionArea(this) &&
                pathfinder.CheckFacing((satisfier.transform.position - transform.position).normalized, 20));
    }

    public IEnumerator ZoomOnCharacter ()
    {
        // The camera follows the character for three seconds and is then released, but only when
        // no build process is active and destruction mode is off.
        if (ProcessBuildStages.activeProcessBuild == null && !DestructionManager.instance.destructionMode)
        {
            MainCameraController.instance.SetFollowParameters(GetComponent<CameraTransformParameters>(), false);
            yield return new WaitForSeconds(3f);            
            MainCameraController.instance.SetFollowParameters(null, true);
        }
    }

    public void ChangeDesire(DesireSatisfier newSat, bool userSet = false)
    {
        // A character whose satisfier is a quest keeps it, and every change request is dropped.
        if (satisfactionGenerator != null && satisfactionGenerator.HasDesire(Desire.Type.Quest))
        {
            return;
        }

        // Taking a quest releases the hero's home and switches to quest speed.
        if(newSat != null && newSat.HasDesire(Desire.Type.Quest))
        {
            Debug.Log("Free character for questing");
            HeroCharacter hero = GetComponent<HeroCharacter>();
            if(hero.home != null)
            hero.home.Release();
            GetComponent<CharacterPathfinder>().speed = questSpeed;
        }
        //they no longer are a quester if so
        else
        {
            GetComponent<CharacterPathfinder>().speed = defaultSpeed;
        }

        //cause we don't want to mistakingly think we have wandered
        WanderGridDesireSatisfier.instance.ResetCharacter(this);

        // The satisfier is stored before DetermineState reads it. The pathfinder target is set
        // last, and only for a non-null satisfier.
        satisfactionGenerator = newSat;
        if (userSet)
        {
        GetComponent<CharacterAI>().userSetSatisfier = newSat;
        }
        DetermineState();
        if (newSat != null)
        {
            pathfinder.SetTarget(newSat);
        }
    }

    void DetermineState()
    {
        // ChangeState runs only on a real change, so the animator is not re-triggered for the same
        // state.
        State newState = State.Idle;
        if (satisfactionGenerator != null)
            newState = satisfactionGenerator.DetermineReactionState(this);
        if (state != newState)
        {
            ChangeState(newState);
        }
    }

    void ChangeState(State newState)
    {
        characterAnimator.ChangeState(newState);
        state = newState;
    }

    public override void Pickup()
    {
        // The effects, sound, wiggle and OnPickedUp fire only on the first call while held. The
        // shutdown below runs on every call.
        if (!pickedUp)
        {
            pickedUp = true;
            ParticleManager.instance.PickupCharacter(this);
            SoundManager.instance.PlaySound(SoundConfig.instance.pickupCharacterSound, 1f);
            GetComponentInChildren<CharacterAnimator>().Wiggle();
            OnPickedUp();
        }

        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<CharacterPathfinder>().enabled = false;
        GetComponent<CharacterAI>().enabled = false;
        HeroCharacter hero = GetComponent<HeroCharacter>();
        // Picking up a hero mid-quest releases the satisfier's attach point. After the tutorial,
        // it also destroys the satisfier and cancels the current request.
        if (hero && satisfactionGenerator != null && satisfactionGenerator.HasDesire(Desire.Type.Quest))
        {
            HeroCharacterAttachPoint attachPoint = satisfactionGenerator.GetComponent<HeroCharacterAttachPoint>();
            if (attachPoint)
            {
                attachPoint.Release();
            }
            if(TutorialManager.instance.Finished)
            {
                Destroy(satisfactionGenerator.gameObject);
                gameObject.GetComponentInChildren<Animator>().Play("Wiggle");
                if(QuestManager.instance.currentRequest != null)
                {
                    QuestManager.instance.currentRequest.cancelled = true;
                }
            }
        }
        // The character's own satisfier stays unavailable while it is held, and Drop makes it
        // available again.
        if(GetComponent<DesireSatisfier>() != null)
        {
            GetComponent<DesireSatisfier>().available = false;
        }
    }

    public override void Drop()
    {
        base.Drop();

        WanderGridDesireSatisfier.instance.ResetCharacter(this);

        GetComponent<CharacterPathfinder>().enabled = true;
        CharacterAI ai = GetComponent<CharacterAI>();
        ai.enabled = true;
        // Dropping the character that a quest request belongs to cancels that request, but only
        // after the tutorial is finished.
        if(QuestManager.instance.currentRequest != null && QuestManager.instance.currentRequest.character == this && TutorialManager.instance.Finished)
        {
            QuestManager.instance.currentRequest.cancelled = true;
        }
        GetComponent<CharacterAnimator>().Drop();
        SoundManager.instance.PlaySound(SoundConfig.instance.dropCharacterSound, 1f);
        Debug.Log("dropped");
        ClampCharacterVelocity();
        
        PreviewManager.instance.CheckFinishedPreview(gameObject);
        if(GetComponent<DesireSatisfier>() != null)
        {
            GetComponent<DesireSatisfier>().available = true;
        }
    }
    
    /// <summary>
    /// Caps speed at GetMaxVelocity and keeps the direction. With the base limit of 0, a body
    /// moving at speed 3 ends up at rest. Overriding GetMaxVelocity changes the cap.
    /// </summary>
    protected virtual void ClampCharacterVelocity()
    {
        Rigidbody rb = GetComponentInChildren<Rigidbody>();
        if (rb == null)
        {
            return;
        }

        if (rb.velocity.magnitude > GetMaxVelocity())
        {
            rb.velocity = rb.velocity.normalized * GetMaxVelocity();
        }
    }
    protected virtual float GetMaxVelocity()
    {
        return 0.0f;
    }

    public void SetAvailableForDrag()
    {
        placedBefore = true;
    }

    /// <summary>
    /// come and celebrate with HIM
    /// </summary>
    public void QuestCompleted()
    {
        StartCoroutine(ZoomOnCharacter());
        characterAnimator.Celebrate();
    }

    public void OverrideAI(bool useOverride)
    {
        // True turns off the collider, physics, AI, pathfinding, animation, the satisfier and this
        // component's own updates. False turns them back on and sets state to Idle directly,
        // without calling ChangeState.
        GetComponent<Collider>().enabled = !useOverride;
        GetComponent<Rigidbody>().isKinematic = useOverride;
        GetComponent<CharacterAI>().enabled = !useOverride;
        GetComponent<CharacterPathfinder>().enabled = !useOverride;
        GetComponent<CharacterAnimator>().enabled = !useOverride;
        GetComponent<CharacterDesireSatisfier>().enabled = !useOverride;
        enabled = !useOverride;

        if (!useOverride)
        {
            state = State.Idle;
            GetComponentInChildren<Animator>().Play("Idle");
        }
            
    }
}
