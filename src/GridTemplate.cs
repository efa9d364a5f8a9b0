using UnityEngine;
using UnityEngine.UI;

// Represents a state of the grid
[CreateAssetMenu(fileName = "GridTemplateConfig", menuName = "ScriptableObjects/GridTemplate", order = 2)]
public class GridTemplate : ScriptableObject
{
  public int width;
  public int height;
  public GridLocation.Type[] types;

  // Right now it returns the location in the grid based straight off the x and y.
  // This is because our garden is laid out in a simple 2D repeating pattern.
  public GridLocation.Type GetType(int x, int y)
  {    
    int index = GetIndex(x, y);
    // Indexes past the end of types fall back to grass, so a short array leaves the rest of the
    // map as grass.
    if (index < types.Length)
    {
      return types[index];
    }

    // Defaults to grass
    return GridLocation.Type.Grass;
  }

  /// <summary>
  /// Row x starts at x * height. For example, height 5 puts (2, 3) at index 13.
  /// </summary>
  public int GetIndex(int x, int y)
  {
    return x * height + y;
  }
}
