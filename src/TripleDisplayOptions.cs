/*
 * While a tripler is held, a coroutine rescans the visible grid every tenth of a second. It scores
 * locations with GridLocation.GetTripleScore, moves a highlight ghost over the chosen spot and
 * stores that spot in currentTarget. Level 0 triplers look for one best cell. Level 1 triplers
 * look for the best corner group from QuestHelper.GetGridLocFromCorner. GetSnapLocation then lets
 * a drop land on currentTarget when the touched cell is close enough. The ghost is destroyed when
 * the loop ends or when this component is destroyed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Put this script on a tripler. It shows where the tripler would best be placed.
/// </summary>
public class TripleDisplayOptions : MonoBehaviour {
    private bool displaying;
    private GameObject ghost;
    private GridLocation currentTarget;
    /// <summary>
    /// Starts to show the ghost object. It will look for the best place to situate the triple.
    /// </summary>
    public void StartDisplayOptions() {
        // The scan only starts after the tutorial reports Finished.
        if (!displaying && TutorialManager.instance.Finished) {
            StartCoroutine(Display());
        }
    }
    /// <summary>
    /// Every tenth of a second this will check the spaces available to see what is the best target for the
    /// object.
    /// </summary>
    private System.Collections.IEnumerator Display() {
        // Starting empty makes the first pass fetch every GridLocation. Later passes reuse that
        // array unless the search found none, in which case it is fetched again each tick.
        GridLocation[] gridLocations = new GridLocation[0];
        ghost = GameObject.Instantiate(TripleConfig.instance.tripleSelectionHighlightPrefab);
        // The loop ends as soon as the child TripleGridObject is gone or no longer pickedUp, for
        // example when it is dropped.
        while (GetComponentInChildren<TripleGridObject>() != null && GetComponentInChildren<TripleGridObject>().pickedUp) {
            if (gridLocations.Length == 0) {
                gridLocations = FindObjectsOfType(typeof(GridLocation)) as GridLocation[];
            }
            List<GridLocation> toHighlight = new List<GridLocation>();
            TripleHandler tripleHandler = GetComponent<TripleHandler>();
            // A start of 0 means only positive scores can win. If every score is 0 or less,
            // nothing is highlighted and the ghost is hidden.
            int bestScore = 0;
            if (tripleHandler.level == 0) { // easiest case. Just find a GridLocation it can live free on
                GridLocation tarLoc = null;
                foreach (GridLocation gridLocation in gridLocations) {
                    // Only locations the main camera can see are candidates.
                    if (CameraHelper.CanSeeQuick(gridLocation.GetComponent<Renderer>().bounds, MainCameraController.instance.cam)) {
                        int score = gridLocation.GetTripleScore(tripleHandler.type, tripleHandler.level);
                        // The strict comparison keeps the first location found when scores tie.
                        if (score > bestScore) {
                            bestScore = score;
                            tarLoc = gridLocation;
                        }
                    }
                }
                if (tarLoc != null) {
                    toHighlight.Add(tarLoc);
                }
                if (tarLoc == null) {
                    ghost.SetActive(false);
                } else {
                    ghost.SetActive(true);
                    // The ghost is lifted 0.2 units so it shows above the tile.
                    ghost.transform.position = tarLoc.transform.position + Vector3.up * .2f;
                }
                currentTarget = tarLoc;
            } else if (tripleHandler.level == 1) {
                GridLocation[] toHighlightArray = null;
                GridLocation[] bestRemainArray = null, bestConstructArray = null;
                foreach (GridLocation gridLocation in gridLocations) {
                    if (CameraHelper.CanSeeQuick(gridLocation.GetComponent<Renderer>().bounds, MainCameraController.instance.cam)) {
                        int score = 0;
                        GridLocation[] locs = QuestHelper.GetGridLocFromCorner(gridLocation, 2);
                        foreach (GridLocation loc in locs) {
                            score += loc.GetTripleScore(tripleHandler.type, tripleHandler.level);
                        }
                        // An exact sum of 9 overrides an exact 5, which overrides the highest sum.
                        // For exact matches, the last group checked wins.
                        if (score == 9) { // full square already
                            bestRemainArray = locs;
                        }
                        if (score == 5) { // what you want to use
                            bestConstructArray = locs;
                        }
                        if (score > bestScore) { // in case there is something that I'm not expecting for perfection
                            bestScore = score;
                            toHighlightArray = locs;
                        }
                    }
                }
                if (bestRemainArray != null) {
                    toHighlightArray = bestRemainArray;
                } else if (bestConstructArray != null) {
                    toHighlightArray = bestConstructArray;
                }
                if (toHighlightArray != null) {
                    toHighlight.AddRange(toHighlightArray.ToList());
                    ghost.SetActive(true);
                    Vector3 position = Vector3.zero;
                    Vector2 gridSum = Vector2.zero;
                    foreach (GridLocation loc in toHighlightArray) {
                        position += loc.transform.position;
                        gridSum += loc.GridCoord;
                    }
                    // The average of the four cells gives the ghost's centre. For example, grid
                    // coords (2,3), (3,3), (2,4) and (3,4) average to (2.5,3.5), and the later
                    // offset makes that (3,4).
                    position /= 4f;
                    gridSum /= 4f;
                    ghost.transform.position = position + Vector3.up * .2f;
                    currentTarget = GridManager.instance.GetGridLocation(gridSum + new Vector2(.5f, .5f));
                } else {
                    ghost.SetActive(false);
                    currentTarget = null;
                }
            }
            // The list is passed even when empty, using the Construction display state.
            TouchManager.instance.HandleHighlights(toHighlight.ToArray(), true, GridHighlight.DisplayState.Construction);
            yield return new WaitForSeconds(.1f);
        }
        if (ghost != null) {
            Destroy(ghost);
        }
    }
    /// <summary>
    /// Gets all the places that the object can fit in, by going through all the adjacent
    /// GridLocations and seeing if they are occupied or not.
    /// </summary>
    private List<GridLocation> GetOpenAdjacent(GameObject tripler) {
        // Collects each distinct neighbour of the tripler's occupied cells that is unoccupied and
        // available. Without a GridObject the list is empty.
        List<GridLocation> locs = new List<GridLocation>();
        if (tripler.GetComponent<GridObject>() == null) { return locs; }
        foreach (GridLocation loc in tripler.GetComponent<GridObject>().GetGridLocation()) {
            GridLocation[] adjacent = GridManager.instance.GetAdjacent(loc);
            foreach (GridLocation adjLoc in adjacent) {
                if (adjLoc != null && !locs.Contains(adjLoc) && !adjLoc.IsOccupied(null) && adjLoc.IsAvailable()) {
                    locs.Add(adjLoc);
                }
            }
        }
        return locs;
    }

    /// <summary>
    /// This removes the ghost if the component is destroyed while the loop is still running.
    /// </summary>
    private void OnDestroy() {
        if (ghost != null) {
            Destroy(ghost);
        }
    }

    /// <summary>
    /// With no target, the touched cell is used. Otherwise currentTarget wins within snapRange. For
    /// example, a touch at (5,5) against a target at (6,7) is about 2.24 away, so with a snapRange
    /// of 3 the drop snaps to the target.
    /// </summary>
    public GridLocation GetSnapLocation() {
        if (currentTarget == null) {
            return TouchManager.instance.GetGridLocation();
        } else {
            if (TouchManager.instance.GetGridLocation() == null) {
                return null;
            }
            if (Vector2.Distance(TouchManager.instance.GetGridLocation().GridCoord, currentTarget.GridCoord) > TripleConfig.instance.snapRange) {
                return TouchManager.instance.GetGridLocation();
            } else {
                return currentTarget;
            }
        }
    }
}
