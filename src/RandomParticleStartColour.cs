using UnityEngine;

/// <summary>
/// Sets the particle start colour to a random entry of colours every frame.
/// </summary>
public class RandomParticleStartColour : MonoBehaviour {

	public Color[] colours;

	void Update () {
		this.GetComponent<ParticleSystem>().startColor = colours[Random.Range(0,colours.Length)];
	}
}
