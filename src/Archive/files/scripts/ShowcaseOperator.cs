/*
 * Runs a full-screen viewer over the children of the "ImageShow" object for three kinds of
 * content, chosen by _state. Photos can be panned and zoomed, movies are driven through MainMenu's
 * _movie and _VHShum like a tape deck, and scenario text can be scrolled. Callers fill in labels
 * with InstallData and set the picture with ChangeSourceImage, then call ShowInfo(true) to fade
 * everything in and let Update read InputOperator input; ShowInfo(false) fades it out and stops
 * input. Button-prompt textures follow ControlManager's mode through OnControlModeChanged, which
 * is subscribed while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowcaseOperator : MonoBehaviour {
	public enum State {
		NONE,
		PHOTOS,
		MOVIES,
		SCENARIO,
	}

	public enum VHS_State {
		STOP,
		PLAY,
		FASTFORWARD,
	}

	/// <summary>
	/// Public, so other code sets it; it picks which branch of Update runs and how
	/// ChangeSourceImage and ShowInfo size and fade content.
	/// </summary>
	public State _state = State.NONE;
	public VHS_State VHS_state = VHS_State.STOP;

	private bool _interactable = false;
	private bool _detail = false;
	private bool _zoom = false;
	/// <summary>
	/// Starts true and is flipped by Return or buttonUP. ShowInfo(true) shows the help box without
	/// reading this flag, so the two can get out of step.
	/// </summary>
	private bool _helpBox = true;

	private RawImage _blackscreen;
	private RawImage _source;
	private GameObject _help;
	private GameObject _info;
	private Text scenarioData;

	[SerializeField]
	private RawImage _interactImage, _nextImage, _previousImage,_infoImage, _hideImage;

	/// <summary>
	/// Each of these arrays is indexed by (int)ControlMode in OnControlModeChanged, so it needs an
	/// entry for every mode value it can receive.
	/// </summary>
	public Texture[] _interactSprite = new Texture[3];
	public Texture[] _nextSprite = new Texture[3];
	public Texture[] _previousSprite = new Texture[3];
	public Texture[] _infoSprite = new Texture[3];
	public Texture[] _hideSprite = new Texture[3];

	private MainMenu _menu;

	/// <summary>
	/// Every lookup here is by child name. If a child is renamed, Find returns null and the
	/// GetComponent call that follows throws.
	/// </summary>
	private void Awake() {
		var imageShow = GameObject.Find("ImageShow").transform;

		_blackscreen = imageShow.Find("_blackScreen").GetComponent<RawImage>();
		_source = imageShow.Find("Subject").GetComponent<RawImage>();

		_help = imageShow.Find("_BlueBorder").gameObject;
		_info = imageShow.Find("_Help").gameObject;
		scenarioData = imageShow.Find("ScenarioText").GetComponent<Text>();

		_menu = GameObject.Find("Camera").GetComponent<MainMenu>();

		// "__Language" is written by Tutorial.Fade as 0 or 1, and 1 selects the Polish texts
		// there. Here only the hide label is replaced.
		if(PlayerPrefs.GetInt("__Language") == 1) {
			_help.transform.Find("Hide/HideText").GetComponent<Text>().text = "Ukryj";
		}
	}

	private void Update() {
		if(!_interactable) {
			return;
		}

		if(_state == State.PHOTOS) {
			// The bound is checked before the step, so y can pass ±7 by one frame's step. At 60
			// fps a step is about 0.042 units on y (2.5 per second) and 0.083 on x (5 per second).
			if(InputOperator.Input.dUp.IsPressed && _source.rectTransform.localPosition.y < 7f) {
				_source.rectTransform.localPosition = new Vector3(_source.rectTransform.localPosition.x, _source.rectTransform.localPosition.y + Time.deltaTime * 2.5f, _source.rectTransform.localPosition.z);
			} else if(InputOperator.Input.dDown.IsPressed && _source.rectTransform.localPosition.y > -7f) {
				_source.rectTransform.localPosition = new Vector3(_source.rectTransform.localPosition.x, _source.rectTransform.localPosition.y - Time.deltaTime * 2.5f, _source.rectTransform.localPosition.z);
			}

			if(InputOperator.Input.dRight.IsPressed && _source.rectTransform.localPosition.x < 5f) {
				_source.rectTransform.localPosition = new Vector3(_source.rectTransform.localPosition.x + Time.deltaTime * 5f, _source.rectTransform.localPosition.y, _source.rectTransform.localPosition.z);
			} else if(InputOperator.Input.dLeft.IsPressed && _source.rectTransform.localPosition.x > -5f) {
				_source.rectTransform.localPosition = new Vector3(_source.rectTransform.localPosition.x - Time.deltaTime * 5f, _source.rectTransform.localPosition.y, _source.rectTransform.localPosition.z);
			}

			if(InputOperator.Input.lToggle.WasPressed) {
				MoveState(false);
			}

			if(InputOperator.Input.rToggle.WasPressed) {
				MoveState(true);
			}

			if(InputOperator.Input.buttonDOWN.WasPressed) {
				// Alpha at 0.25 or more means the fade-in from ShowInfo is well under way. This
				// check ignores presses early in the fade-in and after fade-out.
				if(_source.color.a >= 0.25f) {
					Zoom(!_zoom);
				}
			}
		} else if(_state == State.MOVIES) {
			// The subject image is hidden on every frame in movie mode, even after
			// ChangeSourceImage enables it.
			_source.enabled = false;

			if(InputOperator.Input.buttonDOWN.WasPressed && _source.color.a >= 0.25f) {
				// buttonDOWN toggles between PLAY and STOP. STOP keeps the movie playing at speed
				// 0, so it holds the frame, and it resumes the hum; PLAY pauses the hum.
				if(VHS_state == VHS_State.PLAY) {
					VHS_state = VHS_State.STOP;
					_menu._VHShum.Play();

					_menu._movie.Play();
					_menu._movie.playbackSpeed = 0f;
				} else {
					VHS_state = VHS_State.PLAY;
					_menu._VHShum.Pause();

					_menu._movie.Play();
					_menu._movie.playbackSpeed = 1f;
				}
			} else if(InputOperator.Input.lToggle.WasPressed) {
				_menu._movie.Stop();
				_menu._movie.clip = _menu.selectableMovies[_menu._currentMovies].GetComponent<Movie_Data>().movieLoad();

				_menu._movie.Play();
				_menu._movie.playbackSpeed = 1f;

				VHS_state = VHS_State.PLAY;
			} else if(InputOperator.Input.rToggle.WasPressed) {
				if(VHS_state == VHS_State.FASTFORWARD) {
					VHS_state = VHS_State.STOP;
					_menu._VHShum.Play();

					_menu._movie.Play();
					_menu._movie.playbackSpeed = 0f;
				} else {
					VHS_state = VHS_State.FASTFORWARD;

					_menu._VHShum.Pause();

					_menu._movie.Play();
					_menu._movie.playbackSpeed = 5f;
				}
			}
		} else if(_state == State.SCENARIO) {
			// dDown raises the text by 5 units per second, up to 170, which scrolls toward later
			// lines; dUp lowers it, down to 3.5.
			if(InputOperator.Input.dDown.IsPressed && scenarioData.rectTransform.localPosition.y < 170f) {
				scenarioData.rectTransform.localPosition = new Vector3(scenarioData.rectTransform.localPosition.x, scenarioData.rectTransform.localPosition.y + Time.deltaTime * 5, scenarioData.rectTransform.localPosition.z);
			} else if(InputOperator.Input.dUp.IsPressed && scenarioData.rectTransform.localPosition.y > 3.5f) {
				scenarioData.rectTransform.localPosition = new Vector3(scenarioData.rectTransform.localPosition.x, scenarioData.rectTransform.localPosition.y - Time.deltaTime * 5, scenarioData.rectTransform.localPosition.z);
			}
		}

		if(InputOperator.Input.buttonLEFT.WasPressed && _state != State.SCENARIO) {
			ShowDetail(!_detail);
		}

		// Return is read straight from Unity's Input as well as through InputOperator.
		if(Input.GetKeyDown(KeyCode.Return) || InputOperator.Input.buttonUP.WasPressed) {
			if(_source.color.a >= 0.25f) {
				_helpBox = !_helpBox;
				ShowHelpBox(_helpBox);
			}
		}
	}

	/// <summary>
	/// Only the photo state pages; in the other states the call does nothing.
	/// </summary>
	private void MoveState(bool next) {
		if(_state == State.PHOTOS) {
			_menu.MoveShowcase_Photo(next);
		}
	}

	public void ChangeSourceImage(Texture img) {
		ChangeSourceImage(img, new Vector2(1f,1f));
	}

	public void CanvasesToggle(bool toggle) {
		GameObject.Find("MenuCANVAS").GetComponent<Canvas>().enabled = toggle;
		GetComponent<Canvas>().enabled = toggle;
	}

	/// <summary>
	/// Stops the named zoom tween first, so a zoom still running cannot overwrite the scale reset
	/// below. In a state other than movies, img must be non-null because its size is read. Example:
	/// a 1000×500 texture with sizeAdd (1,1) gives a 4×2 rect; movies always get 15×8.5.
	/// </summary>
	public void ChangeSourceImage(Texture img, Vector2 sizeAdd) {
		iTween.StopByName("scaleSceleton");

		_source.texture = img;
		_source.rectTransform.localScale = new Vector3(1f,1f,1f);
		_zoom = false;

		if(_state == State.MOVIES) {
			_source.rectTransform.sizeDelta = new Vector2(15f, 8.5f);
		} else {
			_source.rectTransform.sizeDelta = new Vector2(img.width / 250f * sizeAdd.x, img.height / 250f * sizeAdd.y);
		}

		_blackscreen.enabled = true;
		_source.enabled = true;
	}

	/// <summary>
	/// GetComponentsInChildren includes _info itself. Fading in takes 0.5 s and fading out 0.25 s.
	/// </summary>
	private void ShowDetail(bool show) {
		_detail = show;

		foreach(var child in _info.GetComponentsInChildren<Transform>()) {
			if(show) {
				iTween.FadeTo(child.gameObject, iTween.Hash("alpha", 1f, "time", 0.5f));
			} else {
				iTween.FadeTo(child.gameObject, iTween.Hash("alpha", 0f, "time", 0.25f));
			}
		}
	}

	/// <summary>
	/// The tween is named "scaleSceleton" so ChangeSourceImage can cancel it by that name. The zoom
	/// scales the image to 3× over 1 s.
	/// </summary>
	private void Zoom(bool zoom) {
		_zoom = zoom;

		if(zoom) {
			iTween.ScaleTo(_source.gameObject, iTween.Hash("name", "scaleSceleton", "scale", new Vector3(3f,3f,3f), "time", 1f));
		} else {
			iTween.ScaleTo(_source.gameObject, iTween.Hash("name", "scaleSceleton", "scale", new Vector3(1f,1f,1f), "time", 1f));
		}
	}

	/// <summary>
	/// Turns the Text and RawImage components on or off rather than deactivating objects. This
	/// includes _help's own components.
	/// </summary>
	private void ShowHelpBox(bool show) {
		foreach(var child in _help.GetComponentsInChildren<Transform>()) {
			if(child.GetComponent<Text>()) {
				child.GetComponent<Text>().enabled = show;
			}

			if(child.GetComponent<RawImage>()) {
				child.GetComponent<RawImage>().enabled = show;
			}
		}
	}

	/// <summary>
	/// Also recentres the pan offset left by Update's photo branch.
	/// </summary>
	public void InstallData(string title, string description, string text0, string text1, string text2) {
		_info.transform.Find("title").GetComponent<Text>().text = title;
		_info.transform.Find("description").GetComponent<Text>().text = description;

		_help.transform.Find("Interact/Text0").GetComponent<Text>().text = text0;
		_help.transform.Find("Next/Text1").GetComponent<Text>().text = text1;
		_help.transform.Find("Previous/Text2").GetComponent<Text>().text = text2;

		_source.rectTransform.localPosition = new Vector3(0f, 0f, 0f);
	}

	/// <summary>
	/// Also gates all of Update. Showing in movie mode only sets VHS_state to PLAY and does not
	/// start the movie. Hiding also closes the detail panel and disables the scenario text right
	/// away, while the fade-out runs.
	/// </summary>
	public void ShowInfo(bool show) {
		_interactable = show;

		if(show) {
			if(_state == State.MOVIES) {
				VHS_state = VHS_State.PLAY;
			}

			iTween.FadeTo(_blackscreen.gameObject, iTween.Hash("alpha", 1f, "time", 0.25f));

			if(_state != State.SCENARIO) {
				ShowHelpBox(show);
				iTween.FadeTo(_source.gameObject, iTween.Hash("alpha", 1f, "time", 0.5f));
			} else {
				scenarioData.enabled = true;
				iTween.FadeTo(scenarioData.gameObject, iTween.Hash("alpha", 1f, "time", 0.5f));
			}
		} else {
			ShowHelpBox(false);
			ShowDetail(false);

			scenarioData.enabled = false;

			iTween.FadeTo(_blackscreen.gameObject, iTween.Hash("alpha", 0f, "time", 0.25f));
			if(_state != State.SCENARIO) {
				iTween.FadeTo(_source.gameObject, iTween.Hash("alpha", 0f, "time", 0.25f));
			} else {
				iTween.FadeTo(scenarioData.gameObject, iTween.Hash("alpha", 0f, "time", 0.25f));	
			}
		}
	}

	/// <summary>
	/// Mode 0 gets wide 1×0.5 prompts with a 0.75 square hide icon; any other mode gets square
	/// prompts.
	/// </summary>
	public void OnControlModeChanged(ControlManager.ControlMode newMode) {
		int state = (int)newMode;

		_interactImage.texture = _interactSprite[state];
		_nextImage.texture = _nextSprite[state];
		_previousImage.texture = _previousSprite[state];
		_infoImage.texture = _infoSprite[state];
		_hideImage.texture = _hideSprite[state];

		if (state == 0)
		{
			_interactImage.rectTransform.sizeDelta = new Vector2(1f, .5f);
			_nextImage.rectTransform.sizeDelta = new Vector2(1f, .5f);
			_previousImage.rectTransform.sizeDelta = new Vector2(1f, .5f);
			_infoImage.rectTransform.sizeDelta = new Vector2(1f, .5f);
			_hideImage.rectTransform.sizeDelta = new Vector2(.75f, .75f);
		}
		else
		{
			_interactImage.rectTransform.sizeDelta = new Vector2(1f, 1f);
			_nextImage.rectTransform.sizeDelta = new Vector2(.75f, .75f);
			_previousImage.rectTransform.sizeDelta = new Vector2(.75f, .75f);
			_infoImage.rectTransform.sizeDelta = new Vector2(1f, 1f);
			_hideImage.rectTransform.sizeDelta = new Vector2(1f, 1f);
		}
	}

	/// <summary>
	/// Removes the handler only when a ControlManager instance exists, so disabling never reaches
	/// ControlManager.main without one.
	/// </summary>
	private void OnDisable()
	{
		if (ControlManager.HasInstance)
			ControlManager.main.onModeChanged -= OnControlModeChanged;
	}

	/// <summary>
	/// Subscribes without a check, so a ControlManager must exist whenever this component is
	/// enabled.
	/// </summary>
	private void OnEnable()
	{
		ControlManager.main.onModeChanged += OnControlModeChanged;
	}
}
