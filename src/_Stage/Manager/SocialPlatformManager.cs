/*
 * Wraps Google Play Games sign-in, achievements and leaderboard for the whole game. Awake keeps
 * the first instance alive across scene loads through a static flag and destroys any later copy
 * before it can replace Instance. Start activates the Play Games platform and begins sign-in, and
 * each report method afterwards does nothing unless Social.localUser is authenticated. The
 * achievement and leaderboard checks read GameManager's static CharacterArray and MaxRoundIndex,
 * so those must be filled in before they are called.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using DG.Tweening;

public class SocialPlatformManager : MonoBehaviour {
	public static SocialPlatformManager Instance {get; set;}

	private int count;
	private static bool created = false;

	public const string ACHIVEMENT_CLEARSTAGE_10 = "Clear_Stage_10";
	public const string ACHIVEMENT_CLEARSTAGE_30 = "Clear_Stage_30";
	public const string ACHIVEMENT_CLEARSTAGE_50 = "Clear_Stage_50";
	public const string ACHIVEMENT_CLEARSTAGE_80 = "Clear_Stage_80";
	public const string ACHIVEMENT_CLEARSTAGE_ALL = "Clear_Stage_All";
	public const string ACHIVEMENT_FIRST_CHARACTER = "First_Character";
	public const string ACHIVEMENT_5_CHARACTER = "5th_Character";
	public const string ACHIVEMENT_10_CHARACTER = "10th_Character";
	public const string ACHIVEMENT_20_CHARACTER = "20th_Character";
	public const string ACHIVEMENT_ALL_CHARACTER = "All_Character";

	public const string IOS_LEADERBOARD = "bestscore";

	void Awake () {
		// created is static, so it survives scene loads: a copy in a reloaded scene takes the else
		// branch and is destroyed, and the return stops it from overwriting Instance.
		if (!created) {
			DontDestroyOnLoad (this.gameObject);
			created = true;
		} else {
			Destroy (this.gameObject);
			return;
		}
		Instance = this.GetComponent<SocialPlatformManager> ();
	}

	void Start() {
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ().Build ();
		// Activate makes Play Games the provider behind Unity's Social API, which is why the
		// Social.localUser calls below reach Google Play.
		PlayGamesPlatform.Activate ();

		// Sign-in completes asynchronously; the callback only logs the outcome, and nothing is
		// retried on failure.
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate ((bool success) => {
				if (success) {
					Debug.Log ("GPGS Login yesyes");
				} else {
					Debug.Log ("GPGS Login nonono");
				}
			});
		}
	}

	public void CheckCharacterAchivement() {
		// Counts the true entries in CharacterArray, then reports only the single tier that count
		// falls into. For example, 7 unlocked characters lands in 5 to 9 and reports only the
		// fifth-character achievement, without re-reporting the first-character one. A count of 0
		// or 1 reports nothing.
		int cnt = 0;
		for (int i = 0; i < GameManager.CharacterArray.Length; i++) {
			if (GameManager.CharacterArray [i]) {
				cnt++;
			}
		}
		if (cnt >= 2 && cnt <5) {
			ReportAchievementProgress ("YOUR_ACHIEVEMENT_ID_FIRST_CHARACTER", 100);
			Debug.Log (cnt+"\t\t\t\t first character");
		} else if (cnt >= 5 && cnt<10) {
			ReportAchievementProgress ("YOUR_ACHIEVEMENT_ID_5TH_CHARACTER", 100);
			Debug.Log (cnt+"\t\t\t\t 5th character");
		} else if (cnt >=10 && cnt<20) {
			ReportAchievementProgress ("YOUR_ACHIEVEMENT_ID_10TH_CHARACTER", 100);
			Debug.Log (cnt+"\t\t\t\t 10th character");
		} else if (cnt >=20 && cnt<30) {
			ReportAchievementProgress ("YOUR_ACHIEVEMENT_ID_20TH_CHARACTER", 100);
			Debug.Log (cnt+"\t\t\t\t 20th character");
		} else if (cnt >=30) {
			ReportAchievementProgress ("YOUR_ACHIEVEMENT_ID_ALL_CHARACTER", 100);
			Debug.Log (cnt+"\t\t\t\t collect all character");
		}
	}

	public void CheckClearStageAchivement() {
		// Uses the same tier scheme keyed on MaxRoundIndex. For example, 45 lands in 30 to 49 and
		// reports only the stage-30 achievement, and anything below 10 reports nothing. Progress
		// 100 marks an achievement as fully unlocked.
		int stage = GameManager.MaxRoundIndex;
		if (stage >=10 && stage<30) {
			ReportAchievementProgress ("YOUR_ACHIEVEMENT_ID_CLEAR_STAGE_10", 100);
			Debug.Log (stage+"\t\t\t\t achievement_clear_stage_");
		} else if (stage >= 30 && stage <50) {
			ReportAchievementProgress ("YOUR_ACHIEVEMENT_ID_CLEAR_STAGE_30", 100);
			Debug.Log (stage + "\t\t\t\t achievement_clear_stage_30");
		} else if (stage >= 50 && stage <80) {
			ReportAchievementProgress ("YOUR_ACHIEVEMENT_ID_CLEAR_STAGE_50", 100);
			Debug.Log (stage+"\t\t\t\t achievement_clear_stage_50");
		} else if (stage >= 80 && stage <100) {
			ReportAchievementProgress ("YOUR_ACHIEVEMENT_ID_CLEAR_STAGE_80", 100);
			Debug.Log (stage+"\t\t\t\t achievement_clear_stage_80");
		} else if (stage >= 100) {
			ReportAchievementProgress ("YOUR_ACHIEVEMENT_ID_CLEAR_STAGE_ALL", 100);
			Debug.Log (stage + "\t\t\t\t achievement_clear_all_stage");
		}
	}

	public void ClearStageReportLeaderBoard() {
		int stage = GameManager.MaxRoundIndex;

		string LeaderboardID = string.Empty;

		LeaderboardID = "YOUR_LEADERBOARD_ID";
		// The best round index is sent as the score; when signed out, ReportLeaderBoardScore skips
		// it.
		ReportLeaderBoardScore (LeaderboardID, stage);
	}

	void HandleAuthenticated(bool success) {
		if (success) {
			Debug.Log ("**** Handle Authenticated Success" + success);
		} else {
			Debug.Log ("**** Handle Authenticated FAILED" + success);
		}
	}


	public void ReportLeaderBoardScore(string leaderboardID, long score) {
		if (Social.localUser.authenticated) {
			// The result arrives later in the callback, which only logs it, so a failed report is
			// lost.
			GooglePlayGames.PlayGamesPlatform.Instance.ReportScore (score, leaderboardID, (bool success) => {
				if (success) {
					Debug.Log ("****GoogleplayService Leaderboard Report Success****");
				} else {
					Debug.Log ("****GoogleplayService Leaderboard Report Failed****");
				}
			});
		}
	}

	public void ReportAchievementProgress(string achievementId, double progress) {
		if (Social.localUser.authenticated) {
			// The completion callback is empty, so neither the success nor the failure of an
			// achievement report is observed.
			GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(achievementId, progress, (bool success) => {
			});
		}
	}

	void HandleAchivementReported(bool success) {
		if (success) {
			Debug.Log ("**** HandleAchivementReported Success" + success);
		} else {
			Debug.Log ("**** HandleAchivementReported FAILED" + success);
		}
	}

	void HandleProgressReported(bool success) {
		
	}

	public void ShowAchivements() {
		if (Social.localUser.authenticated) {
			Social.ShowAchievementsUI ();
		} else {
			// When signed out, this starts sign-in instead of opening the UI; HandleAuthenticated
			// only logs, so the player must ask again after signing in.
			Social.localUser.Authenticate (HandleAuthenticated);
		}
	}

	public void ShowLeaderBoard() {
		if (Social.localUser.authenticated) {
			GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
		} else {
			// Like ShowAchivements, a signed-out call only triggers sign-in, and the leaderboard
			// opens on a later call.
			Social.localUser.Authenticate (HandleAuthenticated);
		}
	}
}
