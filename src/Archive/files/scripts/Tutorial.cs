/*
 * Runs the start-up screen. A timed intro sets sounds and VHS effects, then opens a language
 * picker, then steps through tutorial image pages, and finally loads scene 1 in the background.
 * Start runs the intro and ends with ShowLanguage(true). Confirming a language calls Fade(true),
 * which shows the first page. After that, each buttonDOWN fades the page out, and an Invoke of
 * FadeAgain shows the next one. _interactable gates Update; Fade clears it during transitions and
 * an Invoke of EnableInteractable sets it again. The randomDistortion coroutine restarts itself
 * with no end, and the picker can also retry Steam initialisation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour {
	public VHSPostProcessEffect _effect0;
	public VHSeffect _effect1;
	public AudioSource vhs_hum;
	public Text messageLanguage, _textLoading, _steamMessage;
	public RawImage _imgObject;
	public RawImage languageHighlighter;
	/// <summary>
	/// _img_polish is indexed by the same counter as _img when _language is 1, so it needs at least
	/// as many entries.
	/// </summary>
	public Texture[] _img;
	public Texture[] _img_polish;
	private int _currentTutorial = 0;
	private int _language = 0;
	private bool _interactable = false;
	private bool _languageChoosing = false;
	private bool _keyboardNotification = false;
	public CanvasGroup _langObj;

	public Image _buttonImg, _quit1Img, _quit2Img,_quit3Img;
	public Sprite[] enterImg = new Sprite[3];
	public Sprite[] quit1Img = new Sprite[3];
	public Sprite[] quit2Img = new Sprite[3];
	public Sprite[] quit3Img = new Sprite[3];

	public Texture2D cursirImg;

	/// <summary>
	/// Used as iTween's onupdate callback with the tweened value. The static magnitude becomes
	/// amount × 0.1 while that is below 0.25, that is while amount is below 2.5. Example: amount 2
	/// gives volume 1.0, distortion 1.5 and static 0.2; amount 3 gives static 3.
	/// </summary>
	void UpdateDistortion(float amount) {
		vhs_hum.volume = amount * 0.25f + 0.5f;

		_effect0.distortion = amount * 0.75f;
		_effect1.staticMagnetude = amount;

		if(amount * 0.1f < 0.25f) {
			_effect1.staticMagnetude = amount * 0.1f;
		}
	}

	/// <summary>
	/// Each pass waits 0.5–7.5 s, ramps distortion up to a random peak, holds it for 0.15–0.75 s,
	/// ramps it back to 0 over 0.25 s, waits 0.5–2 s and then starts itself again.
	/// </summary>
	IEnumerator randomDistortion() {
		yield return new WaitForSeconds(Random.Range(0.5f, 7.5f));

		iTween.ValueTo(gameObject, iTween.Hash("name", "distort", "from", 0f, "to", Random.Range(0.25f, 3f), "time", Random.Range(0.25f, 1f), "onupdate", "UpdateDistortion", "onupdatetarget", gameObject));

		yield return new WaitForSeconds(Random.Range(0.15f, 0.75f));

		iTween.StopByName("distort");
		// The ramp-down starts from the current distortion × 0.75, and that distortion is already
		// amount × 0.75. Example: cut off at amount 2, distortion is 1.5, so the ramp starts at
		// 1.125.
		iTween.ValueTo(gameObject, iTween.Hash("name", "distort", "from", _effect0.distortion * 0.75f, "to", 0f, "time", 0.25f, "onupdate", "UpdateDistortion", "onupdatetarget", gameObject));

		yield return new WaitForSeconds(Random.Range(0.5f, 2f));
		StartCoroutine("randomDistortion");
	}

	/// <summary>
	/// The flag stops a second click from stacking notices. The wait uses real time.
	/// </summary>
	IEnumerator ShowKeyboardNotification() {
		_keyboardNotification = true;
		messageLanguage.text = "Use keyboard to navigate\nUżyj klawiatury do nawigowania";

		yield return new WaitForSecondsRealtime(3f);
		messageLanguage.text = "Pick your language\nWybierz swój język";
		_keyboardNotification = false;
	}

	/// <summary>
	/// If "_tutorial" already exists, the counter starts at the page count, so the first Fade(true)
	/// goes straight to loading. The key is then written, so every later run skips the pages.
	/// </summary>
	IEnumerator Start() {
		yield return new WaitForSeconds(0.25f);
		AudioManager.SFX.PlayOneShot(AudioManager.SFX_TapeInsert);

		if(PlayerPrefs.HasKey("_tutorial")) {
			_currentTutorial = _img.Length;
		}

		PlayerPrefs.SetInt("_tutorial", 1);

		yield return new WaitForSeconds(0.25f);
		_imgObject.color = new Color(0f, 0f, 0.5f, 1f);

		yield return new WaitForSeconds(1f);
		AudioManager.SFX.PlayOneShot(AudioManager.SFX_Click);

		yield return new WaitForSeconds(Random.Range(0.2f, 0.75f));
		AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);

		GameObject.Find("vhsEffect0").GetComponent<RawImage>().enabled = true;
		_effect0.enabled = true;
		_effect1.enabled = true;
		_effect1.intensity = .15f;

		yield return new WaitForSeconds(1f);
		_imgObject.color = Color.black;

		vhs_hum.Play();
		_effect1.staticMagnetude = 0f;
		_effect1.intensity = 0.925f;
		_effect1.saturation = 0.75f;

		ShowLanguage(true);
		_textLoading.text = string.Empty;

		yield return new WaitForSeconds(1f);
		StartCoroutine("randomDistortion");

		vhs_hum.volume = 0.35f;
		_effect0.distortion = 0f;
		_effect1.alpha = 0.25f;
		_effect1.saturation = 0.5f;
	}

	void EnableInteractable() {
		_interactable = true;
	}

	void FadeAgain() {
		Fade(true);
	}

	void Update() {
		if(!_interactable) {
			return;
		}

		// A mouse click only shows a three-second hint to use the keyboard.
		if(Input.GetMouseButtonDown(0) && !_keyboardNotification) {
			StartCoroutine(ShowKeyboardNotification());
		}

		if(_languageChoosing) {
			// With two languages, left and right both flip the choice and slide the highlighter to
			// local x = ±2.5, ignoring timescale.
			if(InputOperator.Input.dLeft.WasPressed || InputOperator.Input.dRight.WasPressed) {
				if(_language == 0) {
					_language = 1;
					iTween.MoveTo(languageHighlighter.gameObject, iTween.Hash("x", 2.5f, "time", 0.25f, "ignoretimescale", true, "islocal", true, "easetype", "linear"));
				} else {
					_language = 0;
					iTween.MoveTo(languageHighlighter.gameObject, iTween.Hash("x", -2.5f, "time", 0.25f, "ignoretimescale", true, "islocal", true, "easetype", "linear"));
				}
			} else if(InputOperator.Input.buttonDOWN.WasPressed) {
				ShowLanguage(false);
				return;
			} else if(InputOperator.Input.buttonRIGHT.WasPressed || InputOperator.Input.buttonLEFT.WasPressed) {
				_langObj.alpha = 0f;
				Application.Quit();
			} else if(InputOperator.Input.strife_L.WasPressed && _canSteamInitialize) {
				StartCoroutine(InitializeSteam());
			}
		}

		if(_languageChoosing || _currentTutorial > _img.Length) {
			return;
		}

		// Fade(false) clears _interactable, so further presses are ignored until the next page's
		// EnableInteractable runs.
		if(InputOperator.Input.buttonDOWN.WasPressed && !_languageChoosing) {
			Fade(false);
		}
	}

	/// <summary>
	/// Cleared for the length of an attempt and set again only on failure, so success leaves the
	/// Steam option disabled.
	/// </summary>
	bool _canSteamInitialize = true;

	/// <summary>
	/// Waits 1 s, then checks once per real-time second for up to 5 more seconds, so about 6 s in
	/// all before it reports failure.
	/// </summary>
	IEnumerator InitializeSteam() {
		int waitIndex = 5;

		_canSteamInitialize = false;

		if(SteamManager.Initialized) {
			_steamMessage.text = "Already initialized! You\ncan start the game now";
			yield break;
		}

		_steamMessage.text = "Initializing...\nPlease wait!";

		SteamManager steamManager = FindObjectOfType<SteamManager>();
		if(steamManager != null) {
			steamManager.TryInitializing_OMG_IfThisDoesntWork_I_Will_KMS();
		}

		yield return new WaitForSecondsRealtime(1f);

		for(;;) {
			if(SteamManager.Initialized) {
				break;
			}

			yield return new WaitForSecondsRealtime(1f);
			waitIndex--;

			if(waitIndex <= 0) {
				break;
			}
		}

		if(SteamManager.Initialized) {
			_steamMessage.text = "Initialized! You can\nstart the game now";
			Steamworks.SteamUserStats.RequestCurrentStats();
		} else {
			_steamMessage.text = "Error! Try again or play\ngame w/o achievements&stats";
			_canSteamInitialize = true;
		}
	}

	/// <summary>
	/// With activation held, Unity's progress stops at 0.9 once loading is done. The scene is
	/// activated only after that, and loading priority is raised at the same point.
	/// </summary>
	private IEnumerator LoadGame() {
		Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(1, LoadSceneMode.Single);
		asyncLoad.allowSceneActivation = false;

		yield return new WaitUntil(() => asyncLoad.progress >= 0.9f);

		Application.backgroundLoadingPriority = ThreadPriority.High;
		asyncLoad.allowSceneActivation = true;
	}

	/// <summary>
	/// Example with 3 pages: Fade(true) shows page 0 and sets the counter to 1; presses show pages
	/// 1 and 2, and the counter reaches 3. The next press fades out, and FadeAgain's Fade(true)
	/// sees 3 ≥ 3, stores the language and loads the scene. Input comes back 0.75 s after each page
	/// appears, and the next page appears 1.15 s after fade-out starts.
	/// </summary>
	void Fade(bool fadeIn) {
		if(fadeIn) {
			if(_currentTutorial >= _img.Length) {
				if(_language == 0) {
					_textLoading.text = "Now Loading...";
					PlayerPrefs.SetInt("__Language", 0);
				} else {
					_textLoading.text = "Wczytywanie...";
					PlayerPrefs.SetInt("__Language", 1);
				}

				StartCoroutine(LoadGame());
				return;
			}

			if(_language == 1) {
				_imgObject.texture = _img_polish[_currentTutorial];
			} else {
				_imgObject.texture = _img[_currentTutorial];
			}

			_imgObject.color = Color.white;

			_currentTutorial++;

			iTween.FadeTo(_imgObject.gameObject, iTween.Hash("amount", 1f, "time", 1f));
			Invoke("EnableInteractable", 0.75f);
		} else {
			iTween.FadeTo(_imgObject.gameObject, iTween.Hash("amount", 0f, "time", 1f));
			_interactable = false;
			Invoke("FadeAgain", 1.15f);
		}
	}

	/// <summary>
	/// Closing the picker goes straight into Fade(true), which shows the first page or starts
	/// loading if the pages are skipped.
	/// </summary>
	void ShowLanguage(bool toggle) {
		_interactable = toggle;
		_languageChoosing = toggle;

		_langObj.alpha = toggle ? 1f : 0f;

		if(!toggle) {
			Fade(true);
		}
	}

	/// <summary>
	/// The enter prompt's size is left as it is. Mode 0 gets wide 1.2×0.55 quit prompts and every
	/// other mode gets 1×1.
	/// </summary>
	public void OnControlModeChanged(ControlManager.ControlMode newMode) {
		_buttonImg.sprite = enterImg[(int)newMode];
		_quit1Img.sprite = quit1Img[(int)newMode];
		_quit2Img.sprite = quit2Img[(int)newMode];
		_quit3Img.sprite = quit3Img[(int)newMode];

		if ((int)newMode > 0)
		{
			_quit1Img.rectTransform.sizeDelta = Vector2.one;
			_quit2Img.rectTransform.sizeDelta = Vector2.one;
			_quit3Img.rectTransform.sizeDelta = Vector2.one;
		}
		else
		{
			_quit1Img.rectTransform.sizeDelta = new Vector2(1.2f, .55f);
			_quit2Img.rectTransform.sizeDelta = new Vector2(1.2f, .55f);
			_quit3Img.rectTransform.sizeDelta = new Vector2(1.2f, .55f);
		}
	}

	/// <summary>
	/// Removes the handler only when a ControlManager instance exists.
	/// </summary>
	private void OnDisable()
	{
		if (ControlManager.HasInstance)
			ControlManager.main.onModeChanged -= OnControlModeChanged;
	}

	/// <summary>
	/// Subscribes without a check, so a ControlManager must exist when this component is enabled.
	/// </summary>
	private void OnEnable()
	{
		ControlManager.main.onModeChanged += OnControlModeChanged;
	}
}
