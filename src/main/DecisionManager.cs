/*
 * Runs the two-option decision screen. Choice pauses the game, shows the canvas with two images,
 * texts and distortion effects, and stores one coroutine per option. Picking an option undoes all
 * of that and starts the matching coroutine. While a choice is open, Update animates the static
 * backgrounds and fakes pointer events from the D-pad and down button, so gamepad and mouse share
 * the same hover and click handlers. isMakingChoice is a static flag for other code; _inChoice
 * guards this instance's handlers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DecisionManager : MonoBehaviour
{
    // bools
    public static bool isMakingChoice = false;
    /// <summary>
    /// Set by Choice and cleared by either choice handler. Handlers return early while it is false,
    /// which also stops a second click from starting a coroutine twice.
    /// </summary>
    bool _inChoice;

    // scripts
    GUIsystem _gui;
    VHSeffect effect_contrast;

    // components
    Button[] _button;
    Image[] imagesSprite;
    Text[] _choiceText;
    RawImage[] _staticBackground;
    RawImage _blackBox;

    // choice coroutines
    IEnumerator[] _choicesFunctions;
    // previous selected button
    int choiceSelected = -1;

    void Awake()
    {
        // get scripts
        _gui = GUIsystem.Init;
        effect_contrast = FindObjectOfType<VHSeffect>();

        // get components
        _button = new Button[2] { GameObject.Find("DECISION_OBJ/Button_Left").GetComponent<Button>(), GameObject.Find("DECISION_OBJ/Button_Right").GetComponent<Button>() };
        // Like _button, each of these arrays holds the left option at index 0 and the right at 1.
        // Each path must exist in the scene, or GetComponent is called on null and throws.
        imagesSprite = new Image[2] { GameObject.Find("DECISION_OBJ/Button_Left/_image").GetComponent<Image>(), GameObject.Find("DECISION_OBJ/Button_Right/_image").GetComponent<Image>() };
        _choiceText = new Text[2] { GameObject.Find("DECISION_OBJ/Text0").GetComponent<Text>(), GameObject.Find("DECISION_OBJ/Text1").GetComponent<Text>() };
        _staticBackground = new RawImage[2] { GameObject.Find("DECISION_OBJ/Button_Left/_background").GetComponent<RawImage>(), GameObject.Find("DECISION_OBJ/Button_Right/_background").GetComponent<RawImage>() };
        _blackBox = GameObject.Find("DECISION_OBJ/_blackBox").GetComponent<RawImage>();

        // the buttons' handlers
        _button[0].onClick.AddListener(ChoiceLEFT);
        _button[1].onClick.AddListener(ChoiceRIGHT);
        AddHover(_button[0], TextLEFT);
        AddHover(_button[1], TextRIGHT);

        // disable this canvas
        GetComponent<Canvas>().enabled = false;
        // The canvas and Update stay off until Choice turns them on.
        enabled = false;
        isMakingChoice = false;
    }

    // pointer enter shows the option's text, pointer exit fades it
    void AddHover(Button button, UnityEngine.Events.UnityAction show)
    {
        // The button must already carry an EventTrigger. Update later calls that trigger directly
        // to fake hovering.
        EventTrigger trigger = button.GetComponent<EventTrigger>();
        EventTrigger.Entry enter = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
        enter.callback.AddListener(data => show());
        EventTrigger.Entry exit = new EventTrigger.Entry { eventID = EventTriggerType.PointerExit };
        exit.callback.AddListener(data => TextFADE());
        trigger.triggers.Add(enter);
        trigger.triggers.Add(exit);
    }

    /// <summary>
    /// Runs only while a choice is open, even though Time.timeScale is 0 then. Each frame, both
    /// static textures jump to a random UV offset between 0 and 50 at a 1×1 size.
    /// </summary>
    void Update()
    {
        // check if we're in a choice
        if (!_inChoice) return;

        // update backgrounds
        _staticBackground[0].uvRect = new Rect(new Vector2(Random.Range(0f, 50f), Random.Range(0f, 50f)), new Vector2(1f, 1f));
        _staticBackground[1].uvRect = new Rect(new Vector2(Random.Range(0f, 50f), Random.Range(0f, 50f)), new Vector2(1f, 1f));

        // if button down is pressed, invoke onClick event
        if (InputOperator.Input.buttonDOWN.WasPressed)
        {
            // choiceSelected is -1 until the D-pad focuses an option, so the down button does
            // nothing before that.
            if (choiceSelected >= 0)
                _button[choiceSelected].onClick.Invoke();
        }
        // else if left/right, force hover on one of the options
        else if ((InputOperator.Input.dLeft.IsPressed && choiceSelected != 0))
        {
            // Both the EventTrigger (which runs TextLEFT or TextFADE) and the Button (its
            // highlight state) get the events, with the old option exited before the new one is
            // entered. The choiceSelected check stops a held direction from repeating this every
            // frame.
            PointerEventData _eventData = new PointerEventData(EventSystem.current);
            _button[1].GetComponent<EventTrigger>().OnPointerExit(_eventData);
            _button[0].GetComponent<EventTrigger>().OnPointerEnter(_eventData);
            _button[0].OnPointerEnter(_eventData);
            _button[1].OnPointerExit(_eventData);
            choiceSelected = 0;
        }
        else if ((InputOperator.Input.dRight.IsPressed && choiceSelected != 1))
        {
            PointerEventData _eventData = new PointerEventData(EventSystem.current);
            _button[0].GetComponent<EventTrigger>().OnPointerExit(_eventData);
            _button[1].GetComponent<EventTrigger>().OnPointerEnter(_eventData);
            _button[0].OnPointerExit(_eventData);
            _button[1].OnPointerEnter(_eventData);
            choiceSelected = 1;
        }
        // else if nothing is pressed, clear selection
        else if (!InputOperator.Input.dLeft && !InputOperator.Input.dRight && choiceSelected >= 0)
        {
            // Clearing waits until one text reaches full alpha, about 0.5 s after focus, so a
            // quick release still lets the text fade fully in before it fades out.
            if (_choiceText[0].color.a >= 1 || _choiceText[1].color.a >= 1)
            {
                PointerEventData _eventData = new PointerEventData(EventSystem.current);
                _button[0].GetComponent<EventTrigger>().OnPointerExit(_eventData);
                _button[1].GetComponent<EventTrigger>().OnPointerExit(_eventData);
                _button[0].OnPointerExit(_eventData);
                _button[1].OnPointerExit(_eventData);
                choiceSelected = -1;
            }
        }
    }

    // called after choiced left option made
    public void ChoiceLEFT()
    {
        // exit function if not in a choice
        if (!_inChoice) return;

        // Reached by a click or when Update invokes onClick. Time is restored before the option
        // coroutine starts, so timed waits inside it can progress.
        isMakingChoice = false;

        // resume the game
        Time.timeScale = 1f;

        // foce stop the decision making sfx
        AudioManager.SFX.Stop();

        // hide cursor
        CursorTest.HideCursor();

        // Zeroing the alphas directly means the next Choice opens with the texts and black box
        // hidden.
        _blackBox.color = Color.clear;
        _choiceText[0].color = new Color(1f, 1f, 1f, 0f);
        _choiceText[1].color = new Color(1f, 1f, 1f, 0f);
        _inChoice = false;

        ToggleDistortion(false);

        // disappear _images
        foreach (Image image in imagesSprite) { image.enabled = false; }

        // distappear _background images
        _staticBackground[0].enabled = false;
        _staticBackground[1].enabled = false;

        // distpappear gui instruction on how to navigate
        _gui._vhsEffect.enabled = false;
        _gui._postProcessEffect.enabled = false;

        // disable interactivity
        foreach (Button _b in _button) _b.interactable = false;

        // start decision made coroutine of left option
        StartCoroutine(_choicesFunctions[0]);

        // disable this canvas
        GetComponent<Canvas>().enabled = false;
        enabled = false;
    }

    // function is same as above but for the right option
    public void ChoiceRIGHT()
    {
        // Same steps as ChoiceLEFT, with the first two swapped, then starts the right option's
        // coroutine.
        if (!_inChoice) return;

        // resume the game
        Time.timeScale = 1f;

        isMakingChoice = false;

        // stop the decision making sfx
        AudioManager.SFX.Stop();

        // cursor
        CursorTest.HideCursor();

        // choices
        _blackBox.color = Color.clear;
        _choiceText[0].color = new Color(1f, 1f, 1f, 0f);
        _choiceText[1].color = new Color(1f, 1f, 1f, 0f);
        _inChoice = false;

        ToggleDistortion(false);

        // images
        foreach (Image image in imagesSprite) { image.enabled = false; }

        // background images
        _staticBackground[0].enabled = false;
        _staticBackground[1].enabled = false;

        // instruction
        _gui._vhsEffect.enabled = false;
        _gui._postProcessEffect.enabled = false;

        // interactive things
        foreach (Button _b in _button) _b.interactable = false;

        // run 
        StartCoroutine(_choicesFunctions[1]);

        // disable this canvas
        GetComponent<Canvas>().enabled = false;
        enabled = false;
    }

    // toggle vhs distortions
    void ToggleDistortion(bool toggle)
    {
        // VHSeffect saturation
        float _amount = 1f;
        // With VHS_saturation on, saturation is 1 during the choice and 0.8 after it; with it off,
        // saturation stays 1. Distortion is 2.5 during the choice and 0 after.
        if (Game.VHS_saturation)
        {
            _amount = toggle ? 1f : 0.8f;
        }
        effect_contrast.saturation = _amount;

        // bad vhsdistortion
        _gui._postProcessEffect.distortion = toggle ? 2.5f : 0f;
    }

    // toggle text visibilty only (not buttons)
    public void TextLEFT()
    {
        // ignoretimescale keeps the fades running while Time.timeScale is 0. Only tweens on the
        // left text are stopped before the new fades start.
        if (!_inChoice) return;

        iTween.Stop(_choiceText[0].gameObject);
        iTween.FadeTo(_choiceText[0].gameObject, iTween.Hash("name", "textLeft", "alpha", 1f, "time", 0.5f, "ignoretimescale", true));
        iTween.FadeTo(_choiceText[1].gameObject, iTween.Hash("name", "textRight", "alpha", 0f, "time", 0.5f, "ignoretimescale", true));
        iTween.FadeTo(_blackBox.gameObject, iTween.Hash("name", "textLeft", "alpha", 1f, "time", 0.5f, "ignoretimescale", true));
    }

    public void TextRIGHT()
    {
        if (!_inChoice) return;
        iTween.Stop(_choiceText[1].gameObject);
        iTween.FadeTo(_choiceText[0].gameObject, iTween.Hash("name", "textLeft", "alpha", 0f, "time", 0.5f, "ignoretimescale", true));
        iTween.FadeTo(_choiceText[1].gameObject, iTween.Hash("name", "textRight", "alpha", 1f, "time", 0.5f, "ignoretimescale", true));
        iTween.FadeTo(_blackBox.gameObject, iTween.Hash("name", "textRight", "alpha", 1f, "time", 0.5f, "ignoretimescale", true));
    }

    /// <summary>
    /// Has no _inChoice check, so a pointer exit fades the texts even when no choice is open.
    /// </summary>
    public void TextFADE()
    {
        iTween.Stop(_choiceText[0].gameObject);
        iTween.Stop(_choiceText[1].gameObject);
        iTween.Stop(_blackBox.gameObject);
        iTween.FadeTo(_choiceText[0].gameObject, iTween.Hash("alpha", 0f, "time", 0.5f, "ignoretimescale", true));
        iTween.FadeTo(_choiceText[1].gameObject, iTween.Hash("alpha", 0f, "time", 0.5f, "ignoretimescale", true));
        iTween.FadeTo(_blackBox.gameObject, iTween.Hash("alpha", 0f, "time", 0.5f, "ignoretimescale", true));
    }

    /// <summary>
    /// _img and _text need at least two entries, and _functions needs two coroutines: index 0 runs
    /// for left, 1 for right. Pass new enumerators each call, because one that has already run to
    /// its end has nothing left to run.
    /// </summary>
    public void Choice(Sprite[] _img, string[] _text, IEnumerator[] _functions)
    {
        // play sfx
        AudioManager.SFX.PlayOneShot(AudioManager.SFX_DecisionTime);

        // pause the game
        Time.timeScale = 0f;

        // enable our canvas
        GetComponent<Canvas>().enabled = true;
        enabled = true;
        _inChoice = true;

        isMakingChoice = true;

        CursorTest.HideCursor();

        // Set after HideCursor, so the cursor is unlocked and visible for the whole choice; the
        // choice handlers hide it again.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        // distortion effect
        _gui._vhsEffect.enabled = true;
        _gui._postProcessEffect.enabled = true;

        // _images
        foreach (Image image in imagesSprite) { image.enabled = true; }

        // _background
        _staticBackground[0].enabled = true;
        _staticBackground[1].enabled = true;

        // update button/text sprites
        for (int i = 0; i < _button.Length; i++)
        {
            imagesSprite[i].sprite = _img[i];
            _button[i].interactable = true;
            _choiceText[i].text = _text[i];
        }

        // make game look bad :)
        ToggleDistortion(true);

        // save the functions
        _choicesFunctions = _functions;
    }
}
