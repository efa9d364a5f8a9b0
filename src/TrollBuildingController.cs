/*
 * Controls a building that, inside a TrollArea zone, swaps a rock for a troll while a hero
 * occupies one of its attach points. Until Init succeeds, Start shows the base plane only outside
 * troll areas. Init creates the troll hidden, then WatchAttachPoints polls the attach points and
 * runs ShowTroll or HideTroll, each waiting for FinishAnimation from the troll's animation events
 * before polling resumes. Entering destruction mode hides rock and troll and stops polling, and
 * leaving it shows the rock and restarts polling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class TrollBuildingController : MonoBehaviour
{

    #region Serialized Fields
    public GameObject[] trollPrefabs;
    public AudioClip trollRise;
    public AudioClip trollSleep;
    public GameObject basePlane;
    #endregion

    #region Private Fields
    GameObject troll;
    GameObject rock;
    GameObject[] attachPoints;
    bool animating;
    bool initialized;
    #endregion

    #region Coroutines


    IEnumerator Start()
    {
        // This loop runs every frame until Init succeeds, and keeps running for the object's
        // lifetime if Init never does.
        while (!initialized)
        {
            if (basePlane != null)
            {
                basePlane.SetActive(!WithinTrollArea());
            }
            yield return null;
        }
    }


    #endregion

    #region Public Methods
    public void Init(GameObject rock, Transform target, int choice)
    {
        // Outside a troll area Init returns early: no troll is made, no event is subscribed, and
        // the Start loop keeps updating the base plane.
        if (!WithinTrollArea())
        {
            return;
        }

        //instantiate the troll at the right position
        Destroy(basePlane);

        initialized = true;

        this.rock = rock;
        // choice indexes trollPrefabs and must be within its bounds. The troll appears at the
        // target's position with the prefab's own rotation.
        troll = GameObject.Instantiate(trollPrefabs[choice], target.transform.position, trollPrefabs[choice].transform.rotation);
        troll.GetComponentInChildren<TrollAnimationEvents>().SetController(this);

        troll.SetActive(false);

        attachPoints = GetComponentInChildren<ProcessCharacterBuildStage>().heroAttachPoints;
        StartCoroutine(WatchAttachPoints());

        DestructionManager.OnDestuctionModeChange += ChangeDestructionMode;
    }

    public bool WithinTrollArea()
    {
        // A box of half-size one unit around the building, limited to the iapZones layers, is
        // checked for any collider tagged TrollArea.
        Collider[] colliders = Physics.OverlapBox(transform.position, Vector3.one,
            transform.rotation, GridLocationConfig.instance.iapZones);
        foreach(Collider c in colliders)
        {
            if(c.gameObject.tag == "TrollArea")
            {
                return true;
            }                
        }
        return false;
    }

    private void OnDestroy()
    {
        Destroy(troll);
        DestructionManager.OnDestuctionModeChange -= ChangeDestructionMode;
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
    #endregion

    #region Private Methods
    private void ChangeDestructionMode(bool on)
    {
        if (!initialized)
        {
            return;
        }

        if (on)
        {
            troll.SetActive(false);
            rock.SetActive(false);
            StopAllCoroutines();
        }
        else
        {
            // On leaving destruction mode the troll restarts hidden behind the rock, and the
            // polling loop shows it again if a hero is still attached.
            troll.SetActive(false);
            rock.SetActive(true);
            StartCoroutine(WatchAttachPoints());
        }
    }
    #endregion

    #region Coroutines
    private IEnumerator WatchAttachPoints()
    {
        while (true)
        {
            HeroCharacter characterAttached = CheckAttachments();
            // Each pass either changes state once and waits for that animation, or sleeps half a
            // second. A newly attached hero is therefore noticed within about 0.5 seconds.
            if (characterAttached == null && troll.activeSelf)
            {
                yield return StartCoroutine(HideTroll());
            }
            else if (characterAttached != null && !troll.activeSelf)
            {
                yield return StartCoroutine(ShowTroll());
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }

        }
    }

    private HeroCharacter CheckAttachments()
    {
        // Returns the hero at the first occupied point in array order, or null when none is
        // occupied.
        foreach (GameObject attach in attachPoints)
        {
            if(attach.GetComponent<HeroCharacterAttachPoint>().occupier != null)
            {
                return attach.GetComponent<HeroCharacterAttachPoint>().occupier;
            }
        }
        return null;
    }
    private IEnumerator HideTroll()
    {
        animating = true;

        if (CameraHelper.CanSeeQuick(transform.position, Camera.main))
        {
            DialogueManager.instance.PlayDialogue(DialogueManager.Type.TrollCurlUp, DialogueManager.SubType.None);
        }
        SoundManager.instance.PlaySoundAtLocation(trollSleep, Camera.main.transform.position);
        troll.GetComponentInChildren<Animator>().SetTrigger("TurnToRock");
        // The rock only returns once FinishAnimation clears animating, so the swap happens after
        // the curl-up animation reports its end.
        while (animating)
        {
            yield return null;
        }
        troll.SetActive(false);
        rock.SetActive(true);
    }
    private IEnumerator ShowTroll()
    {
        
        animating = true;
        if (CameraHelper.CanSeeQuick(transform.position, Camera.main))
        {
            DialogueManager.instance.PlayDialogue(DialogueManager.Type.TrollStand, DialogueManager.SubType.None);
        }

        SoundManager.instance.PlaySoundAtLocation(trollRise, Camera.main.transform.position);
        troll.SetActive(true);
        rock.SetActive(false);
        yield return null; //prevent getting animator before it has been setup
        troll.GetComponentInChildren<Animator>().SetTrigger("TurnToTroll");
        while (animating)
        {
            yield return null;
        }
    }
    #endregion

    #region Callbacks
    /// <summary>
    /// This is reached through TrollAnimationEvents, which Init links to this controller.
    /// </summary>
    public void FinishAnimation()
    {
        animating = false;
    }
    #endregion
}
