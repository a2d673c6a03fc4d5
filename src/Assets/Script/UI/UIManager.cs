using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Scene-level UI controller. It drives the panels by index and, while enabled, listens to the
/// static GameManager events. Only one instance is expected; Instance points to the last one that
/// woke.
/// </summary>
public class UIManager : MonoBehaviour {

    public static UIManager Instance;

    public GameObject[] Panels;

    [Header("******************")]
    public Animator[] FinishAnimationObjects;
    public Transform NewChrParent;
    public Transform ClearParent;
    public Transform AllClearParent;
    Transform spawnedCharacter;

    [Header("InGameSetting")]
    public Text INGAME_StageText;
    public Text INGAME_KeyCountText;

    [Header("PausePanel")]
    public EventTrigger pauseButton;
    public GameObject INGAME_PausePanel;
    public GameObject[] INGAME_PausePanelMoves;
    public Button[] INGAME_PausePanelBtns;
    public GameObject INGAME_CreditPanel;
    public GameObject Quitpanel;

    bool countingPauseNow = false;

    [Header("Panel_1_Objects")]
    public Transform[] panel1Objects;

    [Header("Panel_2_Objects")]    
    public Transform[] panel2Objects;

    [Header("ClearPanel")]
    public Transform ClearPanel1;
    public Transform ClearPanel2;

    [Header("INAPPPanel")]
    public Transform NeedHelpImage;
    public Button INGAME_INAPPButton;
    public GameObject INGAME_InAppPanelMain;
    public GameObject INGAME_InAppPanel_Page1;
    public GameObject INGAME_InAppPanel_Page2;
    public Button ChanceButton;
    public Button SkipButton;
    public Button RemoveADSButton;
    public Image RemoveADSButtonImage;
    public Text CallBackText;
    public Color PositiveColor;
    public Color NegativeColor;
    public static bool panelisOn = false;

    [HideInInspector]
    public bool OnGetNewCharacter = false;
    [HideInInspector]
    public bool pausePanelisOn = false;
    [HideInInspector]
    public bool inappPanelisOn = false;
    [HideInInspector]
    public bool quitpanelisOn = false;

    bool loadingPanelIsOn = false;

    [Header("ResultSetting")]
    public Text RESULT_StageText;
    public Transform GetNewChrPanel;

    [Header("ETC")]
    public Transform[] buttons;
    public Transform LoadingPurchasePanel;

    public Text ADSCallBackText;
    public Button ADSCallBackImage;
    public Transform RatingUsButton;

    AsyncOperation async = new AsyncOperation();

    [Header("About Loading")]
    public Image fadeImage;
    public Image titleImage;

    [Header("NoAds")]
    public Transform Button_Pause;
    public Transform Button_Key;
    public Transform Button_StageText;

    Vector3 PauseNoADSPos = new Vector3(55, -110, 0);
    Vector3 KeyNoADSPos = new Vector3(-55, -110, 0);
    Vector3 StageNoADSPos = new Vector3(0, -115, 0);

    Vector3 PauseDefaultPos = new Vector3(55, -60, 0);
    Vector3 KeyDefaultPos = new Vector3(-55, -60, 0);
    Vector3 StageDefaultPos = new Vector3(0, -65, 0);

    [Header("About sound")]
    public Image bgmSoundButton;
    public Image sfxSoundButton;
    public Sprite SoundOnSprite;
    public Sprite SoundOffSprite;

    [Header("About Texts")]
    public Color defaultTextColor;
    public Color NegativeTextColor;
    public Text ChanceText;
    public Text SkipText;
    public Text RemoveADSText;

    int rateUSCount = 11;
    void Awake()
    {
        Instance = GetComponent<UIManager>();
    }
    void Start()
    {
        // OnEnable runs before Start, so this instance's handler is already subscribed when the
        // event is raised.
        GameManager.onPlayerJoinStage();
    }

    void OnEnable()
    {
        SetGamePanel(1);

        titleImage.enabled = true;
        // Both images are snapped opaque and then faded out to reveal the scene: the fade over 0.6
        // s, the title over 1.1 s.
        titleImage.DOFade(1, 0.01f);

        fadeImage.enabled = true;
        fadeImage.DOFade(1, 0.01f);

        fadeImage.DOFade(0, 0.6f).SetEase(Ease.OutExpo);
        titleImage.DOFade(0, 1.1f).SetEase(Ease.Linear);

        loadingPanelIsOn = false;

        // Started by name so that StopCoroutine("UpdateCoroutine") in OnDisable can stop it.
        StartCoroutine("UpdateCoroutine");

        GameManager.onPlayerJoinStage += OnPlayerJoinStage;
        GameManager.onPlayerClearStage += OnPlayerClearStage;
        GameManager.onPlayerDead += OnPlayerDead;
        GameManager.onPlayerGoNextLevel += OnPlayerGoNextLevel;
        GameManager.onPlayerRespawn += OnPlayerRespawn;
    }

    void OnDisable()
    {
        // Unsubscribing mirrors OnEnable. Otherwise the static events would keep calling into a
        // destroyed UIManager after a scene change.
        StopCoroutine("UpdateCoroutine");
        DeleteAnimationObject();

        GameManager.onPlayerJoinStage -= OnPlayerJoinStage;
        GameManager.onPlayerClearStage -= OnPlayerClearStage;
        GameManager.onPlayerDead -= OnPlayerDead;
        GameManager.onPlayerGoNextLevel -= OnPlayerGoNextLevel;
        GameManager.onPlayerRespawn -= OnPlayerRespawn;
    }
    /// <summary>
    /// Per-frame polling loop that refreshes the key count, the button states and the ad cooldown.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        countingPauseNow = false;

        while (true)
        {
            INGAME_KeyCountText.text = string.Format("x{0}", GameManager.GoldKey);

            if (GameManager.Instance.ChanceStage[GameManager.currentRoundIndex] == false)
            {
                // The help hint appears after 10 deaths, but only while this round's chance is
                // unused.
                NeedHelpImage.gameObject.SetActive(PlayerController.Instance.deadCount >= 10 ? true : false);
            }

            //AdsButton
            ADSCallBackImage.gameObject.GetComponent<Image>().color = (GameManager.Instance.RemainTime > 0f) ? Color.gray : Color.white;
            ADSCallBackImage.enabled = (GameManager.Instance.RemainTime > 0f) ? false : true;


            // For example, a RemainTime of 125.7 gives minutes 2 and seconds 5, shown as "02:05".
            int minutes = Mathf.FloorToInt(GameManager.Instance.RemainTime / 60F);
            int seconds = Mathf.FloorToInt(GameManager.Instance.RemainTime - minutes * 60);
            string niceTime = string.Format("{0:00}:{1:00}", minutes, seconds);

            ADSCallBackText.text = GameManager.Instance.RemainTime > 0f ? niceTime : string.Empty;

            bgmSoundButton.sprite = SoundManager.Instance.MuteBGM ? SoundOffSprite : SoundOnSprite;
            sfxSoundButton.sprite = SoundManager.Instance.MuteSFX ? SoundOffSprite : SoundOnSprite;

            // A chance needs at least one key and an unused chance on this round. Skip needs 5
            // keys, which matches what Skipthislevel spends.
            if(GameManager.GoldKey >= 1) {
                if(GameManager.Instance.ChanceStage[GameManager.currentRoundIndex] == false) {
                    ChanceButton.GetComponent<Image>().color = PositiveColor;
                    ChanceButton.enabled = true;
                    ChanceText.color = defaultTextColor;
                } else{
                    ChanceButton.GetComponent<Image>().color = NegativeColor;
                    ChanceButton.enabled = false;
                    ChanceText.color = NegativeTextColor;
                }
            }else{
                ChanceButton.enabled = false;
                ChanceButton.GetComponent<Image>().color = NegativeColor;
                ChanceText.color = NegativeTextColor;
            }

            if(GameManager.GoldKey >= 5) {
                SkipButton.GetComponent<Image>().color = PositiveColor;
                SkipButton.enabled = true;
                SkipText.color = defaultTextColor;
            }else{
                SkipButton.GetComponent<Image>().color = NegativeColor;
                SkipButton.enabled = false;
                SkipText.color = NegativeTextColor;
            }

            RemoveADSButtonImage.color = GameManager.removeADS ? NegativeColor : PositiveColor;
            RemoveADSText.color = GameManager.removeADS ? NegativeTextColor : defaultTextColor;
            RemoveADSButton.enabled = !GameManager.removeADS;

            // On Android, Escape is the system back button.
            if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape)){
                ESCSetting();
            }
            yield return null;
        }
    }

    /// <summary>
    /// Exactly one panel is active afterwards. An index outside the array deactivates them all.
    /// </summary>
    public void SetGamePanel(int index)
    {
        for(int i=0; i<Panels.Length; i++)
        {
            bool tru = (i == index) ? true : false;
            Panels[i].gameObject.SetActive(tru);
        }

        switch(index)
        {
            case 0: //mainPlay
                break;

            case 1: //on game
                DeleteAnimationObject();
                StartCoroutine(InGameSetting());
                break;

            case 2: // onclear
                ResultSetting();
                break;

            case 3: //loading
               break;
            case 4: //getnewchr
                OnGetNewChrSetting();
                break;

            default:
                break;
        }
    }

    public void OnGetNewChrSetting() {
        int index = 0;
        // index is the position in GetChrStageIndex whose 1-based stage equals currentRoundIndex +
        // 1. For example, {10, 20} with index 19 gives 1. With no match it ends equal to the array
        // length.
        for(int i=0; i<GameManager.Instance.GetChrStageIndex.Length; i++){
            if(GameManager.currentRoundIndex == GameManager.Instance.GetChrStageIndex[i]-1){
                break;
            }else{
                index++;
            }
        }

        MainSceneUIManager.GotNewChr = true;
        GetNewChrPanel.localScale = Vector3.one * 0.1f;
        // The panel scales from 0.1 to 1.2 over 0.9 s while spinning four full turns (1440°) in
        // 0.7 s. OnNewChrSettingComplete then settles it back to 1.
        GetNewChrPanel.DOScale(Vector3.one * 1.2f, 0.9f).SetEase(Ease.Linear).OnComplete(OnNewChrSettingComplete);
        GetNewChrPanel.DORotate(new Vector3(0,0,1440), 0.7f, RotateMode.FastBeyond360).SetEase(Ease.Linear);

        SetAnimationObjects(index, false, NewChrParent);
    }
    void OnNewChrSettingComplete(){
        GetNewChrPanel.DOScale(Vector3.one * 1f, 0.5f).SetEase(Ease.InOutBack);
    }

    public void SetMoveButtons(bool tru)
    {
        for(int i=0; i<buttons.Length; i++){
            buttons[i].gameObject.SetActive(tru);
        }
    }

    //============================================

    //GameManager.Start()
    public void OnPlayerJoinStage(){
    }

    //GameManager.onPlayerClearStage
    public void OnPlayerClearStage() {
        // The panel is set before currentRoundIndex is advanced below, so ResultSetting and
        // OnGetNewChrSetting still read the index of the stage just cleared.
        SetMoveButtons(false);

        SetGamePanel(OnGetNewCharacter ? 4 : 2); 

        //ChangeData
        if(OnGetNewCharacter) {
            // This uses the same lookup as OnGetNewChrSetting. It must run before the index
            // increment below, or it would unlock the next stage's character.
            int index = 0;
            for(int i=0; i<GameManager.Instance.GetChrStageIndex.Length; i++){
                if(GameManager.currentRoundIndex == GameManager.Instance.GetChrStageIndex[i]-1){
                    
                    GameManager.CharacterArray[index] = true;
                    break;
                }else{
                    index++;
                }
            }
        }
        

        //ClearThis
        if(GameManager.currentRoundIndex < 99) {
            GameManager.currentRoundIndex++;

            if(GameManager.currentRoundIndex >= GameManager.MaxRoundIndex) {
                GameManager.MaxRoundIndex++;
            }
        }

        if(GameManager.MaxRoundIndex >= StageManager.Instance.stage.Length){
            GameManager.MaxRoundIndex = StageManager.Instance.stage.Length;
        }

        // This counts down one per clear. At 0 it shows an interstitial and resets to 7, so one ad
        // plays every 8 clears.
        if(GameManager.Instance.ShowInterADSCount > 0) {
            GameManager.Instance.ShowInterADSCount--;
            Debug.Log("Minus InterADS Count\t"+GameManager.Instance.ShowInterADSCount);
        }else{
            ADSManager.Instance.ShowInterstitial();
            GameManager.Instance.ShowInterADSCount = 7;
            Debug.Log("InterADS Count Reset\t"+GameManager.Instance.ShowInterADSCount);
        }

        SocialPlatformManager.Instance.CheckClearStageAchivement();
        SocialPlatformManager.Instance.ClearStageReportLeaderBoard();
        SocialPlatformManager.Instance.CheckCharacterAchivement();
        // Saved after every change above so the unlocks, progress and ad counter persist together.
        GameManager.Instance.SaveData();
    }

    //GameManager.OnPlayerDead
    public void OnPlayerDead() {
        // Inputs stay disabled until OnPlayerRespawn re-enables them.
        INGAME_INAPPButton.enabled = false;
        SetButtons(INGAME_PausePanelBtns, false);
        SetMoveButtons(false);
    }

    //GameManager.goNextLevel
    public void OnPlayerGoNextLevel() {
          SetGamePanel(1);
    }
    
    public void OnPlayerRespawn() {
        INGAME_StageText.text = string.Format("<size=24>STAGE</size>\n<size=50>{0}</size>", (GameManager.currentRoundIndex+1));
        
        INGAME_INAPPButton.enabled = true;
        SetButtons(INGAME_PausePanelBtns, true);
    }

    //===============================================

    IEnumerator InGameSetting()
    {
        RemoveADSSetting();
        INGAME_StageText.text = string.Format("<size=24>STAGE</size>\n<size=50>{0}</size>", (GameManager.currentRoundIndex+1));

        // Everything is hidden first, then popped back in one by one 0.1 s apart. The waits are
        // scaled, so the sequence stalls while timeScale is 0.
        for (int i = 0; i < panel1Objects.Length; i++)
        {
            panel1Objects[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < panel1Objects.Length; i++)
        {
            panel1Objects[i].gameObject.SetActive(true);
            panel1Objects[i].DOPunchScale(new Vector3(Random.Range(0.3f, 0.7f), Random.Range(0.3f, 0.7f), Random.Range(0.3f, 0.7f)), Random.Range(0.3f, 0.5f), 2, 1f);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// With removeADS the buttons use the upper offsets (-60/-65). Otherwise they sit 50 units
    /// lower (-110/-115).
    /// </summary>
    public void RemoveADSSetting(){
        Button_Pause.GetComponent<RectTransform>().anchoredPosition3D = GameManager.removeADS ? PauseDefaultPos : PauseNoADSPos;
        Button_Key.GetComponent<RectTransform>().anchoredPosition3D = GameManager.removeADS ? KeyDefaultPos : KeyNoADSPos;
        Button_StageText.GetComponent<RectTransform>().anchoredPosition3D = GameManager.removeADS ? StageDefaultPos : StageNoADSPos;
    }
    
    void ResultSetting()
    {
        panel2Objects[0].localScale = Vector3.one * 0.1f;
        panel2Objects[0].DOScale(Vector3.one * 1.2f, 0.4f).SetEase(Ease.Linear).OnComplete(OnResultSettingComplete);

        // Each result screen shown while not yet rated uses up one of rateUSCount. Once it reaches
        // 0, Rated is stored and the rating button appears. After that it is hidden on every later
        // result screen.
        if(GameManager.Rated == false) {
            if(rateUSCount > 0) {
                GameManager.Rated = false;
                rateUSCount--;
            }else{
                GameManager.Rated = true;
                ObscuredPrefs.SetBool("Rated", true);
                RatingUsButton.gameObject.SetActive(true);
            }
            
        }else{
            RatingUsButton.gameObject.SetActive(false);
        }
        
        // Here currentRoundIndex is still the cleared stage, so 99 means the 100th stage was
        // cleared and the all-clear panel is shown.
        if(GameManager.currentRoundIndex == 99){
            ClearPanel1.gameObject.SetActive(false);
            ClearPanel2.gameObject.SetActive(true);
            SetAnimationObjects(GameManager.CharacterIndex, true, AllClearParent);
        }else{
            ClearPanel1.gameObject.SetActive(true);
            ClearPanel2.gameObject.SetActive(false);
            SetAnimationObjects(GameManager.CharacterIndex, true, ClearParent);
            RESULT_StageText.text = string.Format("<size=24>STAGE </size><size=42>{0}</size>", (GameManager.currentRoundIndex+1));
        }
    }
    void OnResultSettingComplete(){
        panel2Objects[0].DOScale(Vector3.one * 1f, 0.3f).SetEase(Ease.InOutBack);
    }

    public void SetPausePanel(bool tru)
    {
        Debug.Log("called");
        pausePanelisOn = tru;

        bgmSoundButton.sprite = SoundManager.Instance.MuteBGM ? SoundOffSprite : SoundOnSprite;
        sfxSoundButton.sprite = SoundManager.Instance.MuteSFX ? SoundOffSprite : SoundOnSprite;

        if (tru){
            pauseButton.enabled = false;
            panelisOn = true;
            
            SetButtons(INGAME_PausePanelBtns, false);
            SetMoveButtons(false);
            INGAME_PausePanel.gameObject.SetActive(true);
            // The pause tweens use SetUpdate(true) because timeScale is set to 0 right after. The
            // pause buttons stay disabled until the first punch completes.
            INGAME_PausePanelMoves[0].GetComponent<Transform>().DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 2, 1f).SetUpdate(true).OnComplete(PausePanelUXComplete);
            INGAME_PausePanelMoves[1].GetComponent<Transform>().DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 2, 1f).SetUpdate(true);
            Time.timeScale = 0f;
        }else{
            StartCoroutine(Set3SecStart());
        }

        // Pausing or resuming also closes an open in-app panel.
        if(inappPanelisOn == true) {
            INGAME_InAppPanelMain.gameObject.SetActive(false);
        }
    }

    void PausePanelUXComplete() {
        SetButtons(INGAME_PausePanelBtns, true);
    }

    public void SetButtons(Button[] btns, bool tru){
        for(int i=0; i<btns.Length; i++){
            btns[i].enabled = tru;
        }
    }

    public void SetLoadingPanel()
    {
        Panels[3].gameObject.SetActive(true);
        loadingPanelIsOn = true;
    }

    public void SetInappPanel(bool tru)
    {
        inappPanelisOn = tru;
        panelisOn = tru;
        INGAME_InAppPanelMain.gameObject.SetActive(tru);

        if(tru == true)
        {
            SetNextInappPage(0);
            INGAME_InAppPanelMain.GetComponent<Transform>().DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 2, 1f).SetUpdate(true);
        }else{
            SoundManager.Instance.UI_ButtonRinging();
        }

        SetMoveButtons(!tru);
        // The game is frozen while the in-app panel is open and resumes when it closes.
        Time.timeScale = tru ? 0 : 1;
    }

    public void SetNextInappPage(int index)
    {
        switch(index)
        {
            case 0:
                INGAME_InAppPanel_Page1.gameObject.SetActive(true);
                INGAME_InAppPanel_Page1.GetComponent<Transform>().DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 2, 1f).SetUpdate(true);
                INGAME_InAppPanel_Page2.gameObject.SetActive(false);
                SoundManager.Instance.UI_ButtonRinging();
                break;

            case 1:
                INGAME_InAppPanel_Page1.gameObject.SetActive(false);
                INGAME_InAppPanel_Page2.gameObject.SetActive(true);
                INGAME_InAppPanel_Page2.GetComponent<Transform>().DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.5f, 2, 1f).SetUpdate(true);
                SoundManager.Instance.UI_ButtonRinging();
                break;
        }
    }

    public void ShowCredit(bool tru)
    {
        INGAME_CreditPanel.gameObject.SetActive(tru);
        SoundManager.Instance.UI_ButtonRinging();
    }

    /// <summary>
    /// Resume countdown. It uses real-time waits and SetUpdate(true) because timeScale stays 0
    /// until the last step: four steps of 1.2 s, about 4.8 s in all. countingPauseNow makes
    /// ESCSetting ignore the back key meanwhile.
    /// </summary>
    IEnumerator Set3SecStart()
    {
        INGAME_PausePanel.gameObject.SetActive(false);

        //ing
        countingPauseNow = true;
        INGAME_INAPPButton.enabled = false;

        INGAME_StageText.text = string.Format("<size=80>3</size>", (GameManager.currentRoundIndex+1));
        INGAME_StageText.GetComponent<Transform>().DOPunchRotation(new Vector3(0,0,90), 1.0f, 10, 1f).SetUpdate(true).SetEase(Ease.InSine);
        SoundManager.Instance.UI_PauseCount(0);
        yield return new WaitForSecondsRealtime(1.2f);

        INGAME_StageText.text = string.Format("<size=80>2</size>", (GameManager.currentRoundIndex+1));
        INGAME_StageText.GetComponent<Transform>().DOPunchRotation(new Vector3(0,0,90), 1.0f, 10, 1f).SetUpdate(true).SetEase(Ease.InSine);
        SoundManager.Instance.UI_PauseCount(0);
        yield return new WaitForSecondsRealtime(1.2f);

        INGAME_StageText.text = string.Format("<size=80>1</size>", (GameManager.currentRoundIndex+1));
        INGAME_StageText.GetComponent<Transform>().DOPunchRotation(new Vector3(0,0,90), 1.0f, 10, 1f).SetUpdate(true).SetEase(Ease.InSine);
        SoundManager.Instance.UI_PauseCount(0);
        yield return new WaitForSecondsRealtime(1.2f);

        INGAME_StageText.text = string.Format("<size=80>GO</size>", (GameManager.currentRoundIndex+1));
        SoundManager.Instance.UI_PauseCount(1);
        yield return new WaitForSecondsRealtime(1.2f);

        //finish
        INGAME_StageText.text = string.Format("<size=24>STAGE</size>\n<size=50>{0}</size>", (GameManager.currentRoundIndex+1));
        pauseButton.enabled = true;
        INGAME_INAPPButton.enabled = true;
        SetMoveButtons(true);
        panelisOn = false;
        countingPauseNow = false;
        // Time is restored only after input is re-enabled, so gameplay restarts exactly at the end
        // of the countdown.
        Time.timeScale = 1;
    }

    public void GoPlayAgainThisMap()
    {
        // OnPlayerClearStage already advanced the index, so stepping back replays the stage just
        // cleared.
        GameManager.currentRoundIndex--;
        SetGamePanel(1);
        StageManager.Instance.StageInit(GameManager.currentRoundIndex, true);
        SoundManager.Instance.UI_ButtonRinging();
    }

    public void GoNextLevel()
    {
        // This keeps the index on the last valid stage before the next level is requested.
        if(GameManager.currentRoundIndex >= StageManager.Instance.stage.Length){
            GameManager.currentRoundIndex = StageManager.Instance.stage.Length - 1;
            Debug.Log("IT IS LAST STAGE");
        }
        SoundManager.Instance.UI_ButtonRinging();
        GameManager.onPlayerGoNextLevel();
    }

    public void NonStaticGoMain(string name)
    {
        PlayerController.Instance.WhenIGoMain();
        StartCoroutine(LoadSceneCoroutine(name));
    }

    /// <summary>
    /// timeScale is reset first because the fades below run on scaled time. At 0 the 1.5 s fade
    /// would never complete, LoadingCallBack would never fire, and activation would stay blocked.
    /// </summary>
    IEnumerator LoadSceneCoroutine(string SceneName)
    {
        Time.timeScale = 1f;

        async = SceneManager.LoadSceneAsync(SceneName);
        // Activation is held until the fade-in finishes. While it is held, isDone stays false, so
        // the loop below waits for LoadingCallBack.
        async.allowSceneActivation = false;

        GameManager.isWating = true;

        titleImage.enabled = true;
        titleImage.DOFade(0, 0.01f);
        titleImage.DOFade(1, 0.75f).SetEase(Ease.Linear);

        fadeImage.enabled = true;
        fadeImage.DOFade(0, 0.01f);
        fadeImage.DOFade(1, 1.5f).SetEase(Ease.OutExpo).OnComplete(LoadingCallBack);
        
        SetLoadingPanel();

        while(!async.isDone){
            yield return null;
        }
    }

    void LoadingCallBack() 
    {
        GameManager.isWating = false;
        async.allowSceneActivation = true;    
    }

    public void UseChance()
    {
        // Spends one key and marks this round's chance. The flag is persisted as
        // "ChanceStage_<index>".
        if(GameManager.GoldKey > 0)
        {
            GameManager.GoldKey--;
            SetInappPanel(false);
            Debug.Log("Goldkey is running");
            GameManager.Instance.ChanceStage[GameManager.currentRoundIndex] = true;
            ObscuredPrefs.SetBool("ChanceStage_"+GameManager.currentRoundIndex.ToString(), true);
            StageManager.Instance.SetChance();
            SoundManager.Instance.OnUsedChance();
        }
    }

    /// <summary>
    /// Only one showcase character exists at a time; the previous one is destroyed first. index
    /// must be within FinishAnimationObjects. The new-character variant spins 360° every 5 s
    /// forever.
    /// </summary>
    public void SetAnimationObjects(int index, bool isClearScene, Transform myFather) {
        DeleteAnimationObject();
        Animator spawnedCharacter = Instantiate(FinishAnimationObjects[index], Vector3.zero, Quaternion.Euler(2, 20, 0)) as Animator;
        spawnedCharacter.transform.SetParent(myFather);
        spawnedCharacter.transform.localPosition = new Vector3(0, -65, -300);
        spawnedCharacter.transform.localScale = new Vector3(150, 150, 150);
        
        spawnedCharacter.Play(isClearScene?"Jump":"Idle");
        if(!isClearScene) {
            spawnedCharacter.GetComponent<Transform>().DOLocalRotate(new Vector3(0, 360, 0), 5, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
        }

        this.spawnedCharacter = spawnedCharacter.transform;
    }

    public void DeleteAnimationObject() {
        if(spawnedCharacter != null) {
            Destroy(spawnedCharacter.gameObject);
        }
    }

    public void ShowRewardVideo()
    {
        ADSManager.Instance.ShowRewardVideo(false);
    }

    public void Purchase5Keys(){
        IapManager.Instance.isMainScene = false;
        LoadingPurchasePanel.gameObject.SetActive(true);
        SoundManager.Instance.UI_ButtonRinging();
        IapManager.Instance.Buy5Keys();
    }

    public void Purchase11Keys(){
        IapManager.Instance.isMainScene = false;
        LoadingPurchasePanel.gameObject.SetActive(true);
        SoundManager.Instance.UI_ButtonRinging();
        IapManager.Instance.Buy11Keys();
    }

    public void Purchase25Keys(){
        IapManager.Instance.isMainScene = false;
        LoadingPurchasePanel.gameObject.SetActive(true);
        SoundManager.Instance.UI_ButtonRinging();
        IapManager.Instance.Buy25Keys();
    }

    public void PurchaseRemoveADS(){
        IapManager.Instance.isMainScene = false;
        LoadingPurchasePanel.gameObject.SetActive(true);
        SoundManager.Instance.UI_ButtonRinging();
        IapManager.Instance.BuyRemoveADS();
    }

    public void SetBGM(){
        SoundManager.Instance.MuteBGM = !SoundManager.Instance.MuteBGM;
        SoundManager.Instance.UI_ButtonRinging();
        ObscuredPrefs.SetBool("MuteBGM", SoundManager.Instance.MuteBGM);
        SoundManager.Instance.SetBGM();
    }

    public void SetSFX(){
        SoundManager.Instance.MuteSFX = !SoundManager.Instance.MuteSFX;
        SoundManager.Instance.UI_ButtonRinging();
        ObscuredPrefs.SetBool("MuteSFX", SoundManager.Instance.MuteSFX);
    }

    public void SkipThislevel()
    {
        if(GameManager.GoldKey >= 5){
            StartCoroutine(Skipthislevel());
        }else{
            return;
        }
    }

    /// <summary>
    /// Five keys are spent up front. The player is hidden with its collider off for 1 s, placed at
    /// the stage end at y 0, and regains collision 0.5 s later.
    /// </summary>
    public IEnumerator Skipthislevel(){
        GameManager.GoldKey -= 5;
        INGAME_KeyCountText.GetComponent<Transform>().DOPunchScale(new Vector3(2.5f, 2.5f, 2.5f), 0.7f, 10, 1f);
        INGAME_INAPPButton.enabled = false;
        ParticleManager.Instance.OnSkipThislevel(PlayerController.Instance.transform.position);
        PlayerController.Instance.gameObject.SetActive(false);
        PlayerController.Instance.gameObject.GetComponent<BoxCollider>().enabled = false;
        // SetInappPanel(false) restores timeScale to 1. The scaled waits below depend on that to
        // ever elapse.
        Instance.SetInappPanel(false);
        SetMoveButtons(false);
        yield return new WaitForSeconds(1f);
        PlayerController.Instance.transform.position = new Vector3(StageManager.Instance.CurrentSpawnedStage.EndPosition.x, 0, StageManager.Instance.CurrentSpawnedStage.EndPosition.z);
        PlayerController.Instance.gameObject.SetActive(true);
        ParticleManager.Instance.OnSkipThislevel(PlayerController.Instance.transform.position);
        yield return new WaitForSeconds(0.5f);
        PlayerController.Instance.gameObject.GetComponent<BoxCollider>().enabled = true;
        INGAME_INAPPButton.enabled = true;
    }

    public void RateUs() {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.stagegame");
    }

    /// <summary>
    /// The back key is ignored while loading or counting down. Otherwise it closes any in-app or
    /// pause panel and opens the quit panel. Pressing it again closes the quit panel.
    /// </summary>
    public void ESCSetting() {
        if(!loadingPanelIsOn && !countingPauseNow) {
            if(!quitpanelisOn) {
                if(inappPanelisOn) {
                    inappPanelisOn = false;
                    SetMoveButtons(false);
                    INGAME_InAppPanelMain.gameObject.SetActive(false);
                }

                if(pausePanelisOn) {
                    pausePanelisOn = false;
                    pauseButton.enabled = true;
                    INGAME_PausePanel.gameObject.SetActive(false);
                }
                SetOutPanel(true);
            }else{
               SetOutPanel(false);
            }
        }
    }

    public void SetOutPanel(bool tru) {
        quitpanelisOn = tru;
        Quitpanel.gameObject.SetActive(tru);
        Time.timeScale = tru ? 0 : 1;
        // Move buttons return only if the player is alive and not on the clear block.
        if(!tru) {
            if(GameManager.isAlive && !PlayerController.Instance.AttachedClearBlock) {
                SetMoveButtons(true);
            }
        }
    }

    public void Quit(bool tru) {
        if(tru){ 
            // Data is saved before the application quits.
            GameManager.Instance.SaveData();
            Application.Quit();
            Debug.Log("QuitThisGame");
        }else{
            SetOutPanel(false);
            Debug.Log("Cancled");
        }
    }
}
