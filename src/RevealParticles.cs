/*
 * Spawns the reveal particle prefab and moves it through cachedPoints, stops emission, waits until
 * no particles remain, then removes this component. OnDestroy then destroys the particle object.
 */
using UnityEngine;
using System.Collections;

public class RevealParticles : MonoBehaviour {

	private int vertsRevealed;
	private GameObject particles;
	private Transform transformToUse;
	public int vertsPerWait = 3;

	[System.Serializable]
	public class Points {
		public Vector3[] points;
	} 
	public Points cachedPoints = new Points();
	public void PlayRevealParticles() {
		StartCoroutine(Reveal());
	}

	IEnumerator Reveal() {
		float startTime = Time.realtimeSinceStartup;
		int pointsTriggered = 0;
		particles = GameObject.Instantiate(ProcessConfig.instance.revealParticlePrefab, this.transform.position, Quaternion.Euler(-90, 0, 0));
		while (pointsTriggered < cachedPoints.points.Length) {
			// The index comes from real time at 100 points per second, e.g. 0.25 s gives 25, so
			// slow frames skip points.
			pointsTriggered = (int)((Time.realtimeSinceStartup - startTime) / 1.0f * 100);
			// This guard is needed because the index can jump past the last point in one frame.
			if (pointsTriggered < cachedPoints.points.Length) {
				particles.transform.position = this.transform.TransformPoint(cachedPoints.points[pointsTriggered]);
			}
			yield return null;
		}
		particles.GetComponent<ParticleSystem>().Stop();
		while (particles.GetComponent<ParticleSystem>().particleCount > 0) {
			yield return null;
		}
		Destroy(this);
	}

	void OnDestroy() {
		Destroy(particles);
	}
}
