/*
 * Base for particle effects that follow a target. Each frame it moves to GetLocation. Once
 * StartDestroy returns true, it stops all child particle systems and waits destroyTime seconds. It
 * then runs Cleanup and destroys itself. A missing target destroys it at once, without Cleanup.
 */
using UnityEngine;
using System.Collections;

public abstract class TemporaryParticle : MonoBehaviour 
{
	bool destroying;
	protected GameObject watching;

	protected abstract Vector3 GetLocation();
	protected abstract bool StartDestroy();

	public float destroyTime = 1.0f;

	void Update()
	{
		if (watching == null) 
		{
			Destroy (gameObject);
			return;
		}

		transform.position = GetLocation ();

		// destroying keeps the fade coroutine to a single run.
		if( StartDestroy() && !destroying ) 
		{
			StartCoroutine ( DestroyParticle() );
		}
	}

	protected virtual void Cleanup() 
	{
	}

	IEnumerator DestroyParticle()
	{
		destroying = true;

		ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem> ();
		foreach (ParticleSystem system in systems) 
		{
			system.Stop ();
		}

		yield return new WaitForSeconds( destroyTime );

		Cleanup();

		Destroy( gameObject );
	}
}
