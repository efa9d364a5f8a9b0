using UnityEngine;
using System.Collections;

/// <summary>
/// Small creature that pesters one hero at a time, bumps into characters and buildings, and is
/// knocked away by explosions.
/// </summary>
public class SnowgieCharacter : Character
{
    #region serialized fields
    public float anchorDistance = 1.0f;
    public float rotateSpeed = 25.0f;
    #endregion

    #region member fields
    private HeroCharacter targetHero;
    private GameObject previousCollision;
    #endregion

    #region public methods
    /// <summary>
    /// Ignored while a hero is already being bothered, so only one BotherHero coroutine runs at a
    /// time.
    /// </summary>
    public void Bother(HeroCharacter hero)
    {
        if(targetHero == null)
            StartCoroutine(BotherHero(hero));
    }
    public void SufferExplosion(DestructibleObject exploding)
    {
        // Clearing the target ends the BotherHero loop on its next frame.
        targetHero = null;
        Vector3 dir = (transform.position - exploding.transform.position).normalized;
        // Adding up to the unit direction lifts the push, so the impulse is up to about 1.41 times
        // explosionForce.
        dir += Vector3.up;
        dir *= DestructionManager.instance.explosionForce;
        GetComponent<Rigidbody>().AddForce(dir, ForceMode.Impulse);
    }
    #endregion

    #region member methods
    private void HandleBother(float bounceY)
    {
        // Measured on the ground plane so that the hero's and snowgie's heights do not affect the
        // orbit radius.
        Vector3 dir = Grounded(transform.position) - Grounded(targetHero.transform.position);
        
        // Holds the snowgie exactly anchorDistance from the hero, plus a bounce height. If both
        // stand on the same spot, the normalized direction is zero and it sits on the hero.
        transform.position = Grounded(targetHero.transform.position) + Grounded(dir).normalized * anchorDistance + Vector3.up * bounceY;
        // RotateAround takes degrees, so rotateSpeed 25 orbits 25 degrees per second.
        transform.RotateAround(targetHero.transform.position, Vector3.up, Time.deltaTime * rotateSpeed);
    }
    private void EnableCharacterIntelligence(bool toEnable)
    {
        GetComponent<CharacterAI>().enabled = toEnable;
        GetComponent<Character>().enabled = toEnable;
        GetComponent<CharacterPathfinder>().enabled = toEnable;
    }
    private Vector3 Grounded(Vector3 v)
    {
        return new Vector3(v.x, 0.0f, v.z);
    }

    #endregion

    #region coroutines
    private IEnumerator BotherHero(HeroCharacter hero)
    {
        targetHero = hero;
        float time = 0.0f;

        if (CameraHelper.CanSeeQuick(transform.position, MainCameraController.instance.cam))
            DialogueManager.instance.PlayDialogue(DialogueManager.Type.SnowgieBother, DialogueManager.SubType.None);
        // The AI is off while the snowgie orbits the hero. The loop ends when the hero is gone or
        // no longer available to irritate, when the target is cleared, or when the snowgie is
        // picked up. The AI components are then re-enabled.
        EnableCharacterIntelligence(false);
        while(targetHero != null && targetHero.AvailableToIrritate() && !pickedUp)
        {
            // Hops up to a quarter unit, twice a second, as it circles.
            time += Time.deltaTime;
            HandleBother(Mathf.PingPong(time, 0.25f));

            // A taunt starts only from idle and within 2 units, so a taunt already playing is not
            // restarted every frame. The state is read from the animator, as the pathfinder that
            // tracks it is off.
            if (GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base.Idle"))
            {
                float dist = Vector3.Distance(targetHero.transform.position, transform.position);
                if (dist < 2)
                {
                    string[] acceptableAttacks = { "Celebrate", "Laugh", "Jump" };
                    GetComponentInChildren<Animator>().Play(acceptableAttacks[Random.Range(0, acceptableAttacks.Length)]);
                }
            }
            
            yield return null;
        }
        targetHero = null;
        EnableCharacterIntelligence(true);
    }
    #endregion

    #region Overrides
    protected override float GetMaxVelocity()
    {
        return CharacterConfig.instance.maxSnowgieVelocity;
    }

    protected override void ClampCharacterVelocity()
    {
        Rigidbody rb = GetComponentInChildren<Rigidbody>();
        if (rb == null)
            return;
        float vel = rb.velocity.magnitude;
        Vector3 upConstraint = Vector3.down * vel * 0.2f; 
        rb.velocity = rb.velocity + upConstraint;
        //control the snowgie from flying too high into the air
        if(rb.velocity.magnitude > GetMaxVelocity())
        {
            rb.velocity = (rb.velocity + upConstraint).normalized * GetMaxVelocity();
        }
    }


    /// <summary>
    /// Only characters and buildings cause an "oof". Other snowgies never do.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Character") ||
            collision.gameObject.layer == LayerMask.NameToLayer("Building"))
        {

            // previousCollision changes only on a new hit, so repeated bumps into the same object
            // stay silent until something else is hit.
            if (collision.gameObject.GetComponent<SnowgieCharacter>() == null && previousCollision != collision.gameObject)
            {
                GetComponent<CharacterAnimator>().Oof();
                CharacterAnimator anim = collision.gameObject.GetComponent<CharacterAnimator>();
                if (anim != null)
                    anim.Oof();
                previousCollision = collision.gameObject;
            }
        }
    }

    public override void Pickup()
    {
        base.Pickup();
        if (pickedUp)
        {
            // The collider is off only if the base pickup actually took effect.
            GetComponent<Collider>().enabled = false;
        }
    }
    public override void Drop()
    {
        base.Drop();
        if (!pickedUp)
        {
            GetComponent<Collider>().enabled = true;
        }
        // Invoked whether or not the base drop released the character.
        OnDropped.Invoke();
    }
    #endregion
}
