/*
 * Scrolls a target transform by dragging. Only the first pointer to go down is tracked until it
 * lifts. Each drag step moves the target along the enabled axes by the pointer's vertical or
 * horizontal movement times 0.001 × speed. A drag moves the target only while its z lies between
 * -minZ and MaxZReturn(), a limit picked by GameManager.MaxRoundIndex in bands of 20. With
 * isSmooth set and no pointer held, Update lets the last step glide to rest and eases the target
 * back inside the range once it has crossed a limit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ScrollTouch : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// -99 marks that no pointer is being tracked.
    /// </summary>
    int touchID = -99;
    public bool spaceWorld;

    public bool moveX = true;
    public bool moveY = true;
    public bool moveZ = true;

    public bool isReverse; //이동 방향의 결과를 반대로

    public GameObject targetObject;
    Transform targetTrans;

    public bool isSmooth;

    public TOUCHTYPE touchType = TOUCHTYPE.VERTICAL;

    public float speed = 2;

    Vector3 moveVec;

    Vector2 touchPrevPosition = Vector2.zero;

    /// <summary>
    /// Cleared on each pointer down. Once Update sets it, the inertial glide stays off until the
    /// next touch.
    /// </summary>
    bool OverMax;     // When Touch'z position is Bigger than Z's max value, this value will be true.
    /// <summary>
    /// The lower z limit is -minZ, which is -12.
    /// </summary>
    float minZ = 12f; // StageBlock's FirstIndex StagePosZ is -12 when we base StartScene's position

    void Awake()
    {
        if (targetObject != null)
        {
            targetTrans = targetObject.transform;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Extra pointers are ignored while one is already held.
        if (touchID != -99)
            return;

        touchID = eventData.pointerId;
        OverMax = false;


        if (targetTrans != null)
        {
            touchPrevPosition = eventData.position;
        }
    } // OnPointerDown..

    public void OnDrag(PointerEventData eventData)
    {
        if (touchID != eventData.pointerId) // if You Use MouseConstrol.. 
            return;

        if (targetTrans != null)
        {
            moveVec = Vector3.zero;
            moveVec.x = (moveX == true ? 1 : 0);
            moveVec.y = (moveY == true ? 1 : 0);
            moveVec.z = (moveZ == true ? 1 : 0);

            float calcMove = 0;


            // where touch pos moved
            Vector2 deltaPos = eventData.position;

            // calc touch moved amount
            switch (touchType)
            {
                case TOUCHTYPE.VERTICAL:
                    calcMove = (deltaPos.y - touchPrevPosition.y);
                    break;

                case TOUCHTYPE.HORIZONTAL:
                    calcMove = (deltaPos.x - touchPrevPosition.x);
                    break;

            }

            if (isReverse == true)
            {
                calcMove *= -1;
            }

            // Example: the pointer moves up 50 px with speed 2, giving 50 × 0.001 × 2 = 0.1 on
            // each enabled axis. isReverse makes that -0.1.
            moveVec *= ((calcMove) * 0.001f * speed);

            // when touch amount is valid
            // I wanna Max Position be -12 => (Srating RoundPos of MainSceneStage)
            if (targetObject.transform.position.z < MaxZReturn()) // *** If this objects was pushed MaxPosition **** 
            {
                // The bounds are checked against the position before moving, so one step can carry
                // the target past a limit. After that, drags do nothing until Update pulls it
                // back.
                if (targetObject.transform.position.z > -minZ)
                {
                    targetTrans.Translate(moveVec, spaceWorld == true ? Space.World : Space.Self);
                }

            }
            //update touch position
            touchPrevPosition = eventData.position;
        }
    } // OnDrag..

    public void OnPointerUp(PointerEventData eventData)
    {
        if (touchID != eventData.pointerId) // touch Control이 아니면..
            return;

        Reset();
    } // OnPointerUp..

    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is reset.
    /// </summary>
    void Reset()
    {
        touchID = -99;
        touchPrevPosition = Vector3.zero;
    } // Reset..

    void Update()
    {
        if (isSmooth == false)
            return;

              // if this isSmooth == true
        if (touchID != -99)
            return;
        // when touch amount is valid
        if (targetTrans.position.z < MaxZReturn())
        {
            if (targetTrans.position.z > -minZ)
            {
                if (!OverMax)
                {
                    // Lerp toward zero scales moveVec by (1 − 2·dt). At 60 fps that is about 0.967
                    // per frame, so the glide fades out over roughly a second.
                    moveVec = Vector3.Lerp(moveVec, Vector3.zero, Time.deltaTime * 2);
                    targetTrans.Translate(moveVec, spaceWorld == true ? Space.World : Space.Self);
                }
                else
                {
                    return;
                }
            }
            else // Touched Position was over Max Value..(negative)
            {
                // Also forces x to 3 and y to 16. At dt 1/60 the target covers 10% of the
                // remaining distance each frame and stops just inside the lower limit.
                targetObject.transform.position = Vector3.Lerp(targetObject.transform.position, new Vector3(3, 16, -minZ + 0.1f), Time.deltaTime * 6f);
                OverMax = true;
                return;
            }
        }
        else // Touched Position was over Max Value..(positive)
        {
            targetObject.transform.position = Vector3.Lerp(targetTrans.transform.position, new Vector3(3, 16, MaxZReturn() - 0.1f), Time.deltaTime * 6f);
            OverMax = true;
            return;
        }
    }

    /// <summary>
    /// Example bands: MaxRoundIndex 0–20 uses HoldZPos[0], 21–40 uses [1], 45 uses [2], and
    /// anything above 80 uses [4]. Negative values fall into the first band.
    /// </summary>
    float MaxZReturn()
    {
        float maxZ = 0;
        int index = GameManager.MaxRoundIndex;
        if (index <= 20)
        {
            maxZ = MainSceneManager.Instance.HoldZPos[0];
        }
        else if (index > 20 && index <= 40)
        {
            maxZ = MainSceneManager.Instance.HoldZPos[1];
        }
        else if (index > 40 && index <= 60)
        {
            maxZ = MainSceneManager.Instance.HoldZPos[2];
        }
        else if (index > 60 && index <= 80)
        {
            maxZ = MainSceneManager.Instance.HoldZPos[3];
        }
        else if (index > 80)
        {
            maxZ = MainSceneManager.Instance.HoldZPos[4];
        }
        return maxZ;
    }
} // Class End....
