using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ParticleShell : MonoBehaviour {
	public GameObject objectToShell;
	private ParticleSystem particleSystemComp;
	private ParticleSystem.Particle[] particlesCreated;
	public int particlesCount = 300;
	private float scale = 1;
	private List<Vector3> verts = new List<Vector3>();
	// Use this for initialization
	void Awake () {
		particleSystemComp = GetComponent<ParticleSystem>();
		particlesCreated = new ParticleSystem.Particle[particlesCount];
		foreach (MeshFilter mf in objectToShell.GetComponentsInChildren<MeshFilter>()) {
			verts.AddRange(mf.mesh.vertices.ToList());
		}
		scale = objectToShell.transform.localScale.x;


		SetParticles();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void SetParticles() {
		if (verts.Count == 0) return; // a shell with no vertices has nowhere to put its particles
		// Emits, then reads the live particles back so their positions can be rewritten.
		particleSystemComp.Emit(particlesCount);
		int count = particleSystemComp.GetParticles(particlesCreated);

		// Samples every incr-th vertex, e.g. 900 vertices and 300 particles use every third; with
		// fewer vertices than particles, vertices are shared.
		float incr = (float)verts.Count / particlesCount;

		for (int i = 0; i < count; i++) {
			particlesCreated[i].remainingLifetime = 3;
			// Positions are scaled by the x scale only and made relative to this object.
			particlesCreated[i].position = objectToShell.transform.TransformPoint(verts[(int)(i * incr)])*scale - transform.position;
		}
		particleSystemComp.SetParticles(particlesCreated, particlesCount);
	}
}
