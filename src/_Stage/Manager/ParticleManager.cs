/*
 * Spawns visual effects at given positions through a static Instance set in Awake.
 * OnSkipThislevel, SpawnBodyParticle and SpawnOnHittedParticle draw from the EZ_PoolManager pool,
 * and the other methods create new copies with Instantiate. The body and item effects also play a
 * sound on SoundManager.Instance, so that object must already exist.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
	public static ParticleManager Instance;

	public Transform[] spawnParticles;
	public Transform OnHittedParticle; //Player Hitted Particle
	public Transform FireOnPlayerParticle; //Fire on Player(Attacked from Dispenser) 
	public Transform ItemParticle;
	public Transform OnGetItemParticle;
	public Transform OnSkipThisLevel;
	public Transform BulletShotParticle;

	void Awake() {
		// Each ParticleManager that wakes overwrites Instance, so the most recently loaded one is
		// the one callers reach.
		Instance = this.GetComponent<ParticleManager>();
	}

	public void OnSkipThislevel(Vector3 Pos) {
		EZ_Pooling.EZ_PoolManager.Spawn(OnSkipThisLevel, Pos, Quaternion.identity);
	}

	public void SpawnBodyParticle(int index, Vector3 Pos) {
		// index selects the prefab from spawnParticles and must be between 0 and Length-1, or the
		// array access throws before the sound plays.
		EZ_Pooling.EZ_PoolManager.Spawn(spawnParticles[index].transform, Pos, Quaternion.identity);

		SoundManager.Instance.OnSpawnedBody ();
	}

	public void SpawnOnHittedParticle (Vector3 Pos) {
		EZ_Pooling.EZ_PoolManager.Spawn(OnHittedParticle, Pos, Quaternion.identity);
	}

	public void SpawnOnHittedSmokeParticle(Transform Obj) {
		Transform particle = Instantiate (FireOnPlayerParticle, Obj.position, Quaternion.identity) as Transform;
		particle.gameObject.name = "SmokeParticle";
		// Parenting makes the smoke follow Obj and be destroyed along with it.
		particle.SetParent (Obj);
	}

	public void SpawnItemParticle(Vector3 Pos) {
		Instantiate(ItemParticle, Pos, Quaternion.identity);
		SoundManager.Instance.OnItemSpawned ();
	}

	public void ParticleOnBulletShot(Vector3 Pos) {
		Instantiate(BulletShotParticle, Pos, Quaternion.identity);
	}

	public void OnGetItem(Vector3 Pos) {
		Instantiate(OnGetItemParticle, Pos, Quaternion.identity);
	}
}
