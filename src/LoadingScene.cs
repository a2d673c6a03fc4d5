/*
 * Runs the startup loading screen. It resets the background colours and shows animated loading
 * text for three seconds. It then loads saved data, shows a banner and loads the target scene in
 * the background while fading to black. The new scene is activated only once the fade finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class LoadingScene : MonoBehaviour
{
    public Image LogoImage;
    public string GoSceneName = "Main";

    AsyncOperation async = new AsyncOperation();
    public Text loadingText;

    [Header("About BG")]
    public Material CurrentBackGroundMaterial;
    public Color default_TopColor;
    public Color default_BottomColor;
    public Image fadeImage;

    public GameObject[] btns;
    void Awake()
    {
        CurrentBackGroundMaterial.SetColor("_TopColor", default_TopColor);
        CurrentBackGroundMaterial.SetColor("_BottomColor", default_BottomColor);
    }

    IEnumerator Start()
    {
        Input.multiTouchEnabled = false;
        yield return null;
        // vSyncCount must be 0 for Unity to honour targetFrameRate; both settings are applied one
        // frame after start.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        loadingText.DOText("NOW LOADING ...", 3, true, ScrambleMode.None).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(3);
        DefaultGo();
    }

    public void DefaultGo()
    {
        GameManager.Instance.LoadData();
        ADSManager.Instance.ShowBannerMain();
        StartCoroutine(defaultGo());
    }

    IEnumerator defaultGo()
    {
        async = SceneManager.LoadSceneAsync(GoSceneName);
        // Holding activation means the scene switches only after the 1.5 s fade, even if loading
        // finished earlier.
        async.allowSceneActivation = false;
        fadeImage.DOFade(1f, 1.5f).SetEase(Ease.OutExpo).OnComplete(LoadingCallBack);
        yield return null;
    }
    void LoadingCallBack()
    {
        async.allowSceneActivation = true;
    }
}
