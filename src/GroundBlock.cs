/*
 * Runs one ground tile of a Unity stage. When enabled, it finds the child collider that matches
 * its block type and caches its ground material. Pump then runs a timed warning pulse on that
 * block. The pulse switches the bomb particles on and tweens three material colours toward the
 * current story's warning colour and back. It also enables the collider for most of the pulse,
 * then switches the particles and collider off when the pulse ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GroundBlock : MonoBehaviour
{
    public myBlockType myType;
    public ParticleSystem myBombParticle;
    public BoxCollider CheckPlayerCollider;

    Material mat;

    Color myDefaultColor;

    [HideInInspector]
    public Quaternion respawnRot;

    float defaultEmissionRate=20;
    void OnEnable()
    {
        if (myType == myBlockType.Normal)
        {
            if (myBombParticle == null)
            {
                // A child is looked up only when nothing was assigned in the inspector.
                myBombParticle = transform.FindChild("BombParticle").GetComponent<ParticleSystem>();
            }
            if (CheckPlayerCollider == null)
            {
                CheckPlayerCollider = transform.FindChild("Collider").GetComponent<BoxCollider>();
            }
            // Emission starts at zero, so particles appear only while a pump is running.
            StageManager.SetEmissionRate(myBombParticle, 0);
        }
        else if(myType== myBlockType.endPos)
        {
            if (CheckPlayerCollider == null)
            {
                CheckPlayerCollider = transform.FindChild("EndBlockCollider").GetComponent<BoxCollider>();
            }
            CheckPlayerCollider.enabled = true;
        }
        else if(myType == myBlockType.savePoint)
        {
            if (CheckPlayerCollider == null)
            {
                CheckPlayerCollider = transform.FindChild("SaveZoneCollider").GetComponent<BoxCollider>();
            }
            CheckPlayerCollider.enabled = true;
        }
        else if(myType == myBlockType.IceBlock)
        {
            if(CheckPlayerCollider==null)
            {
                CheckPlayerCollider = transform.FindChild("IceCollider").GetComponent<BoxCollider>();
            }
            CheckPlayerCollider.enabled = true;
        }


        // Renderer.material returns this renderer's own material instance, so the colour tweens
        // change only this block.
        mat = transform.FindChild("GroundBody").gameObject.GetComponent<MeshRenderer>().material;
    }
    public void SavePointRotInit(Quaternion rot)
    {
        Debug.Log(rot);
        respawnRot = rot;
    }
    public void Pump(float delay)
    {
        // Particle lifetime is set to the pulse length.
        myBombParticle.startLifetime = delay;
        StartCoroutine("ParticlePumping",delay);


    }
    IEnumerator ParticlePumping(float delay)
    {
        StageManager.SetEmissionRate(myBombParticle, defaultEmissionRate);
        // With SetLoops(2, Yoyo) each tween reaches the warning colour after delay and returns by
        // 2 × delay. For delay 1, the colour peaks at 1 s and is restored at 2 s, while the
        // collider and particles stop at 1 s.
        mat.DOColor(StageManager.Instance.WarningColor[GameManager.StoryIndex], "_UpColor", delay).SetEase(Ease.OutQuart).SetLoops(2, LoopType.Yoyo);
        mat.DOColor(StageManager.Instance.WarningColor[GameManager.StoryIndex], "_LeftColor", delay).SetEase(Ease.OutQuart).SetLoops(2, LoopType.Yoyo);
        mat.DOColor(StageManager.Instance.WarningColor[GameManager.StoryIndex], "_FrontColor", delay).SetEase(Ease.OutQuart).SetLoops(2, LoopType.Yoyo);
        // The collider opens after 12% of delay. For delay 2 it enables at 0.24 s and disables
        // after a further 1.76 s, at 2 s.
        yield return new WaitForSeconds(delay * 0.12f);
        CheckPlayerCollider.enabled = true;
        yield return new WaitForSeconds(delay - delay * 0.12f);
        StageManager.SetEmissionRate(myBombParticle, 0);
        CheckPlayerCollider.enabled = false;

    }
}
