/*
 * Collects shared grid materials, layer masks, grid type data, a default choice id and a map icon
 * prefab as inspector-set fields. Other code reaches them through the static instance that Awake
 * assigns.
 */
using UnityEngine;

public class GridLocationConfig : MonoBehaviour
{
  public static GridLocationConfig instance;
  public Material grassMaterial;
  public Material highlightMaterial;
  public Material invalidHighlightMaterial;
  public Material buildingMaterial;
  public Material tripleMaterial;
  public Material constructionHighlightMaterial;
  public Material questHighlightMaterial;
  public Material triplePulseMaterial;
  public LayerMask gridLayer;
  public LayerMask groundCollisionLayer;
  public LayerMask invalidGroundCollisionLayer;
  public LayerMask collidableGroundLayers;
  public LayerMask iapZones;
  public GridTypeData[] availableTypes;
  public string defaultGridChoiceId;
  public GameObject lockedRegionMapIconPrefab;

  private void Awake()
  {
    instance = this;
  }

  /// <summary>
  /// Clears the static only if it still points at this object, so destroying an older copy cannot
  /// wipe a newer copy's registration.
  /// </summary>
  private void OnDestroy()
  {
    if (instance == this)
    {
      instance = null;
    }
  }
}
