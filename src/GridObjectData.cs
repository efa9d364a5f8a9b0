/*
 * Saves a grid object along with every grid coordinate it occupies. On load it rebuilds the object
 * through the shared game-object path and places it back on those cells through the grid manager.
 * Coordinates are kept as XmlVector2 so the list can be serialized, and are turned back into a
 * Vector2 array in stored order before placement.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("GridObjectData")]
public class GridObjectData : SerializedGameObject
{
    #region Serialized Data
    [XmlElement("gridLocations")]
    public List<XmlVector2> gridLocations;
    #endregion

    #region Constructors
    public GridObjectData() { }

    public GridObjectData(GameObject gameObject)
    {
        SetGameObjectValues(gameObject);

        // One entry is recorded per occupied cell, so an object spanning several cells keeps its
        // whole footprint.
        GridLocation[] gridLocs = gameObject.GetComponent<GridObject>().GetGridLocation();
        gridLocations = new List<XmlVector2>();
        foreach (GridLocation loc in gridLocs)
        {
            gridLocations.Add(new XmlVector2(loc.GridCoord));
        }
    }
    #endregion

    #region Public Methods
    public override GameObject ConstructGameObject(Dictionary<string, GameObject> referenceMap)
    {
        GameObject constructed = base.ConstructGameObject(referenceMap);
        Vector2[] constructedLocation = ConstructNewLocation();

        GridManager.instance.AttemptPlaceGridObject(constructed.GetComponent<GridObject>(), constructedLocation, false);
        return constructed;
    }
    #endregion

    #region Member Methods
    private Vector2[] ConstructNewLocation()
    {
        //converts the stored locations into a appropriate array to place the object 
        Vector2[] locations = new Vector2[gridLocations.Count];
        // The array keeps the saved order. An empty list yields an empty array, which is passed to
        // placement as is.
        for (int i = 0; i < locations.Length; i++)
        {
            locations[i] = gridLocations[i].GetVector2();
        }

        return locations;
    }
    #endregion
}
