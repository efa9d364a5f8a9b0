/*
 * XML save record for a triple grid object: the base pose and prefab id plus its occupied grid
 * cells. On load it spawns the prefab and places it on the grid at the saved cells. Any child
 * GridObjectHighlight is reset to a white default color.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

[XmlRoot("TripleObjectData")]
public class TripleObjectData : SerializedGameObject
{

	[XmlElement("gridLocations")]
	public List<XmlVector2> gridLocations;

	public TripleObjectData()
	{
		
	}

	public TripleObjectData(GameObject gameObject) {
		Debug.Log("starting saving triple: " + gameObject.name);
		SetGameObjectValues(gameObject);

		GridLocation[] gridLocs = gameObject.GetComponent<TripleGridObject>().GetGridLocation();

		gridLocations = new List<XmlVector2>();
		
		foreach( GridLocation loc in gridLocs ) {
			gridLocations.Add( new XmlVector2( loc.GridCoord));
		}

		Debug.Log("finished saving building: " + gameObject.name);
	}

	public override GameObject ConstructGameObject(Dictionary<string, GameObject> referenceMap) {
		GameObject gameObject = base.ConstructGameObject(referenceMap);

		Vector2[] newLocations = ConstructNewLocation();

		GridManager.instance.AttemptPlaceGridObject( gameObject.GetComponent<TripleGridObject>(), newLocations, false);

		if( gameObject.GetComponentInChildren<GridObjectHighlight>() != null) {
			gameObject.GetComponentInChildren<GridObjectHighlight>().SetDefaultColor( Color.white );
		}

		return gameObject;
	}

	/// <summary>
	/// Saved cells (2,3) and (2,4) become a two-element Vector2 array in the same order.
	/// </summary>
	private Vector2[] ConstructNewLocation() {
		Vector2[] result = new Vector2[gridLocations.Count];
		for( int a = 0; a < result.Length; a++ ) {
			result[a] = gridLocations[a].GetVector2();
		}
		
		return result;
	}
}
