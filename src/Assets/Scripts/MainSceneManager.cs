/*
 * Runs the stage-select map. On enable it fades in from the title card, places the player and
 * camera on the current round's block, marks blocks cleared, locked or crowned, and raises one
 * rainbow bridge per 20 cleared rounds. After the fade, UpdateCoroutine tints the skybox by camera
 * depth and passes taps on cleared blocks to MainStageBlock.SetObjectClicked. SetPlayerPos and
 * SelectCharacter respawn the player's body, and StartGame loads the Game scene behind a fade. The
 * static isMoving flag blocks taps while a stage change or that fade runs.
 */
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class MainSceneManager : MonoBehaviour {

	public static MainSceneManager Instance;

	public MainStageBlock[] blocksArray;
	public Camera mainCam;
	public BodyObject[] bodyObjects;
	public Transform bodySpawnParticle;
	BodyObject currentSpawnedBody;
	[HideInInspector]
	public int savedIndex;
	[Header("Player")]
	public Transform playerObject;
	public TextMesh speachText;
	[Header("MainUI")]
	public static bool isMoving;
	bool panelIsOn;
	int currentIndex;

	float minZ = 12;
	float maxZ = 98;

	float Cam_Speed = 1.3f;


	public Transform[] RainbowBridgeArray;

	Rigidbody mainCamRig;
	AsyncOperation async = new AsyncOperation();

	public Material currentSkyBoxMaterial;

	public Color[] BACKGROUND_topColor;
	public Color[] BACKGROUND_bottomColor;
	/// <summary>
	/// Ascending camera-z thresholds splitting the map into five sky bands; four are read, with
	/// five entries of each color array.
	/// </summary>
	public float[] MinToMax;
	public float[] HoldZPos;


	[Header ("Fade Title")]
	public SpriteRenderer seeyousoonImage;
	public Image FadeOutImage;
	public Image TitleImage;

	void Awake(){
		Instance = this.GetComponent<MainSceneManager> ();
		// This runs before OnEnable moves the camera, so the first colors follow the camera's
		// scene placement; UpdateCoroutine later eases them to its new band.
		currentSkyBoxMaterial.SetColor ("_TopColor", returnColorTop ());
		currentSkyBoxMaterial.SetColor ("_BottomColor", returnColorBottom ());
	}
	void OnEnable () {
		FadeOutImage.enabled = true;
		TitleImage.enabled = true;
		SoundManager.Instance.UI_Logo ();
		// The near-instant fades force both images opaque before the 1.1-second fade reveals the
		// map.
		FadeOutImage.DOFade (1, 0.01f);
		TitleImage.DOFade (1, 0.01f);
		SetRainbowBridge ();
		SetDefaultCamPos ();
		SpawnMainBody (playerObject.transform.position, true);
		for (int i = 0; i < blocksArray.Length; i++) {
			blocksArray [i].stageIndex = i;
			if (blocksArray [i].lockImage == null) {
				blocksArray [i].lockImage = blocksArray [i].transform.FindChild ("LockImage").GetComponent<Transform> ();
			}
			// With MaxRoundIndex 5, blocks 0 to 4 count as cleared and the rest show their lock
			// image.
			blocksArray [i].isClear = blocksArray [i].stageIndex < GameManager.MaxRoundIndex ? true : false;
			for (int j = 0; j < GameManager.Instance.GetChrStageIndex.Length; j++) {
				// Entries are one-based, so a value of 10 marks block 9; only the first matching j
				// sets the crown.
				if (i == GameManager.Instance.GetChrStageIndex [j] - 1) {
					blocksArray [i].GetChrStage = true;
					blocksArray [i].SetCrownObj (j);
					break;
				} 
			}
			blocksArray [i].lockImage.gameObject.SetActive (!blocksArray [i].isClear);
			blocksArray [i].SetMyTextMesh ();
		}
		FadeOutImage.DOFade (0, 1.1f).SetEase (Ease.InExpo).OnComplete (OnFadeOutInit);
	}

	void OnFadeOutInit(){
		// Started by name so OnDisable can stop it by the same name.
		StartCoroutine ("UpdateCoroutine");	
		FadeOutImage.enabled = false;
		TitleImage.DOFade (0, 0.6f).SetEase (Ease.Linear).OnComplete (titleimagecb);
		isMoving = false;
	}

	void titleimagecb(){
		TitleImage.enabled = false;
	}

	void OnDisable(){
		StopCoroutine ("UpdateCoroutine");	
	}

	public void SetPlayerPos(int stageindex){
		isMoving = true;
		// Re-selecting the current stage only clears isMoving.
		if (savedIndex == stageindex) {
			OnScaleLerpingComplete ();
		} else {
			SpawnBodyParticle (playerObject.position);
			savedIndex = stageindex;
			SetSelectedStage (true);

			playerObject.gameObject.SetActive (false);
			// The block dips to world y -1.5 and back while the hidden player moves onto it; the
			// camera then settles 12 units behind the block, and FinishedDoMove's respawn
			// animation finally clears isMoving.
			blocksArray [stageindex].GetComponent<Transform> ().DOMoveY (-1.5f, 0.1f).SetLoops (2, LoopType.Yoyo);
			playerObject.position = new Vector3 (blocksArray [stageindex].transform.position.x, blocksArray [stageindex].transform.position.y + 1, blocksArray [stageindex].transform.position.z); 
			Vector3 dest = new Vector3 (3, 16f, blocksArray [stageindex].transform.position.z - minZ);
			
			mainCam.GetComponent<Transform> ().DOMove (dest, 1).SetEase (Ease.InQuad).OnComplete (FinishedDoMove);
		}

	}

	void SetDefaultCamPos(){
		savedIndex = GameManager.currentRoundIndex;
		playerObject.position = new Vector3 (blocksArray [GameManager.currentRoundIndex].transform.position.x, blocksArray [GameManager.currentRoundIndex].transform.position.y + 1, blocksArray [GameManager.currentRoundIndex].transform.position.z); 
		mainCam.transform.position = new Vector3 (3, 16f, blocksArray [GameManager.currentRoundIndex].transform.position.z - minZ);
		SetSelectedStage (false);
		SpawnBodyParticle(playerObject.position);
	}
	public void FinishedDoMove(){
		playerObject.gameObject.SetActive(true);
		SpawnMainBody (playerObject.transform.position, false);
	}
	/// <summary>
	/// Replaces any previous body with the current character's prefab at the player's origin.
	/// Except on first spawn it scales 0 to 1.5 in 0.25 s, then to 1 in 0.4 s, and only that path
	/// clears isMoving.
	/// </summary>
	void SpawnMainBody(Vector3 Pos,bool isFirstSpawn){
		int currentChrIndex = GameManager.CharacterIndex;
		SpawnBodyParticle (playerObject.transform.position);
		SoundManager.Instance.OnSpawnedBody();
		if (currentSpawnedBody != null) {
			GameObject.Destroy (currentSpawnedBody.gameObject);
		}
		currentSpawnedBody = Instantiate (bodyObjects [currentChrIndex],Pos,Quaternion.Euler(0,0,0)) as BodyObject;
		currentSpawnedBody.transform.SetParent (playerObject.transform);
		currentSpawnedBody.transform.localPosition = Vector3.zero;
		if (!isFirstSpawn) {
			currentSpawnedBody.transform.localScale = Vector3.zero;
			currentSpawnedBody.GetComponent<Transform> ().DOScale (new Vector3 (1.5f, 1.5f, 1.5f), 0.25f).SetEase (Ease.InBack).OnComplete (ScaleStep2);
		}
	}

	void ScaleStep2(){
		currentSpawnedBody.GetComponent<Transform> ().DOScale (Vector3.one, 0.4f).SetEase (Ease.OutBack).OnComplete (OnScaleLerpingComplete);
	}	void OnScaleLerpingComplete(){
		isMoving = false;
	}

	void SetSelectedStage(bool tru){
		// Shows a one-based number on a second line: savedIndex 4 displays STAGE over 5.
		speachText.text = tru ? string.Format("STAGE\n{0}",savedIndex + 1) : string.Format("STAGE\n{0}", GameManager.currentRoundIndex +1);
	}

	public void SpawnBodyParticle(Vector3 Pos){
		Instantiate (bodySpawnParticle, Pos, Quaternion.identity);
	}

	public void StartGame(){
		GameManager.currentRoundIndex = savedIndex;
		SoundManager.Instance.UI_SelectStage ();
		// SetUpdate(true) runs the punch on unscaled time, so it plays even at time scale zero.
		MainSceneUIManager.Instance.StartButton.GetComponent<Transform> ().DOPunchScale (Vector3.one * 0.3f, 0.7f, 10).SetUpdate (true);

		StartCoroutine (OnSceneChange ("Game"));
	}

	public void SetRainbowBridge(){
		int remainingRounds = GameManager.MaxRoundIndex;
		int bridgeIndex = 0;
		// Counts whole blocks of 20 rounds: MaxRoundIndex 45 goes 45, 25, 5 and raises two
		// bridges; 100 raises five, each rising from local y -1.5 to -0.8.
		while (remainingRounds - 20 > -1) {
			remainingRounds -= 20;
			RainbowBridgeArray [bridgeIndex].gameObject.SetActive (true);
			RainbowBridgeArray [bridgeIndex].transform.localPosition = new Vector3(RainbowBridgeArray[bridgeIndex].transform.localPosition.x,-1.5f,RainbowBridgeArray[bridgeIndex].transform.localPosition.z);
			RainbowBridgeArray [bridgeIndex].DOLocalMoveY (-0.8f, 0.5f);
			bridgeIndex++;
		}
		if(GameManager.MaxRoundIndex == 100){
			seeyousoonImage.DOFade(1,1).SetEase(Ease.Linear);
		}else{
			seeyousoonImage.DOFade(0,0.01f);
		}
	}

	IEnumerator OnSceneChange(string SceneName){
		
		async = SceneManager.LoadSceneAsync (SceneName);
		// Activation is held until the one-second fade ends and SceneChangeCallBack releases it;
		// isDone stays false until then, keeping the loop below waiting.
		async.allowSceneActivation = false;

		Instance.FadeOutImage.gameObject.SetActive (true);
		Instance.FadeOutImage.GetComponent<Image> ().DOFade (0, 0.01f);
		FadeOutImage.enabled = true;
		TitleImage.enabled = true;
		isMoving = true;
		TitleImage.DOFade (0, 0.01f);
		TitleImage.DOFade (1, 0.5f).SetEase (Ease.Linear);
		FadeOutImage.DOFade (0, 0.01f);
		FadeOutImage.DOFade (1, 1).SetEase (Ease.Linear).OnComplete (SceneChangeCallBack);
		while(!async.isDone){
			yield return null;
		}
	}

	void SceneChangeCallBack(){
		isMoving = false;
		async.allowSceneActivation = true;
		Debug.Log ("is loaded");
	}
	IEnumerator UpdateCoroutine(){
		while(true){
			// Fresh three-second tweens start every frame toward the current band, so the sky
			// eases into whichever band the camera is in.
			currentSkyBoxMaterial.DOColor (returnColorTop (), "_TopColor", 3);
			currentSkyBoxMaterial.DOColor (returnColorBottom (), "_BottomColor", 3);
			// Taps count only on mouse release with no panel open and no transition running, and
			// only isClear blocks react.
			if (!isMoving && !MainSceneUIManager.Instance.PanelIsOn) {
				if (Input.GetMouseButtonUp (0)) {
					if (!MainSceneUIManager.Instance.PanelIsOn) {
						Ray ray = mainCam.ScreenPointToRay (Input.mousePosition);
						RaycastHit hit;
						if(Physics.Raycast(ray,out hit,Mathf.Infinity)){
							if(hit.collider.gameObject.GetComponent<MainStageBlock>() != null){
								if(hit.collider.gameObject.GetComponent<MainStageBlock>().isClear){
									hit.collider.gameObject.GetComponent<MainStageBlock>().SetObjectClicked();
								}
							}
						}
					}
				}
			}
			yield return null;
		}
	}


	public Color returnColorTop(){
		Color currentColor = new Color ();
		// With thresholds 20, 40, 60, 80, z 45 passes the first two and returns entry 2; z of 80
		// or more returns entry 4.
		if(mainCam.transform.position.z < MinToMax[0]){
			currentColor = BACKGROUND_topColor [0];
		}else if (mainCam.transform.position.z < MinToMax [1]) {				
			currentColor = BACKGROUND_topColor [1];
		} else if (mainCam.transform.position.z < MinToMax [2]) {
			currentColor = BACKGROUND_topColor [2];
		} else if (mainCam.transform.position.z < MinToMax [3]) {
			currentColor = BACKGROUND_topColor [3];
		} else if(mainCam.transform.position.z >= MinToMax[3]){
			currentColor = BACKGROUND_topColor [4];
		}
		return currentColor;
	}


	public Color returnColorBottom(){
		Color currentColor = new Color ();
		if(mainCam.transform.position.z < MinToMax[0]){
			currentColor = BACKGROUND_bottomColor [0];
		}else if (mainCam.transform.position.z < MinToMax [1]) {				
			currentColor = BACKGROUND_bottomColor [1];
		} else if (mainCam.transform.position.z < MinToMax [2]) {
			currentColor = BACKGROUND_bottomColor [2];
		} else if (mainCam.transform.position.z < MinToMax [3]) {
			currentColor = BACKGROUND_bottomColor [3];
		} else if(mainCam.transform.position.z >= MinToMax[3]){
			currentColor = BACKGROUND_bottomColor [4];
		}
		return currentColor;
	}

	public void SelectCharacter(){
		MainSceneUIManager.Instance.SetCharacterPanel(false);
		GameManager.CharacterIndex = MainShopMaster.Instance.currentSavedChrIndex;
		SpawnMainBody (playerObject.position, false);
	}
}
