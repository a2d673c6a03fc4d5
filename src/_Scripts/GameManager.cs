/*
 * Holds game progress in static ObscuredTypes fields and instance arrays, and saves them to
 * ObscuredPrefs under fixed key names. It also declares static delegates for player lifecycle
 * events. SaveData writes each array element under "Name_i". LoadData rebuilds both arrays and
 * fills in defaults for missing keys: character 0 unlocked, MaxRoundIndex 1 and GoldKey 3.
 * AfterWatchADSCallback, called by ADSManager after a rewarded video, starts a 120-second
 * real-time countdown in RemainTime.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Holds 30 entries, the same count as CharacterArray.
    /// </summary>
    public int[] GetChrStageIndex = {3, 6, 9, 12, 15, 18, 21, 24, 27, 30, 33, 36, 39, 42, 45, 48, 
        51, 54, 58, 61, 64, 66, 70, 73, 76, 79, 82, 85, 88, 91};
    public ObscuredBool[] ChanceStage = new ObscuredBool[100];
    /// <summary>
    /// Static, unlike ChanceStage. LoadData replaces both arrays with new ones.
    /// </summary>
    public static  ObscuredBool[] CharacterArray = new ObscuredBool[30];
    public static GameManager Instance;
    public static bool isTouching;

    public static bool isAlive;
    public static bool isWating;

    public static ObscuredInt currentRoundIndex;
    public static ObscuredInt MaxRoundIndex,CharacterIndex ,GoldKey;
    public static ObscuredBool removeADS;
    public static int StoryIndex;
    public float RemainTime;

    public int ShowInterADSCount = 7;
    
    public delegate void OnPlayerJoinStage();
    public static OnPlayerJoinStage onPlayerJoinStage;

    public delegate void OnPlayerClearStage();
    public static OnPlayerClearStage onPlayerClearStage;

    public delegate void OnPlayerDead();
    public static OnPlayerDead onPlayerDead;

    public delegate void OnPlayerGoNextLevel();
    public static OnPlayerGoNextLevel onPlayerGoNextLevel;

    public delegate void OnPlayerRespawn();
    public static OnPlayerRespawn onPlayerRespawn;

    private static bool isSpawned;
    public static bool Rated;

    #region UNITY MONOBEHAVIOUR METHODS
    
    void Awake()
    {
        // isSpawned is static, so only the first GameManager becomes Instance and persists. A
        // later one is not destroyed, but Instance keeps pointing at the first.
        if (isSpawned == false)
        {
            isSpawned = true;
            Instance = this.GetComponent<GameManager>();
            DontDestroyOnLoad(this.gameObject);
        }
    }

    #endregion
    
    public void SaveData()
    {
        for (int i = 0; i < CharacterArray.Length; i++)
        {
            // Loop bounds come from the array lengths, so keys run from CharacterArray_0 to _29
            // and ChanceStage_0 to _99. Changing a length changes which keys are written and read.
            ObscuredPrefs.SetBool("CharacterArray_" + i, CharacterArray[i]);
        }

        for (int i = 0; i < ChanceStage.Length; i++)
        {
            ObscuredPrefs.SetBool("ChanceStage_" + i, ChanceStage[i]);
        }

        ObscuredPrefs.SetInt("MaxRoundIndex", MaxRoundIndex);
        ObscuredPrefs.SetInt("currentRoundIndex", currentRoundIndex);
        ObscuredPrefs.SetInt("CharacterIndex", CharacterIndex);
        ObscuredPrefs.SetInt("GoldKey", GoldKey);
        
        ObscuredPrefs.SetBool("removeADS", removeADS);
    }

    public void LoadData()
    {
        CharacterArray = new ObscuredBool[30];
        ChanceStage = new ObscuredBool[100];

        for (int i = 0; i < CharacterArray.Length; i++)
        {
            // Character 0 is forced unlocked whatever value is stored.
            if (i == 0)
            {
                CharacterArray[0] = true;
            }
            else
            {
                CharacterArray[i] =
                    ObscuredPrefs.HasKey("CharacterArray_" + i) ? ObscuredPrefs.GetBool("CharacterArray_" + i) : false;
            }
        }

        for (int i = 0; i < ChanceStage.Length; i++)
        {
            ChanceStage[i] = ObscuredPrefs.HasKey("ChanceStage_" + i.ToString())
                ? ObscuredPrefs.GetBool("ChanceStage_" + i.ToString())
                : false;
        }

        // Each field is guarded by HasKey, so the default passed to GetInt never applies. A fresh
        // install gets the literal fallbacks: MaxRoundIndex 1, currentRoundIndex 0, CharacterIndex
        // 0, GoldKey 3, removeADS false.
        MaxRoundIndex = ObscuredPrefs.HasKey("MaxRoundIndex") ? ObscuredPrefs.GetInt("MaxRoundIndex", MaxRoundIndex) : 1;
        currentRoundIndex = ObscuredPrefs.HasKey("currentRoundIndex") ? ObscuredPrefs.GetInt("currentRoundIndex", currentRoundIndex) : 0;
        CharacterIndex = ObscuredPrefs.HasKey("CharacterIndex") ? ObscuredPrefs.GetInt("CharacterIndex", CharacterIndex) : 0;
        GoldKey = ObscuredPrefs.HasKey("GoldKey") ? ObscuredPrefs.GetInt("GoldKey", GoldKey) : 3;

        removeADS = ObscuredPrefs.HasKey("removeADS") ? ObscuredPrefs.GetBool("removeADS", removeADS) : false;
        // Rated is true only when the key exists and holds true.
        Rated = ObscuredPrefs.HasKey("Rated") ? ObscuredPrefs.GetBool("Rated", true) : false;
    }

    public void AfterWatchADSCallback()
    {
        StartCoroutine(AfterShowADS());
    }
    
    IEnumerator AfterShowADS()
    {
        // Each call restarts the countdown from 120.
        RemainTime = 120;
        
        while (true)
        {
            // WaitForSecondsRealtime ignores Time.timeScale, so the countdown keeps running while
            // the game is paused. After 120 ticks RemainTime reaches 0, and the next tick takes
            // the else branch and ends the coroutine.
            yield return new WaitForSecondsRealtime(1);
            if (RemainTime > 0)
            {
                RemainTime --;
            }
            else
            {
                RemainTime = 0;
                yield break;
            }
        }
    }
}
