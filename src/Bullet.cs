/*
 * Drives one pooled projectile in one of three modes chosen by the init call: straight flight, an
 * endless ping-pong between two local points, or spinning wings. Each init records the mode and
 * starts its own coroutine or tween chain. Contact with the Obstable layer returns the object to
 * the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EZ_Pooling;

public class Bullet : MonoBehaviour
{
    private BulletType myBulletType;
    [HideInInspector]
    public float speed;

    Vector3 _startPos;
    Vector3 _endPos;
    float _duration;
    float _startDelay;
    Ease _easyType;






    Transform myTransform;
    Transform myWings;
    Vector3 ranMoveRot;

    void OnEnable()
    {
        // myTransform is cached here, so NormalBulletInit must run after the object has been
        // enabled.
        myTransform = GetComponent<Transform>();
    }

    public void NormalBulletInit(float spd)
    {
        myBulletType = BulletType.defaultBullet;
        speed = spd;
        StartCoroutine(UpdateCoroutine());
    }
    public void PingPongBulletInit(Vector3 startPos, Vector3 endPos, float duration, float startDelay, Ease easeType)
    {
        myBulletType = BulletType.PingPong;
        _startPos = startPos;
        _endPos = endPos;
        _duration = duration;
        _startDelay = startDelay;
        _easyType = easeType;
        StartCoroutine(StartPingPong());
    }
    public void RotateBulletInit(bool RotRight, float spd, float wingScale)
    {
        // The wings are found through the child path Body/Wings, and only their local z scale is
        // replaced by wingScale.
        myWings = transform.FindChild("Body").GetComponent<Transform>().FindChild("Wings").GetComponent<Transform>();
        myBulletType = BulletType.Rotate;
        speed = spd;
        myWings.transform.localScale = new Vector3(myWings.transform.localScale.x, 
            myWings.transform.localScale.y, wingScale);
        StartCoroutine(RotateCoroutine(RotRight));
    }
    /// <summary>
    /// After the start delay, DoLoop and DoLoopAgain call each other through OnComplete. The bullet
    /// moves to _startPos, then to _endPos, and repeats forever, with each leg taking _duration.
    /// </summary>
    IEnumerator StartPingPong()
    {
        yield return new WaitForSeconds(_startDelay);
        DoLoop();
    }
    void DoLoop()
    {
        transform.GetComponent<Transform>().DOLocalMove(_startPos,_duration).SetEase(_easyType).OnComplete(DoLoopAgain);
        transform.GetComponent<Transform>().DORotate(new Vector3(0, 360, 0), 1, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
    }
    void DoLoopAgain()
    {
        transform.GetComponent<Transform>().DOLocalMove(_endPos, _duration).SetEase(_easyType).OnComplete(DoLoop);
    }

    IEnumerator UpdateCoroutine()
    {
        while(true)
        {
            // Moves speed units per second along local forward; for example, speed 5 covers 5
            // units over one second of fixed steps.
            myTransform.Translate(Vector3.forward * speed * Time.deltaTime);
            yield return new WaitForFixedUpdate();
        }
    }
    IEnumerator RotateCoroutine(bool RotRight)
    {
        while(true)
        {
            // The wings turn by speed degrees per fixed step, not scaled by time, and RotRight
            // picks the sign.
            if (RotRight)
                myWings.Rotate(transform.up * speed);
            else
                myWings.Rotate(transform.up * -speed);
            yield return new WaitForFixedUpdate();
        }
    }
    void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.layer.Equals(LayerMask.NameToLayer("Obstable")))
            EZ_PoolManager.Despawn(transform);
    }
}
