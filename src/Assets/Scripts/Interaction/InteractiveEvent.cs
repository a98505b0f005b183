/*
 * Builds a clickable UI button that starts invisible and, when it holds a child Text, localizes
 * and styles that text in Awake. Show tweens the text and starts a coroutine on the CanvasGroup
 * alpha, with target 1 when shown and 0 when hidden. Pressing the pointer on it hides it, and a
 * click calls the virtual Interact for subclasses. It also adds an Interaction_ForGamepad
 * component at startup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class InteractiveEvent : MonoBehaviour, IPointerDownHandler{
	
	private CanvasGroup canvasGroup;
	private Text _text;
	private Outline _outLine;
	protected int currentLanguage;

	/// <summary>
	/// Slot 0 is overwritten in Awake with the scene-authored text, so only later slots need
	/// translations. The stored language index must be below the array length.
	/// </summary>
	[SerializeField] string[] textTranslation = new string[2];

	//*-------*
	//*GENERAL*
	//*-------*
	protected void Awake(){
		canvasGroup = gameObject.GetComponent<CanvasGroup>();
		if(canvasGroup==null)
			canvasGroup = gameObject.AddComponent<CanvasGroup>();
		// Alpha starts at 0, so the button stays invisible until Show(true) runs.
		canvasGroup.alpha = 0f;

		//*----------------*
		//*TEXT MANIPULATION*
		//*----------------*
		if(GetComponentInChildren<Text>()!=null){
			// PlayerPrefs.GetInt returns 0 when the key is missing, which selects the original
			// text.
			currentLanguage = PlayerPrefs.GetInt("__Language");
			_text = transform.Find("_image/_textStuff").GetComponent<Text>();
			_text.color = Color.white;

			Button btn = GetComponent<Button>();
			btn.transition = Selectable.Transition.None;
			// Turning the Button and its object off and on makes Unity run their OnDisable and
			// OnEnable again after the transition change.
			btn.enabled = false;
			btn.enabled = true;
			btn.gameObject.SetActive(false);
			btn.gameObject.SetActive(true);

			_outLine = _text.GetComponentInChildren<Outline>();
			_outLine.effectDistance = new Vector2(0.05f, -0.05f);
			_outLine.effectColor = Color.black;
			_outLine.useGraphicAlpha = true;

			textTranslation[0] = _text.text;

			_text.text = textTranslation[currentLanguage];
		}
		// This line also runs when there is no text, so a Button is required in every case.
		GetComponent<Button>().onClick.AddListener(Interact);
		gameObject.AddComponent<Interaction_ForGamepad>();
	}

	public void Show_test(bool show){
		// Show is skipped while the button is not interactable or the image ignores raycasts.
		if(!GetComponent<Button>().interactable || !GetComponent<Image>().raycastTarget)
			return;
		Show(show);
	}

	public void Show(bool show){
		// Stops any earlier alpha coroutine so an old fade cannot fight the new one.
		StopAllCoroutines();

		//*----------------------*
		//*TEXT MANIPULATION BIEN*
		//*----------------------*
		if(show && _text!=null){
			// Stopping running tweens first keeps a reversed show or hide from blending with the
			// previous motion.
			iTween.Stop(_text.gameObject);
			iTween.MoveTo(_text.gameObject, iTween.Hash("y", 0.75f, "time", 0.25f, "ignoretimescale", true, "islocal", true));
			iTween.RotateTo(_text.gameObject, iTween.Hash("z", 0f, "time", 0.25f, "ignoretimescale", true, "islocal", true));
		}else if(_text!=null){
			iTween.Stop(_text.gameObject);
			iTween.MoveTo(_text.gameObject, iTween.Hash("y", 0.5f, "time", 0.25f, "ignoretimescale", true, "islocal", true));
			iTween.RotateTo(_text.gameObject, iTween.Hash("z", 25f, "time", 0.25f, "ignoretimescale", true, "islocal", true));
		}

		StartCoroutine(canvasGroup.FadeUnscaled(show? 1f : 0f, 0.5f));
	}

	//*-----*
	//*MOUSE*
	//*-----*
	public void OnPointerDown(PointerEventData eventData){
		Show(false);
	}

	public virtual void Interact(){}
}
