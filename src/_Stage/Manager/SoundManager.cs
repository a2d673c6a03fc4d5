/*
 * Plays every sound effect through one AudioSource and the background music through a second
 * AudioSource on bgmTransform. Awake sets up the first instance, keeps it across scene loads and
 * restores the mute flags from ObscuredPrefs. Each effect method calls PlayOneShot with volume 0
 * when MuteSFX is set, so muted effects still play, but silently. SetBGM must be called after
 * MuteBGM changes to start or stop the music.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;

	/// <summary>
	/// Both are filled in Awake, from this object and from bgmTransform, so those objects must
	/// carry an AudioSource.
	/// </summary>
	[HideInInspector]public AudioSource audioSource;
	[HideInInspector]public AudioSource BGMaudioSource;
	public Transform bgmTransform;

	[Header("BGM")]
	public AudioClip bgmclip;

	[Header("InGame")]
	public AudioClip[] Player_Jump;
	public AudioClip Bomb_Bounce;
	public AudioClip[] Player_Fire_Dead;
	public AudioClip[] Player_Fall_Dead;
	public AudioClip[] Player_Hit_Dead;
	public AudioClip Player_ClearStage;
	public AudioClip Player_EnterSavePoint;
	public AudioClip Player_OpenDoor;
	public AudioClip Player_EatItem;
	public AudioClip Player_BodySpawned;
	public AudioClip OnItemSpanwedClip;
	public AudioClip OnUsedChanceClip;
	public AudioClip[] DispenserBulletClip;

	[Header("UI")]
	public AudioClip LogoSound;
	public AudioClip ButtonRinging;
	public AudioClip SelectStageClip;
	public AudioClip[] PauseCountClip;
	public AudioClip CoinCallBackClip;
	public AudioClip ShopSelectCharacterClip;

	private static bool isSpawned = false;

	public bool MuteSFX = false;
	public bool MuteBGM = false;

	void Awake()
	{
		// Later copies are not destroyed here; they skip setup and leave Instance pointing at the
		// first one.
		if (!isSpawned)
		{
			isSpawned = true;
			Instance = this.GetComponent<SoundManager> ();
			this.audioSource = this.gameObject.GetComponent<AudioSource> ();
			this.BGMaudioSource = this.bgmTransform.GetComponent<AudioSource>();
			DontDestroyOnLoad(this.gameObject);

			// Missing keys fall back to false, so a first run starts with both sound effects and
			// music on.
			this.MuteSFX = ObscuredPrefs.HasKey("MuteSFX") ? ObscuredPrefs.GetBool ("MuteSFX") : false;
			this.MuteBGM = ObscuredPrefs.HasKey("MuteBGM") ? ObscuredPrefs.GetBool ("MuteBGM") : false;
		}
	}

	public void JumpRinging()
	{
		// Integer Random.Range excludes its upper bound, so the pick covers index 0 to Length-1;
		// an empty array throws here.
		this.audioSource.PlayOneShot (this.Player_Jump [UnityEngine.Random.Range(0, this.Player_Jump.Length)], this.MuteSFX ? 0 : 1);
	}

	public void BounceSound() {
		this.audioSource.PlayOneShot (Bomb_Bounce, this.MuteSFX ? 0 : 1);
	}

	public void PlayerFireDead() {
		this.audioSource.PlayOneShot (this.Player_Fire_Dead [UnityEngine.Random.Range (0, this.Player_Fire_Dead.Length)], this.MuteSFX ? 0 : 1);
	}

	public void PlayerFallDead() {
		this.audioSource.PlayOneShot (this.Player_Fall_Dead [UnityEngine.Random.Range (0, this.Player_Fall_Dead.Length)], this.MuteSFX ? 0 : 1);
	}

	public void PlayerHitDead() {
		this.audioSource.PlayOneShot (this.Player_Hit_Dead [UnityEngine.Random.Range (0, this.Player_Hit_Dead.Length)], this.MuteSFX ? 0 : 1);
	}

	public void PlayerClearStage() {
		this.audioSource.PlayOneShot (this.Player_ClearStage, this.MuteSFX ? 0 : 1);
	}

	public void PlayerEnterSavePoint() {
		this.audioSource.PlayOneShot (this.Player_EnterSavePoint, this.MuteSFX ? 0 : 1);
	}

	public void PlayerOpenDoor() {
		this.audioSource.PlayOneShot (this.Player_OpenDoor, this.MuteSFX ? 0 : 1);
	}

	public void PlayerEatCharacterItem() {
		this.audioSource.PlayOneShot (this.Player_EatItem, this.MuteSFX ? 0 : 1);
	}

	public void OnSpawnedBody() {
		this.audioSource.PlayOneShot (this.Player_BodySpawned,  this.MuteSFX ? 0 : 1);
	}

	public void OnItemSpawned() {
		this.audioSource.PlayOneShot (this.OnItemSpanwedClip,  this.MuteSFX ? 0 : 1);
	}

	public void OnUsedChance() {
		this.audioSource.PlayOneShot (this.OnUsedChanceClip,  this.MuteSFX ? 0 : 1);
	}

	public void DispenserBullet() {
		this.audioSource.PlayOneShot (this.DispenserBulletClip [UnityEngine.Random.Range (0, this.DispenserBulletClip.Length)],  this.MuteSFX ? 0 : 1);
	}

	public void UI_Logo() {
		this.audioSource.PlayOneShot (this.LogoSound,  this.MuteSFX ? 0 : 1);
	}

	public void UI_ButtonRinging() {
		this.audioSource.PlayOneShot (this.ButtonRinging,  this.MuteSFX ? 0 : 1);
	}

	public void UI_SelectStage() {
		this.audioSource.PlayOneShot (this.SelectStageClip,  this.MuteSFX ? 0 : 1);
	}

	public void UI_PauseCount(int index) {
		// index picks the clip directly from PauseCountClip and must be within its bounds.
		this.audioSource.PlayOneShot (this.PauseCountClip[index],  this.MuteSFX ? 0 : 1);
	}

	public void UI_CoinCallBack() {
		this.audioSource.PlayOneShot (this.CoinCallBackClip,  this.MuteSFX ? 0 : 1);
	}

	public void UI_ShopSelectCharacter() {
		this.audioSource.PlayOneShot (this.ShopSelectCharacterClip,  this.MuteSFX ? 0 : 1);
	}

	public void SetBGM() {
		if (!this.MuteBGM)
		{
			// Playback starts only when the track is not already playing, so repeated calls do not
			// restart it; muting stops the track rather than lowering its volume.
			if (!this.BGMaudioSource.isPlaying)
				this.BGMaudioSource.Play ();
		} else
		{
			this.BGMaudioSource.Stop ();
		}
	}
}
