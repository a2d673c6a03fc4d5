/*
 * Gives scene props idle motion chosen by myType when the object is enabled. Most types start
 * endless DOTween yoyo or restart loops once. Penguins, lava monsters and the spinning bear loop
 * by chaining coroutines and tween completion callbacks that begin the next cycle. The whale
 * toggles its child particle emission from an endless coroutine. Flowers start nothing on enable
 * and only react in OnTriggerEnter.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MainFunnyObj : MonoBehaviour {

	public FunnyObj myType;
	float birdTargetX;
	float birdMoveDuration;
	float birdRotateDuration;
	ParticleSystem whaleParticle;
	void OnEnable () {
		Vector3 originPos = this.transform.localPosition;
		if(myType == FunnyObj.Clouds){
			// Integer Random.Range excludes its upper bound, so this yields 0 or 1: the cloud
			// drifts 0.5 right or left and back, each leg taking 9 to 15 seconds.
			int ran = Random.Range (0, 2);
			this.GetComponent<Transform>().DOLocalMoveX (this.transform.localPosition.x + (ran == 0 ? 0.5f : -0.5f), Random.Range (9f, 15f)).SetLoops(-1,LoopType.Yoyo);
		}else if (myType == FunnyObj.BIRD_ONBOOK) {
			// Both durations are rolled once here; the bird swings to 1.3 right of its start while
			// rocking toward a fixed (-90, -90, 0) rotation.
			birdTargetX = originPos.x + 1.3f;
			birdMoveDuration = Random.Range (1f, 3f);
			birdRotateDuration = Random.Range (0.05f, 0.5f);
			BirdWorking ();
		} else if (myType == FunnyObj.Crocodile) {
			this.GetComponent<Transform>().DOLocalMoveY (originPos.y - 0.1f, 8F).SetLoops(-1,LoopType.Yoyo);
			// The sideways leg lasts 10 to 19 whole seconds, independent of the 8-second bob.
			this.GetComponent<Transform>().DOLocalMoveX (originPos.x-1, Random.Range (10, 20)).SetLoops(-1,LoopType.Yoyo);
		}else if (myType == FunnyObj.PolyBear) {
			this.GetComponent<Transform>().DOLocalMoveY (originPos.y -0.7f, 11f).SetLoops(-1,LoopType.Yoyo);
		}else if (myType == FunnyObj.PolyRotateBear) {
			RotateBearInitCoroutine ();
		}else if (myType == FunnyObj.Penguins) {
			SetPenguinInit();
		}else if (myType == FunnyObj.whale) {
			if(whaleParticle == null){
				whaleParticle = this.transform.FindChild("WaterParticle").GetComponent<ParticleSystem>();
			}
			StartCoroutine(SetWhaleInit());
		}else if (myType == FunnyObj.LavaMonster) {
			SetLavaMobInit();
		}else if (myType == FunnyObj.CastleBird) {
			int ran = Random.Range (0, 2);
			// Drifts 1 unit either way over 10 to 49 seconds; FastBeyond360 with Restart loops and
			// linear ease makes the 359-degree z spin continuous, one turn every 1 to 4 seconds.
			this.GetComponent<Transform>().DOLocalMoveX (originPos.x + (ran == 0 ? 1 : -1), Random.Range (10, 50)).SetLoops(-1,LoopType.Yoyo);
			this.GetComponent<Transform>().DORotate(new Vector3(this.transform.rotation.eulerAngles.x,this.transform.rotation.eulerAngles.y,this.transform.rotation.eulerAngles.z + 359),Random.Range(1,5),RotateMode.FastBeyond360).SetLoops(-1,LoopType.Restart).SetEase(Ease.Linear);
		}
		
	}
	void SetLavaMobInit(){
		StartCoroutine (SetLavaMobInitCoroutine());
	}
	/// <summary>
	/// Each pass waits 0.1 to 0.3 seconds and jumps with a one-in-three chance, otherwise starting
	/// a fresh coroutine, so it retries until a jump happens.
	/// </summary>
	IEnumerator SetLavaMobInitCoroutine(){
		int ran = Random.Range (0, 3);
		yield return new WaitForSeconds (Random.Range (0.1f,0.3f));
		if (ran == 0) {	
			// The jump ends 0.2 higher and LavaMobJumpCallback drops it 0.2, so height is
			// unchanged when the next cycle starts.
			this.GetComponent<Transform>().DOLocalJump (new Vector3 (this.transform.localPosition.x, this.transform.localPosition.y + 0.2f, this.transform.localPosition.z), 1f, 1, 0.15f).SetEase(Ease.InQuad).OnComplete (LavaMobJumpCallback);
		} else {
			SetLavaMobInit();
		}
	}

	void LavaMobJumpCallback(){
		this.GetComponent<Transform>().DOLocalMoveY(this.transform.localPosition.y - 0.2f,0.15f).SetEase(Ease.OutQuad).OnComplete(SetLavaMobInit);
	}
	void BirdWorking(){
		this.GetComponent<Transform>().DOLocalMoveX (birdTargetX, birdMoveDuration).SetLoops(-1,LoopType.Yoyo).OnComplete(RandomBirdSpeed);
		this.GetComponent<Transform> ().DOLocalRotateQuaternion (Quaternion.Euler (-90, -90, 0), birdRotateDuration).SetLoops (-1, LoopType.Yoyo);
	}

	void RotateBearInitCoroutine(){
		StartCoroutine (RotateBearInit ());
	}
	/// <summary>
	/// The spin is 3 to 8 full turns over 2 seconds; the 1-second jump plus the 0.5-second fall end
	/// first, and the spin's completion starts the next cycle.
	/// </summary>
	IEnumerator RotateBearInit(){
		yield return new WaitForSeconds (0.2f);
			int count = Random.Range (3, 9);
			int rotate = 360 * count;
			this.GetComponent<Transform>().DOLocalJump (new Vector3 (this.transform.localPosition.x, this.transform.localPosition.y + 1f, this.transform.localPosition.z), 1f, 1, 1f).SetEase(Ease.InSine).OnComplete (RotateBearJumpCallBack);
			this.GetComponent<Transform>().DOLocalRotate (new Vector3 (0, rotate, 0), 2f, RotateMode.FastBeyond360).SetEase (Ease.InOutSine).OnComplete (RotateBearInitCoroutine);
	}

	void RotateBearJumpCallBack(){
		this.GetComponent<Transform>().DOLocalMoveY (this.transform.localPosition.y - 1f, 0.5f).SetEase (Ease.OutSine);
	}
	void RandomBirdSpeed(){
		int ran = Random.Range (0, 4);
		if (ran == 0) {
			birdMoveDuration = Random.Range (1f, 2f);
			birdRotateDuration = Random.Range (0.05f, 0.2f);
		}
	}

	/// <summary>
	/// Each second there is a one-in-three chance of a one-second burst at rate 30, and a burst is
	/// always followed by at least one second at zero.
	/// </summary>
	IEnumerator SetWhaleInit(){
		while(true){
			int ran = Random.Range (0,3);
			if (ran == 0) {
				SetEmissionRate (whaleParticle, 30);
				yield return new WaitForSeconds (1);
			}
			SetEmissionRate (whaleParticle, 0);
			yield return new WaitForSeconds (1);
		}
	}

	void SetEmissionRate(ParticleSystem particleSystem, float emissionRate) {
		// The rate curve is a struct, so it is edited as a local copy and written back for the
		// change to apply.
		var emission = particleSystem.emission;
		var rate = emission.rate;
		rate.constantMax = emissionRate;
		emission.rate = rate;
	}

	void SetPenguinInit(){
		StartCoroutine(SetPenguinInitCoroutine ());
	}
	IEnumerator SetPenguinInitCoroutine(){
		// Same retry pattern as the lava monster, but with a one-in-six chance per 0.1 to 0.5
		// second wait and a 0.3-second jump.
		int ran = Random.Range (0, 6);
		yield return new WaitForSeconds (Random.Range(0.1f,0.5f));
		if (ran == 0) {		
			this.GetComponent<Transform>().DOLocalJump (new Vector3 (this.transform.localPosition.x, this.transform.localPosition.y + 0.2f, this.transform.localPosition.z), 1f, 1, 0.3f).SetEase(Ease.InQuad).OnComplete (PenguinJumpCallback);
		} else {
			SetPenguinInit ();
		}
		
	}
	void PenguinJumpCallback(){
		this.GetComponent<Transform> ().DOLocalMoveY (this.transform.localPosition.y - 0.2f, 0.3f).SetEase (Ease.OutQuad).OnComplete (SetPenguinInit);
	}
	void OnTriggerEnter(Collider coll){
		if (myType == FunnyObj.Flower) {
			if (coll.gameObject.layer.Equals (LayerMask.NameToLayer ("MainElephant"))) {
				// The collider stays off while the flower shrinks to zero and grows back over two
				// seconds, so the elephant cannot retrigger it mid-animation.
				this.GetComponent<BoxCollider> ().enabled = false;
				this.GetComponent<Transform> ().DOScale (Vector3.zero, 1).SetEase (Ease.InOutBack).SetLoops (2, LoopType.Yoyo).OnComplete(OnFlowerScaleComplete);
			}
		}
	}
	void OnFlowerScaleComplete(){
		this.GetComponent<BoxCollider> ().enabled = true;
	}
}
