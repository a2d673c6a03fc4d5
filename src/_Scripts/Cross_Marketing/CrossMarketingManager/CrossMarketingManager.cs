/*
 * Runs once per app process. It decides from a stored launch counter whether to fetch a
 * cross-promotion, then downloads the promo image and fades in the promo canvas. The counter lives
 * in ObscuredPrefs and is seeded from willShowAfterRetension. Each online launch lowers it by one
 * while it is above zero. Once it reaches zero, post sends a form to GetDataURL, parses the JSON
 * reply, stores the store link and starts GetTexture. GoMarket opens the stored link, and UIOut
 * hides the canvas.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Boomlagoon.JSON;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

public class CrossMarketingManager : MonoBehaviour
{
    public string GetDataURL = "http://203.0.113.10/get_url";
    private const string key = "game_id";
    private const int value = 22;
    
    private string MarketURL;
	
    public RawImage img;
    public GameObject crossCanvas;
    private JSONObject json = new JSONObject();

    private int width = 400;
    private int height = 600;
    private const string WILL_SHOW_AFTER_RETENSION_KEY = "ShowAfterRetension";

    [Range(0,10)] //툴에 슬라이더 바 생김.
    public int willShowAfterRetension = 5;

    void Start()
    {
        // checkLogin is static, so this block runs only once per process even when the scene
        // reloads. It is set even when offline, so an offline launch neither fetches nor
        // decrements.
        if (!checkLogin)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable) //네트워크에 연결된 경우
            {
                //ShowAfterRetensionPref <= 0 지정해준 횟수만큼 실행 못했을 경우 정상작동
                if (getwillShowAfterRetensionPref() <= 0)
                {
                    
                    // With the default of 5, the first launch seeds 5 and decrements it to 4.
                    // Launches 2 to 5 bring it down to 0, and the sixth launch reads 0 and posts.
                    // The counter then stays at 0, so every later online launch posts.
                    StartCoroutine(post());
                }
                else
                {
                    decreaseShowAfterRetensionPref();
                }

            }
            checkLogin = true;
        }
    }


    public static bool checkLogin = false; //로그인했는지 안했는지 모르기 때문에 판단해주는 부울형 변수

	public void GoMarket()
	{
		Application.OpenURL(MarketURL);
	}

	public void UIOut()
	{
		crossCanvas.SetActive(false);
	}

	//php에서 정보 받아오기.
	IEnumerator post()
	{
		WWWForm form = new WWWForm();
		// Sends the key/value pair as a form field with the POST.
		form.AddField(key, value);

		WWW www = new WWW(GetDataURL, form);
        yield return www;
        
        

		// On error it only logs, so MarketURL stays unset and the canvas is never shown.
		if (www.error == null)
		{
            JSONObject json = JSONObject.Parse(www.text);

            //json text에 있는 game_img 데이터 record에 저장
            StartCoroutine(GetTexture(json.GetString("game_img")));
            
            // GetTexture pauses at its first yield on the image download, so this assignment runs
            // before the canvas becomes visible.
            MarketURL = json.GetString("game_android_url");
        }
		else
		{
			Debug.Log("WWW Error: " + www.error);
		}
	}

	IEnumerator GetTexture(string link)
	{
        WWW www = new WWW(link);
		yield return www;

        if (www.error == null)
        {
            img.texture = www.texture;
            crossCanvas.gameObject.SetActive(true);
			crossCanvas.GetComponent<Image>().DOFade(0.6f, 1f).SetEase(Ease.Linear);
			// Starts the image at zero scale and tweens it to full size with InOutBack, which
			// gives it a pop-in effect.
			img.GetComponent<Transform>().localScale = Vector3.zero;
			img.GetComponent<Transform>().DOScale(new Vector3(1f, 1f, 1f), 1.5f).SetEase(Ease.InOutBack);
        }
        else
        {
            yield return null;
        }

        www.Dispose();
        www = null; //dispose했으니까 다시 null로 돌려줌
    }

    //ObscuredPrefs에서 정보 가져옴.
    private int getwillShowAfterRetensionPref(){

        // The first read seeds the stored counter with the inspector value.
        if (!ObscuredPrefs.HasKey(WILL_SHOW_AFTER_RETENSION_KEY))
        {
            ObscuredPrefs.SetInt(WILL_SHOW_AFTER_RETENSION_KEY, willShowAfterRetension);
            
        }
        return ObscuredPrefs.GetInt(WILL_SHOW_AFTER_RETENSION_KEY);
    }

    //저장된 값을 1 감소
    private void decreaseShowAfterRetensionPref()
    {
        if (!ObscuredPrefs.HasKey(WILL_SHOW_AFTER_RETENSION_KEY))
        {
            ObscuredPrefs.SetInt(WILL_SHOW_AFTER_RETENSION_KEY, willShowAfterRetension);
        }

        // Start calls this only when the stored value is above zero, so the counter never goes
        // below zero.
        int decreasedValue = ObscuredPrefs.GetInt(WILL_SHOW_AFTER_RETENSION_KEY) - 1;
        ObscuredPrefs.SetInt(WILL_SHOW_AFTER_RETENSION_KEY, decreasedValue);
        Debug.Log("CrossCount   " + WILL_SHOW_AFTER_RETENSION_KEY);
    }

}
