/*
 * Runs the main menu: Start restores the saved language, font, text size and line spacing into
 * their controls and hooks up listeners, while coroutines translate the labels and fade the music
 * in. ButtonClicked routes buttons by name. Starting a new game over an existing save shows a
 * warning that either cancels or deletes the save. New and continued games stop the music and pass
 * the first level to the camera's FadeOut, and a language change reloads the intro scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
	public Director director;
	public string[] groups;
	public string[] scenes;
	public string FirstLevel = string.Empty;
	public AudioSource menuMusic;
	public UnityEngine.UI.Image OverwriteWarning;
	public GameObject ContinueButton;
	bool bGameStarted;
	int Chapter;
	public GUIStyle noBackgroundSkin;

	public Dropdown languageSelector;
	public Slider LineSpacingSlider;
	public Slider FontSlider;	
	public Slider TextSizeSlider;
	public Text QuotedText;
	public Canvas GameStart;
	public GameObject PlayButton;

	private const float MusicFadeTime = 6f;

	// Use this for initialization
	void Start ()
	{	
		
		// This is set before the listener is added, so restoring the saved language does not
		// trigger the reload in languageSelectionCallBack.
		languageSelector.value = PlayerPrefs.GetInt ("Language", 0);
		languageSelector.onValueChanged.AddListener (delegate {
			languageSelectionCallBack (languageSelector);
		});

		StartCoroutine (TranslateMenu ());
		StartCoroutine (PlayMusic ());
		menuMusic.Play ();

		LineSpacingSlider.onValueChanged.AddListener (delegate {
			LineSpacingSliderCallBack (LineSpacingSlider.value);
		});
		FontSlider.onValueChanged.AddListener (delegate {
			FontSliderCallBack ((int)FontSlider.value);
		});
		TextSizeSlider.onValueChanged.AddListener (delegate {
			TextSizeSliderCallBack (TextSizeSlider.value);
		});
			
			
		// Setting slider values after the listeners are added can run their callbacks, which save
		// the same values again. The font index must be within director.availableFonts, and text
		// size 11 gives font size 16.
		TextSizeSlider.value = PlayerPrefs.GetInt ("TextSize", 11);
		QuotedText.fontSize = (int)TextSizeSlider.value + 5;
		QuotedText.font = director.availableFonts [PlayerPrefs.GetInt ("Font", 0)];
		FontSlider.value = PlayerPrefs.GetInt ("Font", 0);
		LineSpacingSlider.value = QuotedText.lineSpacing =  PlayerPrefs.GetFloat ("Spacing", 1.2f);
		
	}

	IEnumerator TranslateMenu ()
	{
		// Waits until the director disables itself before loading the translation, then replaces
		// every Text label's text with its translation.
		while (director.enabled)
			yield return null;
		director.LoadTranslation ();
		UnityEngine.UI.Text[] yourLabels = FindObjectsOfType<UnityEngine.UI.Text> ();
		foreach (var uiTextObj in yourLabels) {
			string translation = director.Translate (uiTextObj.text);
			uiTextObj.text = translation;
		}
		OverwriteWarning.gameObject.SetActive (false);
		if (!File.Exists (Application.persistentDataPath + "/gamesave.save")) {
			ContinueButton.SetActive (false);
		}
	}

	IEnumerator PlayMusic ()
	{
		yield return null;
		// Raises the volume by 0.1 per second of elapsed time, reaching about 0.6 after 6 s, and
		// stops early once a game has started.
		for (float i = 0; i < MusicFadeTime; i += Time.deltaTime) {
			if (bGameStarted)
				break;
			menuMusic.volume = i * 0.1f;
			yield return null;
			
		}
	}

	IEnumerator StopMusic ()
	{
		// The per-frame decrement comes from the first frame's deltaTime: at 0.02 s, step is 300,
		// so a volume of 0.6 drops 0.002 per frame over roughly 6 s.
		float step = MusicFadeTime / Time.deltaTime;
		float musicstep = menuMusic.volume / step;
		for (float i = MusicFadeTime; i > 0.0f; i -= Time.deltaTime) {
			menuMusic.volume -= musicstep;
			yield return null;
		}
	}

	void StartNewGame ()
	{

			GameStart.enabled = true;
			ContinueButton.SetActive (false);
			PlayButton.SetActive (false);

	}

	public void LetsGo ()
	{
		GameStart.enabled = false;
		FadeOut fadeout = Camera.main.GetComponent<FadeOut> ();
		PlayerPrefs.SetInt ("NewGame", 1);
		PlayerPrefs.Save ();
		bGameStarted = true;
		StartCoroutine (StopMusic ());
		fadeout.EndScene (FirstLevel);
	}

	public void ButtonClicked (GameObject button)
	{
		FadeOut fadeout = Camera.main.GetComponent<FadeOut> ();
		// Names are matched by substring, and the play branch returns early while a save file
		// exists so the warning can be answered first.
		if (button.name.Contains ("play")) {
			if (File.Exists (Application.persistentDataPath + "/gamesave.save")) {
				OverwriteWarning.gameObject.SetActive (true);
				return;
			} else {
				languageSelector.gameObject.SetActive (false);
				StartNewGame ();
			}
		}
		if (button.name.Contains ("load game")) {
			PlayerPrefs.SetInt ("NewGame", 0);
			PlayerPrefs.Save ();
			bGameStarted = true;
			languageSelector.gameObject.SetActive (false);
			StartCoroutine (StopMusic ());
			// Passing true marks a saved game, so FadeOut skips the loading bars and the minimum
			// load time.
			fadeout.EndScene (FirstLevel, true);
		}

		if (button.name.Contains ("quit")) {
			Application.Quit ();
		}
	}

	public void CancelNewGame ()
	{
		OverwriteWarning.gameObject.SetActive (false);
	}

	public void DeleteOldSaveGame ()
	{
		OverwriteWarning.gameObject.SetActive (false);
		File.Delete ((Application.persistentDataPath + "/gamesave.save"));
		StartNewGame ();
	}
		
	private void languageSelectionCallBack (Dropdown dropmenu)
	{
		Debug.Log ("language selected: " + dropmenu.value);
		PlayerPrefs.SetInt ("Language", dropmenu.value);
		PlayerPrefs.Save ();
		SceneManager.LoadScene ("intro");
	}

	private void TextSizeSliderCallBack (float value)
	{
		Debug.Log ("Text size changed");
		QuotedText.fontSize = (int)value + 5;
		PlayerPrefs.SetInt ("TextSize", (int)value);
		PlayerPrefs.Save ();
	}

	private void LineSpacingSliderCallBack (float value)
	{
		PlayerPrefs.SetFloat ("Spacing", value);
		PlayerPrefs.Save ();
		QuotedText.lineSpacing = value;
	}

	private void FontSliderCallBack (int value)
	{
		PlayerPrefs.SetInt ("Font", value);
		PlayerPrefs.Save ();
		QuotedText.font = director.availableFonts [value];
	}
}
