using System.Linq;
using UnityEngine;

/// <summary>
/// This should be attached to anything that is a 'TRIPLER'.
/// </summary>
public class TripleHandler : MonoBehaviour {
    public enum Type {
        Mountain,
        Bush,
        Puddle,
        Chapel,
        Snow,
        Market
    }
    /// <summary>
    /// The subtype is used to select a subset of models to use in the object.
    /// </summary>
    public int subType;
    /// <summary>
    /// All the triplers have a type.
    /// </summary>
    public Type type;
    /// <summary>
    /// All triplers can go through 3 different levels. Use a number between 0 and 2.
    /// </summary>
    public int level;
    /// <summary>
    /// Type is TripleHandler.Type, not System.Type, wherever it is used in this file.
    /// </summary>
    public DialogueManager.SubType dialogueType;

    /// <summary>
    /// The grid object of this tripler.
    /// </summary>
    private TripleGridObject gridObject;

    /// <summary>
    /// Offsets of the four cells of a square, seen from each corner.
    /// </summary>
    public static Vector2[] BOT_LEFT = new Vector2[] { new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(0, 0) };
    /// <summary>
    /// Every set lists the four cells of a 2x2 square relative to the given corner, with (0,0)
    /// last. For BOT_RIGHT, the square runs left and up from the corner.
    /// </summary>
    public static Vector2[] BOT_RIGHT = new Vector2[] { new Vector2(-1, 0), new Vector2(0, 1), new Vector2(-1, 1), new Vector2(0, 0) };
    public static Vector2[] TOP_RIGHT = new Vector2[] { new Vector2(-1, 0), new Vector2(0, -1), new Vector2(-1, -1), new Vector2(0, 0) };
    public static Vector2[] TOP_LEFT = new Vector2[] { new Vector2(1, 0), new Vector2(0, -1), new Vector2(1, -1), new Vector2(0, 0) };
    public static Vector2[][] SQUARE_DIRECTIONS = new Vector2[][] { BOT_LEFT, BOT_RIGHT, TOP_RIGHT, TOP_LEFT };

    private void Awake() {
        gridObject = GetComponent<TripleGridObject>();
    }

    private void OnEnable() {
        // Registers on enable and deregisters on disable, so the manager's list matches the active
        // pieces. The registration requires TripleObjectManager.instance to exist first.
        TripleObjectManager.instance.AddTripleObject(gameObject);
    }

    private void OnDisable() {
        // The null check covers scene teardown, when the manager may already be destroyed.
        if (TripleObjectManager.instance != null) {
            TripleObjectManager.instance.RemoveTripleObject(gameObject);
        }
    }
    /// <summary>
    /// This will show any squares that you can find if you construct in them.
    /// </summary>
    public void ShowChainAvailable() {
        bool anyValid = false;
        // anyValid ends up true if any quadrant forms a valid square. In that case the pieces are
        // highlighted, and they are only cleared when no quadrant is valid.
        anyValid = ShowValidSquare(TripleLogic.QuadSpot.NorthEast) ? true : anyValid;
        anyValid = ShowValidSquare(TripleLogic.QuadSpot.NorthWest) ? true : anyValid;
        anyValid = ShowValidSquare(TripleLogic.QuadSpot.SouthEast) ? true : anyValid;
        anyValid = ShowValidSquare(TripleLogic.QuadSpot.SouthWest) ? true : anyValid;

        if (!anyValid) {
            gridObject.ShowAvailable(false);
        }
    }
    /// <summary>
    /// This will start the process of combining. It will try to find a single chain
    /// and combine all the triplers in that chain into a new higher order tripler.
    /// </summary>
    public GameObject FindAndCombine(GameObject prefab = null) {
        // Uses the flood-fill chain rather than the fixed squares checked by FindValidCombination.
        Debug.Log("FindAndCombine");
        TripleGridObject[] chain = FindNonSquareCombination();
        GameObject newObj = null;
        if (chain != null) {
            newObj = CombineChain(chain, prefab);
        }
        return newObj;
    }

    public TripleGridObject[] FindNonSquareCombination() {
        TripleGridObject[] tripleChain = TripleLogic.GetAdjacentMatches(GetComponent<TripleGridObject>(), new TripleGridObject[0]);

        // When more than four pieces connect, the first four found are kept, in flood-fill order.
        // These four need not form a square.
        if (tripleChain.Length > 4) {
            TripleGridObject[] newChain = new TripleGridObject[4];
            for (int i = 0; i < newChain.Length; i++) {
                newChain[i] = tripleChain[i];
            }
            tripleChain = newChain;
        }

        // Exactly four pieces are needed. Fewer returns null.
        if (tripleChain.Length == 4) {
            Vector2 location = new Vector2();
            foreach (TripleGridObject chainMember in tripleChain) {
                location += chainMember.GetAverageGridCoord();
            }
            // The centre is rounded up on each axis. For example, cells (2,3),(3,3),(2,4),(3,4)
            // average to (2.5,3.5), which becomes (3,4).
            location /= tripleChain.Length;
            location.x = Mathf.CeilToInt(location.x);
            location.y = Mathf.CeilToInt(location.y);
            int subType = TripleConfig.GetSubType(tripleChain);
            // Uses the next tier's footprint, not this piece's, to test the target cells for the
            // merged piece.
            GameObject prefab = TripleConfig.instance.GetPrefab(type, level + 1, subType);
            // The last level has no next tier to merge into.
            if (prefab == null) {
                return null;
            }
            Vector2[] gridLocs = prefab.GetComponent<TripleGridObject>().GetGridPlacement(location);
            foreach (Vector2 gridLoc in gridLocs) {
                GridLocation tarLoc = GridManager.instance.GetGridLocation(gridLoc);
                // Cells that are held by the chain itself count as free, because those pieces are
                // removed in the merge.
                if (tarLoc != null && ((tarLoc.IsOccupied(null) && !tripleChain.Contains(tarLoc.Occupier)) || !tarLoc.IsAvailable())) {
                    DialogueManager.instance.PlayDialogue(DialogueManager.Type.FailedMatchSpace);
                    Debug.Log("Cancelling the triple because some spaces are occupied");
                    return null;
                }
            }
            return tripleChain;
        }

        return null;
    }

    public TripleGridObject[] FindValidCombination() {
        foreach (TripleLogic.QuadSpot potentialSpot in System.Enum.GetValues(typeof(TripleLogic.QuadSpot))) {
            TripleGridObject[] square = TripleLogic.GetSquare(gridObject, potentialSpot);
            if (TripleLogic.ValidSquare(square)) {
                return square;
            }
        }
        return null;
    }

    private bool ShowValidSquare(TripleLogic.QuadSpot spot) {
        TripleGridObject[] square = TripleLogic.GetSquare(gridObject, spot);
        if (TripleLogic.ValidSquare(square)) {

            SoundManager.instance.PlaySound(SoundConfig.instance.uiPopSound, 1.5f);
            foreach (TripleGridObject section in square) {
                section.ShowAvailable(true);
            }

            return true;
        }
        return false;
    }

    private GameObject CombineChain(TripleGridObject[] chain, GameObject prefab = null) {
        //determine the average position
        Vector2 location = new Vector2();
        int subType = TripleConfig.GetSubType(chain);
        foreach (TripleGridObject chainMember in chain) {
            location += chainMember.GetAverageGridCoord();
        }
        // Same rounded-up centre as FindNonSquareCombination. The two must agree so the check
        // there matches the placement here.
        location /= chain.Length;
        location.x = Mathf.CeilToInt(location.x);
        location.y = Mathf.CeilToInt(location.y);
        // The footprint here comes from this piece's own TripleGridObject, while the creation step
        // uses the new prefab's footprint.
        Vector2[] gridLocs = GetComponent<TripleGridObject>().GetGridPlacement(location);

        foreach (Vector2 gridLoc in gridLocs) {
            GridLocation tarLoc = GridManager.instance.GetGridLocation(gridLoc);
            if (tarLoc != null && ((tarLoc.IsOccupied(null) && !chain.Contains(tarLoc.Occupier)) || !tarLoc.IsAvailable())) {
                Debug.Log("Cancelling the triple because some spaces are occupied");
                return null;
            }
        }

        foreach (TripleGridObject obj in chain) {
            // The cell is released before Destroy because Destroy only takes effect at the end of
            // the frame, and the new piece is placed in the same frame.
            obj.ReleaseCurrentLocation();
            Destroy(obj.gameObject);
        }

        return CreateNewTriple(location, type, level + 1, subType, prefab);
    }

    private GameObject CreateNewTriple(Vector2 baseLocation, TripleHandler.Type typeToCreate, int levelToCreate, int subType, GameObject prefabToUse = null) {
        GameObject prefab;
        if (prefabToUse != null) {
            prefab = prefabToUse;
        } else {
            prefab = TripleConfig.instance.GetPrefab(typeToCreate, levelToCreate, subType);
        }
        if (prefab == null) {
            Debug.Log("too big an object");
            return null;
        }
        GameObject newGO = GameObject.Instantiate(prefab);
        TripleGridObject tripleGO = newGO.GetComponent<TripleGridObject>();
        Vector2[] gridLocs = tripleGO.GetGridPlacement(baseLocation);

        // Any remaining occupiers of the footprint are removed without being checked, so they are
        // replaced by the new piece.
        foreach (Vector2 gridLoc in gridLocs) {
            GridLocation tarLoc = GridManager.instance.GetGridLocation(gridLoc);
            if (tarLoc != null && tarLoc.IsOccupied(null)) {
                GameObject obj = tarLoc.Occupier.gameObject;
                tarLoc.Occupier.ReleaseCurrentLocation();
                Destroy(obj);
            }
        }

        GridManager.instance.AttemptPlaceGridObject(tripleGO, gridLocs, false);

        // Indexed by the new level, so levelUpClips needs an entry for levels 1 and 2.
        SoundManager.instance.PlaySound(TripleConfig.instance.levelUpClips[levelToCreate], 1);
        return newGO;
    }
    /// <summary>
    /// To join a triple the target tripler must be the same as this one (level and type).
    /// </summary>
    public bool ValidEntry(TripleGridObject target) {
        if (target == null) { return false; }
        TripleHandler handler = target.GetComponent<TripleHandler>();
        // Subtype is not compared, so pieces of different subtypes still merge.
        return (type == handler.type && level == handler.level);
    }
    /// <summary>
    /// Finds out if a tripler is a snow marshmellow and thus being built.
    /// </summary>
    public bool IsMarshmellow() {
        return (type == TripleHandler.Type.Snow && level == 2);
    }
}
