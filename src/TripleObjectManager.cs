/*
 * Keeps track of reward triples on the grid and drives their spawning, highlighting and camera
 * zoom through one scene-wide instance set in Awake. Spawning gathers free cells around a spawner.
 * A coroutine then places one reward object per second, preferring cells that form a pattern with
 * those already placed, or else cells the camera can see. Update runs a timer that cycles a
 * pulsing highlight through the unlocked types and levels, or holds it on the type and level of
 * the triple currently picked up. Zoom and pickup each run a watcher coroutine that undoes its
 * effect once the watched object is released or gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class TripleObjectManager : MonoBehaviour {
    /// <summary>
    /// Cleared in OnDestroy only if it still points here, so an old instance does not wipe a newer
    /// one.
    /// </summary>
    public static TripleObjectManager instance;

    /// <summary>
    /// Passed to GetBoxAround to choose the cells around a spawner that may receive rewards.
    /// </summary>
    public int spawnRadius = 2;
    public int spawnMax = 5;
    public int autoSpawn = 1;

    /// <summary>
    /// Layers whose colliders count as blocking the camera's view of a cell in CheckClearLOS.
    /// </summary>
    public LayerMask blocksLOS;

    public TripleGridObject pickedUp { get; private set; }
    /// <summary>
    /// Triple the zoom watcher waits on; while it is non-null the zoom countdown is paused.
    /// </summary>
    private TripleGridObject watched;
    private bool watching = false;
    private float watchingExpireTime;
    /// <summary>
    /// Cleared when the player zooms manually during a watch, so the camera is not pulled back to
    /// its old zoom; reset at the end of each watch.
    /// </summary>
    private bool zoomAfterRelease = true;

    private List<GameObject> availableTriples = new List<GameObject>();

    // Triple pulse vars
    private float triplePulseTimer;
    /// <summary>
    /// Seconds per level step; the cycle is 12 steps long, two levels for each of six type indices.
    /// </summary>
    private float pulseRate = 2;
    public float alphaForPulse;
    public TripleHandler.Type currentTypeToPulse;
    public int currentLevelToPulse;
    public TripleHandler.Type currentTypePickedUp;
    public int currentLevelPickedUp;
    /// <summary>
    /// Filled once in Start with types included by default or purchased; Update skips every other
    /// type.
    /// </summary>
    private List<TripleHandler.Type> typesToPulse = new List<TripleHandler.Type>();

    void Awake() {
        instance = this;
        pickedUp = null;
    }

    private void Start() {
        foreach (TripleLevelData lvlData in TripleConfig.instance.levelData) {
            if (lvlData.isDefaultIncluded || StoreManager.Instance.IsProductPurchased(lvlData.iap)) {
                typesToPulse.Add(lvlData.type);
            }
        }
    }

    private void OnDestroy() {
        // unhook the triple object manager from certain events that might've be hooked
        MainCameraController.OnManualCameraZoom -= BreakZoomAfterRelease;

        if (instance == this) {
            instance = null;
        }
    }

    #region Triples
    // Collection management
    public List<GameObject> GetAvailableTriples() {
        // Returns the live list, so callers see later additions and removals.
        return availableTriples;
    }

    void Update() {
        triplePulseTimer += Time.deltaTime;
        // With pulseRate 2 the timer wraps every 24 seconds.
        triplePulseTimer %= (12 * pulseRate);

        if (pickedUp == null) {
            // Each type index gets 2 * pulseRate seconds: at timer 9.5 the index is (int)(9.5 / 4)
            // = 2.
            currentTypeToPulse = (TripleHandler.Type)(int)(triplePulseTimer / 2 / pulseRate);
            if (!typesToPulse.Contains(currentTypeToPulse)) {
                // Jumps half a slot forward, so the following frames move quickly past types that
                // are not unlocked.
                triplePulseTimer += 2;
            }
            // Alternates between level 0 and level 1 every pulseRate seconds within each type
            // slot: (int)(9.5 / 2) = 4, and 4 % 2 gives level 0.
            currentLevelToPulse = (int)(triplePulseTimer / pulseRate) % 2;
        } else {
            currentTypeToPulse = currentTypePickedUp;
            currentLevelToPulse = currentLevelPickedUp;
        }

        // Triangle wave from 0 up to 1 and back every 2 seconds: at timer 9.5, 1.5 / 2 = 0.75,
        // folded to 0.25, doubled to 0.5.
        alphaForPulse = triplePulseTimer % 2 / pulseRate;
        if (alphaForPulse > 0.5f) {
            alphaForPulse = 1 - alphaForPulse;
        }
        alphaForPulse *= 2;
    }
    #endregion
    public void SpawnTripleObjects(ProcessGridObject spawner, float percent) {
        Debug.Log("percent to spawn " + percent);

        Vector2[] tripleSurroundings = spawner.gridLocData.GetBoxAround(spawnRadius);

        List<Vector2> possibleLocations = new List<Vector2>();
        foreach (Vector2 loc in tripleSurroundings) {
            GridLocation location = GridManager.instance.GetGridLocation(loc);
            if (location != null) {
                // Only existing cells that are free and available become candidates.
                if (!location.IsOccupied() && location.IsAvailable()) {
                    possibleLocations.Add(loc);
                }
            }
        }

        // autoSpawn objects always, plus percent of spawnMax, limited only by the free cells found.
        int numToSpawn = autoSpawn + (int)(spawnMax * percent);

        // Every object from one spawn shares a single random starting type.
        StartCoroutine(Spawn(possibleLocations, numToSpawn, TripleConfig.instance.GetRandomStartingTriple()));
    }

    public void SpawnTutorialTripleObjects(ProcessGridObject spawner) {
        Debug.Log("---spawning tutorial triple objects");
        List<Vector2> triplePossibilities = TutorialManager.instance.GetTriplePossibilities(spawner);

        // Spawns one object per tutorial location, all with the first tutorial triple's type.
        StartCoroutine(Spawn(triplePossibilities, triplePossibilities.Count, TutorialManager.instance.tutorialTriples[0].type));
    }

    private IEnumerator Spawn(List<Vector2> possibleLocations, int numToSpawn, TripleHandler.Type type) {
        List<Vector2> placedLocations = new List<Vector2>();

        yield return new WaitForSeconds(TripleConfig.instance.timeBetweenSnowflakes);
        while (possibleLocations.Count > 0 && numToSpawn > 0) {
            // placedLocations grows on each pass, which moves CheckBestFit from one pattern rule
            // to the next.
            Vector2[] spawnLoc = { DetermineBestRandomPosition(possibleLocations, placedLocations) };
            placedLocations.Add(spawnLoc[0]);
            GameObject spawned = Instantiate(TripleConfig.instance.rewardObject);
            spawned.GetComponent<RewardObjectTouchHandler>().type = type;
            // The placement call takes an array of cells; a reward fills just one.
            GridManager.instance.AttemptPlaceGridObject(spawned.GetComponent<GridObject>(), spawnLoc, false);
            // update a* grid
            AstarPath.active.UpdateGraphs(spawned.GetComponent<Collider>().bounds);

            // Removes the cell from the list passed in, so it cannot be picked twice.
            possibleLocations.Remove(spawnLoc[0]);
            numToSpawn--;
            yield return new WaitForSeconds(1f);
            // Shown only after the one-second wait, and only if it was not destroyed in between.
            if (spawned != null) { spawned.SetActive(true); }
        }
    }

    public void UpdateNearbyConnections(TripleGridObject[] square) {
        // Extends one cell past each side of the square, from square[0]'s north-west corner to
        // square[2]'s south-east corner; y increases toward the north.
        Vector2 northWestCorner = square[0].gridLocData.northWestCorner[0] + new Vector2(-1, 1);
        Vector2 southEastCorner = square[2].gridLocData.southEastCorner[0] + new Vector2(1, -1);

        StartCoroutine(UpdateNearbyConnectionsAfterFrame(northWestCorner, southEastCorner));
    }
    public void UpdateNearbyConnections(TripleGridObject obj) {
        // Objects that are not on the grid have no location data and are skipped.
        if (obj.gridLocData == null) return;
        Vector2 northWestCorner = obj.gridLocData.northWestCorner[0] + new Vector2(-1, 1);
        Vector2 southEastCorner = obj.gridLocData.southEastCorner[0] + new Vector2(1, -1);

        StartCoroutine(UpdateNearbyConnectionsAfterFrame(northWestCorner, southEastCorner));
    }        

    private IEnumerator UpdateNearbyConnectionsAfterFrame(Vector2 northWestCorner, Vector2 southEastCorner) {
        // Waits one frame, so the scan sees the grid after the rest of this frame's changes.
        yield return null;

        List<GridObject> updated = new List<GridObject>();

        for (float x = northWestCorner.x; x <= southEastCorner.x; x++) {
            for (float y = southEastCorner.y; y <= northWestCorner.y; y++) {
                GridObject occupier = GridManager.instance.GetGridOccupier(new Vector2(x, y));
                // The updated list keeps an object that spans several cells from being refreshed
                // more than once.
                if (occupier != null && occupier is TripleGridObject && !updated.Contains(occupier)) {
                    occupier.GetComponent<TripleHandler>().ShowChainAvailable();
                    updated.Add(occupier);
                }
            }
        }
    }

    private bool CheckClearLOS(GridLocation location) {
        Vector3 camWorldPos = MainCameraController.instance.cam.transform.position;
        Ray toLocation = new Ray(camWorldPos, location.transform.position - camWorldPos);
        // A hit on a blocksLOS layer anywhere along the ray counts as blocked.
        bool objBetween = Physics.SphereCast(toLocation, 0.5f, Mathf.Infinity, blocksLOS);

        return (!objBetween);
    }

    private bool CheckGoodScreenSpace(GridLocation location) {
        Vector3 screenPos = MainCameraController.instance.cam.WorldToViewportPoint(location.transform.position);

        // Accepts only points in the middle 80 percent of the viewport on both axes.
        return screenPos.x > 0.1f && screenPos.x < 0.9f && screenPos.y > 0.1f && screenPos.y < 0.9f;
    }

    private Vector2 DetermineBestRandomPosition(List<Vector2> existingPossibilities, List<Vector2> currentPlacements) {
        // Works on a copy, so the random draws do not shrink the caller's list; expects at least
        // one candidate.
        List<Vector2> possible = new List<Vector2>(existingPossibilities);

        List<Vector2> backups = new List<Vector2>();

        Vector2 foundBestFit = CheckBestFit(existingPossibilities, currentPlacements);
        // (-1, -1) is CheckBestFit's no-pattern result; a pattern pick is returned without the
        // view checks.
        if (foundBestFit != Vector2.one * -1) {
            return foundBestFit;
        }

        while (possible.Count > 0) {
            Vector2 randomLoc = possible[Mathf.FloorToInt(Random.Range(0, possible.Count))];
            possible.Remove(randomLoc);
            // Cells hidden from the camera or near the screen edge become backups.
            if (!CheckClearLOS(GridManager.instance.GetGridLocation(randomLoc))) {
                backups.Add(randomLoc);
            } else if (!CheckGoodScreenSpace(GridManager.instance.GetGridLocation(randomLoc))) {
                backups.Add(randomLoc);
            } else {
                Debug.Log("found a good spot");
                return randomLoc;
            }
        }

        // Reached only when no cell passes both checks; every drawn cell then went to backups, so
        // the list is not empty.
        return backups[Mathf.FloorToInt(Random.Range(0, backups.Count))];
    }

    private Vector2 CheckBestFit(List<Vector2> existingPossibilities, List<Vector2> currentPlacements) {
        // Chooses a rule from how many objects are already placed; from the fifth object on there
        // is no pattern and the pick is random.
        if (currentPlacements.Count == 0) {
            return Vector2.one * -1;
        } else if (currentPlacements.Count == 1) {
            // The second object takes a cell sharing the first one's x, and the third takes a cell
            // sharing the first one's y.
            return FindAdjacent(existingPossibilities, currentPlacements[0], true);
        } else if (currentPlacements.Count == 2) {
            return FindAdjacent(existingPossibilities, currentPlacements[0], false);
        } else if (currentPlacements.Count == 3) {
            return FindCloseButNotAdjacent(existingPossibilities, currentPlacements);
        } else {
            return Vector2.one * -1;
        }
    }

    private Vector2 FindAdjacent(List<Vector2> existingPossibilities, Vector2 target, bool useHorizontal) {
        // Element 0 is the fallback and sets the first distance bound, even when it is not in line
        // with the target; a later cell replaces it only when strictly closer and in line. With
        // target (0,0), useHorizontal true and cells (2,2), (0,1), (1,0): (0,1) at distance 1
        // wins, and (1,0) ties and is skipped.
        float minDistance = Vector2.Distance(existingPossibilities[0], target);
        Vector2 closestPos = existingPossibilities[0];

        for (int i = 1; i < existingPossibilities.Count; i++) {
            float distance = Vector2.Distance(existingPossibilities[i], target);
            if (distance < minDistance) {
                bool useable = false;
                if (useHorizontal && existingPossibilities[i].x == target.x) {
                    useable = true;
                } else if (!useHorizontal && existingPossibilities[i].y == target.y) {
                    useable = true;
                }

                if (useable) {
                    minDistance = distance;
                    closestPos = existingPossibilities[i];
                }
            }
        }

        return closestPos;
    }

    private Vector2 FindCloseButNotAdjacent(List<Vector2> existingPossibilities, List<Vector2> currentPlacements) {
        // The lowest score above 4 wins, with element 0 as the fallback.
        float minScore = CheckScore(existingPossibilities[0], currentPlacements);
        Vector2 bestPos = existingPossibilities[0];

        for (int i = 1; i < existingPossibilities.Count; i++) {
            float score = CheckScore(existingPossibilities[i], currentPlacements);
            if (score < minScore && score > 4f) {
                minScore = score;
                bestPos = existingPossibilities[i];
            }
        }

        return bestPos;
    }

    private float CheckScore(Vector2 toCheck, List<Vector2> currentPlacements) {
        float score = 0;

        foreach (Vector2 loc in currentPlacements) {
            float dist = Vector2.Distance(loc, toCheck);
            // Each placement within distance 1 adds 1000, pushing adjacent cells to the back. With
            // placements (0,0), (0,1), (1,0): (2,2) scores 2.83 + 2.24 + 2.24 = 7.31, while (1,1)
            // scores 1.41 + 1000 + 1000.
            if (dist <= 1) {
                score += 1000;
            } else {
                score += dist;
            }
        }

        return score;
    }

    public void AddTripleObject(GameObject triple) {
        availableTriples.Add(triple);
    }

    public void RemoveTripleObject(GameObject triple) {
        availableTriples.Remove(triple);
    }

    public List<GameObject> FindAllTriplesOfType(TripleHandler handler) {
        return FindAllTriplesOfType(handler.type, handler.level);
    }

    public List<GameObject> FindAllTriplesOfType(TripleHandler.Type type, int level) {
        List<GameObject> targets = new List<GameObject>();
        foreach (GameObject target in availableTriples) {
            TripleHandler altHandler = target.GetComponent<TripleHandler>();
            // Entries without a TripleHandler are skipped; a match needs both type and level
            // equal.
            if (altHandler != null && altHandler.type == type && altHandler.level == level) {
                targets.Add(target);
            }
        }

        return targets;
    }

    public void HandleTripleZoom(TripleGridObject toWatch) {
        // Passing null clears the target, which lets the running countdown proceed.
        watched = toWatch;

        if (toWatch != null) {
            // Each new target restarts the countdown, and only one watcher coroutine runs at a
            // time.
            watchingExpireTime = TripleConfig.instance.tripleZoomTime;
			if (!watching) {
				StartCoroutine(WatchTripleForZoom());
			}
        }
    }

    private void BreakZoomAfterRelease() {
        // Only manual zooms made while a watch is active count.
        if (watching) zoomAfterRelease = false;
    }

    private IEnumerator WatchTripleForZoom() {
        watching = true;
        // Zoom from before the scripted zoom-in, restored when the watch ends.
        float currentZoom = MainCameraController.instance.currentZoom;
        MainCameraController.instance.GetComponentInChildren<ScriptedCameraController>().ScriptedZoom(TripleConfig.instance.tripleZoomLevel, 0.5f);

        // hook up that manual zoom check to break autozoom
        MainCameraController.OnManualCameraZoom += BreakZoomAfterRelease;

        while (watchingExpireTime > 0) {
            // The countdown pauses while a target is set and resumes where it left off once it is
            // cleared.
            while (watched != null) {
                yield return null;
            }
            watchingExpireTime -= Time.deltaTime;
            yield return null;
        }

        if (zoomAfterRelease) {
            MainCameraController.instance.GetComponentInChildren<ScriptedCameraController>().ScriptedZoom(currentZoom, 0.5f);
        }

        // Unhooked here and also in OnDestroy, because destroying the manager stops this coroutine
        // before it reaches this line.
        MainCameraController.OnManualCameraZoom -= BreakZoomAfterRelease;

        watching = false;
        zoomAfterRelease = true;
    }

    public void PickupTriple(TripleGridObject pickedUp) {
        this.pickedUp = pickedUp;
        if (pickedUp != null) {
            // Recorded so Update keeps pulsing this type and level while the triple is held.
            currentTypePickedUp = pickedUp.GetComponent<TripleHandler>().type;
            currentLevelPickedUp = pickedUp.GetComponent<TripleHandler>().level;
            StartCoroutine(WatchPickedUp(pickedUp));
        }
    }

    private IEnumerator WatchPickedUp(TripleGridObject toWatch) {
        // Waits until the object is destroyed or its pickedUp flag turns off.
        while (toWatch != null && toWatch.pickedUp) {
            yield return null;
        }
        // Clears the pickup only if no newer triple was picked up in the meantime, so an old
        // watcher cannot reset a newer pickup.
        if (toWatch == pickedUp && toWatch != null) {
            PickupTriple(null);
        }
    }
}
