/*
 * Fades a full-screen image from black to clear when a scene starts, and back to black when
 * EndScene is called, then loads the next scene asynchronously. Loading-bar images fade in one
 * after another on a fixed schedule. Scene activation waits until loading reaches 0.9 and that
 * schedule has run, unless a saved game is being loaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FadeOut : MonoBehaviour
{
	public Image FadeImg;
	public Image[] LoadingBar;
	public float fadeSpeed = 1.75f;
	public bool sceneStarting = true;
	float loadTime = 5;
	float minLoadTime;
	int index;
	bool IsSaveGame;

	void Awake ()
	{
	}

	void Update ()
	{
		if (sceneStarting) {
			StartScene ();
		}
	}

	void FadeToClear ()
	{
		// Lerping a fraction of the way toward the target each frame approaches it without ever
		// reaching it, hence the 0.05 and 0.99 alpha thresholds in the callers.
		FadeImg.color = Color.Lerp (FadeImg.color, Color.clear, fadeSpeed * Time.deltaTime);
	}

	void FadeToBlack ()
	{
		FadeImg.color = Color.Lerp (FadeImg.color, Color.black, fadeSpeed * Time.deltaTime);
	}

	void StartScene ()
	{
		FadeToClear ();
		if (FadeImg.color.a <= 0.05f) {
			FadeImg.color = Color.clear;
			FadeImg.enabled = false;

			sceneStarting = false;
		}
	}

	public IEnumerator EndSceneRoutine (string sceneName)
	{
		FadeImg.enabled = true;

		// Make sure the texture is enabled.


		while (true) {
			FadeToBlack ();
			if (FadeImg.color.a >= 0.99f) {
				StartCoroutine (AsynchronousLoad (sceneName));
				yield break;
			}
			yield return null;
		}
	}

	public void EndScene (string sceneName, bool savegame = false)
	{
		sceneStarting = false;
		IsSaveGame = savegame;
		StartCoroutine ("EndSceneRoutine", sceneName);
	}

	IEnumerator AsynchronousLoad (string scene)
	{
		float[] expireTime = new float[LoadingBar.Length];
		float[] startTime = new float[LoadingBar.Length];
		// With loadTime 5 and four bars, stepTime is 1.25. Each bar shows for 2.5 s and starts
		// 0.9375 s before the previous one expires, so starts fall at 0, 1.5625, 3.125 and 4.6875,
		// and the minimum load time is 7.1875 s.
		float stepTime = loadTime / LoadingBar.Length;
		for (int i = 0; i < LoadingBar.Length; i++) {
			LoadingBar [i].CrossFadeAlpha (0.0f, 0.0f, true);
			LoadingBar [i].enabled = false;
			if (i == 0) {
				startTime [i] = Time.time;
				expireTime [i] = Time.time + stepTime * 2;
			} else {
			
				startTime [i] = expireTime [i - 1] - stepTime * 0.75f;
				expireTime [i] = startTime [i] + stepTime * 2;
			}
			minLoadTime = expireTime [i];
		}
		if (IsSaveGame)
			minLoadTime = 0;
					
		yield return null;
		AsyncOperation ao = SceneManager.LoadSceneAsync (scene);
		// Holding activation keeps progress at 0.9 and isDone false until the check below releases
		// it.
		ao.allowSceneActivation = false;
		while (!ao.isDone || Time.time < minLoadTime) {
			if (!IsSaveGame) {
				for (int i = 0; i < LoadingBar.Length; i++) {
					if (startTime [i] < Time.time && !LoadingBar [i].enabled) {
						LoadingBar [i].enabled = true;
						LoadingBar [i].CrossFadeAlpha (1.0f, stepTime * 0.75f, false);
					}
					if (expireTime [i] < Time.time && LoadingBar [i].enabled && i < LoadingBar.Length - 1)
						LoadingBar [i].enabled = false;
				}
			}
			Debug.Log ("Loading progress: " + (ao.progress * 100) + "%");
// Loading completed
			if (ao.progress >= 0.9f && Time.time >= minLoadTime)
				ao.allowSceneActivation = true;
			yield return null;
		}
	}
}
