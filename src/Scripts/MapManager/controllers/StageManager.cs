/*
 * Runs each stage's lifecycle in response to GameManager events. The block for the current round
 * slides in from the right while the previous block drops out, the camera eases to the new block's
 * position and zoom, and the background material is tinted by 20-round band. Once the new block is
 * in place, the manager initializes it, may spawn a character pickup, and re-enables the player
 * 0.6 seconds later. It also starts StartPumping, which loops through that round's frame pattern
 * and pumps ground blocks. Clearing a stage despawns pooled bullets and stops that loop.
 */
using DG.Tweening;
using EZ_Pooling;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageManager : MonoBehaviour
{
    [HideInInspector]
    public List<Transform> CurrentSpawnedTransformList = new List<Transform>();
    [HideInInspector]
    public List<Transform> BeforeSpawnedTransformList = new List<Transform>();

    public Camera mainCam;
    public int testIndex;    
    public static StageManager Instance;
    public BlockHead CurrentSpawnedStage;
    BlockHead beforeSpawnedStage;
    /// <summary>
    /// Indexed by GameManager.currentRoundIndex in StartPumping, so it needs an entry for every
    /// round played, and each entry needs at least one frame.
    /// </summary>
    public Stages[] stage;
    /// <summary>
    /// Indexed directly by round Index in SpawnMap; Awake hides every block and stores its array
    /// position in MyIndex.
    /// </summary>
    public BlockHead[] StageBlocks;
    public Transform BonusSaveZone;

    [HideInInspector]
    public List<GroundBlock> CurrentSpawnedBlockArray;

    [HideInInspector]
    public List<Transform> CurrentSpawnedObstableArray;
    [HideInInspector]
    public List<Bullet> SpawnedBulletList;


    [Header("About Dispenser")]
    public Bullet[] DispenserBullet;

    [Header("ETC")]
    public GameObject flagObject;
    public Color[] GroundColors;
    public Color[] WarningColor;
    public Color[] DefaultBlockColor;
    public Color DispenserAngryColor;

    bool haveDoor;

    /// <summary>
    /// Set true when StartPumping begins and false whenever a stage is set up or cleared; clearing
    /// it does not by itself stop the coroutine.
    /// </summary>
    public static bool startPumping = false;

    /// <summary>
    /// True while the round being set up rewards a character that is not yet owned;
    /// BlockObjInCoroutine reads it to spawn the pickup.
    /// </summary>
    bool GetChrStage;

    public Transform CharacterBoxObject;

    [Header("BackGroundColor")]
    public Material CurrentBackGroundMaterial;
    /// <summary>
    /// Five entries, one per band of 20 rounds, read by returnColorTop and returnColorBottom.
    /// </summary>
    public Color[] BACKGROUND_TopColor = new Color[5];
    public Color[] BACKGROUND_BottomColor = new Color[5];

    [Header("ZeroStageAlpha")]
    public Transform TutoObject;

    #region init
    private void Awake()
    {
        Instance = GetComponent<StageManager>();


        for (int i = 0; i < StageBlocks.Length; i++)
        {
            StageBlocks[i].gameObject.SetActive(false);
            StageBlocks[i].MyIndex = i;
        }
        // Applies the current band's colours at once; StageInit later tweens them over 2 seconds
        // on each stage change.
        CurrentBackGroundMaterial.SetColor("_TopColor", returnColorTop());
        CurrentBackGroundMaterial.SetColor("_BottomColor", returnColorBottom());
    }
    #endregion

    #region EVENTS
    private void OnEnable()
    {
        // Each subscription is paired with a removal in OnDisable, so the handlers are not added
        // twice when the object is re-enabled.
        GameManager.onPlayerJoinStage += OnPlayerJoinStage;
        GameManager.onPlayerClearStage += OnPlayerClearStage;
        GameManager.onPlayerDead += OnPlayerDead;
        GameManager.onPlayerGoNextLevel += OnPlayerGoNextLevel;
        GameManager.onPlayerRespawn += OnPlayerRespawn;
    }

    private void OnDisable()
    {
        GameManager.onPlayerJoinStage -= OnPlayerJoinStage;
        GameManager.onPlayerClearStage -= OnPlayerClearStage;
        GameManager.onPlayerDead -= OnPlayerDead;
        GameManager.onPlayerGoNextLevel -= OnPlayerGoNextLevel;
        GameManager.onPlayerRespawn -= OnPlayerRespawn;
    }
    #endregion

    public void StageInit(int Index, bool SameStage)
    {
        GetChrStage = false;
        UIManager.Instance.OnGetNewCharacter = false;
        // GetChrStageIndex holds 1-based round numbers, so an entry of 5 matches Index 4. The
        // first match decides, and the flag is true only when CharacterArray at that position is
        // false.
        for (int i=0;i< GameManager.Instance.GetChrStageIndex.Length; i++)
        {
            if(Index == GameManager.Instance.GetChrStageIndex[i] - 1)
            {
                GetChrStage = GameManager.CharacterArray[i] ? false : true;
                break;
            }
        }

        startPumping = false;
        // Stopping by name works because StartPumping is started by name in BlockObjInCallback, so
        // one pumping loop at most is running.
        StopCoroutine("StartPumping");
        SetStoryIndex();
        CurrentBackGroundMaterial.DOColor(returnColorTop(), "_TopColor", 2);
        CurrentBackGroundMaterial.DOColor(returnColorBottom(), "_BottomColor", 2);
        SpawnMap(Index, SameStage);
        
    }
    #region SPAWN MAP 
    public void SpawnMap(int Index, bool SameStage)
    {
        // The player stays off until BlockObjInCoroutine turns it back on after the new block
        // arrives.
        PlayerController.Instance.SetONOFF(false);
        UIManager.Instance.INGAME_INAPPButton.enabled = false;
        startPumping = false;
        if (!SameStage)
        {
            if (CurrentSpawnedStage != null)
            {
                // Transforms of earlier stages pile up in BeforeSpawnedTransformList, while the
                // current lists are emptied for the new stage.
                BeforeSpawnedTransformList.AddRange(CurrentSpawnedTransformList);
                beforeSpawnedStage = CurrentSpawnedStage;
                CurrentSpawnedBlockArray.Clear();
                CurrentSpawnedObstableArray.Clear();
                CurrentSpawnedTransformList.Clear();

                // The old block heads to x -10, y -20 over 1 second, and the X tween's completion
                // deactivates it.
                beforeSpawnedStage.GetComponent<Transform>().DOMoveY(-20, 1).SetEase(Ease.InCirc);
                beforeSpawnedStage.GetComponent<Transform>().DOMoveX(-10, 1).SetEase(Ease.InCirc).OnComplete(() => BlockObjOutCallback());
            }

            BlockHead currentSpawnBlock = StageBlocks[Index];
            currentSpawnBlock.gameObject.SetActive(true);
            // The new block starts at x 10 and slides to x 0 over 1.7 seconds, so it arrives after
            // the old block's 1-second exit.
            currentSpawnBlock.transform.position = new Vector3(10, 0, 0);
            CurrentSpawnedStage = currentSpawnBlock;

            if (mainCam.transform.position != CurrentSpawnedStage.CameraPos)
            {
                mainCam.GetComponent<Transform>().DOMove(CurrentSpawnedStage.CameraPos, 1).SetEase(Ease.InQuad);
                Debug.Log("Camera Moved");
            }
            if (mainCam.orthographicSize != CurrentSpawnedStage.CamZoomSetting)
            {
                // Tweens orthographicSize through a getter and setter, because it is a plain
                // property and not a transform.
                DOTween.To(() => mainCam.orthographicSize, x => mainCam.orthographicSize = x, CurrentSpawnedStage.CamZoomSetting, 1);
                Debug.Log("Camera Zoomed");
            }
            currentSpawnBlock.GetComponent<Transform>().DOMoveX(0, 1.7f).SetEase(Ease.OutCirc).OnComplete(() => BlockObjInCallback());
        }

        else
        {
            // With SameStage the block is already in place, so initialization runs at once, with
            // no slide or camera move.
            BlockObjInCallback();
        }
    }

    /// <summary>
    /// Reads beforeSpawnedStage when the exit tween ends, so it hides whichever block that field
    /// holds at that moment.
    /// </summary>
    void BlockObjOutCallback() // 이전 맵 끄는 
    {
        beforeSpawnedStage.gameObject.SetActive(false);
    }
    void BlockObjInCallback()
    {
        
        CurrentSpawnedStage.Init();
        UIManager.Instance.INGAME_INAPPButton.enabled = true;
        // Started by name so that StopCoroutine("StartPumping") in StageInit and
        // OnPlayerClearStage can stop it.
        StartCoroutine("StartPumping");
        StartCoroutine(BlockObjInCoroutine());
    }
    IEnumerator BlockObjInCoroutine()
    {
        if (GetChrStage)
        {
            var chrObj = EZ_PoolManager.Spawn(CharacterBoxObject, Vector3.zero, Quaternion.identity).GetComponent<Item>();
            chrObj.transform.SetParent(CurrentSpawnedStage.transform);
            // CharacterPosition is a local offset inside the stage, and the same local value is
            // passed on for the particle.
            chrObj.transform.localPosition = CurrentSpawnedStage.CharacterPosition;

            ParticleManager.Instance.SpawnItemParticle(chrObj.transform.localPosition);
        }

        yield return new WaitForSeconds(0.6f);
        GameManager.isWating = false;
        PlayerController.Instance.SetONOFF(true);
    }
    #endregion

    #region BULLET SPAWN COROUTINE
    IEnumerator StartPumping()
    {
        // The round is captured once, so a change to currentRoundIndex only takes effect after
        // StageInit restarts the loop.
        int stageIndex = GameManager.currentRoundIndex;
        int frameindex = 0;
        startPumping = true;
        // Never exits on its own; it ends only through StopCoroutine or when the object is
        // disabled.
        while (true)
        {
            // Waited before every frame, not just the first. A cycle therefore lasts
            // MainStagedelay plus thisFrameDelay, for example 1 + 0.5 = 1.5 seconds.
            yield return new WaitForSeconds(stage[stageIndex].MainStagedelay);
            if(stageIndex == 0)
            {
                // Killing the running tweens first stops yoyo fades from stacking each cycle. Each
                // half of the fade lasts half of frame 0's pump time plus delay: (1 + 0.5) * 0.5 =
                // 0.75 seconds.
                TutoObject.GetComponent<SpriteRenderer>().DOKill();
                TutoObject.GetComponent<SpriteRenderer>().DOFade(1, (stage[0].frames[0].pumpRoutineTime + stage[0].frames[0].thisFrameDelay) * 0.5f).SetLoops(-1, LoopType.Yoyo);
            }
            if (stage[stageIndex].frames[frameindex].thisFrameDelay > 0)
            {
                yield return new WaitForSeconds(stage[stageIndex].frames[frameindex].thisFrameDelay);
            }


            // Entry i drives block i of the current stage, so the pattern must not be longer than
            // the block list. A pattern [0,2,1] pumps blocks 1 and 2.
            for (int i = 0; i < stage[stageIndex].frames[frameindex].pattenrPumpArray.Length; i++)
            {

                if (return01True(stage[stageIndex].frames[frameindex].pattenrPumpArray[i]))
                {
                    CurrentSpawnedStage.CurrentSpawnedBlockArray[i].Pump(stage[stageIndex].frames[frameindex].pumpRoutineTime);
                }

            }
            frameindex++;
            SoundManager.Instance.BounceSound();
            
            // Wraps back to the first frame; with three frames the order is 0,1,2,0,1,2.
            if (frameindex >= stage[stageIndex].frames.Length) frameindex = 0;
        }
    }

   
    #endregion
    /// <summary>
    /// Any nonzero entry, 1 or 2, counts as a pump and 0 means skip.
    /// </summary>
    bool return01True(int index)
    {
        return index != 0 ? true : false;
    }

    #region chance
    public static void SetEmissionRate(ParticleSystem particleSystem, float emissionRate)
    {
        // The emission module and its curve are structs, so the curve is copied, changed and
        // assigned back. Only constantMax is set.
        var emission = particleSystem.emission;
        ParticleSystem.MinMaxCurve rate = emission.rate;
        rate.constantMax = emissionRate;
        emission.rate = rate;
    }

    #endregion



    #region stageState
    #region E&Es
    public void OnPlayerJoinStage()
    {
        StageInit(GameManager.currentRoundIndex, false);
        haveDoor = false;
    }
    public void OnPlayerClearStage()
    {
        startPumping = false;
        GetChrStage = false;
        GameManager.isWating = true;
        // Every bullet goes back to the pool and the list is emptied, so the next stage starts
        // with none.
        for (int i = 0; i < SpawnedBulletList.Count; i++)
        {
            EZ_PoolManager.Despawn(SpawnedBulletList[i].transform);
        }
        SpawnedBulletList.Clear();
        CurrentSpawnedStage.OnStoped();
        StopCoroutine("StartPumping");
        
    }

    public void OnPlayerDead()
    {
        GameManager.isWating = true;

    }
    public void OnPlayerGoNextLevel()
    {
        StageInit(GameManager.currentRoundIndex, false);
    }
    public void OnPlayerRespawn()
    {
        GameManager.isWating = false;
    }
    #endregion

    #region STORY STATE 

    public void SetStoryIndex()
    {

        int mapInt = GameManager.currentRoundIndex;
        int StoryState = 0;

        // Each band covers 20 rounds, so round 45 gives 2; rounds outside 0 to 99 keep 0.
        if (mapInt >= 0 && mapInt < 20)
        {
            StoryState = 0;
        }
        else if (mapInt >= 20 && mapInt < 40)
        {
            StoryState = 1;
        }
        else if (mapInt >= 40 && mapInt < 60)
        {
            StoryState = 2;
        }
        else if (mapInt >= 60 && mapInt < 80)
        {
            StoryState = 3;
        }
        else if (mapInt >= 80 && mapInt < 100)
        {
            StoryState = 4;
        }
        GameManager.StoryIndex = StoryState;
    }

    #endregion

    #region DOOR
    public void OpenDoor()
    {
        if (CurrentSpawnedStage.currentDoor != null)
        {
            // The door rises 100 local units while spinning eight full turns over 5 seconds, and
            // its button sinks to local y 0.2 in 0.2 seconds.
            CurrentSpawnedStage.currentDoor.GetComponent<Transform>().DOLocalMoveY(100f, 5).SetEase(Ease.InQuart);
            CurrentSpawnedStage.currentDoor.GetComponent<Transform>().DOLocalRotate(new Vector3(0, (360 * 8f), 0), 5, RotateMode.FastBeyond360).SetEase(Ease.InQuart);
            CurrentSpawnedStage.itsButton.GetComponent<Transform>().DOLocalMoveY(0.2f, 0.2f).SetEase(Ease.InQuart);
            
        }
        else
        {
            Debug.Log("CurrentDoor IS MISSING");
        }
    }
    #endregion
    #endregion
    #region BUTTON EFX
    #endregion

    #region Other SETTING
    public Color returnColorTop()
    {
        Color color = new Color();
        // Negative rounds fall into band 0, and every round from 80 up uses band 4, so at least
        // five entries are needed.
        if(GameManager.currentRoundIndex < 20)
        {
            color = BACKGROUND_TopColor[0];
        }else if(GameManager.currentRoundIndex >= 20 && GameManager.currentRoundIndex < 40)
        {
            color = BACKGROUND_TopColor[1];
        }
        else if(GameManager.currentRoundIndex >= 40 && GameManager.currentRoundIndex < 60)
        {
            color = BACKGROUND_TopColor[2];
        }
        else if(GameManager.currentRoundIndex >= 60 && GameManager.currentRoundIndex < 80)
        {
            color = BACKGROUND_TopColor[3];
        }
        else if(GameManager.currentRoundIndex >= 80)
        {
            color = BACKGROUND_TopColor[4];
        }
        return color;
    }
    public Color returnColorBottom()
    {
        // Uses the same round bands as returnColorTop, applied to the bottom colours.
        Color color = new Color();
        if (GameManager.currentRoundIndex < 20)
        {
            color = BACKGROUND_BottomColor[0];
        }
        else if (GameManager.currentRoundIndex >= 20 && GameManager.currentRoundIndex < 40)
        {
            color = BACKGROUND_BottomColor[1];
        }
        else if (GameManager.currentRoundIndex >= 40 && GameManager.currentRoundIndex < 60)
        {
            color = BACKGROUND_BottomColor[2];
        }
        else if (GameManager.currentRoundIndex >= 60 && GameManager.currentRoundIndex < 80)
        {
            color = BACKGROUND_BottomColor[3];
        }
        else if (GameManager.currentRoundIndex >= 80)
        {
            color = BACKGROUND_BottomColor[4];
        }
        return color;
    }
    public void SetChance()
    {
        GameManager.isWating = true;
        // StartCoroutine runs SetBonus up to its first yield before returning, so isWating is true
        // only during that first step. The coroutine runs on the stage block, so stopping this
        // manager's coroutines leaves it running.
        CurrentSpawnedStage.StartCoroutine(CurrentSpawnedStage.SetBonus());
        GameManager.isWating = false;
    }
    #endregion

    [System.Serializable]
    public class Stages
    {
        public string Name;
        public FramePerBomb[] frames;
        public float MainStagedelay;

    }

    [System.Serializable]
    public class FramePerBomb
    {
        /// <summary>
        /// Limits each pattern entry to 0 through 2 in the inspector.
        /// </summary>
        [Range(0, 2)]
        public int[] pattenrPumpArray;
        public float thisFrameDelay;
        public float pumpRoutineTime;
    }
}
