/*
 * XML save record for a multi-stage process building. Saving stores the base pose and prefab id,
 * the material choices and one object choice per structure stage in stage order. It also stores
 * each decoration index tagged with its stage's name, the occupied grid cells and a format
 * version. ConstructGameObject reverses this: it spawns the prefab, marks it placed and finished,
 * places it on the grid at the saved cells and swaps touch handling for drag and destruction
 * components. It then replays stage values in the same stage order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;

[XmlRoot("ProcessObjectData")]
public class ProcessObjectData : SerializedGameObject
{
	private const int currentVersion = 2;

	[XmlElement("gridLocations")]
	public List<XmlVector2> gridLocations;

	[XmlElement("materials")]
	public List<int> materials;

	[XmlElement("choices")]
	public List<int> choices;

	[XmlElement("decorations")]
	public List<XmlDecoration> decorations;

	[XmlElement("version")]
	public int version;

	public ProcessObjectData()
	{
		
	}

	public ProcessObjectData(GameObject gameObject) {
		Debug.Log("starting saving building: " + gameObject.name);
		SetGameObjectValues(gameObject);

		GridLocation[] gridLocs = gameObject.GetComponent<ProcessGridObject>().GetGridLocation();

		gridLocations = new List<XmlVector2>();
		materials = gameObject.GetComponent<ProcessBuildStages>().materialChoices.ToList();
		choices = new List<int>();
		decorations = new List<XmlDecoration>();

		// New buildings record currentVersion (2), while buildings that were loaded keep the
		// version they were loaded with. Saving again therefore never changes the recorded
		// version.
		if( !gameObject.GetComponent<ProcessBuildStages>().loadedFromSave) {
			version = currentVersion;
		}
		else {
			version = gameObject.GetComponent<ProcessBuildStages>().version;
		}

		foreach( ProcessBuildStage stage in gameObject.GetComponent<ProcessBuildStages>().stages) {
			// Null stage slots are skipped, so choices holds entries only for structure stages
			// that exist.
			if( stage == null ) {
				continue;
			}

			if( stage is ProcessStructureBuildStage ) {
				choices.Add( ((ProcessStructureBuildStage)stage).objectChoice);
			}

			if( stage is ProcessDecorationBuildStage ) {
				foreach( DecorationIndex index in ((ProcessDecorationBuildStage)stage).GetDecorationIndexes()) {
					decorations.Add( new XmlDecoration( stage.gameObject.name, index ));
				}
			}
		}

		foreach( GridLocation loc in gridLocs ) {
			gridLocations.Add( new XmlVector2( loc.GridCoord));
		}

		Debug.Log("finished saving building: " + gameObject.name);
	}

	public override GameObject ConstructGameObject(Dictionary<string, GameObject> referenceMap) {
		GameObject gameObject = base.ConstructGameObject(referenceMap);

		// The grid object's target rotation is seeded from the saved rotation's y Euler angle.
		gameObject.GetComponent<ProcessGridObject>().targetRotation = gameObject.transform.rotation.eulerAngles.y;
		gameObject.GetComponent<ProcessGridObject>().placedBefore = true;
		gameObject.GetComponent<ProcessBuildStages>().finishedBuild = true;

		Vector2[] newLocations = ConstructNewLocation();

		GridManager.instance.AttemptPlaceGridObject( gameObject.GetComponent<ProcessGridObject>(), newLocations, false);

		if( gameObject.GetComponent<DragCamera>() == null ) {
			gameObject.AddComponent<DragCamera>();
		}

		if( gameObject.GetComponent<DestructibleObject>() == null ) {
			gameObject.AddComponent<DestructibleObject>();
		}

		// Unity defers this Destroy to the end of the frame, so the handler still exists for the
		// rest of this call.
		GameObject.Destroy(gameObject.GetComponent<GridObjectTouchHandler>());

		UnloadStageValues( gameObject );

		return gameObject;
	}

	private Vector2[] ConstructNewLocation() {
		Vector2[] result = new Vector2[gridLocations.Count];
		for( int a = 0; a < result.Length; a++ ) {
			result[a] = gridLocations[a].GetVector2();
		}

		return result;
	}

	private void UnloadStageValues( GameObject processObject ) {
		// choiceIndex reads choices in the order they were written. For stages [structure,
		// decoration, structure], the two structure stages read choices[0] and then choices[1].
		// The decoration stage receives the whole list, each entry named by its stage.
		int choiceIndex = 0;

		// Materials and the saved version are applied before any stage loads its values.
		processObject.GetComponent<ProcessBuildStages>().ApplySelectedChoices( materials.ToArray() );
		processObject.GetComponent<ProcessBuildStages>().SetLoadedFromSave( version);

		foreach(ProcessBuildStage stage in processObject.GetComponent<ProcessBuildStages>().stages) {
			if( stage is ProcessStructureBuildStage ) {
				((ProcessStructureBuildStage)stage).LoadValues(choices[choiceIndex]);

				choiceIndex++;
			}
			else if( stage is ProcessDecorationBuildStage ) {
				((ProcessDecorationBuildStage)stage).LoadValues(decorations);
			}
			else {
				stage.LoadValues();
			}
		}

		processObject.GetComponent<ProcessBuildStages>().HandleObjectDestruction(false);
	}
}

/// <summary>
/// One decoration placement, flattened for XML: the owning stage's object name plus the prefab and
/// location indices copied from a DecorationIndex.
/// </summary>
[XmlRoot("XmlDecoration")]
public class XmlDecoration {
	public XmlDecoration() {}

	public XmlDecoration(string name, DecorationIndex index) {
		stage = name;
		prefabIndex = index.prefabIndex;
		locationIndex = index.locationIndex;
	}

	[XmlElement("stage")]
	public string stage { get; set; }

	[XmlElement("prefabIndex")]
	public int prefabIndex { get; set; }

	[XmlElement("locationIndex")]
	public int locationIndex { get; set; }
}
