/*
 * Splash screen. Text blinks every half second until the first click or tap, which starts an
 * additive load of the main scene, then shrinks the logo and destroys the splash objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;

public class logo : MonoBehaviour {

	public tk2dSlicedSprite logoSpr;
	public MeshRenderer tapToStartTxt;
	// Use this for initialization

	void Awake() {
		HOTween.Init(true);
	}

	void Start () {
		StartCoroutine (BlinkText ());
	}

	// Update is called once per frame
	void Update () {
		if(Input.GetMouseButtonDown(0)) {
			// Disabling stops Update, so later taps don't start another load; the coroutines keep
			// running.
			enabled = false;
			StartCoroutine (StartGame ());
		}

	}

	IEnumerator StartGame() {
		AsyncOperation asyncOp = Application.LoadLevelAdditiveAsync("main");
		yield return asyncOp;

		Destroy (tapToStartTxt.gameObject);
		// Waits for the 0.75-second shrink to finish, then one more second.
		yield return HOTween.To (logoSpr, 0.75f, new TweenParms().Prop("scale", new Vector3 (0,0,0))).WaitForCompletion();
		yield return new WaitForSeconds (1.0f);

		Destroy (logoSpr.gameObject);
		Destroy (this.gameObject);
	}

	IEnumerator BlinkText() {
		while (true) {
			yield return new WaitForSeconds (0.5f); 
			// Destroyed text compares equal to null, which ends the loop.
			if(tapToStartTxt == null)
				yield break;

			tapToStartTxt.enabled = !tapToStartTxt.enabled;
		}
	}
		
}
