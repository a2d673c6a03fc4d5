/*
 * Returns a pooled effect to the pool once its child Particle's start lifetime plus 0.4 s has
 * passed; for example, a 1 s lifetime despawns after 1.4 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleSuicide : MonoBehaviour
{
    float suicideTime;
    ParticleSystem myParticle;
    IEnumerator OnSpawned()
    {
        myParticle = transform.FindChild("Particle").GetComponent<ParticleSystem>();
        suicideTime = myParticle.startLifetime + 0.4f;
        yield return new WaitForSeconds(suicideTime);
        EZ_Pooling.EZ_PoolManager.Despawn(transform);
    }
}
