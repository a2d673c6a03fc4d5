/*
 * Fires pooled bullets on a timer, with a swell-and-flash cue before each shot. InitDispenser
 * picks the bullet prefab by GameManager.StoryIndex, stores the timings and starts
 * UpdateCoroutine. In each cycle, the scale tween's OnComplete calls Shoot, which spawns, launches
 * and later despawns one bullet. Clearing StartShooting ends the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EZ_Pooling;

public class Dispenser : MonoBehaviour
{
    Bullet myBullet;
    float speed;
    float StartDelay;
    float SpawnDelay;
    public bool StartShooting;

    Material mat;

    public void InitDispenser(float spd, float spawnDelay, float startDelay)
    {
         myBullet= StageManager.Instance.DispenserBullet[GameManager.StoryIndex];
         speed=spd;
         StartDelay=startDelay;
         SpawnDelay=spawnDelay;
        mat = transform.FindChild("Dispenser").gameObject.GetComponent<MeshRenderer>().material;

        StartCoroutine("UpdateCoroutine");
    }
    IEnumerator UpdateCoroutine()
    {
        // StartShooting is forced true once the first delay ends, so clearing it before then has
        // no effect.
        yield return new WaitForSeconds(StartDelay);
        StartShooting = true;
        while(true)
        {

            // While startPumping is false the loop only waits. When startPumping is true and
            // StartShooting is false, the coroutine ends for good.
            if(StageManager.startPumping)
            {
                if (StartShooting)
                {
                    
                    // Timing example: with SpawnDelay 2, the dispenser swells to 1.5 over 1 s,
                    // shoots, then shrinks back over 1 s. Meanwhile the colours turn angry and
                    // return over the same 2 s that the next wait covers.
                    transform.DOScale(new Vector3(1.5f,1.5f,1.5f), SpawnDelay*0.5f).SetEase(Ease.Linear).OnComplete(Shoot);
                    mat.DOColor(StageManager.Instance.DispenserAngryColor, "_UpColor", SpawnDelay*0.5f).SetEase(Ease.Linear).SetLoops(2,LoopType.Yoyo);
                    mat.DOColor(StageManager.Instance.DispenserAngryColor, "_LeftColor", SpawnDelay * 0.5f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
                    mat.DOColor(StageManager.Instance.DispenserAngryColor, "_FrontColor", SpawnDelay * 0.5f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo);
                }
                else
                    yield break;
            }
            yield return new WaitForSeconds(SpawnDelay);
            
        }                
    }

    void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    IEnumerator ShootCoroutine()
    {
        Bullet Obj = EZ_PoolManager.Spawn(myBullet.transform, transform.position, transform.rotation).GetComponent<Bullet>();
        SoundManager.Instance.DispenserBullet();
        Obj.NormalBulletInit(speed);
        StageManager.Instance.SpawnedBulletList.Add(Obj);
        transform.DOScale(new Vector3(1f, 1f, 1f), SpawnDelay * 0.5f).SetEase(Ease.OutElastic);
        // Each bullet is despawned 12 s after it is fired.
        yield return new WaitForSeconds(12);
        EZ_Pooling.EZ_PoolManager.Despawn(Obj.transform);
    }
}
