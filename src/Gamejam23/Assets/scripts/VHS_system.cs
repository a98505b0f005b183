/*
 * Base behaviour for scenes that play video clips through a simulated VHS player. Awake finds the
 * player, overlay, line and text objects by name and applies the saved brightness, volume and
 * language. Update reads input and routes it to Play (a pause/resume toggle), FastForward and
 * Rewind. These update _gui.VHS_state, Time.timeScale, the hum audio, the image effects and the
 * on-screen label. Subclasses swap clips with ChangeToMovie and gate the controls through _power
 * and currentMOVIE. The focus and pause callbacks force playback into the paused state.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VHS_system : MonoBehaviour {
    public enum EffectType { NONE, SMALL, MEDIUM, STRONG, VERY_STRONG }
    [HideInInspector]
    public bool _power;
    [HideInInspector]
    public GUIsystem _gui;
    public int currentLanguage;
    /// <summary>
    /// Time.time at the moment of pausing, compared in CheckForToiletAchievement.
    /// </summary>
    float timebeforepause;
    /// <summary>
    /// Counts the once-per-second toilet-break checks; every state change resets it to 0.
    /// </summary>
    int times_waited;
    bool checkingToiletBreak;
    [SerializeField] VideoClip[] _movieOverlay;
    VideoPlayer _movieObject;
    RawImage _vhsLine;
    protected RawImage _blueScreen;
    Text _textVHS;
    AudioSource _HumSource;
    protected VideoPlayer THEATRE;
    /// <summary>
    /// Clip under player control; while null, Update skips play/pause/fast-forward, and Play
    /// switches state without resuming the theatre.
    /// </summary>
    protected VideoClip currentMOVIE;
    protected AudioHighPassFilter HighPassFilter;
    protected QTE _qte;
    protected DecisionManager _decisionManager;
    /// <summary>
    /// Static, so the count carries across scene loads; from the third notification on, an empty
    /// string is shown instead of the message.
    /// </summary>
    static int saveNotificationCount = 0;
    protected void SAVE_GUI() {
        string _string = currentLanguage == 0 ? "Progress saved" : "Postęp został zapisany";
        saveNotificationCount++;
        _gui.Display(saveNotificationCount >= 3 ? string.Empty : _string, _gui.defaultSprite(0), 3);
    }
    void Awake() {
        // Reading order matters: the objects looked up below must exist by these exact names and
        // paths in every scene using this class.
        Game.allowedPause = false;
        _gui = GUIsystem.Init;
        _gui._vhsEffect.ApplyConfigurations();
        Resources.UnloadUnusedAssets();
        THEATRE = GameObject.Find("_movie_theatre").GetComponent<VideoPlayer>();
        HighPassFilter = THEATRE.GetComponent<AudioHighPassFilter>();
        _movieObject = GameObject.Find("_movieOverlay").GetComponent<VideoPlayer>();
        _vhsLine = GameObject.Find("_vhsLine_effect").GetComponent<RawImage>();
        _blueScreen = GameObject.Find("TV_blueScreen").GetComponent<RawImage>();
        _textVHS = GameObject.Find("GUI/VHS_state").GetComponent<Text>();
        _HumSource = GameObject.Find("HUM_AUDIO").GetComponent<AudioSource>();
        if (FindObjectOfType<QTE>() != null) {
            _qte = FindObjectOfType<QTE>();
        }
        if (FindObjectOfType<DecisionManager>() != null) {
            _decisionManager = FindObjectOfType<DecisionManager>();
        }
        // Brightness setting maps linearly, e.g. a stored value of 2 gives 0.6 + 2 × 0.2 = 1.0.
        FindObjectOfType<GammaCorrectionEffect>().brightnessAmount = 0.6f + (PlayerPrefs.GetInt("_brightness") * 0.2f);
        int volume = PlayerPrefs.GetInt("_volume");
        // Volume is stored as 0–10, so a stored 7 gives a listener volume of 0.7.
        AudioListener.volume = volume / 10F;
        ChangeOverlay();
        currentLanguage = PlayerPrefs.GetInt("__Language");
        StartCoroutine(TimerAddFunction());
        // Time scale is global and can be left at 0, 5 or 10 by pause or fast-forward in the
        // previous scene, so it is reset here.
        Time.timeScale = 1;
    }
    /// <summary>
    /// Adds to the game timer once per real-time second, unaffected by pause or fast-forward; the
    /// loop never ends on its own and stops only with this behaviour.
    /// </summary>
    IEnumerator TimerAddFunction() {
        bool isFalse = false;
        Game.TimerGet();
        while (!isFalse) {
            yield return new WaitForSecondsRealtime(1);
            Game.TimerAdd();
        }
    }
    /// <summary>
    /// Picks a random overlay clip and reschedules itself 1–10 seconds later; the chain stops as
    /// soon as Game.VHS_layer is false.
    /// </summary>
    void ChangeOverlay() {
        if (!Game.VHS_layer) {
            return;
        }
        _movieObject.clip = _movieOverlay[Random.Range(0, _movieOverlay.Length)];
        this.InvokeUnscaled("ChangeOverlay", Random.Range(1F, 10F));
    }
    /// <summary>
    /// Each level overwrites most effect fields, but in MEDIUM, STRONG and VERY_STRONG
    /// staticMagnetude changes only on a 20% roll and otherwise keeps its earlier value.
    /// </summary>
    protected void Effect(EffectType _type) {
        _gui._vhsEffect.ShuffleNoise();
        switch (_type) {
            case EffectType.NONE:
                _gui._vhsEffect.staticMagnetude = 0;
                _gui._vhsEffect.alpha = 0;
                _gui._vhsEffect.enabled = false;
                _gui._postProcessEffect.enabled = false;
                _gui._vhsEffect.scrollYMask = false;
                _gui._postProcessEffect.distortion = 0;
                break;
            case EffectType.SMALL:
                _gui._vhsEffect.staticMagnetude = 4;
                _gui._vhsEffect.alpha = Random.Range(0.1F, 0.5F);
                _gui._vhsEffect.intensity = Random.Range(0.25F, 0.75F);
                _gui._vhsEffect.staticMaskY = Random.Range(-1F, 1F);
                _gui._vhsEffect.scrollYMask = Random.value > 0.75F ? true : false;
                _gui._vhsEffect.enabled = true;
                _gui._postProcessEffect.enabled = true;
                if (Random.value > 0.9F) {
                    _gui._postProcessEffect.distortion = 0.15F;
                } else {
                    _gui._postProcessEffect.distortion = 0;
                }
                break;
            case EffectType.MEDIUM:
                if (Random.value > 0.8F)
                    _gui._vhsEffect.staticMagnetude = 7.5F;
                _gui._vhsEffect.enabled = true;
                _gui._postProcessEffect.enabled = false;
                _gui._vhsEffect.alpha = 0.35F;
                _gui._vhsEffect.intensity = 0.65F;
                _gui._vhsEffect.staticMaskY = Random.Range(-1F, 1F);
                _gui._vhsEffect.scrollYMask = true;
                if (Random.value > 0.9F) {
                    _gui._postProcessEffect.distortion = 0.5F;
                } else {
                    _gui._postProcessEffect.distortion = 0.25F;
                }
                break;
            case EffectType.STRONG:
                if (Random.value > 0.8F)
                    _gui._vhsEffect.staticMagnetude = 10F;
                _gui._vhsEffect.enabled = true;
                _gui._postProcessEffect.enabled = true;
                _gui._postProcessEffect.distortion = 1;
                _gui._vhsEffect.alpha = 1;
                _gui._vhsEffect.intensity = Random.Range(0.45F, 0.9F);
                _gui._vhsEffect.staticMaskY = Random.Range(-1F, 1F);
                _gui._vhsEffect.scrollYMask = true;
                break;
            case EffectType.VERY_STRONG:
                if (Random.value > 0.8F)
                    _gui._vhsEffect.staticMagnetude = 10F;
                _gui._vhsEffect.enabled = true;
                _gui._postProcessEffect.enabled = true;
                _gui._postProcessEffect.distortion = 2;
                _gui._vhsEffect.alpha = 1;
                _gui._vhsEffect.intensity = 0.25F;
                _gui._vhsEffect.staticMaskY = Random.Range(-1F, 1F);
                _gui._vhsEffect.scrollYMask = true;
                break;
        }
    }
    protected void Rewind() {
        AudioManager.SFX.PlayOneShot(AudioManager.SFX_Click);
        HighPassFilter.enabled = false;
        Effect(EffectType.VERY_STRONG);

        _HumSource.clip = AudioManager.SFX_FastforwardHum;
        _HumSource.Play();
        _textVHS.text = "REWIND <<";
        times_waited = 0;
        checkingToiletBreak = false;
        Time.timeScale = 1;
        _power = false;
        // Reloading the active scene by its build index restarts it from its own Start; the state
        // resets above keep the reload from starting paused or sped up.
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
    }
    void Pause_event() {
        Effect(EffectType.SMALL);
        _gui.VHS_state = GUIsystem.VHS.PAUSE;
        _HumSource.clip = AudioManager.SFX_NormalHum;
        _HumSource.Play();
        _textVHS.text = "PAUSE =";
        // Time scale 0 freezes scaled waits in scene coroutines until Play_event restores it to 1.
        Time.timeScale = 0;
        timebeforepause = Time.time;
        times_waited = 0;
        // Ordinary Invoke waits in scaled time and would not fire while the time scale is 0, hence
        // the unscaled scheduling.
        this.InvokeUnscaled("CheckForToiletAchievement", 1.0F);
        checkingToiletBreak = true;
    }
    void Play_event() {
        Effect(EffectType.NONE);
        _gui.VHS_state = GUIsystem.VHS.PLAY;
        _HumSource.Stop();
        _textVHS.text = "PLAY >";
        Invoke("RemoveText", 1.5F);
        times_waited = 0;
        checkingToiletBreak = false;
        Time.timeScale = 1;
    }
    protected virtual void OnPause_event(bool toggle) {

    }
    /// <summary>
    /// Toggles: it resumes when the state is not PLAY or an interactive scene is active, and pauses
    /// otherwise. For example, from FASTFORWARD it resumes at speed 1, and from PLAY it pauses.
    /// </summary>
    public void Play() {
        if (_gui.VHS_state != GUIsystem.VHS.PLAY || (FindObjectOfType<InteractiveScene>() != null && FindObjectOfType<InteractiveScene>()._interactable)) {
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_Unclick);
            HighPassFilter.enabled = false;
            Play_event();
            THEATRE.playbackSpeed = 1;
            // Without a current clip only the state, sounds and label switch to PLAY; the theatre
            // is not resumed.
            if (currentMOVIE == null) {
                return;
            }
            THEATRE.Play();
            OnPause_event(false);
            PauseMenu.main.PauseToggle(false);
        }
        else {
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_Click);
            HighPassFilter.enabled = false;
            Pause_event();
            THEATRE.playbackSpeed = 0;
            THEATRE.Pause();
            OnPause_event(true);
        }
    }
    /// <summary>
    /// Alternates between two speeds: any state other than FASTFORWARD goes to 5×, and FASTFORWARD
    /// goes to 10×. A third press returns to 5×. Time.timeScale is raised too, so scene
    /// WaitForSeconds delays shrink by the same factor.
    /// </summary>
    protected void FastForward() {
        if (_gui.VHS_state != GUIsystem.VHS.FASTFORWARD) {
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_Click);
            HighPassFilter.enabled = true;
            Effect(EffectType.STRONG);
            _gui.VHS_state = GUIsystem.VHS.FASTFORWARD;

            _HumSource.clip = AudioManager.SFX_FastforwardHum;
            _HumSource.Play();

            _textVHS.text = "FASTFORWARD >>";
            times_waited = 0;
            checkingToiletBreak = false;
            Time.timeScale = 5;
            
            THEATRE.playbackSpeed = 5;
            THEATRE.Play();
        } else if (_gui.VHS_state != GUIsystem.VHS.FASTFORWARD2) {
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_Click);
            HighPassFilter.enabled = true;
            Effect(EffectType.STRONG);
            _gui.VHS_state = GUIsystem.VHS.FASTFORWARD2;

            _HumSource.clip = AudioManager.SFX_FastforwardHum;
            _HumSource.Play();

            _textVHS.text = "FASTFORWARD >>>";
            times_waited = 0;
            checkingToiletBreak = false;
            Time.timeScale = 10;

            THEATRE.playbackSpeed = 10;
            THEATRE.Play();
        }
    }
    /// <summary>
    /// Polls once per second while paused. times_waited rises by one per poll, so after about 61
    /// polls the condition fails and the achievement unlocks, unless an unpause cleared
    /// checkingToiletBreak first.
    /// </summary>
    void CheckForToiletAchievement() {
        if (!checkingToiletBreak) {
            return;
        }
        if (timebeforepause - Time.time >= -60 && times_waited <= 60) {
            this.InvokeUnscaled("CheckForToiletAchievement", 1.0F);
            times_waited++;
        }
        else {
            AchievementManager.AchievementUnlock(AchievementManager.Achievement.TOILET_BREAK, true);
        }
    }
    /// <summary>
    /// Sets the label and cancels any pending RemoveText so the new text is not cleared 1.5 seconds
    /// later.
    /// </summary>
    void Text(string _string) {
        _textVHS.text = _string;
        if (IsInvoking("RemoveText")) {
            CancelInvoke("RemoveText");
        }
    }
    void RemoveText() {
        // Persistent labels for fast-forward and pause stay on screen; only the transient PLAY
        // label is cleared.
        if (_gui.VHS_state != GUIsystem.VHS.FASTFORWARD && _gui.VHS_state != GUIsystem.VHS.FASTFORWARD2 && _gui.VHS_state != GUIsystem.VHS.PAUSE) {
            _textVHS.text = string.Empty;
        }
    }
    protected void VHSLineStart() {
        // Places the tracking line at a random height between -3.5 and 3.5, then jitters its
        // texture offset every 0.015 seconds until VHSLineCancel.
        _vhsLine.rectTransform.localPosition = new Vector3(0, Random.Range(-3.5F, 3.5F));
        InvokeRepeating("VHSLine", 0.015F, 0.015F);
        _vhsLine.enabled = true;
    }
    protected void VHSLineCancel() {
        CancelInvoke("VHSLine");
        _vhsLine.enabled = false;
    }
    void VHSLine() {
        _vhsLine.uvRect = new Rect(new Vector2(Random.Range(0F, 50F), Random.Range(0F, 0.1F)), new Vector2(1.5F, 1));
    }
    protected void Save(int i) {
        // The notification shows only when the stored checkpoint differs from i and i is at least
        // 2, so re-entering the same checkpoint after a rewind stays silent.
        if (!SaveState(i) && i >= 2) {
            SAVE_GUI();
        }
        Game.TimerSave();
        Game.SaveCheckpoint(i);
    }
    protected bool SaveState(int i) { return Game.GetCheckpoint() == i; }
    protected void Update() {
        // When an interactive scene has a return target, the back-out input moves to that scene
        // and skips all VHS controls for this frame.
        if (_gui.VHS_state == GUIsystem.VHS.PLAY && !PauseMenu.main._interactable && InputOperator.Input.backout.WasPressed && InteractiveScene.main != null && InteractiveScene.main._interactable && InteractiveScene.main.returnScene >= 0) {
            Interaction_ForGamepad.cleanup();
            InteractiveScene.main._scene[InteractiveScene.main.returnScene].Init(InteractiveScene.main._scene, false);
            return;
        }

        // Rewind is checked before the currentMOVIE test, so it works with no clip loaded as long
        // as _power is on.
        if (InputOperator.Input.lToggle.WasPressed && !PauseMenu.main._interactable && _power) {
            Rewind();
        }
        if (currentMOVIE == null)
            return;
        
        if (!_power || PauseMenu.main._interactable)
            return;

        if (InputOperator.Input.pause.WasPressed && !Interaction_ForGamepad.isHighlighted()) {
            Play();
        }
        else if (InputOperator.Input.rToggle.WasPressed && !PauseMenu.main._interactable) {
            FastForward();
        }

        if (_gui.VHS_state == GUIsystem.VHS.PAUSE && !PauseMenu.main._interactable) {
            // While paused, a down press or left click is passed on to the gamepad interaction
            // handler.
            if (InputOperator.Input.buttonDOWN.WasPressed || Input.GetMouseButtonDown(0)) {
                Interaction_ForGamepad.Interact();
            }
        }
    }
    protected void ChangeToMovie(VideoClip mov) {
        currentMOVIE = mov;
        THEATRE.Stop();
        THEATRE.clip = mov;

        THEATRE.EnableAudioTrack(0, true);
        THEATRE.SetTargetAudioSource(0, THEATRE.gameObject.GetComponent<AudioSource>());
        THEATRE.Play();
    }
    /// <summary>
    /// True while the theatre plays or the player is paused, so WaitWhile(AudioIsDone) ends only
    /// when the clip has stopped without being paused.
    /// </summary>
    protected bool AudioIsDone() {
        return THEATRE.isPlaying || _gui.VHS_state == GUIsystem.VHS.PAUSE;
    }
    protected void SetScore(int _id) {

    }
    void OnApplicationFocus(bool hasFocus) {
        if (hasFocus == false && _power) {
            if (InteractiveScene.main == null || (InteractiveScene.main != null && InteractiveScene.main._interactable == false)) {
                // Two Play calls ensure a pause from any non-paused state: from FASTFORWARD the
                // first call resumes to PLAY and the second pauses; from PLAY the first call
                // already pauses and the second is skipped.
                if (_gui.VHS_state != GUIsystem.VHS.PAUSE && currentMOVIE != null) {
                    Play();
                    if (_gui.VHS_state != GUIsystem.VHS.PAUSE) {
                        Play();
                    }
                }
                // Clearing the clip locks transport controls until the handler runs again and
                // restores currentMOVIE from THEATRE.clip.
                currentMOVIE = null;
                return;
            }
        }
        if (THEATRE.clip != null)
            currentMOVIE = THEATRE.clip;
    }
    void OnApplicationPause(bool pauseStatus) {
        // Runs the same forced pause as the focus handler, triggered when the application reports
        // it is no longer paused.
        if (pauseStatus == false && _power) {
            if (InteractiveScene.main == null || (InteractiveScene.main != null && InteractiveScene.main._interactable == false)) {
                if (_gui.VHS_state != GUIsystem.VHS.PAUSE && currentMOVIE != null) {
                    Play();
                    if (_gui.VHS_state != GUIsystem.VHS.PAUSE) {
                        Play();
                    }
                }
                currentMOVIE = null;
                return;
            }
        }
        if (THEATRE.clip != null)
            currentMOVIE = THEATRE.clip;
    }
}
