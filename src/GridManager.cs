/*
 * Builds and keeps a width-by-height array of GridLocation objects, each created from a prefab and
 * given its coordinates. It then answers bounds, neighbour and occupancy queries and places
 * objects on the grid. Construction takes its size from saved GridData or, when that is null, from
 * the template. ExtendGrid grows the grid later and keeps the existing cells. The grid must be
 * built before any query, because every lookup indexes the array directly.
 */
using UnityEngine;

public class GridManager : MonoBehaviour
{
  public static GridManager instance;
  public int width;
  public int height;
  public GridLocation[,] grid;
  public float gridDiameter;
  public GameObject gridLocationPrefab;
  public GridTemplate template;
  public GameObject gridPlane;
  public LayerMask gridLayer;
  public bool constructOnAwake;
  public Collider gridCollider;

  public enum GridState
  {
    Empty, Occupied, OutOfBounds
  }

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

  /// <summary>
  /// Although the flag is named for Awake, construction happens here in Start and passes null data,
  /// so the template's size is used.
  /// </summary>
  private void Start()
  {
    if (constructOnAwake)
    {
      ConstructGrid(null);
    }
  }

  /// <summary>
  /// Both branches end by resizing the grid plane, so the plane matches whichever size was chosen.
  /// </summary>
  public void ConstructGrid(GridData gridData)
  {
    if (gridData == null)
    {
      DefaultConstruct();
    }
    else
    {
      LoadConstruct(gridData);
    }

    gridPlane.GetComponent<GridPlane>().UpdatePositionAndScale();
  }

  /// <summary>
  /// Only the saved width and height are read here, and every cell is then created fresh from the
  /// prefab.
  /// </summary>
  private void LoadConstruct(GridData gridData)
  {
    SetupGrid(gridData.width, gridData.height);
    for (int i = 0; i < width; ++i)
    {
      for (int j = 0; j < height; ++j)
      {
        AddGridLocation(i, j, grid);
      }
    }
  }

  private void DefaultConstruct()
  {
    SetupGrid(template.width, template.height);
    for (int i = 0; i < width; ++i)
    {
      for (int j = 0; j < height; ++j)
      {
        AddGridLocation(i, j, grid);
      }
    }
  }

  /// <summary>
  /// Sets width and height before allocating, so the fill loops that follow iterate over the new
  /// size.
  /// </summary>
  private void SetupGrid(int newWidth, int newHeight)
  {
    width = newWidth;
    height = newHeight;

    grid = new GridLocation[width, height];
  }

  /// <summary>
  /// Grows both dimensions by the same amount with (0,0) fixed. For example, a 3x3 grid with
  /// numToExpand 2 keeps the 9 cells where i&lt;3 and j&lt;3 and creates the other 16 of the 25.
  /// </summary>
  public void ExtendGrid(int numToExpand)
  {
    int oldWidth = width;
    int oldHeight = height;
    width += numToExpand;
    height += numToExpand;

    var newGrid = new GridLocation[width, height];
    for (int i = 0; i < width; ++i)
    {
      for (int j = 0; j < height; ++j)
      {
        if (i < oldWidth && j < oldHeight)
        {
          newGrid[i, j] = grid[i, j];
        }
        else
        {
          AddGridLocation(i, j, newGrid);
        }
      }
    }
    // The swap comes after the fill because AddGridLocation writes into newGrid, not grid.
    grid = newGrid;

    gridPlane.GetComponent<GridPlane>().UpdatePositionAndScale();
  }

  /// <summary>
  /// Writes into the array it is given rather than into grid, so ExtendGrid can fill its new array
  /// before swapping.
  /// </summary>
  private void AddGridLocation(int x, int y, GridLocation[,] gridToUse)
  {
    var newLocation = Instantiate(gridLocationPrefab);

    newLocation.GetComponent<GridLocation>().Init(x, y, this);
    gridToUse[x, y] = newLocation.GetComponent<GridLocation>();
  }

  /// <summary>
  /// Bounds are checked first so that grid is never indexed out of range, and beingPlaced is passed
  /// through to IsOccupied.
  /// </summary>
  public GridState CheckGridLocationOpen(int x, int y, GridObject beingPlaced = null)
  {
    if (x < 0 || y < 0 || x >= width || y >= height)
    {
      return GridState.OutOfBounds;
    }
    else if (grid[x, y].IsOccupied(beingPlaced) || !grid[x, y].IsAvailable())
    {
      return GridState.Occupied;
    }

    return GridState.Empty;
  }
  /// <summary>
  /// Returns null for any coordinate outside the grid instead of throwing.
  /// </summary>
  public GridLocation GetGridLocation(int x, int y)
  {
    if (x >= 0 && y >= 0 && x < width && y < height)
    {
      return grid[x, y];
    }

    return null;
  }

  /// <summary>
  /// The casts truncate toward zero, so (2.7, -0.5) reads as cell (2, 0) and counts as in bounds.
  /// </summary>
  public GridLocation GetGridLocation(Vector2 loc)
  {
    return GetGridLocation((int)loc.x, (int)loc.y);
  }

  public Vector3 GetWorldLocationAtGrid(Vector2 gridLocation)
  {
    return GetGridLocation((int)gridLocation.x, (int)gridLocation.y).transform.position;
  }

  /// <summary>
  /// The result has the same length as the input, and an out-of-range coordinate gives a null
  /// entry.
  /// </summary>
  public GridLocation[] GetGridLocations(Vector2[] locations)
  {
    if (locations == null || locations.Length == 0)
    {
      return new GridLocation[0];
    }

    var returnVal = new GridLocation[locations.Length];
    for (int i = 0; i < locations.Length; ++i)
    {
      returnVal[i] = GetGridLocation(locations[i]);
    }
    return returnVal;
  }

  /// <summary>
  /// Occupies cells only after every cell has passed CanPlace, so no cell is occupied when any one
  /// of them fails.
  /// </summary>
  public bool AttemptPlaceGridObject(GridObject gridObject, Vector2[] toOccupy, bool reverse = false)
  {
    bool isFree = CanPlace(gridObject, toOccupy);

    if (isFree)
    {
      foreach (var cell in toOccupy)
      {
        grid[(int)cell.x, (int)cell.y].Occupy(gridObject);
      }
      gridObject.HandleSuccessfulPlace(toOccupy, reverse);
    }
    else
    {
      gridObject.HandleFailedPlace(toOccupy);
    }

    return isFree;
  }

  /// <summary>
  /// Stops at the first cell that is not Empty, and an empty array counts as free.
  /// </summary>
  public bool CanPlace(GridObject gridObject, Vector2[] toOccupy)
  {
    bool isFree = true;
    foreach (var cell in toOccupy)
    {
      if (CheckGridLocationOpen((int)cell.x, (int)cell.y, gridObject) != GridState.Empty)
      {
        isFree = false;
        break;
      }
    }
    return isFree;
  }

  public void ReleaseLocation(int x, int y)
  {
    if (GetGridLocation(x, y) != null)
    {
      grid[x, y].Release();
    }
  }

  /// <summary>
  /// Returns right, left, up and down in that order, always four entries, with null for neighbours
  /// off the grid.
  /// </summary>
  public GridLocation[] GetAdjacent(GridLocation loc)
  {
    if (loc == null)
    {
      return null;
    }
    var locs = new GridLocation[4];
    locs[0] = GetGridLocation(loc.X + 1, loc.Y);
    locs[1] = GetGridLocation(loc.X - 1, loc.Y);
    locs[2] = GetGridLocation(loc.X, loc.Y + 1);
    locs[3] = GetGridLocation(loc.X, loc.Y - 1);
    return locs;
  }

  /// <summary>
  /// The first four entries follow GetAdjacent's order and the four diagonals follow, so a corner
  /// cell gets five nulls.
  /// </summary>
  public GridLocation[] GetAdjacentWithCorners(GridLocation loc)
  {
    if (loc == null)
    {
      return null;
    }
    var locs = new GridLocation[8];
    locs[0] = GetGridLocation(loc.X + 1, loc.Y);
    locs[1] = GetGridLocation(loc.X - 1, loc.Y);
    locs[2] = GetGridLocation(loc.X, loc.Y + 1);
    locs[3] = GetGridLocation(loc.X, loc.Y - 1);

    locs[4] = GetGridLocation(loc.X - 1, loc.Y - 1);
    locs[5] = GetGridLocation(loc.X + 1, loc.Y - 1);
    locs[6] = GetGridLocation(loc.X - 1, loc.Y + 1);
    locs[7] = GetGridLocation(loc.X + 1, loc.Y + 1);
    return locs;
  }

  /// <summary>
  /// True for any cell in the outermost ring of the current width and height.
  /// </summary>
  public bool Edge(GridLocation loc)
  {
    return loc.X == 0 || loc.X == width - 1 || loc.Y == 0 || loc.Y == height - 1;
  }

  public GridObject GetGridOccupier(Vector2 gridCoord)
  {
    var relGridLoc = GetGridLocation(gridCoord);

    if (relGridLoc == null)
    {
      return null;
    }
    return relGridLoc.Occupier;
  }

  /// <summary>
  /// Subtracts the grid's origin, divides by the cell size and rounds x and z, ignoring y. With
  /// origin zero and gridDiameter 2, the point (3.2, 0, 5.1) gives (1.6, 2.55) and then cell (2,
  /// 3).
  /// </summary>
  public GridLocation GetGridLocationAtWorldPoint(Vector3 position)
  {
    var relative = position - transform.position;
    relative /= gridDiameter;

    int x = Mathf.RoundToInt(relative.x);
    int y = Mathf.RoundToInt(relative.z);
    return GetGridLocation(x, y);
  }
}
