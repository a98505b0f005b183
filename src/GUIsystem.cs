/*
 * Runs the VCR-style overlay HUD. It lazily finds the VHS effect components, picks prompt icons
 * that match the active controller type, and slides a lower prompt panel in and out with text and
 * an optional icon. Each Display call restarts the panel coroutine, so a new prompt cancels the
 * old one mid-animation. Init searches the scene on every access instead of caching.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// Control over the VCR, the overlay HUD stuff used for the VCR

public class GUIsystem : MonoBehaviour {
	private VHSeffect _vhsEffect_store;
	public VHSeffect _vhsEffect {
		get {
			// The result is cached after the first successful search; while no such component
			// exists, every access searches again.
			if (_vhsEffect_store == null) {
				_vhsEffect_store = FindObjectOfType<VHSeffect>();
			}
			return _vhsEffect_store;
		}
	}
	private VHSPostProcessEffect _postProcessEffect_store;
	public VHSPostProcessEffect _postProcessEffect {
		get {
			if (_postProcessEffect_store == null) {
				_postProcessEffect_store = FindObjectOfType<VHSPostProcessEffect>();
			}
			return _postProcessEffect_store;
		}
	}
	
	RawImage _lowerItem_background;
	Image _lowerItem_icon;
	Text _lowerItem_text;

	public VHS VHS_state;

	public enum VHS {
		PLAY, 
		PAUSE, 
		FASTFORWARD,
		FASTFORWARD2,
		REWIND,
	}

	[SerializeField]
	Sprite[] _rewindIcon = new Sprite[3];

	[SerializeField]
	Sprite[] _forwardIcon = new Sprite[3];

	[SerializeField]
	Sprite[] _pauseIcon = new Sprite[3];

	[SerializeField]
	Sprite _saveIcon;

	/// <summary>
	/// Values 1, 2 and 3 pick the rewind, forward and pause arrays, where slot 0 is the default, 1
	/// is Xbox and 2 is PS. Any other value returns the save icon, so defaultSprite(0) gives
	/// _saveIcon.
	/// </summary>
	public Sprite defaultSprite(int _defSpr) {
		switch (_defSpr) {
			case 1:
				if(ControlManager.main.controlMode == ControlManager.ControlMode.XBOX) {
					return _rewindIcon[1];
				}
				else if(ControlManager.main.controlMode == ControlManager.ControlMode.PS) {
					return _rewindIcon[2];
				}
				return _rewindIcon[0];

			case 2:
				if(ControlManager.main.controlMode == ControlManager.ControlMode.XBOX) {
					return _forwardIcon[1];
				}
				else if(ControlManager.main.controlMode == ControlManager.ControlMode.PS) {
					return _forwardIcon[2];
				}
				return _forwardIcon[0];

			case 3:
				if(ControlManager.main.controlMode == ControlManager.ControlMode.XBOX) {
					return _pauseIcon[1];
				}
				else if(ControlManager.main.controlMode == ControlManager.ControlMode.PS) {
					return _pauseIcon[2];
				}
				return _pauseIcon[0];

			default:
				return _saveIcon;
		}
	}

	void Awake () {
		//destroy overlaps
		if(FindObjectsOfType(typeof(GUIsystem)).Length > 1) {
			Destroy(gameObject);	
		}

		//main background element for prompts
		_lowerItem_background = transform.Find("LOWER_ITEM").GetComponent<RawImage>();
		_lowerItem_icon = _lowerItem_background.transform.Find("_icon").GetComponent<Image>();
		_lowerItem_text = _lowerItem_background.transform.Find("_text").GetComponent<Text>();
	}

	//init this
	public static GUIsystem Init {
		get {
			// With duplicates present, any one of them may be returned.
			return FindObjectOfType<GUIsystem>();
		}
	}

	//show the text popup thingy
	public void Display (string text, Sprite icon = null) {
		Display(text, icon, 5);
	}

	public void Display (string text, Sprite icon, int timer) {
		// This stops every coroutine on this object, not only an earlier Display_IE.
		StopAllCoroutines();
		StartCoroutine(Display_IE(text, icon, timer));
	}
	private IEnumerator Display_IE(string text, Sprite icon, int timer) {
		_lowerItem_background.enabled = true;
		// A save prompt shows without the background panel.
		if(icon == _saveIcon) {
			_lowerItem_background.enabled = false;
		}
		iTween.Stop(_lowerItem_background.gameObject);
		yield return new WaitForEndOfFrame();
		// After the one-frame wait the panel is snapped to the offscreen y of -10, so each prompt
		// slides in from the same place.
		_lowerItem_background.transform.localPosition = new Vector3(_lowerItem_background.transform.localPosition.x, -10, 0);

		// Enable or disable the icon depending on if there is one
		if(icon != null) {
			_lowerItem_icon.enabled = true;
			_lowerItem_icon.sprite = icon;
			// With an icon, the text is shifted right and narrowed from 30 to 25 wide to leave
			// room for it.
			_lowerItem_text.rectTransform.anchoredPosition = new Vector2(1, 0.5f);
			_lowerItem_text.rectTransform.sizeDelta = new Vector2(25, 1);

		} else {
			_lowerItem_icon.enabled = false;
			_lowerItem_icon.sprite = null;
			_lowerItem_text.rectTransform.anchoredPosition = new Vector3(0, 0.5f);
			_lowerItem_text.rectTransform.sizeDelta = new Vector2(30, 1);
		}
		_lowerItem_text.text = text;

		// Move it onscreen
		iTween.MoveTo(_lowerItem_background.gameObject, iTween.Hash("y", -4.25f, "time", 1f, "islocal", true, "easetype", "linear"));
		// The slide-in runs during this wait, so with the default timer of 5 the panel is visible
		// for about 5 s before the 1 s slide-out.
		yield return new WaitForSeconds(timer);

		// Then move it offscreen
		iTween.Stop(_lowerItem_background.gameObject);
		iTween.MoveTo(_lowerItem_background.gameObject, iTween.Hash("y", -10.0f, "time", 1f, "islocal", true, "easetype", "linear"));
		yield return new WaitForSeconds(1);

		_lowerItem_background.enabled = false;
	}
}
