/*
 * Spawns the prefab from the named pool at this object's position and rotation as soon as it
 * starts, then again every spawnInterval seconds.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ReallySimpleParticleSpawner : MonoBehaviour
{
	
	public string poolName;
	public ParticleSystem prefab;
	public float spawnInterval = 1.0f;

	void Start ()
	{
		StartCoroutine(ParticleSpawner());
	}

	IEnumerator ParticleSpawner() {
		while (true)
		{
		  	PoolManager.Pools[poolName].Spawn(prefab, transform.position, transform.rotation );
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
