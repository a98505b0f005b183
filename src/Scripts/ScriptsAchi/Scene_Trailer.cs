/*
 * Plays an interactive, VHS-styled video sequence with checkpoints. Start_Scene runs Scene_Play,
 * which hides the other canvases, plays tape sounds and a flickering line overlay, then resumes
 * from the stored checkpoint. Checkpoint0 plays the main movie with a brief clickable prompt;
 * winning it moves to Checkpoint1, which plays a second movie and then offers two choices with
 * their own movies. Update handles choice navigation and, while _power is set, the rewind,
 * fast-forward, pause and quit controls. END restores the menu, unlocks an achievement only after
 * a choice movie finishes, and resets the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using SaveNamespace;

public class Scene_Trailer : MonoBehaviour
{
    /// <summary>
    /// Gates the playback controls in Update; each checkpoint sets it once its movie starts.
    /// </summary>
    bool _power;
    float selectTime;
    /// <summary>
    /// Highlighted choice for controller navigation: 0 or 1, or -1 for none.
    /// </summary>
    int choiceSelected = -1;

    ShowcaseOperator showcase;
    GUIsystem _gui;

    public Image QTE;
    public RawImage _vhsLine;
    public VideoPlayer THEATRE;
    public VideoClip _primaryMovie;
    public VideoClip _startMovie;
    public Button _choiceImg1;
    public Button _choiceImg2;
    public VideoClip _choice1;
    public VideoClip _choice2;

    /// <summary>
    /// Read by Scene_Play, so a rewind resumes at the QTE result instead of at the start.
    /// </summary>
    int _checkpoint;

    void Awake()
    {
        QTE.GetComponent<Button>().onClick.AddListener(WonTheQTE);
        _choiceImg1.onClick.AddListener(Choice1_SELECT);
        _choiceImg2.onClick.AddListener(Choice2_SELECT);
    }

    void VHSLine()
    {
        // A random horizontal offset and a small vertical one, reapplied every 0.015 s by
        // InvokeRepeating, make the overlay line jitter.
        _vhsLine.uvRect = new Rect(new Vector2(Random.Range(0f, 50f), Random.Range(0, 0.1f)), new Vector2(1.5f, 1));
    }
    void ChangeToMovie(VideoClip mov)
    {
        THEATRE.Stop();
        THEATRE.clip = mov;
        THEATRE.Play();
    }

    public void Start_Scene()
    {
        Time.timeScale = 1f;
        StartCoroutine(Scene_Play());
    }
    IEnumerator Checkpoint0()
    {
        ChangeToMovie(_primaryMovie);
        _power = true;
        THEATRE.enabled = true;

        // WaitForSeconds follows Time.timeScale, which Update also copies into playbackSpeed.
        // These waits therefore stay in step with the video under fast-forward and pause.
        yield return new WaitForSeconds(110f);
        QTE.enabled = true;

        yield return new WaitForSeconds(4f);
        QTE.enabled = false;

        // The prompt shows from 110 s to 114 s. The remaining wait is the clip length minus those
        // 114 s, after which the scene ends without the achievement.
        yield return new WaitForSeconds((float)_primaryMovie.length - 114f);
        Debug.Log("done0");
        END(false);
    }
    public void WonTheQTE()
    {
        _checkpoint = 1;

        QTE.enabled = false;

        // Stopping all coroutines cancels Checkpoint0, so its END(false) never runs.
        StopAllCoroutines();
        StartCoroutine(Checkpoint1());
    }
    IEnumerator Checkpoint1()
    {
        yield return new WaitForSeconds(.35f);

        ChangeToMovie(_startMovie);
        _power = true;
        THEATRE.enabled = true;

        // Fifteen seconds before the clip ends, playback is forced back to normal speed and _power
        // is cleared, so the player can no longer skip or pause. The choices unlock 3 seconds
        // later.
        yield return new WaitForSeconds((float)_startMovie.length - 15);

        if (_gui.VHS_state != GUIsystem.VHS.PLAY) _gui.VHS_state = GUIsystem.VHS.PLAY;
        Time.timeScale = 1f;
        _gui._vhsEffect.staticMagnetude = 0;
        _gui._vhsEffect.enabled = _gui._postProcessEffect.enabled = false;
        THEATRE.playbackSpeed = 1;
        THEATRE.isLooping = false;
        _power = false;

        yield return new WaitForSeconds(3f);

        _choiceImg1.interactable = true;
        _choiceImg2.interactable = true;

        yield return new WaitForSeconds(15f - 2f);
        Debug.Log("done1");
    }
    public void Choice1_SELECT()
    {
        // Both buttons are disabled at once so only the first pick counts, and the running
        // checkpoint coroutine is stopped.
        _choiceImg1.interactable = false;
        _choiceImg2.interactable = false;
        StopAllCoroutines();
        StartCoroutine("Checkpoint_CHOICE1");
    }
    public void Choice2_SELECT()
    {
        _choiceImg1.interactable = false;
        _choiceImg2.interactable = false;
        StopAllCoroutines();
        StartCoroutine("Checkpoint_CHOICE2");
    }
    IEnumerator Checkpoint_CHOICE1()
    {
        yield return new WaitForSeconds(.35f);

        ChangeToMovie(_choice1);
        _power = true;
        THEATRE.enabled = true;

        yield return new WaitForSeconds((float)_choice1.length);
        Debug.Log("done_choice1");

        END(true);
    }
    void END(bool finish)
    {
        if (finish)
        {
            AchievementManager.AchievementUnlock(AchievementManager.Achievement.ALMOST_LIKE_DLC, true);
        }

        showcase.CanvasesToggle(true);

        _gui._vhsEffect.staticMagnetude = 0;
        _gui._vhsEffect.enabled = _gui._postProcessEffect.enabled = false;
        QTE.enabled = false;
        _choiceImg1.interactable = false;
        _choiceImg2.interactable = false;
        THEATRE.enabled = false;
        THEATRE.isLooping = false;
        _power = false;
        THEATRE.Stop();
        // Calls RESET_GAME on the scene's MainMenu after the view is restored. Stopping coroutines
        // and cancelling VHSLine ends any remaining timers and the overlay jitter.
        Object.FindObjectOfType<MainMenu>().RESET_GAME();
        StopAllCoroutines();
        CancelInvoke("VHSLine");
    }
    IEnumerator Checkpoint_CHOICE2()
    {
        yield return new WaitForSeconds(.35f);
        ChangeToMovie(_choice2);
        _power = true;
        THEATRE.enabled = true;

        yield return new WaitForSeconds((float)_choice2.length);
        Debug.Log("done_choice2");

        END(true);
    }

    IEnumerator Scene_Play()
    {
        showcase = Object.FindObjectOfType<ShowcaseOperator>();
        _gui = GUIsystem.Init;

        _gui._vhsEffect.staticMagnetude = 0;
        _gui._vhsEffect.enabled = _gui._postProcessEffect.enabled = false;
        showcase.CanvasesToggle(false);
        QTE.enabled = false;
        _choiceImg1.interactable = false;
        _choiceImg2.interactable = false;
        THEATRE.Stop();

        // Each wait uses scaled time, which Start_Scene and the rewind path set to 1 before this
        // runs.
        yield return new WaitForSeconds(.25f);
        AudioManager.SFX.PlayOneShot(AudioManager.SFX_TapeInsert);
        CancelInvoke("VHSLine");
        InvokeRepeating("VHSLine", .015f, .015f);

        yield return new WaitForSeconds(Random.Range(1f, 3f));
        AudioManager.SFX.PlayOneShot(AudioManager.SFX_Startup);
        yield return new WaitForSeconds(.15f);
        _vhsLine.enabled = true;

        yield return new WaitForSeconds(.15f);
        THEATRE.enabled = true;

        yield return new WaitForSeconds(.35f);
        _vhsLine.enabled = false;

        yield return new WaitForSeconds(.35f);

        // Any other checkpoint value starts nothing.
        switch (_checkpoint)
        {
            case 0:
                StartCoroutine(Checkpoint0());
                break;

            case 1:
                StartCoroutine(Checkpoint1());
                break;
        }
    }
    public void Update()
    {
        if (_choiceImg1.interactable)
        {
            if (InputOperator.Input.buttonDOWN.WasPressed)
            {
                if (choiceSelected == 0)
                {
                    _choiceImg1.onClick.Invoke();
                }
                else if (choiceSelected == 1)
                {
                    _choiceImg2.onClick.Invoke();
                }
            }

            // Holding left or right highlights a button by sending synthetic pointer enter and
            // exit events. Confirming with buttonDOWN invokes the highlighted button's onClick.
            if (InputOperator.Input.dLeft.IsPressed && choiceSelected != 0)
            {
                PointerEventData empty = new PointerEventData(EventSystem.current);
                _choiceImg1.OnPointerEnter(empty);
                _choiceImg2.OnPointerExit(empty);
                choiceSelected = 0;
                selectTime = Time.time;
            }
            else if (InputOperator.Input.dRight.IsPressed && choiceSelected != 1)
            {
                PointerEventData empty = new PointerEventData(EventSystem.current);
                _choiceImg1.OnPointerExit(empty);
                _choiceImg2.OnPointerEnter(empty);
                choiceSelected = 1;
                selectTime = Time.time;
            }
            else if (InputOperator.Input.dLeft.IsPressed == false && InputOperator.Input.dRight.IsPressed == false
                    && choiceSelected >= 0 && Time.time >= selectTime + 1f)
            {
                PointerEventData empty = new PointerEventData(EventSystem.current);
                _choiceImg1.OnPointerExit(empty);
                _choiceImg2.OnPointerExit(empty);
                choiceSelected = -1;
            }
        }

        if (_power == false) return;
        THEATRE.playbackSpeed = Time.timeScale;

        if (InputOperator.Input.lToggle.WasPressed)
        {
            StopAllCoroutines();
            // Rewind restarts the tape sequence from the stored checkpoint; the controls stay off
            // until that checkpoint sets _power again.
            StartCoroutine(Scene_Play());
            _power = false;
            Time.timeScale = 1;
        }

        if (InputOperator.Input.rToggle.WasPressed)
        {
            // Toggles fast-forward at five times speed. From pause this branch also goes to
            // fast-forward, because it only checks for FASTFORWARD.
            if (_gui.VHS_state == GUIsystem.VHS.FASTFORWARD)
            {
                Time.timeScale = 1;
                _gui.VHS_state = GUIsystem.VHS.PLAY;
                _gui._vhsEffect.enabled = _gui._postProcessEffect.enabled = false;
                THEATRE.Play();
            }
            else
            {
                Time.timeScale = 5;
                _gui.VHS_state = GUIsystem.VHS.FASTFORWARD;
                _gui._vhsEffect.staticMagnetude = 5;
                _gui._vhsEffect.enabled = _gui._postProcessEffect.enabled = true;
                THEATRE.Play();
            }

        }
        if (InputOperator.Input.pause.WasPressed)
        {
            // Pausing sets timeScale to 0, which also freezes the checkpoint waits. Pressing pause
            // during fast-forward returns to normal play instead of pausing.
            if (_gui.VHS_state == GUIsystem.VHS.PLAY)
            {
                Time.timeScale = 0;
                _gui.VHS_state = GUIsystem.VHS.PAUSE;
                _gui._vhsEffect.staticMagnetude = 2.5f;
                _gui._vhsEffect.enabled = true;
                _gui._postProcessEffect.enabled = false;
                THEATRE.Pause();
            }
            else
            {
                Time.timeScale = 1;
                _gui.VHS_state = GUIsystem.VHS.PLAY;
                _gui._vhsEffect.staticMagnetude = 0f;
                _gui._vhsEffect.enabled = _gui._postProcessEffect.enabled = false;
                THEATRE.Play();
            }
        }

        // buttonRIGHT quits the scene without the achievement.
        if (InputOperator.Input.buttonRIGHT.WasPressed)
        {
            END(false);
        }
    }
}
