/*
 * A pooled body segment that follows its parent kinematically, hops with short tweens and, on
 * death, detaches, gets flung by physics, fades its shader colours and returns itself to the pool.
 * OnSpawned caches the rigidbody, collider and material that SetDead later uses, so it must run
 * before SetDead. SetDead is a coroutine that picks the fling and the colour by death type, then
 * waits ten seconds before despawning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EZ_Pooling;
public class BodyObject : MonoBehaviour
{
    private Rigidbody rig;
    private BoxCollider boxCollider;
    public ParticleSystem spawnParticle ;
    public int index;
    [HideInInspector]
    public Transform chrMesh;
    public Transform smokeParticle;
    private Material mat;
    [HideInInspector]
    public Vector3 defaultChrMeshPos = new Vector3(0, -0.6f, 0);

    void OnSpawned()
    {
        rig = GetComponent<Rigidbody>();
        boxCollider = GetComponent<BoxCollider>();
        // Physics stays off while alive so the segment moves only with its parent; SetDead turns
        // both back on.
        rig.isKinematic = true ;
        boxCollider.enabled = false;
        this.transform.localScale = Vector3.one;
        if(chrMesh == null)
        {
            chrMesh = transform.FindChild("character").GetComponent<Transform>();
        }
        // Renderer.material returns a per-renderer instance, so the colour fades in SetDead tint
        // only this segment.
        mat  = transform.FindChild("character").gameObject.GetComponent<MeshRenderer>().material ;
        mat.SetColor("_UpColor", PlayerController.Instance.defaultTOP);
        mat.SetColor("_LeftColor", PlayerController.Instance.defaultLeft);
        mat.SetColor("_FrontColor", PlayerController.Instance.defaultFront);
        
    }

    void OnDespawned()
    {
        // SetDead clears the parent, so the segment is put back under the pool manager here.
        this.transform.SetParent(EZ_PoolManager.Instance.transform);
        this.transform.localScale = Vector3.one;
        chrMesh.localScale = Vector3.one;
        if (smokeParticle != null)
        {
            Destroy(smokeParticle.gameObject);
        }
    }

    public void Pressed()
    {
    }
    public void Realease()
    {

    }   
    public void Jump()
    {
        // The hop rises to local y 1 in 0.05 s, then OnJumpComplete drops back to 0 in 0.12 s,
        // 0.17 s in all.
        this.GetComponent<Transform>().DOLocalMoveY(1, 0.05f).SetEase(Ease.Linear).OnComplete(OnJumpComplete);
    }
    public void OnJumpComplete()
    {
        this.GetComponent<Transform>().DOLocalMoveY(0, 0.12f).SetEase(Ease.Linear);
    }
    public IEnumerator SetDead(deadType noplane)
    {
        boxCollider.enabled = true;
        this.transform.parent = null;
        rig.isKinematic = false;
        switch (noplane)
        {
            case deadType.normal:
                // The x value is a float in [-3, 0); the integer overload makes z a whole number
                // from 5 to 9.
                Vector3 FlyPos = new Vector3(Random.Range(-3f, 0f), 25, Random.Range(5, 10));
                this.GetComponent<Transform>().DOScale(new Vector3(0.3f, 0.3f, 0.3f), 7).SetEase(Ease.Linear);
                ParticleManager.Instance.SpawnOnHittedSmokeParticle(this.transform);
                
                // The smoke child is found only once and kept until it is destroyed.
                if(smokeParticle == null)
                {
                    smokeParticle = this.transform.FindChild("SmokeParticle").GetComponent<Transform>();
                }
                rig.velocity = FlyPos;
                mat.DOColor(PlayerController.Instance.FIRE_DeadColor, "_UpColor", 3f).SetEase(Ease.OutQuart);
                mat.DOColor(PlayerController.Instance.FIRE_DeadColor, "_LeftColor", 3f).SetEase(Ease.OutQuart);
                mat.DOColor(PlayerController.Instance.FIRE_DeadColor, "_FrontColor", 3f).SetEase(Ease.OutQuart);
                
                yield return new WaitForSeconds(10);
                Destroy(smokeParticle.gameObject);
                EZ_PoolManager.Despawn(this.transform); 
                break;
            case deadType.bulletShot:
                // The integer ranges give x and z from -5 to 4, and the same vector also sets the
                // spin.
                Vector3 FlyPos2 = new Vector3(Random.Range(-5, 5), 5, Random.Range(-5, 5));
                rig.velocity = FlyPos2;
                rig.angularVelocity = FlyPos2;
                
                // The segment shrinks to 0.8 over 1 s here, while the normal case shrinks to 0.3
                // over 7 s.
                transform.DOScale(Vector3.one * 0.8f, 1).SetEase(Ease.OutQuart);
                mat.DOColor(StageManager.Instance.DispenserAngryColor,  "_UpColor", 3f).SetEase(Ease.OutQuart);
                mat.DOColor(StageManager.Instance.DispenserAngryColor, "_LeftColor", 3f).SetEase(Ease.OutQuart);
                mat.DOColor(StageManager.Instance.DispenserAngryColor, "_FrontColor", 3f).SetEase(Ease.OutQuart);
                yield return new WaitForSeconds(10);
                EZ_PoolManager.Despawn(this.transform); 

                break;
        }



    }

}
