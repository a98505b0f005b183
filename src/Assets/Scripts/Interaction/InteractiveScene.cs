/*
 * Mixes two looping audio sources and a low-pass filter for scene transitions, and switches
 * between image "scenes" through the nested Scene class. Awake stores the instance in the static
 * main and finds the Interactable_Mouse. Scene.Init relies on both of these, so it only works
 * after that Awake has run. Init also records the scene's return index, which is read back through
 * returnScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractiveScene : MonoBehaviour {
	public static InteractiveScene main;
	public InteractiveScene_RandomSpawn _item;

	public bool _interactable;
	/// <summary>
	/// Stays -1 until some Scene.Init copies its returnScene here.
	/// </summary>
	int returnSceneReference = -1;
	public Scene[] _scene;

	public AudioClip[] _transitionAudio;
	public AudioSource[] _audioChanges;

	public AudioLowPassFilter _filter;

	/// <summary>
	/// Needs at least two entries in _audioChanges. With _envID 0, source 1 fades out and is
	/// stopped, and the cutoff rises to 5000 Hz. With 2, both sources fade and the cutoff drops to
	/// 1250. Any other value fades source 1 in at 1250.
	/// </summary>
	public void PlayTransitionStuff(int _audioID, int _envID = 0){
		if(_audioChanges[0].volume < 1){
			iTween.AudioTo(_audioChanges[0].gameObject, iTween.Hash("audiosource", _audioChanges[0], "volume", 1f));
			if(!_audioChanges[0].isPlaying)
				_audioChanges[0].Play();
		}
		if(_envID == 0){
			iTween.AudioTo(_audioChanges[1].gameObject, iTween.Hash("audiosource", _audioChanges[1], "volume", 0f, "oncomplete", "AudioOnEnd_Disable", "oncompleteparams", _audioChanges[1], "oncompletetarget", gameObject));
			// ValueTo interpolates from the current cutoff over one second and passes each value
			// to UpdateFilterEffect.
			iTween.ValueTo(gameObject, iTween.Hash("from", _filter.cutoffFrequency, "to", 5000f, "time", 1f, "onupdate", "UpdateFilterEffect", "onupdatetarget", gameObject));
		}else if(_envID == 2){
			iTween.AudioTo(_audioChanges[0].gameObject, iTween.Hash("audiosource", _audioChanges[0], "volume", 0f));
			iTween.AudioTo(_audioChanges[1].gameObject, iTween.Hash("audiosource", _audioChanges[1], "volume", 0f, "oncomplete", "AudioOnEnd_Disable", "oncompleteparams", _audioChanges[1], "oncompletetarget", gameObject));
			iTween.ValueTo(gameObject, iTween.Hash("from", _filter.cutoffFrequency, "to", 1250f, "time", 1f, "onupdate", "UpdateFilterEffect", "onupdatetarget", gameObject));
		}else{
			iTween.AudioTo(_audioChanges[1].gameObject, iTween.Hash("audiosource", _audioChanges[1], "volume", 1f));
			iTween.ValueTo(gameObject, iTween.Hash("from", _filter.cutoffFrequency, "to", 1250f, "time", 1f, "onupdate", "UpdateFilterEffect", "onupdatetarget", gameObject));
			if(!_audioChanges[1].isPlaying)
				_audioChanges[1].Play();
		}
		// Index 0 of _transitionAudio is never played, because only IDs above 0 trigger a sound.
		if(_audioID > 0)
			AudioManager.SFX.PlayOneShot(_transitionAudio[_audioID]);

		// With _envID 2 the pause flag is left as it was.
		if(_envID != 2)
			Game.allowedPause = true;
	}

	/// <summary>
	/// iTween calls this by its string name on completion, so renaming it breaks the stop.
	/// </summary>
	void AudioOnEnd_Disable(AudioSource source){
		source.Stop();
	}

	void UpdateFilterEffect(float i){
		_filter.cutoffFrequency = i;
	}

	// =============================

	[System.Serializable]
	public class Scene{
		public Image _img;
		public int returnScene = -1;

		/// <summary>
		/// Every listed scene fades out with interaction and raycasts off. With transitionInside
		/// each one scales to 2; otherwise each returns to scale 1 at the local origin. This image
		/// is then handed to Mouse, faded in, enabled, and scaled to 1.5.
		/// </summary>
		public void Init(Scene[] _scenes, bool transitionInside = false){
			foreach(Scene s in _scenes){
				CanvasGroup c = s._img.GetComponent<CanvasGroup>();
				// The coroutine is hosted on the Mouse MonoBehaviour because Scene is a plain
				// serializable class.
				InteractiveScene.main.Mouse.StartCoroutine(c.FadeUnscaled(0f, 0.25f));
				c.interactable = false;
				c.blocksRaycasts = false;
				if(transitionInside){
					iTween.ScaleTo(s._img.gameObject, iTween.Hash("x", 2f, "y", 2f, "time", 0.25f, "ignoretimescale", true, "includechildren", false));
				}else{
					iTween.ScaleTo(s._img.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.25f, "ignoretimescale", true, "includechildren", false));
					iTween.MoveTo(s._img.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.25f, "ignoretimescale", true, "includechildren", false, "islocal", true));
				}
			}

			InteractiveScene.main.Mouse._img = _img;
			InteractiveScene.main.Mouse.Reset();

			CanvasGroup c2 = _img.GetComponent<CanvasGroup>();
			_img.StartCoroutine(c2.FadeUnscaled(1f, 0.25f));
			c2.interactable = true;
			c2.blocksRaycasts = true;

			InteractiveScene.main.returnSceneReference = returnScene;

			iTween.ScaleTo(_img.gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 0.25f, "ignoretimescale", true, "includechildren", false));
			CursorTest.ShowCursor();
		}
	}

	public Interactable_Mouse Mouse{get; private set;}
	public int returnScene{
		get{
			return returnSceneReference;
		}
	}

	/// <summary>
	/// Because _item.DoEvent runs here, the random spawn happens as soon as this object wakes.
	/// </summary>
	void Awake(){
		main = this;
		Mouse = FindObjectOfType<Interactable_Mouse>();

		if(_item!=null)
			_item.DoEvent();
	}
}
