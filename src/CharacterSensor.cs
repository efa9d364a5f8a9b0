/*
 * Finds available DesireSatisfiers whose colliders overlap a sphere centered on the character's
 * position dropped to y 0. It uses either the configured range and layers or ones the caller
 * supplies.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSensor : MonoBehaviour {

	public LayerMask layersToCheck;
	public float sensorRange;
	
	public List<DesireSatisfier> GetSatisfactionNearby () {
		var hitColliders = Physics.OverlapSphere(CharacterPathfinder.GroundVector(transform.position), sensorRange, layersToCheck.value);
		return ProcessHits(hitColliders);
	}

	public List<DesireSatisfier> GetCustomSatisfactionNearby (float range, LayerMask layers) {
		var hitColliders = Physics.OverlapSphere(CharacterPathfinder.GroundVector(transform.position), range, layers.value);
		return ProcessHits(hitColliders);
	}

	List<DesireSatisfier> ProcessHits (Collider[] hitColliders) {
		var possibles = new List<DesireSatisfier>();
		foreach(var hit in hitColliders) {
			// Skips colliders without a satisfier, satisfiers marked unavailable, and this
			// object's own collider.
			if (hit.GetComponent<DesireSatisfier>() != null && hit.GetComponent<DesireSatisfier>().available && hit != GetComponent<Collider>()
			    ) {
				possibles.Add(hit.GetComponent<DesireSatisfier>());
			}
		}
		return possibles;
	}
}
