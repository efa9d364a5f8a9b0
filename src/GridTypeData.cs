using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[CreateAssetMenu(fileName = "GridTypeData", menuName = "ScriptableObjects/GridType", order = 2)]
public class GridTypeData : ScriptableObject
{
  // Each category has a list of possible choices to hold different flavor stuff
  // There must always be an entry at index 0 though to serve as the base choice
  public GridTypeDataChoice[] choices;
  public GameObject particlePrefab;

  public Material GenerateMaterial(int choice)
  {
    // choice must be a valid index into choices. This returns the choice's own material rather
    // than a copy, so changing it affects every user.
    return choices[choice].baseMaterial;
  }

  public void SetDisplayIcon(int choice, Image image)
  {
    image.sprite = choices[choice].icon;
  }
}

[System.Serializable]
public class GridTypeDataChoice
{
  public string choiceId;
  public Sprite icon;
  public Material baseMaterial;
  public GridLocation.Type gridType;
  public float yToSet;
}
