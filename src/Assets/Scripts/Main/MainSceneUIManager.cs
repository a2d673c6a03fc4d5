/*
 * Drives the main-scene interface. On enable it hides the character panel and brings the main
 * buttons in one at a time with punch-scale tweens. It then shows one of two promotion buttons at
 * random and applies the new-character flag. A per-frame coroutine keeps the key count, the
 * free-reward countdown and the no-ads button layout in step with GameManager and handles the
 * Android back key. The character, in-app and quit panels all write the shared PanelIsOn flag, and
 * each purchase button shows a loading panel before it hands off to IapManager.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;


public class MainSceneUIManager : MonoBehaviour
{
    #region AndroidURL
    public const string AndroidURL = "https://play.google.com/store/apps/details?id=com.example.game";
    #endregion
    #region IOS URL
    public const string IOSURL = "https://itunes.apple.com/app/idAPP_ID?mt=8";
    #endregion
    #region FB URL
    public const string FBURL = "https://www.facebook.com/examplestudio/";
    #endregion



    public static MainSceneUIManager Instance;
    public GameObject chrSelectionPanel;
    public Transform[] mainBtns;
    /// <summary>
    /// Static, so it survives scene changes. CheckNewChr reads it once and clears it, so
    /// ChangeMeButton appears only on the first main-scene setup after the flag is raised.
    /// </summary>
    public static bool GotNewChr;
    public Transform ChangeMeButton;



    [Header("NoAds")]
    public Transform Button_ReStore;
    public Transform Button_Achive;
    public Transform Button_leaderBoard;
    public Transform Button_Key;
    public Transform ChrPanelBackButton;
    //Positions
    Vector3 AchiveNoADSPos = new Vector3(120, -105, 0);
    /// <summary>
    /// NoADSSetting chooses from each pair. It uses the Default position when GameManager.removeADS
    /// is true and the NoADS position otherwise. The Default rows sit 50 units higher (-55 against
    /// -105), and the character back button sits 45 higher.
    /// </summary>
    Vector3 AchiveDefaultPos = new Vector3(120, -55, 0);
    Vector3 LeaderboardNoADSPos = new Vector3(56, -105, 0);
    Vector3 LeaderboardDefaultPos = new Vector3(56, -55, 0);
    Vector3 RestoreNoADSPos = new Vector3(186, -105, 0);
    Vector3 RestoreDefaultPos = new Vector3(186, -55, 0);
    Vector3 KeyNoADSPos = new Vector3(-55, -105, -500);
    Vector3 KeyDefaultPos = new Vector3(-55, -55, -500);
    Vector3 chrBackButtonNoADSPos = new Vector3(55, -110, -200);
    Vector3 chrBackButtonDefaultPos = new Vector3(55, -65, -200);
    [Header("Main")]
    public Text keyText;
    public Transform SetChrPanelButton;
    [Header("Inapp")]
    public GameObject InappPanel;
    public Text CallBackText;
    public Image CallBackImage;
    public Button CallBackButton;
    public Button RemoveADSButton;
    public Image RemoveADSImage;


    /// <summary>
    /// Written by SetCharacterPanel, SetInappPanel and SetOutPanel, so it holds whatever the most
    /// recent of those calls passed in.
    /// </summary>
    [HideInInspector] public bool PanelIsOn;
    bool chrPanelOn;
    bool InappPanelOn;
    bool loadingPanelIsOn;


    [Header("ETC")]
    public Transform LoadingPanel;
    public Transform FBLikeButton;
    public Transform RatingUsButton;
    public Transform StartButton;
    public Transform LoadingPurchasePanel;

    // KeyColor
    public Color defaultTextColor;
    /// <summary>
    /// Used to tint the reward button while RemainTime &gt; 0 and the remove-ads image once ads are
    /// removed. whenNotWatingTime covers the ready state and the no-ads text after purchase.
    /// </summary>
    public Color whenWaitingTime;
    public Color whenNotWatingTime;



    [Header("QuitPanel")]
    public GameObject Quitpanel;
    bool quitpanelisOn;


    [Header("SetTextesAlpha")]
    public Text noadsText;
    public Color purchasedColor;



    private void Awake()
    {
        Instance = GetComponent<MainSceneUIManager>();
    }

    void OnEnable()
    {
        // Closes a character panel left open, so re-entering the scene always starts on the main
        // buttons.
        if (chrSelectionPanel.activeInHierarchy)
        {
            chrSelectionPanel.gameObject.SetActive(false);
        }
        // Runs alongside UpdateCoroutine; the button intro and the per-frame refresh do not wait
        // for each other.
        StartCoroutine(SetMainUX());
        SoundManager.Instance.SetBGM();

        // Started by name so that OnDisable can stop it with the matching string. A string-based
        // StopCoroutine does not reach coroutines started from an IEnumerator.
        StartCoroutine("UpdateCoroutine");

    }


    void OnDisable()
    {
        StopCoroutine("UpdateCoroutine");
    }






    /// <summary>
    /// Loops once per frame until OnDisable stops it, so every value shown here follows GameManager
    /// without needing change events.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        while (true)
        {
            keyText.text = string.Format("x{0}", GameManager.GoldKey);
            // The free-reward button is clickable only once the cooldown has reached zero.
            CallBackButton.enabled = GameManager.Instance.RemainTime > 0 ? false : true;
            CallBackImage.GetComponent<Image>().color = GameManager.Instance.RemainTime > 0 ? whenWaitingTime : whenNotWatingTime;


            //Set coolTime 
            int minutes = Mathf.FloorToInt(GameManager.Instance.RemainTime / 60);
            // Example: RemainTime 125.7 gives minutes 2 and seconds floor(5.7) = 5, shown as
            // "02:05". Minutes above 99 still print in full.
            int seconds = Mathf.FloorToInt(GameManager.Instance.RemainTime - minutes * 60);
            string niceTime = string.Format("{0:00}:{1:00}", minutes, seconds);
            //Set Text
            CallBackText.text = GameManager.Instance.RemainTime > 0 ? niceTime : "FREE";
            CallBackText.color = GameManager.Instance.RemainTime > 0 ? Color.white : defaultTextColor;
            noadsText.color = GameManager.removeADS ? whenNotWatingTime : defaultTextColor;


            // Called every frame, so the button layout switches as soon as a purchase or restore
            // changes removeADS.
            NoADSSetting();

            // The back key is handled only on Android. It toggles the quit panel through
            // ESCSetting.
            if (Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
            {
                ESCSetting();
            }
            yield return null;
        }
    }



    /// <summary>
    /// Reached only at the end of the SetMainUX sequence, after the promotion button is chosen.
    /// </summary>
    void CheckNewChr()
    {

        ChangeMeButton.gameObject.SetActive(GotNewChr);
        GotNewChr = false;
    }



    //SetMainBtns
    IEnumerator SetMainUX()
    {
        FBLikeButton.gameObject.SetActive(false);
        RatingUsButton.gameObject.SetActive(false);
        // Hides every button first so the next loop can reveal them one by one.
        for (int i = 0; i < mainBtns.Length; i++)
        {
            mainBtns[i].gameObject.SetActive(false);
        }
        // Reveals buttons 0.15 s apart, so with N buttons the promotion button appears after about
        // N × 0.15 s.
        for (int i = 0; i < mainBtns.Length; i++)
        {
            mainBtns[i].gameObject.SetActive(true);
            // Punch strength is random from 0.1 to 0.5 on each axis and lasts 0.3 to 0.5 s, with
            // vibrato 2 and elasticity 1.
            mainBtns[i].DOPunchScale(new Vector3(Random.Range(0.1f, 0.5f), Random.Range(0.1f, 0.5f), Random.Range(0.1f, 0.5f)), Random.Range(0.3f, 0.5f), 2, 1);
            yield return new WaitForSeconds(0.15f);
        }
        SetRandomRating();
    }

    void SetRandomRating()
    {
        // The integer Random.Range excludes its upper bound, so this picks 0 or 1 with equal
        // chance.
        switch (Random.Range(0, 2))
        {
            case 0:
                FBLikeButton.gameObject.SetActive(true);
                FBLikeButton.DOPunchScale(new Vector3(Random.Range(0.1f, 0.5f), Random.Range(0.1f, 0.5f), Random.Range(0.1f, 0.5f)), Random.Range(0.3f, 0.5f), 2, 1);
                RatingUsButton.gameObject.SetActive(false);
                break;
            case 1:
                FBLikeButton.gameObject.SetActive(false);
                RatingUsButton.gameObject.SetActive(true);
                RatingUsButton.DOPunchScale(new Vector3(Random.Range(0.1f, 0.5f), Random.Range(0.1f, 0.5f), Random.Range(0.1f, 0.5f)), Random.Range(0.3f, 0.5f), 2, 1);
                break;
        }
        CheckNewChr();
    }





    public void NoADSSetting()
    {
        // The restore button is hidden on every call, whatever the value of removeADS.
        Button_ReStore.gameObject.SetActive(false);
        Button_Achive.GetComponent<RectTransform>().anchoredPosition3D = GameManager.removeADS ? AchiveDefaultPos : AchiveNoADSPos;
        Button_leaderBoard.GetComponent<RectTransform>().anchoredPosition3D = GameManager.removeADS ? LeaderboardDefaultPos : LeaderboardNoADSPos;
        Button_Key.GetComponent<RectTransform>().anchoredPosition3D = GameManager.removeADS ? KeyDefaultPos : KeyNoADSPos;
        ChrPanelBackButton.GetComponent<RectTransform>().anchoredPosition3D = GameManager.removeADS ? chrBackButtonDefaultPos : chrBackButtonNoADSPos;
        RemoveADSImage.color = GameManager.removeADS ? whenWaitingTime : whenNotWatingTime;
        RemoveADSButton.enabled = GameManager.removeADS ? false : true;
    }





    #region Panel ON/OFF
    /// <summary>
    /// Opening scrolls the shop grid to the saved character and dims the screen. The panel itself
    /// only appears when the 1 s button punch finishes in ChrPanelOpenCallBack. Closing hides the
    /// panel at once. The achievement check and the click sound run on both paths.
    /// </summary>
    public void SetCharacterPanel(bool tru)
    {
        if (tru)
        {
            MainShopMaster.Instance.currentSavedChrIndex = GameManager.CharacterIndex;
            MainShopMaster.Instance.panelGrid.anchoredPosition3D = new Vector3(0, MainShopMaster.Instance.ReturnY(GameManager.CharacterIndex), 0);
        }
        PanelIsOn = tru;
        chrPanelOn = tru;
        SocialPlatformManager.Instance.CheckCharacterAchivement();
        SoundManager.Instance.UI_ButtonRinging();
        if (tru)
        {
            SetChrPanelButton.DOPunchPosition(new Vector3(3, 3, 3), 1f, 10, 1).OnComplete(ChrPanelOpenCallBack);
            MainSceneManager.Instance.FadeOutImage.gameObject.SetActive(true);
            MainSceneManager.Instance.FadeOutImage.GetComponent<Image>().enabled = true;
            // Leaves the fade image active, enabled and almost fully transparent.
            MainSceneManager.Instance.FadeOutImage.GetComponent<Image>().DOFade(0.01f, 0.01f);
        }
        else
        {
            chrSelectionPanel.gameObject.SetActive(false);
        }
    }

    void TextAlpha()
    {

    }
    void ChrPanelOpenCallBack()
    {
        LoadingPanel.gameObject.SetActive(false);
        chrSelectionPanel.gameObject.SetActive(true);
        // Drops the panel image toward zero alpha first, so the 0.6 s fade to full starts from
        // transparent.
        chrSelectionPanel.GetComponent<Image>().DOFade(0f, 0.01f);
        chrSelectionPanel.GetComponent<Image>().DOFade(1, 0.6f);
        MainShopMaster.Instance.StartOn();
    }



    /// <summary>
    /// Opening the in-app panel closes an open character panel.
    /// </summary>
    public void SetInappPanel(bool tru)
    {
        InappPanel.gameObject.SetActive(tru);
        SoundManager.Instance.UI_ButtonRinging();
        // SetCharacterPanel(false) clears PanelIsOn, so PanelIsOn is written again at the end to
        // reflect this panel's state.
        if (chrPanelOn)
        {
            SetCharacterPanel(false);
        }
        if (tru)
        {
            // SetUpdate(true) runs the tween on unscaled time, so it still plays while
            // Time.timeScale is 0.
            InappPanel.GetComponent<Transform>().DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 2, 1).SetUpdate(true);
        }
        PanelIsOn = tru;
    }
    #endregion Panels..




    public void ShowRewardVideo()
    {
        ADSManager.Instance.ShowRewardVideo(true);
        SoundManager.Instance.UI_ButtonRinging();
    }
    public void ShowLeaderBoard()
    {
        SocialPlatformManager.Instance.ShowLeaderBoard();
        Button_leaderBoard.DOPunchScale(Vector3.one * 0.3f, 0.5f, 10, 1).SetUpdate(true);
        SoundManager.Instance.UI_ButtonRinging();
    }
    public void ShowACHIVEMENT()
    {
        SocialPlatformManager.Instance.ShowAchivements();
        Button_Achive.DOPunchScale(Vector3.one * 0.3f, 0.5f, 10, 1).SetUpdate(true);
        SoundManager.Instance.UI_ButtonRinging();
    }
    #region InAppPurchases
    /// <summary>
    /// Each purchase method marks the call as coming from the main scene and shows
    /// LoadingPurchasePanel before the buy starts. Nothing here hides the loading panel again.
    /// </summary>
    public void Purchase5Keys()
    {
        IapManager.Instance.isMainScene = true;
        LoadingPurchasePanel.gameObject.SetActive(true);
        SoundManager.Instance.UI_ButtonRinging();
        IapManager.Instance.Buy5Keys();
    }
    public void Purchase11Keys()
    {
        IapManager.Instance.isMainScene = true;
        LoadingPurchasePanel.gameObject.SetActive(true);
        SoundManager.Instance.UI_ButtonRinging();
        IapManager.Instance.Buy11Keys();
    }
    public void Purchase25Keys()
    {
        IapManager.Instance.isMainScene = true;
        LoadingPurchasePanel.gameObject.SetActive(true);
        SoundManager.Instance.UI_ButtonRinging();
        IapManager.Instance.Buy25Keys();
    }
    public void PurchaseRemoveADS()
    {
        IapManager.Instance.isMainScene = true;
        LoadingPurchasePanel.gameObject.SetActive(true);
        SoundManager.Instance.UI_ButtonRinging();
        IapManager.Instance.BuyRemoveADS();
    }
    #endregion

    #region FB&MARKET
    public void GoFB()
    {
        FBLikeButton.GetComponent<Transform>().DOPunchScale(Vector3.one * 0.3f, 0.7f, 10, 1).SetUpdate(true);
        SoundManager.Instance.UI_ButtonRinging();
        Application.OpenURL(FBURL);
    }
    public void GoMarket()
    {
        RatingUsButton.GetComponent<Transform>().DOPunchScale(Vector3.one * 0.3f, 0.7f, 10, 1).SetUpdate(true);
        SoundManager.Instance.UI_ButtonRinging();

        Application.OpenURL(AndroidURL);
    }
    #endregion
    /// <summary>
    /// Same restore call as RestorePurchase, but with a shorter 0.5 s punch and no click sound.
    /// </summary>
    public void Restore()
    {
        Button_ReStore.DOPunchScale(Vector3.one * 0.3f, 0.5f, 10, 1).SetUpdate(true);
        IapManager.Instance.RestorePurchases();
    }
    #region ESCKEY&QuitPanel
    /// <summary>
    /// Each back press flips the quit panel between open and closed, unless loadingPanelIsOn is
    /// true.
    /// </summary>
    public void ESCSetting()
    {
        if (!loadingPanelIsOn)
        {
            if (!quitpanelisOn)
            {
                SetOutPanel(true);
            }
            else
            {
                SetOutPanel(false);
            }

        }
    }
    public void SetOutPanel(bool tru)
    {
        quitpanelisOn = tru;
        PanelIsOn = tru;
        Quitpanel.gameObject.SetActive(tru);
    }
    /// <summary>
    /// Saves before quitting. In the editor Application.Quit has no effect, so only the log line
    /// shows.
    /// </summary>
    public void Quit(bool tru)
    {
        if (tru)
        {
            GameManager.Instance.SaveData();
            Application.Quit();
            Debug.Log("QuitThisGame");
        }
        else
        {
            SetOutPanel(false);
            Debug.Log("Cancled");
        }
    }
    #endregion



    public void RestorePurchase()
    {
        Button_ReStore.GetComponent<Transform>().DOPunchScale(Vector3.one * 0.3f, 0.7f, 10, 1).SetUpdate(true);
        SoundManager.Instance.UI_ButtonRinging();
        IapManager.Instance.RestorePurchases();
    }

}
