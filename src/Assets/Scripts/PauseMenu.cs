/*
 * Drives the VHS pause overlay: a screen that scales open and shut, a list of text options with a
 * tweened highlighter, and a saved alien counter. Update toggles the menu; while it is open, the
 * d-pad moves the selection and the down button submits it. The chosen entry resumes playback,
 * loads scene 1 or quits. The tweens ignore time scale so they still animate while paused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    private static PauseMenu _main;

    public bool _interactable;
    /// <summary>
    /// Set after a d-pad step to throttle held-direction repeats; re_enable clears it.
    /// </summary>
    private bool _delay;
    private int _currentPause;

    [SerializeField] Text[] selecatable;
    Image _highlighter;
    RawImage _blueScreen;

    private VHS_system _vhs;

    private Text alienCounter;
    private Image alienImage;

    private Interactable_Mouse mouseTest;
    public static PauseMenu main
    {
        get { return _main; }
    }
    void Awake()
    {
        _vhs = FindObjectOfType<VHS_system>();
        _main = this;
        _blueScreen = transform.Find("_blueScreen").GetComponent<RawImage>();
        _highlighter = _blueScreen.transform.Find("Highlighter").GetComponent<Image>();

        alienCounter = _blueScreen.transform.Find("AlienCounter").GetComponent<Text>();
        alienImage = _blueScreen.transform.Find("AlienImage").GetComponent<Image>();
        mouseTest = FindObjectOfType<Interactable_Mouse>();
    }

    void re_enable()
    {
        _delay = false;
    }
    void UpdateHighlighterSize(Vector2 i)
    {
        _highlighter.rectTransform.sizeDelta = i;
    }

    void UpdateHighlighter()
    {
        foreach (Text t in selecatable)
        {
            t.color = Color.white;
        }
        selecatable[_currentPause].color = Color.red;
        // Stretches the highlighter to the selected text's width at height 0.5 and slides it to
        // that text's y over 0.25 s.
        iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.sizeDelta, "to", new Vector2(selecatable[_currentPause].rectTransform.sizeDelta.x, 0.5f), "time", 0.25f, "easetype", "linear", "onupdate", "UpdateHighlighterSize", "onupdatetarget", gameObject, "ignoretimescale", true));
        iTween.MoveTo(_highlighter.gameObject, iTween.Hash("y", selecatable[_currentPause].rectTransform.localPosition.y, "time", 0.25f, "easetype", "linear", "islocal", true, "ignoretimescale", true));

    }

    public void PauseToggle(bool show)
    {
        // Mouse interaction is switched off while the menu is shown.
        if(mouseTest!=null) mouseTest.isActive = !show;
        foreach (Text t in _blueScreen.GetComponentsInChildren<Text>())
        {
            t.enabled = show;
            t.color = Color.white;
        }
        if (show)
        {
            // Language 1 swaps the labels to Polish; any other language keeps the serialized text.
            if (_vhs.currentLanguage == 1)
            {
                _blueScreen.transform.Find("_text").GetComponent<Text>().text = "MENU PAUZY";
                selecatable[0].text = "kontynuuj";
                selecatable[1].text = "główne menu";
                selecatable[2].text = "wyjście";
            }

            iTween.ScaleTo(_blueScreen.gameObject, iTween.Hash("y", 1f, "time", 0.25f, "ignoretimescale", true));
            UpdateHighlighter();
        }
        else
        {
            iTween.ScaleTo(_blueScreen.gameObject, iTween.Hash("y", 0f, "time", 0.25f, "ignoretimescale", true));
        }

        alienCounter.enabled = false;
        alienImage.enabled = false;

        // The alien icon and count appear only when the save holds at least one alien.
        if (show && Game.GetSave("_aliens") > 0)
        {
            alienImage.enabled = true;
            // Counts below 10 get a leading zero: 7 shows as 07x and 12 as 12x.
            if (Game.GetSave("_aliens") < 10)
            {
                alienCounter.text = "0" + Game.GetSave("_aliens").ToString() + "x";
            }
            else
            {
                alienCounter.text = Game.GetSave("_aliens").ToString() + "x";
            }
            alienCounter.enabled = true;
        }


        _highlighter.enabled = show;

        _interactable = show;
    }

    void Submit()
    {
        switch (_currentPause)
        {
            case 0:
                PauseToggle(false);
                _vhs.Play();
                break;
            case 1:
                // Only the selected entry stays visible, relabelled as a loading message while
                // scene 1 loads in the background.
                foreach (Text t in _blueScreen.GetComponentsInChildren<Text>()) t.enabled = false;
                selecatable[_currentPause].enabled = true;

                if (_vhs.currentLanguage == 1) { selecatable[_currentPause].text = "Wczytywanie..."; }
                else { selecatable[_currentPause].text = "Loading..."; }

                SceneManager.LoadSceneAsync(1);
                break;
            case 2:
                Application.Quit();
                break;
            default:
                break;
        }
    }
    void Update()
    {
        // && binds tighter than ||. The right button toggles when the VHS is powered and paused,
        // or when pausing is allowed during playback. Escape works only while the menu is open, so
        // it can only close it.
        if (InputOperator.Input.buttonRIGHT.WasPressed && ((_vhs._power && _vhs._gui.VHS_state == GUIsystem.VHS.PAUSE) || Game.allowedPause && _vhs._gui.VHS_state == GUIsystem.VHS.PLAY) || InputOperator.Input.escape.WasPressed && _interactable)
        {
            if (!DecisionManager.isMakingChoice)
            {
                // This reads _interactable before the toggle: opening turns the VHS effect off and
                // closing turns it back on, unless an interactive scene is active, which keeps it
                // off.
                _vhs._gui._vhsEffect.enabled = InteractiveScene.main != null && InteractiveScene.main._interactable ? false : _interactable;
                PauseToggle(!_interactable);
            }
        }

        if (_interactable)
        {
            // Releasing a direction clears the repeat delay, so quick taps move the cursor every
            // time.
            if (InputOperator.Input.dUp.WasReleased || InputOperator.Input.dDown.WasReleased)
            {
                CancelInvoke("re_enable");
                this.CancelInvokeUnscaled();
                _delay = false;
            }
            else if (InputOperator.Input.buttonDOWN.WasPressed)
            {
                Submit();
            }

            // While held, a direction moves one entry and then waits 0.5 s before repeating; the
            // index wraps at both ends.
            if (_delay) return;
            if (InputOperator.Input.dUp.IsPressed)
            {
                _currentPause--;
                if (_currentPause < 0) _currentPause = selecatable.Length - 1;
                _delay = true;
                this.CancelInvokeUnscaled();
                this.InvokeUnscaled("re_enable", 0.5f);
                UpdateHighlighter();
            }
            else if (InputOperator.Input.dDown.IsPressed)
            {
                _currentPause++;
                if (_currentPause > selecatable.Length - 1) _currentPause = 0;
                _delay = true;
                this.CancelInvokeUnscaled();
                this.InvokeUnscaled("re_enable", 0.5f);
                UpdateHighlighter();
            }
        }
    }
}
