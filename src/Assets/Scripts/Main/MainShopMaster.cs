/*
 * Runs the character shop screen. StartOn reveals each entry of ShopChrList in turn, hides the
 * shared fade image and then sets isLoaded. While the component is enabled, UpdateCoroutine runs
 * every frame but does nothing until isLoaded is set. After that it marks the saved character as
 * selected and, on a mouse release, selects whichever bought ShopCharacter the click ray hits.
 * startDragging and stopDragging pause this click handling while a drag is in progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;


public class MainShopMaster : MonoBehaviour
{

    public static MainShopMaster Instance;
    public ShopCharacter[] ShopChrList;

    public RectTransform panelGrid;

    public GameObject ChrPanelBackButton;
    public GameObject PlayGameButton;


    [HideInInspector]
    public int currentSavedChrIndex;
    public Material blackMat;
    public Camera mainCam;
    bool isDragging;
    [HideInInspector]
    public bool isLoaded;

    [HideInInspector]
    public Vector3 defaultCharacterSize = Vector3.one;
    [HideInInspector]
    public Vector3 biggerCharacterSize = new Vector3(3, 3, 3);

    private void Awake()
    {
        // UpdateCoroutine reads the saved index through this static handle.
        Instance = GetComponent<MainShopMaster>();

    }
    private void OnEnable()
    {
        // The coroutine is started by its name so that the matching string call in OnDisable can
        // stop it.
        StartCoroutine("UpdateCoroutine");
    }
    private void OnDisable()
    {
        StopCoroutine("UpdateCoroutine");
    }
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            if (isLoaded && !isDragging)
            {
                for (int i = 0; i < ShopChrList.Length; i++)
                {
                    // This only ever sets the flag to true; no other entry is cleared here.
                    if (Instance.currentSavedChrIndex == i)
                    {
                        ShopChrList[i].isSelected = true;

                    }

                }
                // Clicks are acted on only when the button is released while loaded and not
                // dragging.
                if (Input.GetMouseButtonUp(0) )
                {
                    Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                    {
                        if (hit.collider.gameObject.GetComponent<ShopCharacter>() != null)
                        {
                            ShopCharacter S_character = hit.collider.gameObject.GetComponent<ShopCharacter>();
                            // Clicks on characters that are not bought are ignored.
                            if (S_character.isBought)
                            {
                                S_character.SelectThisCharacter();
                            }
                        }
                    }
                }

            }

            yield return null;
        }
    }

    public void StartOn()
    {
        StartCoroutine(StartInOn());
    }


    IEnumerator StartInOn()
    {
        isLoaded = false;

        ChrPanelBackButton.gameObject.SetActive(false);
        PlayGameButton.gameObject.SetActive(false);
        for (int i = 0; i < ShopChrList.Length; i++)
        {
            ShopChrList[i].IsOn = true;
            // Entries appear 0.03 seconds apart, so nine characters take about 0.27 seconds.
            yield return new WaitForSeconds(0.03f);
        }
        MainSceneManager.Instance.FadeOutImage.GetComponent<Image>().DOFade(0, 0.01f);
        MainSceneManager.Instance.FadeOutImage.GetComponent<Image>().enabled = false;
        MainSceneManager.Instance.FadeOutImage.gameObject.SetActive(false);
        // Setting this only after the reveal keeps clicks ignored during the animation.
        isLoaded = true;
        ChrPanelBackButton.gameObject.SetActive(true);
        PlayGameButton.gameObject.SetActive(true);
    }
    public void startDragging()
    {
        isDragging = true;
    }
    public void stopDragging()
    {
        isDragging = false;
    }

    /// <summary>
    /// Integer division puts three entries on each row, so index 4 gives -475 + 1 * 95 = -380.
    /// </summary>
    public float ReturnY(int index)
    {
        //Return Grid's YPosition
        return -475 + (index / 3) * 95;
    }
}
