/*
 * Drives a grid-stepping player. Move starts a turn coroutine and a one-unit hop coroutine. A
 * per-frame coroutine, started in OnEnable, raycasts down for ground and sideways for obstacles,
 * slides the player along its facing on ice, and raises a fall death when no ground lies below.
 * Trigger contacts decide death, stage clear, checkpoints, keys and items. GameManager events
 * drive the lifecycle: death raises respawn after half a second, and respawn re-runs Init to place
 * the player and spawn a pooled body. The flags isMoving, OnIceGround and hitted* couple the
 * coroutines, so Move is ignored while sliding and queued while hopping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EZ_Pooling;
public class PlayerController : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake; SetONOFF calls Init through it.
    /// </summary>
    public static PlayerController Instance;

    /// <summary>
    /// Set true by Init and refreshed each frame by an unbounded downward Ground raycast. When it
    /// is false while alive, the next loop iteration raises a fall death.
    /// </summary>
    public bool isGround = false;
    /// <summary>
    /// Set when an ice slide starts and cleared only by SetPlayerSlideToNormal or Init; while true,
    /// Move does nothing.
    /// </summary>
    private bool OnIceGround = false;
    /// <summary>
    /// Pooled prefabs, indexed by GameManager.CharacterIndex in InitBody.
    /// </summary>
    public BodyObject[] bodyObjects;
    [HideInInspector]
    public BodyObject currentSpawnedBody;
    /// <summary>
    /// Facing chosen by the last changeRot; SetPlayerSlideToNormal uses it to pick the axis to
    /// snap.
    /// </summary>
    private currentFowardRotation currentMyRotation;

    /// <summary>
    /// Units per second along the facing while on ice, and also the rate of t in
    /// SetPlayerSlideToNormal.
    /// </summary>
    public int playerSlideSpeed = 30;
    /// <summary>
    /// Degrees of yaw added to the body on every frame of a slide, with no deltaTime scaling.
    /// </summary>
    public int playerSlideRotateSpeed = 20;

    [Header("About DeadColor")]
    public Color FIRE_DeadColor;
    public Color defaultTOP;
    public Color defaultLeft;
    public Color defaultFront;

    /// <summary>
    /// Must be set before onPlayerDead is raised, because OnPlayerDead passes it to the body's
    /// SetDead.
    /// </summary>
    private deadType deadtype;
    /// <summary>
    /// Rounded player position at the last checkpoint; Init spawns here when touchedSavedPoint is
    /// true.
    /// </summary>
    private Vector3 savePointPos;
    private Transform myShadow;
    /// <summary>
    /// Keeps SetPlayerSlideToNormal from being started more than once per slide.
    /// </summary>
    private bool setplayerSlideToNormal = false;
    /// <summary>
    /// Obstacle hits within 1 unit along world axes, refreshed at the end of each loop iteration.
    /// MoveCoroutine hops in place toward a blocked side, and any true value stops an ice slide.
    /// </summary>
    private bool hittedfoward, hittedleft, hittedright, hittedback;
    private bool isPressing;
    /// <summary>
    /// Marks a Move that arrived mid-hop; MoveCoroutine polls it.
    /// </summary>
    private bool doubleTouching;
    private bool isMoving = false;
    [HideInInspector]
    public bool AttachedClearBlock;
    [HideInInspector]
    public bool touchedSavedPoint;

    /// <summary>
    /// Last GroundBlock found by the 10-unit ray. It keeps its value when later rays miss.
    /// </summary>
    private GroundBlock myUnderGround;
    private Quaternion respawnRotation;
    public Transform FlagObj;
    /// <summary>
    /// Flag at the respawn point; Init creates one only when none exists.
    /// </summary>
    public Transform currentFlag;
    
    [HideInInspector]
    public int deadCount;

    private AudioSource IceSlideSound;

    void Awake()
    {
        Instance = this.GetComponent<PlayerController>();
        // Requires a child named "Shadow".
        myShadow = transform.FindChild("Shadow").GetComponent<Transform>();
        IceSlideSound = GetComponent<AudioSource>();
        currentFlag = null;
    }

    /// <summary>
    /// Resets the player for a life. Position is set before InitBody because the new body spawns at
    /// transform.position.
    /// </summary>
    public void Init()
    {
        AttachedClearBlock = false;
        doubleTouchMovePos = 0;
        // Without a checkpoint, the player starts 1 unit above the stage StartPosition.
        this.transform.position = (touchedSavedPoint) ? savePointPos : new Vector3(StageManager.Instance.CurrentSpawnedStage.StartPosition.x, StageManager.Instance.CurrentSpawnedStage.StartPosition.y + 1, (StageManager.Instance.CurrentSpawnedStage.StartPosition.z));
        if (currentFlag == null)
        {
            // Without a checkpoint the flag starts 5 units up. It falls to y 0, spins four turns
            // (1440°) and grows from 0.1 to full scale over 1 second.
            currentFlag = Instantiate(FlagObj, (touchedSavedPoint) ? savePointPos : new Vector3(StageManager.Instance.CurrentSpawnedStage.StartPosition.x, StageManager.Instance.CurrentSpawnedStage.StartPosition.y + 5, (StageManager.Instance.CurrentSpawnedStage.StartPosition.z)), Quaternion.identity) as Transform;
            currentFlag.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            currentFlag.DOLocalMoveY(0, 1).SetEase(Ease.Linear);
            currentFlag.DOLocalRotate(new Vector3(0, 1440, 0), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear);
            currentFlag.DOScale(new Vector3(1, 1, 1), 1).SetEase(Ease.Linear);
        }

        this.transform.rotation = respawnRotation;
        this.isGround = true;
        isMoving = false;
        isPressing = false;
        GameManager.isAlive = true;
        currentMyRotation = currentFowardRotation.foward;
        // Clears momentum left from a fall or slide.
        this.GetComponent<Rigidbody>().velocity = Vector3.zero;
        this.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        OnIceGround = false;
        if (IceSlideSound.isPlaying)
        {
            IceSlideSound.Stop();
        }

        myShadow.gameObject.SetActive(true);
        myShadow.transform.localScale = new Vector3(0.3f, 0.3f, 1f);

        if (currentSpawnedBody != null)
        {
            currentSpawnedBody = null;
        }
        UIManager.Instance.SetMoveButtons(true);
        // Runs last so the body attaches at the final position and rotation.
        InitBody(GameManager.CharacterIndex,this.transform.position);
    }
    /// <summary>
    /// Tears down for the main menu. SetONOFF(false) deactivates the object, so OnDisable
    /// unsubscribes events and stops the update loop. A destroyed flag compares equal to null in
    /// Unity, so a later Init makes a new one.
    /// </summary>
    public void WhenIGoMain()
    {
        if (currentSpawnedBody != null)
        {
            EZ_PoolManager.Despawn(currentSpawnedBody.transform);
            currentSpawnedBody = null;
        }
        UIManager.Instance.SetMoveButtons(false);
        if (currentFlag != null)
        {
            Destroy(currentFlag.gameObject);
        }
        this.SetONOFF(false);
    }

    /// <summary>
    /// The coroutine is started by name so the matching StopCoroutine by name in OnDisable can stop
    /// it.
    /// </summary>
    void OnEnable()
    {
        GameManager.onPlayerJoinStage += OnPlayerJoinStage;
        GameManager.onPlayerClearStage += OnPlayerClearStage;
        GameManager.onPlayerDead += OnPlayerDead;
        GameManager.onPlayerGoNextLevel += OnPlayerGoNextLevel;
        GameManager.onPlayerRespawn += OnPlayerRespawn;
        StartCoroutine("UpdateCoroutine");
    }

    void OnDisable()
    {
        GameManager.onPlayerJoinStage -= OnPlayerJoinStage;
        GameManager.onPlayerClearStage -= OnPlayerClearStage;
        GameManager.onPlayerDead -= OnPlayerDead;
        GameManager.onPlayerGoNextLevel -= OnPlayerGoNextLevel;
        GameManager.onPlayerRespawn -= OnPlayerRespawn;
        StopCoroutine("UpdateCoroutine");
    }

    /// <summary>
    /// Per-frame loop that runs for as long as the object stays enabled.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        this.isGround = true;

        // Layer name used as spelled in the project.
        int hitRayer = LayerMask.GetMask("Obstable");
        int GroundRayer = LayerMask.GetMask("Ground");

        while (true)
        {
            if (GameManager.isAlive)
            {
                // Reads the previous iteration's raycast, so a fall death comes the frame after
                // ground stops being found. OnPlayerDead sets isAlive false, so this fires once
                // per death.
                if (isGround == false)
                {
                    if (IceSlideSound.isPlaying)
                    {
                        IceSlideSound.Stop();
                    }

                    deadtype = deadType.noplane;
                    GameManager.onPlayerDead();
                    SoundManager.Instance.PlayerFallDead();
                }
                else
                {
                    Ray ray = new Ray(this.transform.position, -transform.up);
                    RaycastHit hit = new RaycastHit();
                    // The short ray only records which block is underfoot, for the ice check.
                    if (Physics.Raycast(ray, out hit, 10f, GroundRayer))
                    {
                        if (hit.collider != null)
                        {
                            myUnderGround = hit.collider.gameObject.GetComponent<GroundBlock>();
                        }
                    }
                }

                // An unbounded ray decides survival, so any Ground collider anywhere below keeps
                // the player alive.
                isGround = Physics.Raycast(this.transform.position, -transform.up, Mathf.Infinity, GroundRayer);
                if (currentSpawnedBody != null)
                {
                    // Eases toward a squashed (0.95, 0.95, 0.65) at rate 3 while pressed, and back
                    // to unit scale at rate 6.
                    currentSpawnedBody.chrMesh.transform.localScale = (isPressing) ? Vector3.Lerp(currentSpawnedBody.chrMesh.transform.localScale, new Vector3(0.95f, 0.95f, 0.65f), Time.deltaTime * 3f) : Vector3.Lerp(currentSpawnedBody.chrMesh.transform.localScale, (Vector3.one), Time.deltaTime * 6f);
                
                }
            }

            // Ice handling runs whether or not the player is alive.
            if(myUnderGround != null)
            {
                // An obstacle on any side, not only ahead, ends the slide.
                if (myUnderGround.myType == myBlockType.IceBlock &&
                hittedfoward == false && hittedleft == false && hittedright == false && hittedback == false)
                {
                    OnIceGround = true;
                    isMoving = true;
                    setplayerSlideToNormal = false;


                    // transform.forward was set by changeRot, so the slide continues in the last
                    // hop direction.
                    transform.Translate(transform.forward * Time.deltaTime * playerSlideSpeed, Space.World);
                    currentSpawnedBody.transform.Rotate(transform.up * playerSlideRotateSpeed, Space.World);
                    if (IceSlideSound.isPlaying == false && SoundManager.Instance.MuteSFX == false)
                    {
                        IceSlideSound.Play();
                    }
                }
               else if (setplayerSlideToNormal == false && OnIceGround)
               {
                   setplayerSlideToNormal = true;
                   StartCoroutine("SetPlayerSlideToNormal");
               }
        }
            // Updated after movement, so the hop and slide code read them one frame late.
            hittedfoward = Physics.Raycast(this.transform.position, Vector3.forward, 1f,hitRayer);
            hittedleft = Physics.Raycast(this.transform.position, Vector3.left, 1f, hitRayer) ;
            hittedright = Physics.Raycast(this.transform.position, Vector3.right, 1f, hitRayer);
            hittedback = Physics.Raycast(this.transform.position, Vector3.back, 1f, hitRayer);
           yield return null;
        }
    }
    


    /// <summary>
    /// MovePos 0 is +x, 1 is -x, 2 is +z and 3 is -z. During a hop only the latest input is kept
    /// and replayed when MoveCoroutine next checks doubleTouching.
    /// </summary>
    public void Move(int MovePos)
    {
        if(isGround && GameManager.isWating == false && OnIceGround == false &&  GameManager.isAlive)
        {
            SoundManager.Instance.JumpRinging();
            if (isMoving)
            {
                
                doubleTouching = true;
                doubleTouchMovePos = MovePos;
                Debug.Log(MovePos);
            }
            else
            {
                // changeRot sets the root rotation at once, before MoveCoroutine runs.
                StartCoroutine("changeRot", MovePos);
                StartCoroutine("MoveCoroutine", MovePos);
            }
        }
    }
    /// <summary>
    /// Snaps a finished slide onto the grid along the facing axis only. The 0.01 bias makes ties
    /// round in the direction of travel: facing forward at z 2.5 gives RoundToInt(2.51) = 3, where
    /// RoundToInt(2.5) would give 2.
    /// </summary>
    IEnumerator SetPlayerSlideToNormal()
    {
        Vector3 endPos = new Vector3();
        switch (currentMyRotation)
        {
            case currentFowardRotation.foward:
                endPos = new Vector3(this.transform.position.x, this.transform.position.y, Mathf.RoundToInt(this.transform.position.z + 0.01f));
                break;
            case currentFowardRotation.left:
                endPos = new Vector3(Mathf.RoundToInt(this.transform.position.x - 0.01f), this.transform.position.y, this.transform.position.z);
                break;
            case currentFowardRotation.right:
                endPos = new Vector3(Mathf.RoundToInt(this.transform.position.x + 0.01f), this.transform.position.y, this.transform.position.z);
                break;
            case currentFowardRotation.back:
                endPos = new Vector3(this.transform.position.x, this.transform.position.y, Mathf.RoundToInt(this.transform.position.z - 0.01f));
                break;
        }

        float t = 0;
        while(t < 1)
        {
            // Lerps from the current position, so the approach speeds up. With speed 30 at 60 fps,
            // t goes 0.5 then 1.0, ending in two frames.
            t += Time.deltaTime * playerSlideSpeed;
            transform.position = Vector3.Lerp(transform.position, endPos, t);
            if(t > 0.95f)
            {
                t = 1;
            }
            yield return null;
        }
        if (IceSlideSound.isPlaying)
        {
            IceSlideSound.Stop();
        }
        // Clearing these lets Move accept input again.
        OnIceGround = false;
        isMoving = false;
        setplayerSlideToNormal = false;
    }
    
    /// <summary>
    /// Queued direction for a mid-hop input; Init resets it to 0.
    /// </summary>
    int doubleTouchMovePos = 0;
    /// <summary>
    /// Hops one unit along a world axis over about 1/8 second, then rounds the position to
    /// integers.
    /// </summary>
    IEnumerator MoveCoroutine(int MovePos)
    {
        float t = 0f;
        Vector3 startPos = this.transform.position;
        Vector3 endPos = new Vector3();

        isMoving = true;
        switch (MovePos)
        {
            case 0:
                    // If the obstacle ray on that side hit, endPos stays put and the hop plays in
                    // place.
                    endPos = (hittedright) ? this.transform.position : new Vector3(this.transform.position.x + 1, this.transform.position.y, this.transform.position.z);
                
             
                break;
            case 1:
                endPos = (hittedleft) ? this.transform.position : new Vector3(this.transform.position.x - 1, this.transform.position.y, this.transform.position.z);

                break;
            case 2:
                    endPos = (hittedfoward) ? this.transform.position : new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z + 1);
                break;
            case 3:
                    endPos = (hittedback) ? this.transform.position : new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z - 1);
                break;
        }

        if (GameManager.isAlive)
        {
            currentSpawnedBody.Jump();
            // The shadow shrinks to 0.22 and back, taking 0.32 seconds in all.
            myShadow.DOScale(new Vector3(0.22f, 0.22f, 1), 0.16f).SetLoops(2, LoopType.Yoyo);
        }
        while (t < 1f)
        {
                // A queued input snaps straight to endPos and calls Move again, which starts a
                // fresh turn and hop from there. After a stage clear, the queued move is dropped.
                if (doubleTouching)
                {
                    if (GameManager.isAlive)
                    {
                        this.transform.position = endPos;
                        t = 1;
                        doubleTouching = false;
                        isMoving = false;
                        if (!AttachedClearBlock)
                        {
                            Move(doubleTouchMovePos);
                        }
                        yield break;
                    }
                }
                else
                {
                    if (GameManager.isAlive)
                    {
                        t += Time.deltaTime * 8;
                        this.transform.position = Vector3.Lerp(startPos, endPos, t);
                        // Freeing isMoving near the end lets a late input start a new hop instead
                        // of being queued.
                        if (t > 0.88f)
                        {
                            isMoving = false;
                        }
                        // Past 0.95 the hop counts as done; the rounding below closes the gap.
                        if (t > 0.95f)
                        {
                            t = 1;
                        }
                    }
                    else
                    {
                        // Death mid-hop leaves without rounding, so the player stays off-grid.
                        isMoving = false;
                        yield break;
                    }
                   
                }
                yield return null;
            }
            if (GameManager.isAlive)
            {
                this.transform.position = new Vector3(Mathf.RoundToInt(this.transform.position.x), Mathf.RoundToInt(this.transform.position.y), Mathf.RoundToInt(this.transform.position.z));
            }
        
    }

    /// <summary>
    /// Sets the root yaw at once, so transform.forward points the move way for ice slides. Only the
    /// body is animated, over about 1/11 second.
    /// </summary>
    IEnumerator changeRot(int movePos)
    {
        float t = 0;
        Quaternion startRot = this.transform.rotation;
        // Taken from the root's rotation before it is overwritten, not from the body's own
        // rotation.
        Quaternion bodyStartRot = this.transform.rotation;
        Quaternion endRot = new Quaternion();

        switch (movePos)
        {
            case 0:
                endRot = Quaternion.Euler(0, 90, 0);
                currentMyRotation = currentFowardRotation.right;
                break;
            case 1:
                endRot = Quaternion.Euler(0, -90, 0);
                currentMyRotation = currentFowardRotation.left;
                break;
            case 2:
                endRot = Quaternion.Euler(0, 0, 0);
                currentMyRotation = currentFowardRotation.foward;
                break;
            case 3:
                endRot = Quaternion.Euler(0, -180, 0);
                currentMyRotation = currentFowardRotation.back;
                break;
        }
        this.transform.rotation = endRot;

        while (t < 1)
        {
            t += Time.deltaTime * 11;
            currentSpawnedBody.transform.rotation =  Quaternion.Lerp(bodyStartRot, endRot, t);
            yield return null;
        }
    }

    public void OnTriggerEnter(Collider coll)
    {
        if (GameManager.isAlive)
        {
            // Block triggers take their type from the parent GroundBlock.
            if (coll.gameObject.layer.Equals(LayerMask.NameToLayer("CheckPlayerCollider")))
            {
                myBlockType myType = coll.gameObject.transform.parent.GetComponent<GroundBlock>().myType;
                if (myType.Equals(myBlockType.Normal))
                {
                    this.deadtype = deadType.normal;
                    ParticleManager.Instance.SpawnOnHittedParticle(this.transform.position);
                    GameManager.onPlayerDead();
                    SoundManager.Instance.PlayerFireDead();

                    if (IceSlideSound.isPlaying)
                    {
                       IceSlideSound.Stop();
                    }

                }
                else if (myType.Equals(myBlockType.endPos))
                {
                    if (IceSlideSound.isPlaying)
                    {
                        IceSlideSound.Stop();
                    }
                    GameManager.onPlayerClearStage();
                    SoundManager.Instance.PlayerClearStage();
                }
                else if (myType.Equals(myBlockType.savePoint))
                {
                    if (savePointPos != coll.gameObject.transform.position)
                    {
                        // Stores the player's rounded position, not the trigger's.
                        savePointPos = new Vector3(Mathf.RoundToInt(this.transform.position.x), Mathf.RoundToInt(this.transform.position.y), Mathf.RoundToInt(this.transform.position.z));
                        respawnRotation = coll.gameObject.transform.parent.GetComponent<GroundBlock>().respawnRot;
                        if (currentFlag != null)
                        {
                            Destroy(currentFlag.gameObject);
                        }

                        // The new flag drops from a height of 5 at the save point's x and z.
                        currentFlag = Instantiate(FlagObj, new Vector3(this.savePointPos.x, 5, this.savePointPos.z), Quaternion.identity) as Transform;
                        currentFlag.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                        currentFlag.DOLocalMoveY(0, 1).SetEase(Ease.Linear);
                        currentFlag.DOLocalRotate(new Vector3(0, 1440, 0), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear);
                        currentFlag.DOScale(new Vector3(1, 1, 1), 1).SetEase(Ease.Linear);
                        
                        this.touchedSavedPoint = true;
                        
                        SoundManager.Instance.PlayerEnterSavePoint();
                    }
                    
                }
            }
            else if (coll.gameObject.layer.Equals(LayerMask.NameToLayer("Bullet")))
            {
                // Bullets are ignored after a stage clear.
                if (!AttachedClearBlock)
                {
                    if (IceSlideSound.isPlaying)
                    {
                        IceSlideSound.Stop();
                    }

                    ParticleManager.Instance.ParticleOnBulletShot(this.transform.position);
                    this.deadtype = deadType.bulletShot;
                    GameManager.onPlayerDead();
                    SoundManager.Instance.PlayerHitDead();
                }
            }
            else if (coll.gameObject.layer.Equals(LayerMask.NameToLayer("Key")))
            {
                StageManager.Instance.OpenDoor();
                SoundManager.Instance.PlayerOpenDoor();
                // Disabling the collider keeps the key from opening the door more than once.
                coll.enabled = false;
            }
            else if (coll.gameObject.layer.Equals(LayerMask.NameToLayer("Item")))
            {
                coll.gameObject.GetComponent<Item>().OnCollPlayer();
            }
        }
        
       
    }


    /// <summary>
    /// Spawns the pooled body for index as a child at local zero. It pops to 1.5× and back, taking
    /// 0.4 seconds in all.
    /// </summary>
    private void InitBody(int index, Vector3 Pos)
    {
        ParticleManager.Instance.SpawnBodyParticle(index,this.transform.position);
        BodyObject obj = EZ_PoolManager.Spawn(bodyObjects[index].transform, Pos, this.transform.rotation).GetComponent<BodyObject>() ;
        obj.transform.SetParent(this.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.GetComponent<Transform>().DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.2f).SetEase(Ease.InBack).SetLoops(2, LoopType.Yoyo);
        currentSpawnedBody = obj;
    }

    public void OnPlayerJoinStage()
    {
        // When the round index equals the stage count, the save point goes to the start x and z at
        // y 0; otherwise it is zeroed. Either way touchedSavedPoint becomes false, so Init uses
        // the start position.
        if(StageManager.Instance.stage.Length == GameManager.currentRoundIndex)
        {
            savePointPos = new Vector3(StageManager.Instance.CurrentSpawnedStage.StartPosition.x, 0, StageManager.Instance.CurrentSpawnedStage.StartPosition.z);
        }
        else
        {
            savePointPos = Vector3.zero;
            respawnRotation=  Quaternion.Euler(0, 0, 0);
        }
        this.touchedSavedPoint = false;
        deadCount = 0;
    }

    /// <summary>
    /// Expects currentFlag to exist, as Init creates one; a null flag would throw here.
    /// </summary>
    public void OnPlayerClearStage()
    {
        savePointPos = Vector3.zero;
        respawnRotation = Quaternion.Euler(0, 0, 0);
        this.touchedSavedPoint = false;
        isPressing = false;
        AttachedClearBlock = true;
        deadCount = 0;
        Destroy(currentFlag.gameObject);
    }

    public void OnPlayerRespawn()
    {


        // Init runs before the count is increased.
        this.Init();

        deadCount++;
    }

    /// <summary>
    /// The body plays its death on its own coroutine host. Respawn follows 0.5 seconds later
    /// through DelayRespawn.
    /// </summary>
    public void OnPlayerDead()
    {
        if(currentSpawnedBody != null)
        {
            currentSpawnedBody.StartCoroutine(currentSpawnedBody.SetDead(deadtype));
        }
        GameManager.isAlive = false;
        isGround = false;
        myShadow.gameObject.SetActive(false);
        StartCoroutine(DelayRespawn());

    }
    public void OnPlayerGoNextLevel()
    {

    }

    IEnumerator DelayRespawn()
    {
        yield return new WaitForSeconds(0.5f);
        GameManager.onPlayerRespawn();

    }


    /// <summary>
    /// With true, the old body is despawned and Init spawns a new one before the object is
    /// activated, which triggers OnEnable. With false, the body is despawned and the object is
    /// deactivated.
    /// </summary>
    public void SetONOFF( bool tru)
    {
        if (tru)
        {
            if (currentSpawnedBody != null)
            {
                EZ_PoolManager.Despawn(currentSpawnedBody.transform);
            }
            currentSpawnedBody = null;
            PlayerController.Instance.Init();
        }
        else
        {
            if (currentSpawnedBody != null)
            {
                EZ_PoolManager.Despawn(currentSpawnedBody.transform);
            }
            currentSpawnedBody = null;
        }
        this.gameObject.SetActive(tru);
    }


    /// <summary>
    /// Input hook; UpdateCoroutine squashes the mesh while this is true.
    /// </summary>
    public void SetPressing(bool tru)
    {
        isPressing = tru;
    }

}
