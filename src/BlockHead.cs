/*
 * Prepares one stage block's obstacles and bonus save points, and halts them on request. Init is
 * the entry point: it resets the door and key button, starts SetBonus when GameManager marks this
 * block's index as a chance stage, and passes each Dispenser, rotating Bullet and ping-pong Bullet
 * the settings held at the same index in the matching info array. OnStoped later stops dispenser
 * shooting and zeroes ping-pong speed. Every bonus block that SetBonus spawns is recorded in both
 * CurrentSpawned lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EZ_Pooling;

public class BlockHead : MonoBehaviour
{
    [HideInInspector]
    public int MyIndex;
    [HideInInspector]
    public bool UsedHint = false;
    public Transform currentDoor;
    public Transform currentKeyButton;
    public Transform itsButton;


    [HeaderAttribute("Camera Position")]
    public Vector3 CameraPos = new Vector3(2, 12, -10);
    public float CamZoomSetting = 8;

    [Header("Others")]
    public Vector3 StartPosition;
    public Vector3 EndPosition;
    public Vector3 CharacterPosition;

    [Header("**********************")]
    public Vector3[] BonusSavePoint;
    public Quaternion[] BonusSaveRot;

    [Header("**********************")]
    public Dispensers[] dispenserInfo;
    public RotateObstable[] rotateObstacleInfo;
    public PingPongObstable[] pingpongObstacleInfo;
    public List<GroundBlock> CurrentSpawnedBlockArray = new List<GroundBlock>();
    public List<Transform> CurrentSpawnedObstableArray = new List<Transform>();
    public List<Transform> CurrentSpawnedTransformList = new List<Transform>();


    [Header("**********************")]
    public List<Dispenser> Dispensers = new List<Dispenser>();
    public List<Bullet> RotateObjects = new List<Bullet>();
    public List<Bullet> PingPongObjects = new List<Bullet>();

    public void Init()
    {
        // MyIndex selects this block's flag in GameManager.ChanceStage, so it must be set before
        // Init runs and must lie within that array.
        if (GameManager.Instance.ChanceStage[MyIndex])
            StartCoroutine(SetBonus());

        // The door's local height is put back to 0 on every Init.
        if (currentDoor != null)
            currentDoor.localPosition = new Vector3(currentDoor.localPosition.x, 0, currentDoor.localPosition.z);
        if (currentKeyButton != null)
        {
            // The button is found through the child path Body/Button, and the lookup throws if
            // either child is missing. Its local height is reset to 0.5 and its collider is
            // re-enabled so the key can be pressed again.
            itsButton = currentKeyButton.transform.FindChild("Body").FindChild("Button").GetComponent<Transform>();
            itsButton.localPosition = new Vector3(itsButton.localPosition.x, 0.5f, itsButton.localPosition.z);
            currentKeyButton.gameObject.GetComponent<BoxCollider>().enabled = true;
        }


       

        // Each list entry is paired by index with its info array, so dispenserInfo,
        // rotateObstacleInfo and pingpongObstacleInfo must each be at least as long as their list;
        // a shorter array throws.
        if (Dispensers.Count != 0)
        {
            for (int i = 0; i < Dispensers.Count; i++)
            {
                Dispensers[i].InitDispenser(dispenserInfo[i].BulletSpeed, dispenserInfo[i].BulletSpawnTime, dispenserInfo[i].FirstDelay);
            }
        }
        if (RotateObjects.Count != 0)
        {
            for (int i = 0; i < RotateObjects.Count; i++)
            {
                RotateObjects[i].RotateBulletInit(rotateObstacleInfo[i].RotRight, rotateObstacleInfo[i].spd, rotateObstacleInfo[i].wingScale);
            }
        }
        if (PingPongObjects.Count != 0)
        {
            for (int i = 0; i < PingPongObjects.Count; i++)
            {
                PingPongObjects[i].PingPongBulletInit(pingpongObstacleInfo[i].startPos, pingpongObstacleInfo[i].endPos, pingpongObstacleInfo[i].duration, pingpongObstacleInfo[i].startDelay, pingpongObstacleInfo[i].easeType);
            }
        }
    }
    public void OnStoped()
    {
        // Clearing StartShooting makes each dispenser's loop end on its next tick while
        // StageManager.startPumping is true. Rotating objects are left running.
        if (Dispensers.Count != 0)
        {
            for (int i = 0; i < Dispensers.Count; i++)
            {
                Dispensers[i].StartShooting = false;
            }
        }
        if (PingPongObjects.Count != 0)
        {
            for (int i = 0; i < PingPongObjects.Count; i++)
            {
                PingPongObjects[i].speed = 0;
            }
        }
    }
    /// <summary>
    /// Spawns one bonus block per save point, 0.1 s apart, and each block rises from local y -5 to
    /// y -1 over 0.5 s. The point's y is overwritten to -1 inside the array itself. BonusSaveRot
    /// must have at least as many entries as BonusSavePoint.
    /// </summary>
    public IEnumerator SetBonus()
    {
        for (int i = 0; i < BonusSavePoint.Length; i++)
        {
            BonusSavePoint[i].y = -1;
            GroundBlock bonusBlock = EZ_PoolManager.Spawn(StageManager.Instance.BonusSaveZone.transform, Vector3.zero, Quaternion.identity).GetComponent<GroundBlock>();
            bonusBlock.transform.SetParent(transform);
            bonusBlock.transform.localPosition = new Vector3(BonusSavePoint[i].x, -5, BonusSavePoint[i].z);
            bonusBlock.GetComponent<Transform>().DOLocalMoveY(BonusSavePoint[i].y, 0.5f).SetEase(Ease.InExpo);
            bonusBlock.SavePointRotInit(BonusSaveRot[i]);
            
            CurrentSpawnedBlockArray.Add(bonusBlock);
            CurrentSpawnedTransformList.Add(bonusBlock.transform);

            // Any tracked transform that sits exactly on this save point is sent away to (100, -5,
            // -100) and spun. The block just placed is still at y -5 while the point is at y -1,
            // so it does not match here.
            for (int j = 0; j < CurrentSpawnedTransformList.Count; j++)
            {
                if (CurrentSpawnedTransformList[j].transform.localPosition == BonusSavePoint[i])
                {
                    CurrentSpawnedTransformList[j].transform.DOLocalMove(new Vector3(100, -5, -100), 1).SetEase(Ease.InExpo);
                    CurrentSpawnedTransformList[j].DORotate(new Vector3(0, 360, 0), 5);
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
