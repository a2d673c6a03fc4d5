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
		Instance = this.GetComponent<ParticleManager>();
	}

	public void OnSkipThislevel(Vector3 Pos) {
		Transform particle = EZ_Pooling.EZ_PoolManager.Spawn(OnSkipThisLevel, Pos, Quaternion.identity).GetComponent<Transform>();
	}

	public void SpawnBodyParticle(int index, Vector3 Pos) {
		Transform particle = EZ_Pooling.EZ_PoolManager.Spawn(spawnParticles[index].transform, Pos, Quaternion.identity).GetComponent<Transform>();

		SoundManager.Instance.OnSpawnedBody ();
	}

	public void SpawnOnHittedParticle (Vector3 Pos) {
		Transform particle = EZ_Pooling.EZ_PoolManager.Spawn(OnHittedParticle, Pos, Quaternion.identity).GetComponent<Transform>();
	}

	public void SpawnOnHittedSmokeParticle(Transform Obj) {
		Transform particle = Instantiate (FireOnPlayerParticle, Obj.position, Quaternion.identity) as Transform;
		particle.gameObject.name = "SmokeParticle";
		particle.SetParent (Obj);
	}

	public void SpawnItemParticle(Vector3 Pos) {
		Transform particle = Instantiate(ItemParticle, Pos, Quaternion.identity) as Transform;
		SoundManager.Instance.OnItemSpawned ();
	}

	public void ParticleOnBulletShot(Vector3 Pos) {
		Transform particle = Instantiate(BulletShotParticle, Pos, Quaternion.identity) as Transform;
	}

	public void OnGetItem(Vector3 Pos) {
		Transform particle = Instantiate(OnGetItemParticle, Pos, Quaternion.identity) as Transform;
	}
}
