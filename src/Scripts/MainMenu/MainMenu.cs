/*
 * Runs the main menu scene as a state machine. Awake loads stored settings from PlayerPrefs, fills
 * the three save-slot previews and starts WarningPlay. Update reads InputOperator's input each
 * frame: confirm goes to Submit, back goes to Cancel, and directions move the cursor for the
 * current State. Refresh then redraws the texts and tweens the highlighter and blue panel to
 * match. The normal path is WarningPlay, then Warning_End (SAVESLOT), then a chosen slot starts
 * IntroPlay, then Intro_End (MENU), from which Submit opens sub-screens or loads a scene.
 * _interactable gates all input except the cancel paths, _delay with an Invoke of re_enable limits
 * held directions to one step per half second, and option changes are written to PlayerPrefs as
 * soon as they are made.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Shadows UnityEngine.Input inside this class, so Update's Input.x reads InputOperator's data.
    /// That is why the Delete key check in SAVESLOT has to spell out UnityEngine.Input.
    /// </summary>
    static InputOperator.GameInputData Input { get { return InputOperator.Input; } }
    /// <summary>
    /// Static, so its value stays readable after a scene load. Awake and START clear it, and the
    /// stage navigator's backout button toggles it before loading a stage directly.
    /// </summary>
    public static bool collectorMode = false;
    /// <summary>
    /// Copied from the selected Stage's skipEndingSequence just before the stage navigator loads a
    /// scene. Cleared in Awake and START.
    /// </summary>
    public static bool skipEnding = false;
    /// <summary>
    /// Build index used by START and by the stage navigator. Intro_End recomputes it from the
    /// slot's checkpoint; a checkpoint outside every range leaves the previous value, which is 3 on
    /// a fresh load.
    /// </summary>
    private int SceneToLoad = 3;

    /// <summary>
    /// While false, Update only handles the cancel conditions and returns. It is set true by
    /// EnableInteractable (invoked 0.1 s after the warning or intro ends), by RESET_GAME, and when
    /// a showcase or movie closes.
    /// </summary>
    private bool _interactable = false;
    /// <summary>
    /// Read from the "__Language" key in TranslateShit. 1 selects the Polish strings and every
    /// other value falls back to English. It also indexes the _title and _description arrays of
    /// photo, movie and achievement data, so those arrays need an entry for each value used.
    /// </summary>
    private int currentLanguage = 0;
    /// <summary>
    /// Set when a held direction moves a cursor, which blocks further moves. re_enable clears it
    /// after 0.5 s, and releasing any d-pad direction clears it at once, so quick taps are not
    /// slowed while a held direction repeats twice per second.
    /// </summary>
    private bool _delay = false;

    /// <summary>
    /// Labels indexed by _brightness (0..4). Awake replaces them with the language's set, so they
    /// need five entries to match the clamp in Update.
    /// </summary>
    private string[] _brightnessSettings = new string[] { "VERY LOW", "LOW", "MEDIUM", "HIGH", "VERY HIGH" };

    /// <summary>
    /// Both come from the "game_beaten" save in Intro_End. stageSelection hides or shows menu entry
    /// 1, and extras_shown hides or shows entry 2.
    /// </summary>
    [SerializeField]
    private bool extras_shown = false, stageSelection = false;
    /// <summary>
    /// Each is true only when the matching ending save equals 1. They unlock extras entries 0
    /// (photos), 1 (movies), 2 (music) and 4 (plot); Refresh grays locked ones and Submit ignores
    /// them.
    /// </summary>
    [SerializeField]
    private bool showMusic, showPhotos, showMovies, showPlot;

    /// <summary>
    /// One cursor per list. ReCheck_menu wraps most of them; the ending list and save slot clamp or
    /// wrap in Update instead. _currentOptions and _currentOptionsExtra start on their second row.
    /// </summary>
    private int _currentMenu = 0, _currentOptions = 1, _currentOptionsExtra = 1, _currentExtras = 0, _currentEndingList = 0, _currentSaveSlot = 0, _currentStage = 0, _currentMinigame = 0;

    /// <summary>
    /// Update, Submit, Cancel and Refresh all switch on this value. NONE matches no input branch,
    /// so START and Quit set it to keep the menu inert while they fade out.
    /// </summary>
    private enum State
    {
        NONE = 0,
        INTRO_WARNING,
        INTRO_COMPANY,
        MENU,
        OPTIONS,
        OPTIONS_EXTRA,
        STAGE_NAVIGATOR,
        EXTRAS,
        EXTRAS_MOVIES,
        EXTRAS_MINIGAMES,
        EXTRAS_SOUNDTRACK,
        EXTRAS_ENDINGLIST,
        EXTRAS_ACHIEVEMENTS,
        GAMEPAD,
        SAVESLOT,
        SHOWCASE,
    }

    /// <summary>
    /// Remains NONE until WarningPlay sets INTRO_WARNING after its first one-second wait, so input
    /// does nothing during that second.
    /// </summary>
    private State _state = State.NONE;

    /// <summary>
    /// Looping background clip. RESET_GAME and the movie-closing branch of Cancel put it back on
    /// _movie.
    /// </summary>
    [SerializeField]
    private VideoClip defaultMovie;
    /// <summary>
    /// Background video player. START and Quit pause it and fade its targetCameraAlpha to zero;
    /// movie extras swap its clip.
    /// </summary>
    public VideoPlayer _movie;
    private GameObject _movieOBJ;

    /// <summary>
    /// Images animated by IntroPlay. The parent of _lanridor_logo[0] is destroyed when the intro
    /// ends or is skipped.
    /// </summary>
    [SerializeField]
    private Image[] _lanridor_text, _lanridor_logo;
    /// <summary>
    /// Title layers. Indices 0 and 3 get random uvRect offsets in TitleStaticAnimation, 0 to 2 are
    /// faded by IntroPlay, and the parent of [2] is destroyed at the end of the intro.
    /// </summary>
    [SerializeField]
    private RawImage[] _title_data;

    /// <summary>
    /// Its alpha is 1 only while STAGE_NAVIGATOR is active; Submit raises it and Cancel drops it.
    /// </summary>
    [SerializeField]
    private CanvasGroup stageCanvas;
    /// <summary>
    /// [0] is the heading and [1] the body. WarningPlay reuses [1] for a second message, and
    /// Warning_End destroys the parent of [0].
    /// </summary>
    [SerializeField]
    private Text[] _warningText;
    /// <summary>
    /// Found by name in Awake. It carries the hum loop and one-shot sounds, and during the
    /// soundtrack screen it also plays the selected track with pitch changes.
    /// </summary>
    [HideInInspector]
    public AudioSource _VHShum;
    [SerializeField]
    private AudioClip _VHSstatic, _titleStaticClip;
    /// <summary>
    /// Clips for the soundtrack player. Their count is part of _extrasChecked_total and sets the
    /// clamp range of _currentSoundtrack.
    /// </summary>
    [SerializeField]
    private AudioClip[] soundtracks;

    /// <summary>
    /// Found by name in Awake. Refresh tweens both to sit behind the active list.
    /// </summary>
    private RawImage _highlighter, _blueScreen;

    #region Menu Selectables
    /// <summary>
    /// Menu order is fixed by Submit: 0 plays or resumes, 1 opens the stage navigator, 2 opens
    /// extras, 3 opens options and 4 quits.
    /// </summary>
    [SerializeField]
    private Text[] selectableMenu;
    /// <summary>
    /// Submit treats the last entry as the gamepad panel and the one before it as the extra
    /// options. Refresh's highY table has six rows, so the list can have at most six entries.
    /// </summary>
    [SerializeField]
    private Text[] selectableOptions;
    [SerializeField]
    private Text[] selectableOptionsExtra;
    /// <summary>
    /// Value labels: [0] resolution, [1] fullscreen, [2] volume, [3] frame rate.
    /// </summary>
    [SerializeField]
    private Text[] Options_info;
    /// <summary>
    /// Value labels: [0] brightness, [1] VHS saturation, [2] VHS layer, [3] chromatic aberration.
    /// </summary>
    [SerializeField]
    private Text[] OptionsExtra_info;
    /// <summary>
    /// Index order matters to Submit: 0 photos, 1 movies, 2 soundtrack, 3 ending list, 4 plot, 5
    /// minigames, 6 achievements.
    /// </summary>
    [SerializeField]
    private Text[] selectableExtras;
    /// <summary>
    /// The selected index is added to 15 to get the minigame's build index.
    /// </summary>
    [SerializeField]
    private Text[] selectableMinigames;
    /// <summary>
    /// Each entry carries a Movie_Data component. Index 7 starts the trailer scene instead of a
    /// clip.
    /// </summary>
    public Text[] selectableMovies;
    /// <summary>
    /// [0] shows the play state marker, [1] the track number and name, [2] the playback time.
    /// </summary>
    [SerializeField]
    private Text[] selectableSoundtrack;
    /// <summary>
    /// Paired by index with the ten-entry ending arrays in Refresh and Submit, so it can hold at
    /// most ten entries.
    /// </summary>
    [SerializeField]
    private Text[] selectableEndingList;
    #endregion

    #region Save Slot
    [SerializeField]
    private Text[] selectableSaveSlot;
    /// <summary>
    /// Root of the slot UI. Children are found by path as "Slot{i}/_image",
    /// "Slot{i}/_checkpointText" and "_deleteText", so those names must stay as they are.
    /// </summary>
    [SerializeField]
    private Transform selectableSave;
    /// <summary>
    /// Indexed directly by checkpoint number, so it needs an entry for every checkpoint a slot can
    /// hold.
    /// </summary>
    [SerializeField]
    private Texture[] _saveImages;
    [SerializeField]
    private RawImage _saveHighlight;
    /// <summary>
    /// One noise image per slot. SaveStatic0..2 scroll them for slots that have no checkpoint.
    /// </summary>
    [SerializeField]
    private RawImage[] _staticSave;
    [SerializeField]
    private Texture _noSaveDataImage;
    #endregion

    #region Options
    /// <summary>
    /// Filled from Screen.resolutions in Awake. The options screen steps through it with clamping,
    /// not wrapping.
    /// </summary>
    private Resolution[] resolutions;
    /// <summary>
    /// _resolution indexes resolutions, _volume runs 0..10, _vSync indexes the five-entry rate
    /// table, and _brightness runs 0..4.
    /// </summary>
    private int _resolution = 0, _volume = 0, _vSync = 0, _brightness = 0;
    /// <summary>
    /// Cached copies of the fullscreen and VHS prefs. Apply_Fullscreen and Apply_VHSeffects reload
    /// them from PlayerPrefs.
    /// </summary>
    private bool _fullscreen, _VHSsaturation, _VHSlayer;
    private GammaCorrectionEffect _effect;
    private VHSeffect _staticEffect;
    private VHSPostProcessEffect _vhsEffect;

    private int _currentAchievement = 0;
    /// <summary>
    /// RawImages under "extraPanel_Achievements", each expected to carry an Achievement_Data
    /// component. Their order sets the grid navigation and the sprite order in
    /// AchievementManager._achImg.
    /// </summary>
    private RawImage[] achievements;
    /// <summary>
    /// [0] shows the title and [1] the description of the selected achievement.
    /// </summary>
    [SerializeField]
    private Text[] achievementDisplay  = new Text[2];

    private int _currentPhoto = 0;
    /// <summary>
    /// Photo_Data components under "PhotoData". Their order is the browsing order in the showcase.
    /// </summary>
    private Photo_Data[] photos;
    [HideInInspector]
    public int _currentMovies = 0;

    private int _currentSoundtrack = 0;
    /// <summary>
    /// Tracks the current player mode. It sets the marker text and decides whether a second L or R
    /// toggle press goes on to the next track.
    /// </summary>
    private Soundtrack_State soundtrackState = Soundtrack_State.PLAY;
    private enum Soundtrack_State
    {
        PLAY = 0,
        PAUSE,
        REWIND,
        FASTFORWARD
    }

    /// <summary>
    /// Its _state is something other than NONE while a photo, plot or movie viewer is open. Update
    /// lets the back button through in that case even while _interactable is false.
    /// </summary>
    [SerializeField]
    private ShowcaseOperator _showcaseOperator;

    /// <summary>
    /// Placeholder until Awake replaces it with photos + movies + soundtracks.
    /// </summary>
    private int _extrasChecked_total = 99;
    [SerializeField]
    CanvasGroup gamepad;
    [SerializeField]
    Text collectorModeText;

    /// <summary>
    /// Stage navigator entries, cycled with wrap-around by left and right.
    /// </summary>
    [SerializeField]
    Stage[] stages;
    /// <summary>
    /// checkpointToLoad is saved as the slot's checkpoint, and cameraPositionWhenSelected is the
    /// local x that StageParent slides to.
    /// </summary>
    [System.Serializable]
    struct Stage
    {
        public Image highlighter;
        public Text textToDisplay;
        public int checkpointToLoad;
        public float cameraPositionWhenSelected;
        public bool skipEndingSequence;
    }
    #endregion
    #region Extra Ending Check
    /// <summary>
    /// One 0/1 flag per item, set to 1 when the item is viewed. They are created in Awake, so
    /// counts start from zero each time this scene loads; CheckForAchievement_LAST sums them.
    /// </summary>
    private int[] _extrasPhotos_checked;
    private int[] _extrasMovies_checked;
    private int[] _extrasSoundtrack_checked;
    #endregion
    #region Start, Update
    /// <summary>
    /// Order matters here. The statics are reset and the remembered checkpoint restored first,
    /// TranslateShit sets currentLanguage before any label is built, and the settings are read
    /// before the effects that use them are fetched.
    /// </summary>
    private void Awake()
    {
        collectorMode = false;
        skipEnding = false;

        #region Other Files

        // Before the stage navigator overwrites a slot's checkpoint, it stores the real one under
        // _CheckpointRemember. Coming back to this scene puts it back and deletes the key, so the
        // restore happens only once.
        if (PlayerPrefs.HasKey("slot" + Game.currentSlot + "_CheckpointRemember"))
        {
            PlayerPrefs.SetInt("slot" + Game.currentSlot + "_Checkpoint",
                PlayerPrefs.GetInt("slot" + Game.currentSlot + "_CheckpointRemember"));
            PlayerPrefs.DeleteKey("slot" + Game.currentSlot + "_CheckpointRemember");
        }

        // Has to run before the language checks below, because it is what loads currentLanguage.
        TranslateShit();

        if (currentLanguage == 1)
        {
            _brightnessSettings = new string[] { "BARDZO NISKIE", "NISKIE", "ŚREDNIE", "WYSOKIE", "BARDZO WYSOKIE" };
        }
        else
        {
            _brightnessSettings = new string[] { "VERY LOW", "LOW", "MEDIUM", "HIGH", "VERY HIGH" };
        }

        // Resolution
        resolutions = Screen.resolutions;
        // Counts entries until one matches the current width and height. Example: with [1280x720,
        // 1920x1080] and a 1920x1080 screen, it adds 1 at 1280x720 and stops, leaving _resolution
        // at 1. Refresh rate is not compared.
        foreach (var item in resolutions)
        {
            if (item.width == Screen.currentResolution.width)
            {
                if (item.height == Screen.currentResolution.height)
                {
                    break;
                }
            }

            _resolution++;
        }
        // Width and height come from the stored prefs, while the refresh rate comes from the
        // matched list entry.
        Options_info[0].text = "<" + PlayerPrefs.GetInt("Screenmanager Resolution Width") + "x" + PlayerPrefs.GetInt("Screenmanager Resolution Height") + "(" +
               resolutions[_resolution].refreshRate + "Hz)" + ">";

        // Volume

        if (PlayerPrefs.HasKey("_volume"))
        {
            // Stored as 0..10 and applied as a 0..1 listener volume. For example, 7 becomes 0.7.
            _volume = PlayerPrefs.GetInt("_volume");
            AudioListener.volume = _volume / 10f;
        }
        else
        {
            // Default is 10, which is full volume.
            _volume = 10;
            PlayerPrefs.SetInt("_volume", 10);
        }

        // Brightness

        if (PlayerPrefs.HasKey("_brightness"))
        {
            _brightness = PlayerPrefs.GetInt("_brightness");
        }
        else
        {
            // Default is 2 (MEDIUM), which gives brightnessAmount 0.6 + 2 × 0.2 = 1.0 below.
            _brightness = 2;
            PlayerPrefs.SetInt("_brightness", 2);
        }

        // V-Sync

        int[] rates_vSync = { 0, 30, 50, 60, 120 };

        // The stored value is an index into rates_vSync, not a rate. The default 2 means 50.
        if (PlayerPrefs.HasKey("_vSync"))
        {
            _vSync = PlayerPrefs.GetInt("_vSync");
        }
        else
        {
            _vSync = 2;
            PlayerPrefs.SetInt("_vSync", 2);
        }

        // Shows volume as a percentage: 7 shows as "<70>".
        Options_info[2].text = "<" + (_volume * 10) + ">";
        // Index 0 shows OFF in the current language; any other index shows its rate, so index 3
        // shows "<60Hz>".
        Options_info[3].text = "<" + (_vSync == 0 ? (currentLanguage == 0 ? "OFF" : "WYŁĄCZ") : rates_vSync[_vSync] + "Hz") + ">";

        OptionsExtra_info[0].text = "<" + _brightnessSettings[_brightness] + ">";

        // Both read PlayerPrefs and rebuild their labels, so the stored toggles show correctly as
        // soon as the options screen opens.
        Apply_Fullscreen();
        Apply_VHSeffects();

        // Applies the stored size and fullscreen flag at startup. IntToBool treats only 1 as true.
        Screen.SetResolution(PlayerPrefs.GetInt("Screenmanager Resolution Width"), PlayerPrefs.GetInt("Screenmanager Resolution Height"), IntToBool(PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode")));

        // Others.
        _VHShum = GameObject.Find("VHS_HUM").GetComponent<AudioSource>();
        _highlighter = GameObject.Find("_Highlighter").GetComponent<RawImage>();
        _blueScreen = GameObject.Find("Menu_border").GetComponent<RawImage>();
        achievements = GameObject.Find("extraPanel_Achievements").GetComponentsInChildren<RawImage>();
        photos = GameObject.Find("PhotoData").GetComponentsInChildren<Photo_Data>();
        _effect = GetComponent<GammaCorrectionEffect>();
        _vhsEffect = GetComponent<VHSPostProcessEffect>();
        _staticEffect = GetComponent<VHSeffect>();
        // Maps brightness 0..4 linearly: 0 gives 0.6, 2 gives 1.0 and 4 gives 1.4.
        _effect.brightnessAmount = 0.6f + (_brightness * 0.2f);
        Application.targetFrameRate = rates_vSync[_vSync];

        // Achievement Convertion.
        AchievementManager._achImg = new Sprite[achievements.Length];
        for (int i = 0; i < achievements.Length; i++)
        {
            Texture ACHIEVEMENT_IMAGE = achievements[i].GetComponent<Achievement_Data>()._image;
            AchievementManager._achImg[i] = Sprite.Create((Texture2D)ACHIEVEMENT_IMAGE, new Rect(0.0f, 0.0f, ACHIEVEMENT_IMAGE.width, ACHIEVEMENT_IMAGE.height), new Vector2(0.5f, 0.5f));
        }

        // Extra Movies Check
        _extrasPhotos_checked = new int[photos.Length];
        _extrasMovies_checked = new int[selectableMovies.Length];
        _extrasSoundtrack_checked = new int[soundtracks.Length];
        _extrasChecked_total = photos.Length + selectableMovies.Length + soundtracks.Length;
        #endregion
        #region Save Slot
        // Game.currentSlot is switched to i for each pass before the Game calls, and it is left at
        // 2 afterwards. Submit in SAVESLOT later sets it to the slot the player picks.
        for (int i = 0; i < 3; i++)
        {
            Game.currentSlot = i;

            if (Game.HasCheckpoint())
            {
                // The preview image and text come from the slot's checkpoint number.
                selectableSave.Find("Slot" + i + "/_image").GetComponent<RawImage>().texture = _saveImages[Game.GetCheckpoint()];
                if (currentLanguage == 1)
                {
                    // The longer Polish label is drawn narrower to fit the box.
                    selectableSave.Find("Slot" + i + "/_checkpointText").GetComponent<Text>().rectTransform.localScale = new Vector3(0.4f, 0.5f, 1f);
                    selectableSave.Find("Slot" + i + "/_checkpointText").GetComponent<Text>().text = "Punkt kontrolny" + "\n" + Game.GetCheckpoint();
                }
                else
                {
                    selectableSave.Find("Slot" + i + "/_checkpointText").GetComponent<Text>().text = "Checkpoint" + "\n" + Game.GetCheckpoint();
                }
            }
            else
            {
                // Visuals.
                selectableSave.Find("Slot" + i + "/_image").GetComponent<RawImage>().texture = _noSaveDataImage;

                if (currentLanguage == 1)
                {
                    selectableSave.Find("Slot" + i + "/_checkpointText").GetComponent<Text>().rectTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    selectableSave.Find("Slot" + i + "/_checkpointText").GetComponent<Text>().text = "~PUSTY~";
                }
                else
                {
                    selectableSave.Find("Slot" + i + "/_checkpointText").GetComponent<Text>().text = "~EMPTY~";
                }
                // Visual static.
                InvokeRepeating("SaveStatic" + i, 0.025f, 0.025f);
            }
        }
        #endregion

        // Warning play.
        StartCoroutine("WarningPlay");
    }

    /// <summary>
    /// The texts are refreshed for the current achievement even when hiding, so the next show never
    /// displays a stale entry.
    /// </summary>
    private void Achievement_Toggle(bool toggle)
    {
        achievementDisplay[0].text = achievements[_currentAchievement].GetComponent<Achievement_Data>()._title[currentLanguage];
        achievementDisplay[1].text = achievements[_currentAchievement].GetComponent<Achievement_Data>()._description[currentLanguage];

        achievementDisplay[0].enabled = toggle;
        achievementDisplay[1].enabled = toggle;
    }

    /// <summary>
    /// Random offsets over a 0..50 range make the tiled textures jump each call, which draws as
    /// noise. IntroPlay repeats it every 0.015 s and Intro_End cancels it.
    /// </summary>
    private void TitleStaticAnimation()
    {
        _title_data[0].uvRect = new Rect(new Vector2(Random.Range(0f, 50f), Random.Range(0f, 50f)), new Vector2(1.5f, 2f));
        _title_data[3].uvRect = new Rect(new Vector2(Random.Range(0f, 50f), Random.Range(0f, 0.1f)), new Vector2(1.5f, 1f));
    }

    /// <summary>
    /// There is one method per slot because InvokeRepeating can only call a parameterless method by
    /// name.
    /// </summary>
    private void SaveStatic0() { _staticSave[0].uvRect = new Rect(new Vector2(Random.Range(0f, 50f), Random.Range(0f, 50f)), new Vector2(1f, 1f)); }

    private void SaveStatic1() { _staticSave[1].uvRect = new Rect(new Vector2(Random.Range(0f, 50f), Random.Range(0f, 50f)), new Vector2(1f, 1f)); }

    private void SaveStatic2() { _staticSave[2].uvRect = new Rect(new Vector2(Random.Range(0f, 50f), Random.Range(0f, 50f)), new Vector2(1f, 1f)); }

    /// <summary>
    /// Used through Invoke with a 0.1 s delay, so input turns back on a tenth of a second after a
    /// screen change.
    /// </summary>
    private void EnableInteractable() { _interactable = true; }
    #endregion
    #region Start & Exit gamemode
    /// <summary>
    /// Timed intro that Submit starts once a save slot is chosen. INTRO_COMPANY lets Cancel skip
    /// it, and every tween is named "companyITweem" or "titleiTween" so Intro_End can stop them.
    /// Besides 0.1 s per text image, the waits add up to 16.15 s.
    /// </summary>
    private IEnumerator IntroPlay()
    {
        _state = State.INTRO_COMPANY;
        _interactable = false;


        // The images fade in and rise from 0.1 units lower over 0.5 s each, with a new one
        // starting every 0.1 s, so they overlap in a wave.
        foreach (Image _img in _lanridor_text)
        {
            _img.enabled = true;

            iTween.FadeTo(_img.gameObject, iTween.Hash("name", "companyITweem", "alpha", 1f, "time", 0.5f));
            iTween.MoveFrom(_img.gameObject, iTween.Hash("name", "companyITweem", "y", _img.rectTransform.position.y - 0.1f, "time", 0.5f));

            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.25f);

        _lanridor_logo[0].enabled = true;
        _lanridor_logo[1].enabled = true;

        // Logo [0] fades in; both logos grow from 0.01 scale and unwind from a 125° z rotation
        // over 1.5 s.
        iTween.FadeTo(_lanridor_logo[0].gameObject, iTween.Hash("name", "companyITweem", "alpha", 1f, "time", 1.75f, "easetype", "linear"));
        iTween.ScaleFrom(_lanridor_logo[0].gameObject, iTween.Hash("name", "companyITweem", "x", 0.01f,"y", 0.01f, "time", 1.5f, "easetype", "linear"));
        iTween.RotateFrom(_lanridor_logo[0].gameObject, iTween.Hash("name", "companyITweem", "z", 125f, "time", 1.5f, "easetype", "linear"));

        iTween.ScaleFrom(_lanridor_logo[1].gameObject, iTween.Hash("name", "companyITweem", "x", 0.01f,"y", 0.01f, "time", 1.5f, "easetype", "linear"));
        iTween.RotateFrom(_lanridor_logo[1].gameObject, iTween.Hash("name", "companyITweem", "z", 125f, "time", 1.5f, "easetype", "linear"));

        yield return new WaitForSeconds(0.25f);

        // Full static overlay from this point until it is cleared 3 s later.
        _staticEffect.alpha = 1f;

        yield return new WaitForSeconds(0.5f);

        iTween.FadeTo(_lanridor_logo[1].gameObject, iTween.Hash("name", "companyITweem", "alpha", 1f, "time", 0.5f, "easetype", "linear"));
        yield return new WaitForSeconds(0.5f);
        iTween.FadeTo(_lanridor_logo[0].gameObject, iTween.Hash("name", "companyITweem", "alpha", 0.000f, "time", 0.25f, "easetype", "linear"));

        yield return new WaitForSeconds(2.0f);

        _staticEffect.alpha = 0f;

        yield return new WaitForSeconds(1f);

        iTween.FadeTo(_lanridor_logo[1].gameObject, iTween.Hash("name", "companyITweem", "alpha", 0.000f, "time", 0.25f, "easetype", "linear"));
        foreach (Image _img in _lanridor_text)
        {
            iTween.FadeTo(_img.gameObject, iTween.Hash("name", "companyITweem", "alpha", 0.000f, "time", 0.25f));
        }

        yield return new WaitForSeconds(1f);

        // The VHS effects stay off through the tape sound and title fade-in, and come back on just
        // before the title glitch.
        _vhsEffect.enabled = false;
        _staticEffect.enabled = false;

        yield return new WaitForSeconds(0.25f);

        _VHShum.PlayOneShot(AudioManager.SFX_TapeInsert);

        yield return new WaitForSeconds(1.5f);

        _VHShum.PlayOneShot(_VHSstatic);
        // Title noise starts here and runs until Intro_End cancels it.
        InvokeRepeating("TitleStaticAnimation", 0.015f, 0.015f);
        iTween.FadeTo(_title_data[0].gameObject, iTween.Hash("name", "titleiTween", "alpha", 1f, "time", 0.25f));

        yield return new WaitForSeconds(1f);

        iTween.FadeTo(_title_data[1].gameObject, iTween.Hash("name", "titleiTween", "alpha", 1f, "time", 1f));
        iTween.ScaleTo(_title_data[1].gameObject, iTween.Hash("name", "titleiTween", "y", 1.1f, "time", 5f));

        yield return new WaitForSeconds(2.5f);

        iTween.FadeTo(_title_data[2].gameObject, iTween.Hash("name", "titleiTween", "alpha", 1f, "time", 2.5f));

        // These two waits add up to 2.5 s before the glitch sequence.
        yield return new WaitForSeconds(1.5f);

        yield return new WaitForSeconds(1f);

        _vhsEffect.enabled = true;
        _staticEffect.enabled = true;

        yield return new WaitForSeconds(0.2f);

        iTween.FadeTo(_title_data[0].gameObject, iTween.Hash("name", "titleiTween", "alpha", 0.000f, "time", 0.25f));
        _VHShum.PlayOneShot(_titleStaticClip);
        // A 0.2 s static burst with strong noise and a scrolling mask, then it is cleared.
        _staticEffect.alpha = 1f;
        _staticEffect.staticMagnetude = 2.5f;
        _staticEffect.scrollYMask = true;

        yield return new WaitForSeconds(0.2f);

        _staticEffect.staticMagnetude = 0f;
        _staticEffect.alpha = 0f;

        yield return new WaitForSeconds(0.5f);

        _title_data[3].enabled = true;
        // Shakes the title layer for 0.5 s after a 0.1 s delay while overlay [3] is shown.
        iTween.ShakeScale(_title_data[2].gameObject, iTween.Hash("name", "titleiTween", "x", 1.25, "y", 10f, "time", 0.5f, "delay", 0.1f));

        yield return new WaitForSeconds(0.5f);

        _staticEffect.staticMagnetude = 7.5f;

        yield return new WaitForSeconds(1f);

        iTween.FadeTo(_title_data[2].gameObject, iTween.Hash("name", "titleiTween", "alpha", 0.000f, "time", 0.25f, "includechildren", false));
        _title_data[3].enabled = false;

        yield return new WaitForSeconds(0.5f);

        // CLEANUP
        Destroy(_lanridor_logo[0].transform.parent.gameObject);
        Destroy(_title_data[2].transform.parent.gameObject);

        Intro_End();
    }

    /// <summary>
    /// Hides every menu text and slot image, enables the VHS effects after 1 s, and shows the long
    /// warning only on the first run. After that it always shows the second message for 3 s. First
    /// run takes about 1 + 0.25 + 7.5 + 1.5 + 3 + 1 = 14.25 s; later runs take 5 s.
    /// </summary>
    private IEnumerator WarningPlay()
    {
        // WaitForSeconds uses scaled time, so a time scale of 0 left from a paused game would stop
        // this coroutine from ever advancing.
        Time.timeScale = 1f;
        foreach (Text i in selectableMenu)
            i.enabled = false;
        foreach (Text i in selectableOptions)
            i.enabled = false;
        foreach (Text item in Options_info)
            item.enabled = false;
        foreach (Text item in selectableOptionsExtra)
            item.enabled = false;
        foreach (Text item in OptionsExtra_info)
            item.enabled = false;
        foreach (Text item in selectableExtras)
            item.enabled = false;
        foreach (Text item in selectableMovies)
            item.enabled = false;
        foreach (Text item in selectableSoundtrack)
            item.enabled = false;
        foreach (Text item in selectableSave.GetComponentsInChildren<Text>())
            item.enabled = false;
        foreach (RawImage item in selectableSave.GetComponentsInChildren<RawImage>())
            item.enabled = false;

        _vhsEffect.enabled = false;
        _staticEffect.enabled = false;
        _highlighter.enabled = false;
        _blueScreen.enabled = false;

        yield return new WaitForSeconds(1f);

        _vhsEffect.enabled = true;
        _staticEffect.enabled = true;

        _staticEffect.alpha = 1f;
        _VHShum.Play();
        _state = State.INTRO_WARNING;

        // A single flag not tied to any slot, so once the long warning has been seen it is skipped
        // for every slot.
        if (!PlayerPrefs.HasKey("_warningPlayed"))
        {
            foreach (Text item in _warningText)
                item.color = new Color(item.color.r, item.color.g, item.color.b, 1f);

            yield return new WaitForSeconds(0.25f);

            _staticEffect.alpha = 0f;

            yield return new WaitForSeconds(7.5f);

            // Ostatnie.
            foreach (Text item in _warningText)
                iTween.FadeTo(item.gameObject, iTween.Hash("name", "warningITween", "alpha", 0f, "time", 0.5f));

            PlayerPrefs.SetInt("_warningPlayed", 1);

            yield return new WaitForSeconds(1.5f);
        }

        // Reuses the body text for the second message; the fades below show it for 3 s and then
        // hide it.
        if (currentLanguage == 1)
        {
            _warningText[1].text = "Gra nie jest bazowana na\nprawdziwym konflikcie w Jugosławii";
        }
        else
        {
            _warningText[1].text = "This game isn’t based on any\nreal conflict in Yugoslavia";
        }

        iTween.FadeTo(_warningText[1].gameObject, iTween.Hash("name", "warningITween", "alpha", 1f, "time", 0.125f));

        yield return new WaitForSeconds(3f);

        iTween.FadeTo(_warningText[1].gameObject, iTween.Hash("name", "warningITween", "alpha", 0f, "time", 0.5f));

        yield return new WaitForSeconds(1f);

        Warning_End();
    }

    /// <summary>
    /// Called both when WarningPlay ends and when Cancel skips it. The null check allows a second
    /// call, because a destroyed Unity object compares equal to null.
    /// </summary>
    private void Warning_End()
    {
        iTween.StopByName("warningITween");

        if (_warningText[0] != null)
            Destroy(_warningText[0].transform.parent.gameObject);

        _staticEffect.alpha = 0f;
        // Moves on to the save slot picker. Refresh shows its texts and images.
        _state = State.SAVESLOT;
        Refresh();

        Invoke("EnableInteractable", 0.1f);
    }

    /// <summary>
    /// Same fade as START, except the scene is not loaded and the application quits.
    /// Application.Quit has no effect inside the editor.
    /// </summary>
    private IEnumerator Quit()
    {
        _interactable = false;
        _movie.Pause();

        foreach (Text item in selectableMenu)
        {
            if (item != selectableMenu[_currentMenu])
            {
                iTween.FadeTo(item.gameObject, iTween.Hash("alpha", 0f, "time", 0.75f));
            }
        }

        iTween.FadeTo(_highlighter.gameObject, iTween.Hash("alpha", 0f, "time", 0.75f));
        iTween.FadeTo(_blueScreen.gameObject, iTween.Hash("alpha", 0f, "time", 0.75f));

        // Lowers the alpha by 0.01 per wait, about 100 steps. Each wait lasts at least one frame,
        // so the fade takes at least one second.
        while (_movie.targetCameraAlpha > 0f)
        {
            _movie.targetCameraAlpha -= 0.01f;
            yield return new WaitForSeconds(0.01f);
        }

        yield return new WaitForSeconds(0.55f);

        _vhsEffect.enabled = false;

        yield return new WaitForSeconds(0.75f);

        iTween.FadeTo(selectableMenu[_currentMenu].gameObject, iTween.Hash("alpha", 0f, "time", 1f));

        yield return new WaitForSeconds(1f);

        Application.Quit();
    }

    /// <summary>
    /// Clears collectorMode and skipEnding so a normal start never inherits stage navigator
    /// settings, then loads the SceneToLoad that Intro_End picked.
    /// </summary>
    private IEnumerator START()
    {
        _interactable = false;
        collectorMode = false;
        skipEnding = false;

        _movie.Pause();

        foreach (Text item in selectableMenu)
        {
            if (item != selectableMenu[_currentMenu])
            {
                iTween.FadeTo(item.gameObject, iTween.Hash("alpha", 0f, "time", 0.75f));
            }
        }

        iTween.FadeTo(_highlighter.gameObject, iTween.Hash("alpha", 0f, "time", 0.75f));
        iTween.FadeTo(_blueScreen.gameObject, iTween.Hash("alpha", 0f, "time", 0.75f));

        while (_movie.targetCameraAlpha > 0f)
        {
            _movie.targetCameraAlpha -= 0.01f;
            yield return new WaitForSeconds(0.01f);
        }

        yield return new WaitForSeconds(0.55f);

        _vhsEffect.enabled = false;

        yield return new WaitForSeconds(0.75f);

        iTween.FadeTo(selectableMenu[_currentMenu].gameObject, iTween.Hash("alpha", 0f, "time", 1f));

        yield return new WaitForSeconds(1f);

        SceneManager.LoadScene(SceneToLoad);
    }

    /// <summary>
    /// Shared by IntroPlay, the intro skip in Cancel and RESET_GAME. It stops the intro tweens,
    /// reads unlock flags from the save, sets which menu entries show, picks the start scene, then
    /// draws MENU and re-enables input after 0.1 s.
    /// </summary>
    private void Intro_End()
    {
        iTween.StopByName("companyITweem");
        iTween.StopByName("titleiTween");
        CancelInvoke("TitleStaticAnimation");

        // Any nonzero "game_beaten" unlocks extras, and 3 or more also unlocks the stage
        // navigator. For example, 1 gives extras only and 3 gives both.
        extras_shown = (Game.GetSave("game_beaten") != 0 ? true : false);

        stageSelection = (Game.GetSave("game_beaten") >= 3 ? true : false);

        // Raises the first entry so the list stays centered. When both unlocks apply, the second
        // assignment wins and y ends at -2.
        if (extras_shown)
            selectableMenu[0].rectTransform.anchoredPosition = new Vector2(selectableMenu[0].rectTransform.localPosition.x, -2.5f);

        if (stageSelection)
            selectableMenu[0].rectTransform.anchoredPosition = new Vector2(selectableMenu[0].rectTransform.localPosition.x, -2f);

        showPhotos = (Game.GetSave("ending_bleed") != 1 ? false : true);
        showMovies = (Game.GetSave("ending_fall") != 1 ? false : true);
        showMusic = (Game.GetSave("ending_neutral") != 1 ? false : true);
        showPlot = (Game.GetSave("ending_true") != 1 ? false : true);

        TranslatePlayItem();

        _staticEffect.alpha = 0f;
        _staticEffect.staticMagnetude = 0f;
        _staticEffect.enabled = true;
        _vhsEffect.enabled = true;

        _highlighter.enabled = true;
        _blueScreen.enabled = true;

        // Hides entries 1 and 2 while locked. Update's skip rules and Refresh use the same
        // conditions.
        for (int i = 0; i < selectableMenu.Length; i++)
        {
            if ((i == 1 && !stageSelection) || (i == 2 && !extras_shown))
            {
                selectableMenu[i].enabled = false;
                continue;
            }

            selectableMenu[i].enabled = true;
        }

        _state = State.MENU;

        foreach (RawImage item in achievements)
            item.GetComponent<Achievement_Data>().Check();

        // Maps the checkpoint to a build index. For example, 7 gives 4, 30 gives 11 and 45 gives
        // 14. Submit's STAGE_NAVIGATOR branch repeats this table, so both have to be changed
        // together.
        int CHECKPOINT = Game.GetCheckpoint();

        if (CHECKPOINT > 0 && CHECKPOINT < 5)
            SceneToLoad = 3;
        else if (CHECKPOINT >= 5 && CHECKPOINT < 10)
            SceneToLoad = 4;
        else if (CHECKPOINT >= 10 && CHECKPOINT < 12)
            SceneToLoad = 5;
        else if (CHECKPOINT >= 12 && CHECKPOINT < 17)
            SceneToLoad = 6;
        else if (CHECKPOINT >= 17 && CHECKPOINT < 20)
            SceneToLoad = 7;
        else if (CHECKPOINT >= 20 && CHECKPOINT < 23)
            SceneToLoad = 8;
        else if (CHECKPOINT >= 23 && CHECKPOINT < 27)
            SceneToLoad = 9;
        else if (CHECKPOINT >= 27 && CHECKPOINT < 30)
            SceneToLoad = 10;
        else if (CHECKPOINT == 30)
            SceneToLoad = 11;
        else if (CHECKPOINT == 31)
            SceneToLoad = 12;
        else if (CHECKPOINT >= 32 && CHECKPOINT < 40)
            SceneToLoad = 13;
        else if (CHECKPOINT >= 40 && CHECKPOINT < 56)
            SceneToLoad = 14;

        // Adds "+" to the play entry once the game is beaten, and widens it by 0.5 because Refresh
        // sizes the highlighter from this sizeDelta.x.
        if (Game.GetSave("game_beaten") != 0)
        {
            selectableMenu[0].text += "+";
            selectableMenu[0].rectTransform.sizeDelta = new Vector2(selectableMenu[0].rectTransform.sizeDelta.x + 0.5f, 1);
        }
        // Puts the blue panel at the MENU height before Refresh tweens it.
        _blueScreen.rectTransform.localPosition = new Vector3(0f, -7f, 0f);

        Refresh();

        _movie.Play();
        _vhsEffect.enabled = true;

        Invoke("EnableInteractable", 0.1f);
    }
    #endregion
    #region RESET
    /// <summary>
    /// Public entry point that brings the menu back without reloading the scene. It restores the
    /// time scale and GUIsystem's VHS state, hides the lists, replays the hum and the default
    /// looping movie, then runs Intro_End.
    /// </summary>
    public void RESET_GAME()
    {
        Time.timeScale = 1f;
        GUIsystem.Init.VHS_state = GUIsystem.VHS.PLAY;
        foreach (Text item in selectableMenu)
            item.enabled = false;
        foreach (Text item in selectableOptions)
            item.enabled = false;
        foreach (Text item in Options_info)
            item.enabled = false;
        foreach (Text item in selectableOptionsExtra)
            item.enabled = false;
        foreach (Text item in OptionsExtra_info)
            item.enabled = false;
        foreach (Text item in selectableExtras)
            item.enabled = false;
        foreach (Text item in selectableMovies)
            item.enabled = false;
        foreach (Text item in selectableSoundtrack)
            item.enabled = false;

        _VHShum.Play();
        _interactable = true;
        _movie.clip = defaultMovie;
        _movie.isLooping = true;
        _movie.enabled = true;
        _movie.playbackSpeed = 1f;
        _movie.Play();

        Intro_End();
    }
    #endregion
    #region Menu triggers and Options
    private void re_enable() { _delay = false; }

    /// <summary>
    /// Normalizes every cursor at once, not just the one that moved. Lists wrap (menu -1 with five
    /// entries becomes 4), while the soundtrack clamps (12 with ten tracks becomes 9).
    /// </summary>
    private void ReCheck_menu()
    {
        // MENU
        if (_currentMenu < 0)
            _currentMenu = selectableMenu.Length - 1;
        else if (_currentMenu > selectableMenu.Length - 1)
            _currentMenu = 0;

        // OPTIONS
        if (_currentOptions < 0)
            _currentOptions = selectableOptions.Length - 1;
        else if (_currentOptions > selectableOptions.Length - 1)
            _currentOptions = 0;

        // OPTIONS: EXTRAS
        if (_currentOptionsExtra < 0)
            _currentOptionsExtra = selectableOptionsExtra.Length - 1;
        else if (_currentOptionsExtra > selectableOptionsExtra.Length - 1)
            _currentOptionsExtra = 0;

        // EXTRAS
        if (_currentExtras < 0)
            _currentExtras = selectableExtras.Length - 1;
        else if (_currentExtras > selectableExtras.Length - 1)
            _currentExtras = 0;

        // MINIGAMES
        if (_currentMinigame < 0)
            _currentMinigame = selectableMinigames.Length - 1;
        else if (_currentMinigame > selectableMinigames.Length - 1)
            _currentMinigame = 0;

        // ACHIEVEMENTS
        if (_currentAchievement < 0)
            _currentAchievement = achievements.Length - 1;
        else if (_currentAchievement > achievements.Length - 1)
            _currentAchievement = 0;

        // MOVIES
        if (_currentMovies < 0)
            _currentMovies = selectableMovies.Length - 1;
        else if (_currentMovies > selectableMovies.Length - 1)
            _currentMovies = 0;

        // SOUNDTRACK
        if (_currentSoundtrack < 0)
            _currentSoundtrack = 0;
        else if (_currentSoundtrack > soundtracks.Length - 1)
            _currentSoundtrack = soundtracks.Length - 1;
    }

    /// <summary>
    /// Acts on the first branch whose cursor and state both match. Locked extras fall through to
    /// branches that need other states, so confirming a gray entry does nothing.
    /// </summary>
    private void Submit()
    {
        // Setting NONE first keeps Update from reacting while the START coroutine fades out.
        if (_currentMenu == 0 && _state == State.MENU)
        {
            _state = State.NONE;
            CancelInvoke("re_enable");

            // MainGame Start.
            StartCoroutine("START");
        }
        else if (_currentMenu == 1 && _state == State.MENU)
        {
            // Opens the stage navigator. Refresh selects the current stage and the canvas is made
            // visible.
            _state = State.STAGE_NAVIGATOR;
            CancelInvoke("re_enable");

            // Selection navigator.

            _delay = false;
            Refresh();
            stageCanvas.alpha = 1f;
        }
        else if (_currentMenu == 2 && _state == State.MENU)
        {
            _state = State.EXTRAS;
            CancelInvoke("re_enable");

            _delay = false;
            Refresh();
        }
        else if (_currentMenu == 3 && _state == State.MENU)
        {
            _state = State.OPTIONS;
            CancelInvoke("re_enable");

            _delay = false;
            Refresh();
        }
        else if (_currentMenu == 4 && _state == State.MENU)
        {
            _state = State.NONE;
            CancelInvoke("re_enable");

            // QUIT
            StartCoroutine("Quit");
        }
        else if (_currentOptions == selectableOptions.Length - 1 && _state == State.OPTIONS)
        {
            _state = State.GAMEPAD;
            _highlighter.enabled = false;
            gamepad.alpha = 1f;
            CancelInvoke("re_enable");

            _delay = false;

            iTween.StopByName("blueScreenTEST");

            iTween.StopByName("blueTestAGAIN");
            _blueScreen.rectTransform.localPosition = new Vector3(_blueScreen.rectTransform.localPosition.x, 0f, _blueScreen.rectTransform.localPosition.z);
            _blueScreen.rectTransform.localScale = new Vector3(_blueScreen.rectTransform.localScale.x, 0f, _blueScreen.rectTransform.localScale.z);
            iTween.ScaleTo(_blueScreen.gameObject, iTween.Hash("name", "blueScreenTEST", "y", 0.5f, "time", 0.25f, "easetype", "linear"));

            foreach (Text item in selectableMenu)
                item.enabled = false;
            foreach (Text item in selectableOptions)
                item.enabled = false;
            foreach (Text item in Options_info)
                item.enabled = false;
        }
        else if (_currentOptions == selectableOptions.Length - 2 && _state == State.OPTIONS)
        {
            _state = State.OPTIONS_EXTRA;
            CancelInvoke("re_enable");

            _delay = false;
            Refresh();
        }
        else if (_currentExtras == 5 && _state == State.EXTRAS)
        {
            _state = State.EXTRAS_MINIGAMES;
            _delay = false;
            CancelInvoke("re_enable");

            iTween.StopByName("blueScreenTEST");

            iTween.StopByName("blueTestAGAIN");

            Refresh();
        }
        else if (_currentExtras == 6 && _state == State.EXTRAS)
        {
            _state = State.EXTRAS_ACHIEVEMENTS;
            _delay = false;
            CancelInvoke("re_enable");

            iTween.StopByName("blueScreenTEST");

            iTween.StopByName("blueTestAGAIN");
            _blueScreen.rectTransform.localPosition = new Vector3(_blueScreen.rectTransform.localPosition.x, 0.7f, _blueScreen.rectTransform.localPosition.z);
            _blueScreen.rectTransform.localScale = new Vector3(_blueScreen.rectTransform.localScale.x, 0f, _blueScreen.rectTransform.localScale.z);
            iTween.ScaleTo(_blueScreen.gameObject, iTween.Hash("name", "blueScreenTEST", "y", 0.7f, "time", 0.25f, "easetype", "linear"));

            Refresh();
        }
        else if (_currentExtras == 0 && showPhotos && _state == State.EXTRAS)
        {
            _showcaseOperator._state = ShowcaseOperator.State.PHOTOS;

            _currentPhoto = 0;

            // Remove "new".
            _extrasPhotos_checked[_currentPhoto] = 1;
            if (currentLanguage == 1)
            {
                _showcaseOperator.InstallData(photos[_currentPhoto]._title[currentLanguage], photos[_currentPhoto]._description[currentLanguage], "Przybliż", "Następne", "Poprzednie");
            }
            else
            {
                _showcaseOperator.InstallData(photos[_currentPhoto]._title[currentLanguage], photos[_currentPhoto]._description[currentLanguage], "Zoom", "Next", "Previous");
            }
            _showcaseOperator.ShowInfo(true);
            // Passes only the image here; MoveShowcase_Photo also passes the photo's _addSize.
            _showcaseOperator.ChangeSourceImage(photos[_currentPhoto].textLoad());

            _interactable = false;
        }
        else if (_currentExtras == 1 && showMovies && _state == State.EXTRAS)
        {
            _state = State.EXTRAS_MOVIES;
            _delay = false;
            CancelInvoke("re_enable");
            iTween.StopByName("blueScreenTEST");

            iTween.StopByName("blueTestAGAIN");
            _blueScreen.rectTransform.localPosition = new Vector3(8f, 0f, _blueScreen.rectTransform.localPosition.z);
            _blueScreen.rectTransform.localScale = new Vector3(0f, 1f, _blueScreen.rectTransform.localScale.z);
            iTween.ScaleTo(_blueScreen.gameObject, iTween.Hash("name", "blueScreenTEST", "x", 1f, "time", 0.25f, "easetype", "linear"));

            Refresh();
        }
        else if (_currentExtras == 2 && showMusic && _state == State.EXTRAS)
        {
            _state = State.EXTRAS_SOUNDTRACK;
            _delay = false;
            CancelInvoke("re_enable");

            Refresh();
            // Now play file.
            soundtrackState = Soundtrack_State.PLAY;
            selectableSoundtrack[0].text = "...>";
            AudioClip localaudio_data = soundtracks[_currentSoundtrack];
            localaudio_data.LoadAudioData();
            _VHShum.clip = localaudio_data;
            _VHShum.pitch = 1f;
            _VHShum.Play();
        }
        else if (_currentExtras == 4 && showPlot && _state == State.EXTRAS)
        {
            _showcaseOperator._state = ShowcaseOperator.State.SCENARIO;
            _showcaseOperator.ShowInfo(true);

            _interactable = false;
        }
        else if (_currentExtras == 3 && _state == State.EXTRAS)
        {
            _state = State.EXTRAS_ENDINGLIST;
            _delay = false;
            CancelInvoke("re_enable");

            Refresh();
        }
        else if (_state == State.EXTRAS_MINIGAMES)
        {
            _state = State.NONE;
            _movie.Stop();
            GameObject.Find("MenuCANVAS").GetComponent<Canvas>().enabled = false;
            AudioManager.SFX.PlayOneShot(AudioManager.SFX_Click);

            SceneManager.LoadSceneAsync(15 + _currentMinigame);
        }
        else if (_state == State.EXTRAS_ACHIEVEMENTS && !achievements[_currentAchievement].GetComponent<Achievement_Data>().isLocked)
        {
            Achievement_Toggle(true);
        }
        else if (_state == State.EXTRAS_ENDINGLIST)
        {
            // Both description arrays are indexed by _currentEndingList and follow the same order
            // as ending_save in Refresh.
            string[] Endings = new string[10] {
                "Who's telling the truth?",
                "You're a monster. I'm glad you didn't have those bandages.",
                "You've saved them all, but no one knew that you would need those bandages.",
                "You don't have combat knowledge, they're just following orders. Besides their gear was useful.",
                "Why don't you kill him, since you're gonna die anyway?",
                "That was a good fight, but he was stronger than you.",
                "Too stubborn to agree.",
                "Your tongue never got you out of the situation when your muscles failed.",
                "If your muscles failed you can still betray him, right?",
                "Outnumbered and outgunned. You and your friend decided to take him down as well."
            };

            string[] EndingsPL = new string[10] {
                "Kto mówi prawdę?",
                "Jesteś potworem. Cieszę się, że nie miałeś tych bandaży.",
                "Ocaliłeś ich wszystkich, ale nikt nie przypuszczał że będziesz potrzebował bandaży.",
                "Nie zostałeś wyszkolony do walki. Oni tylko wykonują rozkazy. Poza tym ich sprzęt się przydał.",
                "Dlaczego go nie zabijesz, skoro i tak jesteś trupem?",
                "To była dobra walka, ale był silniejszy od ciebie.",
                "Zbyt uparty aby się zgodzić.",
                "Twój jezyk nigdy nie wyciągnął cię z kłopotów kiedy twoje mięśnie zawiodły.",
                "Jeśli twoje mięśnie zawiodły nadal możesz go zdradzić, prawda?",
                "Bez wsparcia i broni. Ty i twój przyjaciel zdecydowaliście się na ostateczny atak."
            };


            // The description text is the "_description" child of the ending list's parent.
            Text desc = selectableEndingList[0].transform.parent.Find("_description").GetComponent<Text>();
            desc.enabled = true;

            desc.text = currentLanguage == 0 ? Endings[_currentEndingList] : EndingsPL[_currentEndingList];
        }
        else if (_state == State.EXTRAS_MOVIES)
        {
            // Any entry but 7 loads its clip into the background player, opens the movie showcase,
            // pauses the hum, turns off the VHS effects and blocks input until Cancel.
            if (_currentMovies != 7)
            {
                Movie_Data newMovieData = selectableMovies[_currentMovies].GetComponent<Movie_Data>();

                _movie.enabled = true;
                _movie.clip = newMovieData.movieLoad();

                // Sends the video's audio track 0 to the AudioSource on the player's own object.
                _movie.SetTargetAudioSource(0, _movie.GetComponent<AudioSource>());

                _showcaseOperator._state = ShowcaseOperator.State.MOVIES;
                if (currentLanguage == 1)
                {
                    _showcaseOperator.InstallData(newMovieData._title[currentLanguage], newMovieData._description[currentLanguage], "Play/Stop", "FF>>", "Cofnij taśmę");
                }
                else
                {
                    _showcaseOperator.InstallData(newMovieData._title[currentLanguage], newMovieData._description[currentLanguage], "Play/Stop", "FF>>", "Rewind");
                }

                _showcaseOperator.ShowInfo(true);
                _movie.Stop();
                _movie.clip = newMovieData.movieLoad();

                _VHShum.Pause();
                _movie.Play();
                _showcaseOperator.CanvasesToggle(false);
                _vhsEffect.enabled = false;
                _staticEffect.enabled = false;
                _interactable = false;
            }
            else
            {
                // Entry 7 hands playback to the Scene_Trailer found in the scene.
                FindObjectOfType<Scene_Trailer>().Start_Scene();

                _movie.SetTargetAudioSource(0, _movie.GetComponent<AudioSource>());

                _vhsEffect.enabled = false;
                _VHShum.Pause();
                _interactable = false;
            }

            // Remove "new".
            _extrasMovies_checked[_currentMovies] = 1;
        }
        else if (_state == State.SAVESLOT)
        {
            // Game.currentSlot is set right after the coroutine starts. IntroPlay reads no save
            // data before its first yield, and Intro_End, which does, runs seconds later.
            StartCoroutine("IntroPlay");
            Game.currentSlot = _currentSaveSlot;

            // Make text invisible.
            foreach (Text item in selectableSave.GetComponentsInChildren<Text>())
                item.enabled = false;

            // More cleanup.
            foreach (RawImage item in selectableSave.GetComponentsInChildren<RawImage>())
                item.enabled = false;
        }
        else if (_state == State.STAGE_NAVIGATOR)
        {
            // Back first.
            PlayerPrefs.SetInt("slot" + Game.currentSlot + "_CheckpointRemember", PlayerPrefs.GetInt("slot" + Game.currentSlot + "_Checkpoint"));

            // The chosen stage's checkpoint becomes the slot's checkpoint, then the same table as
            // Intro_End picks the scene. For example, 12 gives 6. Unlike START, collectorMode and
            // skipEnding are kept for the loaded scene.
            Game.SaveCheckpoint(stages[_currentStage].checkpointToLoad);
            skipEnding = stages[_currentStage].skipEndingSequence;
            {
                if (stages[_currentStage].checkpointToLoad > 0 && stages[_currentStage].checkpointToLoad < 5)
                    SceneToLoad = 3;
                else if (stages[_currentStage].checkpointToLoad >= 5 && stages[_currentStage].checkpointToLoad < 10)
                    SceneToLoad = 4;
                else if (stages[_currentStage].checkpointToLoad >= 10 && stages[_currentStage].checkpointToLoad < 12)
                    SceneToLoad = 5;
                else if (stages[_currentStage].checkpointToLoad >= 12 && stages[_currentStage].checkpointToLoad < 17)
                    SceneToLoad = 6;
                else if (stages[_currentStage].checkpointToLoad >= 17 && stages[_currentStage].checkpointToLoad < 20)
                    SceneToLoad = 7;
                else if (stages[_currentStage].checkpointToLoad >= 20 && stages[_currentStage].checkpointToLoad < 23)
                    SceneToLoad = 8;
                else if (stages[_currentStage].checkpointToLoad >= 23 && stages[_currentStage].checkpointToLoad < 27)
                    SceneToLoad = 9;
                else if (stages[_currentStage].checkpointToLoad >= 27 && stages[_currentStage].checkpointToLoad < 30)
                    SceneToLoad = 10;
                else if (stages[_currentStage].checkpointToLoad == 30)
                    SceneToLoad = 11;
                else if (stages[_currentStage].checkpointToLoad == 31)
                    SceneToLoad = 12;
                else if (stages[_currentStage].checkpointToLoad >= 32 && stages[_currentStage].checkpointToLoad < 40)
                    SceneToLoad = 13;
                else if (stages[_currentStage].checkpointToLoad >= 40 && stages[_currentStage].checkpointToLoad < 56)
                    SceneToLoad = 14;
            }

            SceneManager.LoadScene(SceneToLoad);
        }
    }

    /// <summary>
    /// Adds up the viewed flags. The achievement unlocks once at most three items are unviewed:
    /// with 33 items in total, 30 viewed leaves 3 and unlocks it. The flags start from zero on each
    /// load of this scene.
    /// </summary>
    private void CheckForAchievement_LAST()
    {
        int checkedCount = 0;
        for (int i = 0; i < _extrasPhotos_checked.Length; i++)
        {
            checkedCount += _extrasPhotos_checked[i];
        }
        for (int i = 0; i < _extrasMovies_checked.Length; i++)
        {
            checkedCount += _extrasMovies_checked[i];
        }
        for (int i = 0; i < _extrasSoundtrack_checked.Length; i++)
        {
            checkedCount += _extrasSoundtrack_checked[i];
        }

        if (_extrasChecked_total - checkedCount <= 3)
            AchievementManager.AchievementUnlock(AchievementManager.Achievement.ITS_NOT_THAT_SIMPLE, true);
    }

    /// <summary>
    /// THANKS_FOR_PLAYING needs at least 29 unlocked achievements plus the four main endings.
    /// TRUTH_BEHIND_DEVELOPMENT needs those four endings plus "ending_never", with no achievement
    /// count.
    /// </summary>
    private void CheckForAchievement_THANKSFORPLAYING()
    {
        int unlockedCount = 0;
        foreach (RawImage item in achievements)
        {
            if (!item.GetComponent<Achievement_Data>().isLocked)
            {
                unlockedCount++;
            }
        }

        if (unlockedCount >= 29)
        {
            if (Game.GetSave("ending_true") == 1 && Game.GetSave("ending_fall") == 1 && Game.GetSave("ending_bleed") == 1 && Game.GetSave("ending_neutral") == 1)
            {
                AchievementManager.AchievementUnlock(AchievementManager.Achievement.THANKS_FOR_PLAYING, true);
            }
        }

        if (Game.GetSave("ending_true") == 1 && Game.GetSave("ending_fall") == 1 && Game.GetSave("ending_bleed") == 1 && Game.GetSave("ending_neutral") == 1 && Game.GetSave("ending_never") == 1)
        {
            AchievementManager.AchievementUnlock(AchievementManager.Achievement.TRUTH_BEHIND_DEVELOPMENT, true);
        }
    }

    /// <summary>
    /// The OPTIONS and OPTIONS_EXTRA checks are separate ifs ahead of the else-if chain. Because
    /// OPTIONS is tested first, OPTIONS_EXTRA steps back only to OPTIONS, and the chain then finds
    /// no match, so each press goes back exactly one level.
    /// </summary>
    private void Cancel()
    {
        if (_state == State.OPTIONS)
        {
            // Resolution and fullscreen changes are only stored while browsing options; they take
            // effect here when the screen is left.
            Screen.SetResolution(PlayerPrefs.GetInt("Screenmanager Resolution Width"), PlayerPrefs.GetInt("Screenmanager Resolution Height"), IntToBool(PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode")));
            _state = State.MENU;
            CancelInvoke("re_enable");

            _delay = false;

            Refresh();
        }

        if (_state == State.OPTIONS_EXTRA)
        {
            _state = State.OPTIONS;
            CancelInvoke("re_enable");

            _delay = false;
            Refresh();
        }

        if (_state == State.GAMEPAD)
        {
            // Leaving the gamepad panel also applies the stored display mode, then regrows the
            // blue panel from zero height at y -7.
            Screen.SetResolution(PlayerPrefs.GetInt("Screenmanager Resolution Width"), PlayerPrefs.GetInt("Screenmanager Resolution Height"), IntToBool(PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode")));
            _state = State.OPTIONS;
            _highlighter.enabled = true;
            gamepad.alpha = 0f;
            CancelInvoke("re_enable");

            _delay = false;

            Refresh();

            _blueScreen.rectTransform.localPosition = new Vector3(_blueScreen.rectTransform.localPosition.x, -7f, _blueScreen.rectTransform.localPosition.z);
            _blueScreen.rectTransform.localScale = new Vector3(_blueScreen.rectTransform.localScale.x, 0f, _blueScreen.rectTransform.localScale.z);
            iTween.ScaleTo(_blueScreen.gameObject, iTween.Hash("name", "blueScreenTEST", "y", 1f, "time", 0.25f, "easetype", "linear"));
        }
        else if (_state == State.EXTRAS_MINIGAMES)
        {
            CheckForAchievement_LAST();
            CheckForAchievement_THANKSFORPLAYING();
            _state = State.EXTRAS;
            CancelInvoke("re_enable");

            _delay = false;

            iTween.StopByName("blueScreenTEST");

            iTween.StopByName("blueTestAGAIN");

            Refresh();
        }
        else if (_state == State.EXTRAS)
        {
            // A non-NONE showcase state means a photo or plot viewer is open over EXTRAS. The
            // first back press closes it and a second one returns to MENU.
            if (_showcaseOperator._state != ShowcaseOperator.State.NONE)
            {
                CheckForAchievement_LAST();
                CheckForAchievement_THANKSFORPLAYING();
                _state = State.EXTRAS;
                _showcaseOperator._state = ShowcaseOperator.State.NONE;
                _showcaseOperator.ShowInfo(false);

                _interactable = true;

                Refresh();
            }
            else
            {
                _state = State.MENU;
                CancelInvoke("re_enable");

                _delay = false;
                Refresh();
            }
        }
        else if (_state == State.EXTRAS_ACHIEVEMENTS || _state == State.EXTRAS_ENDINGLIST)
        {
            CheckForAchievement_LAST();
            CheckForAchievement_THANKSFORPLAYING();
            Achievement_Toggle(false);
            _state = State.EXTRAS;
            CancelInvoke("re_enable");
            _delay = false;

            iTween.StopByName("blueScreenTEST");

            iTween.StopByName("blueTestAGAIN");
            // Hides the ending description so it does not stay visible over the extras list.
            Text desc = selectableEndingList[0].transform.parent.Find("_description").GetComponent<Text>();
            desc.enabled = false;
            _blueScreen.rectTransform.localPosition = new Vector3(_blueScreen.rectTransform.localPosition.x, -7f, _blueScreen.rectTransform.localPosition.z);
            _blueScreen.rectTransform.localScale = new Vector3(_blueScreen.rectTransform.localScale.x, 0f, _blueScreen.rectTransform.localScale.z);
            iTween.ScaleTo(_blueScreen.gameObject, iTween.Hash("name", "blueScreenTEST", "y", 1f, "time", 0.25f, "easetype", "linear"));
            Refresh();
        }
        else if (_state == State.EXTRAS_MOVIES)
        {
            CheckForAchievement_LAST();
            CheckForAchievement_THANKSFORPLAYING();
            // If a movie is playing, this restores the hum, the default looping clip at normal
            // speed and the VHS effects, and stays in the list. Otherwise it leaves the list for
            // EXTRAS.
            if (_showcaseOperator._state != ShowcaseOperator.State.NONE)
            {
                _VHShum.Play();
                _movie.Stop();
                _movie.clip = defaultMovie;
                _movie.playbackSpeed = 1f;
                _movie.Play();
                _showcaseOperator._state = ShowcaseOperator.State.NONE;
                _showcaseOperator.ShowInfo(false);
                _showcaseOperator.CanvasesToggle(true);

                _vhsEffect.enabled = true;
                _staticEffect.enabled = true;

                _interactable = true;
            }
            else
            {
                _state = State.EXTRAS;
                CancelInvoke("re_enable");
                _delay = false;

                iTween.StopByName("blueScreenTEST");

                iTween.StopByName("blueTestAGAIN");
                _blueScreen.rectTransform.localPosition = new Vector3(0f, -7f, _blueScreen.rectTransform.localPosition.z);
                _blueScreen.rectTransform.localScale = new Vector3(1f, 0f, _blueScreen.rectTransform.localScale.z);
                iTween.ScaleTo(_blueScreen.gameObject, iTween.Hash("name", "blueScreenTEST", "y", 1f, "time", 0.25f, "easetype", "linear"));

                Refresh();
            }
        }
        else if (_state == State.EXTRAS_SOUNDTRACK)
        {
            CheckForAchievement_LAST();
            CheckForAchievement_THANKSFORPLAYING();
            _state = State.EXTRAS;
            CancelInvoke("re_enable");

            _delay = false;

            Refresh();

            // Puts the hum back at pitch 1, since the player may have left it at -3, 0 or 3.
            _VHShum.clip = AudioManager.SFX_NormalHum;
            _VHShum.pitch = 1f;
            _VHShum.Play();
        }
        else if (_state == State.INTRO_WARNING)
        {
            // Works because WarningPlay was started by name.
            StopCoroutine("WarningPlay");
            Warning_End();
        }
        else if (_state == State.INTRO_COMPANY)
        {
            // Skipping destroys the same objects as IntroPlay's own cleanup; Intro_End stops the
            // tweens.
            StopCoroutine("IntroPlay");

            Destroy(_lanridor_logo[0].transform.parent.gameObject);
            Destroy(_title_data[2].transform.parent.gameObject);

            Intro_End();
        }
        else if (_state == State.STAGE_NAVIGATOR)
        {
            _state = State.MENU;
            CancelInvoke("re_enable");

            stageCanvas.alpha = 0f;
            _delay = false;

            Refresh();
        }
    }

    /// <summary>
    /// Cancel runs on the back button while interactable, on back while a showcase is open, or on
    /// pause, back or confirm during either intro state, when input is otherwise off. Confirm is
    /// handled before the _delay check, so it is never throttled.
    /// </summary>
    private void Update()
    {
        if (Input.buttonRIGHT.WasPressed && _interactable
            || (Input.buttonRIGHT.WasPressed && _showcaseOperator._state != ShowcaseOperator.State.NONE)
            || ((Input.pause.WasPressed || Input.buttonRIGHT.WasPressed || Input.buttonDOWN.WasPressed)
            && (_state == State.INTRO_WARNING || _state == State.INTRO_COMPANY)))
            Cancel();

        if (!_interactable)
            return;

        #region Invoke check.
        // Releasing any direction lifts the throttle at once, so the next press moves right away.
        if (Input.dUp.WasReleased)
        {
            CancelInvoke("re_enable");
            _delay = false;
        }
        else if (Input.dDown.WasReleased)
        {
            CancelInvoke("re_enable");
            _delay = false;
        }
        else if (Input.dLeft.WasReleased)
        {
            CancelInvoke("re_enable");
            _delay = false;
        }
        else if (Input.dRight.WasReleased)
        {
            CancelInvoke("re_enable");
            _delay = false;
        }
        #endregion

        if (Input.buttonDOWN.WasPressed)
        {
            Submit();
        }

        if (_delay) { return; }
        else
        {
            switch (_state)
            {
                #region State: Menu
                // Moving up checks entry 2 before 1 and moving down checks 1 before 2, so both
                // locked entries can be skipped in one step. For example, up from 3 with both
                // locked goes 2, 1, 0.
                case State.MENU:
                    if (Input.dUp.IsPressed)
                    {
                        _currentMenu--;

                        // Skip next menu element.
                        if (_currentMenu == 2 && !extras_shown)
                            _currentMenu--;

                        if (_currentMenu == 1 && !stageSelection)
                            _currentMenu--;

                        // Blocks further moves until re_enable runs 0.5 s later or the direction
                        // is released.
                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    else if (Input.dDown.IsPressed)
                    {
                        _currentMenu++;

                        if (_currentMenu == 1 && !stageSelection)
                            _currentMenu++;

                        if (_currentMenu == 2 && !extras_shown)
                            _currentMenu++;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    break;
                #endregion
                #region State: Options
                // Up and down use IsPressed so holding repeats under the throttle. Left and right
                // use WasPressed, so each press changes a value once.
                case State.OPTIONS:
                    if (Input.dUp.IsPressed)
                    {
                        _currentOptions--;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    else if (Input.dDown.IsPressed)
                    {
                        _currentOptions++;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    else if (Input.dLeft.WasPressed)
                    {
                        switch (_currentOptions)
                        {
                            case 0:
                                {
                                    // Clamped at the first entry. The chosen size is stored but
                                    // only applied when options are left.
                                    _resolution--;

                                    if (_resolution < 0)
                                        _resolution = 0;

                                    Options_info[0].text = "<" + resolutions[_resolution].width + "x" + resolutions[_resolution].height + "(" +
                                        resolutions[_resolution].refreshRate + "Hz)" + ">";

                                    PlayerPrefs.SetInt("Screenmanager Resolution Width", resolutions[_resolution].width);
                                    PlayerPrefs.SetInt("Screenmanager Resolution Height", resolutions[_resolution].height);
                                }
                                break;

                            case 1:
                                {
                                    // Left and right both toggle. Apply_Fullscreen only rereads
                                    // the pref and relabels; the screen mode changes when options
                                    // are left.
                                    _fullscreen = !_fullscreen;

                                    PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", BoolToInt(_fullscreen));
                                    Apply_Fullscreen();
                                }
                                break;

                            case 2:
                                {
                                    // One step is 10 %, clamped at 0 and applied to the listener
                                    // at once.
                                    _volume--;

                                    if (_volume < 0)
                                        _volume = 0;

                                    PlayerPrefs.SetInt("_volume", _volume);

                                    Options_info[2].text = "<" + (_volume * 10) + ">";


                                    AudioListener.volume = _volume / 10f;
                                }
                                break;

                            case 3:
                                {
                                    // Same rate table as Awake. Index 0 shows OFF and sets a
                                    // target frame rate of 0.
                                    int[] rates_vSync = { 0, 30, 50, 60, 120 };
                                    _vSync--;

                                    if (_vSync < 0)
                                        _vSync = 0;

                                    PlayerPrefs.SetInt("_vSync", _vSync);

                                    Options_info[3].text = "<" + (_vSync == 0 ? (currentLanguage == 0 ? "OFF" : "WYŁĄCZ") : rates_vSync[_vSync] + "Hz") + ">";

                                    Application.targetFrameRate = rates_vSync[_vSync];
                                }
                                break;
                        }
                    }
                    else if (Input.dRight.WasPressed)
                    {
                        switch (_currentOptions)
                        {
                            case 0:
                                {
                                    // Clamped at the last entry, so the list does not wrap.
                                    _resolution++;

                                    if (_resolution >= resolutions.Length)
                                        _resolution = resolutions.Length - 1;

                                    Options_info[0].text = "<" + resolutions[_resolution].width + "x" + resolutions[_resolution].height + "(" +
                                        resolutions[_resolution].refreshRate + "Hz)" + ">";

                                    PlayerPrefs.SetInt("Screenmanager Resolution Width", resolutions[_resolution].width);
                                    PlayerPrefs.SetInt("Screenmanager Resolution Height", resolutions[_resolution].height);
                                }
                                break;

                            case 1:
                                {
                                    _fullscreen = !_fullscreen;

                                    PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", BoolToInt(_fullscreen));
                                    Apply_Fullscreen();
                                }
                                break;

                            case 2:
                                {
                                    // Clamped at 10, which is 100 %.
                                    _volume++;

                                    if (_volume > 10)
                                        _volume = 10;

                                    PlayerPrefs.SetInt("_volume", _volume);

                                    Options_info[2].text = "<" + (_volume * 10) + ">";

                                    AudioListener.volume = _volume / 10f;
                                }
                                break;

                            case 3:
                                {
                                    int[] rates_vSync = { 0, 30, 50, 60, 120 };
                                    // Clamped at index 4 (120).
                                    _vSync++;

                                    if (_vSync >= rates_vSync.Length)
                                        _vSync = rates_vSync.Length - 1;

                                    PlayerPrefs.SetInt("_vSync", _vSync);

                                    Options_info[3].text = "<" + (_vSync == 0 ? ("OFF") : rates_vSync[_vSync] + "Hz") + ">";

                                    Application.targetFrameRate = rates_vSync[_vSync];
                                }
                                break;
                        }
                    }
                    break;
                #endregion
                #region State: Options_extra
                // Same pattern as OPTIONS. Every change is stored at once and applied through the
                // effect components.
                case State.OPTIONS_EXTRA:
                    if (Input.dUp.IsPressed)
                    {
                        _currentOptionsExtra--;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    else if (Input.dDown.IsPressed)
                    {
                        _currentOptionsExtra++;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    else if (Input.dLeft.WasPressed)
                    {
                        switch (_currentOptionsExtra)
                        {
                            case 0:
                                {
                                    // Clamped at 0. The gamma effect gets 0.6 + 0.2 per step.
                                    _brightness--;

                                    if (_brightness < 0)
                                        _brightness = 0;

                                    PlayerPrefs.SetInt("_brightness", _brightness);

                                    OptionsExtra_info[0].text = "<" + _brightnessSettings[_brightness] + ">";

                                    _effect.brightnessAmount = 0.6f + _brightness * 0.2f;
                                }
                                break;

                            case 1:
                                {
                                    // Left and right both flip the flag; Apply_VHSeffects rereads
                                    // all three prefs and pushes them to Game and GUIsystem.
                                    _VHSsaturation = !_VHSsaturation;
                                    PlayerPrefs.SetInt("_VHSsaturation", BoolToInt(_VHSsaturation));
                                    Apply_VHSeffects();
                                }
                                break;

                            case 2:
                                {
                                    _VHSlayer = !_VHSlayer;
                                    PlayerPrefs.SetInt("_VHSlayer", BoolToInt(_VHSlayer));
                                    Apply_VHSeffects();
                                }
                                break;
                            case 3:
                                {
                                    // The pref stores the disable flag, so 1 means aberration off.
                                    // The label shows ON when the flag is false.
                                    VHSeffect.disableChromaticAberration = !VHSeffect.disableChromaticAberration;
                                    PlayerPrefs.SetInt("_VHSChrom", BoolToInt(VHSeffect.disableChromaticAberration));
                                    Apply_VHSeffects();
                                }
                                break;
                        }
                    }
                    else if (Input.dRight.WasPressed)
                    {
                        switch (_currentOptionsExtra)
                        {
                            case 0:
                                {
                                    // Clamped at 4, the last label in _brightnessSettings.
                                    _brightness++;

                                    if (_brightness > 4)
                                        _brightness = 4;

                                    PlayerPrefs.SetInt("_brightness", _brightness);

                                    OptionsExtra_info[0].text = "<" + _brightnessSettings[_brightness] + ">";

                                    _effect.brightnessAmount = 0.6f + _brightness * 0.2f;
                                }
                                break;

                            case 1:
                                {
                                    _VHSsaturation = !_VHSsaturation;
                                    PlayerPrefs.SetInt("_VHSsaturation", BoolToInt(_VHSsaturation));
                                    Apply_VHSeffects();
                                }
                                break;

                            case 2:
                                {
                                    _VHSlayer = !_VHSlayer;
                                    PlayerPrefs.SetInt("_VHSlayer", BoolToInt(_VHSlayer));
                                    Apply_VHSeffects();
                                }
                                break;
                            case 3:
                                {
                                    VHSeffect.disableChromaticAberration = !VHSeffect.disableChromaticAberration;
                                    PlayerPrefs.SetInt("_VHSChrom", BoolToInt(VHSeffect.disableChromaticAberration));
                                    Apply_VHSeffects();
                                }
                                break;
                        }
                    }
                    break;
                #endregion
                #region State: Extras
                // Wraps through ReCheck_menu. Locked entries can be highlighted; Submit ignores
                // them.
                case State.EXTRAS:
                    if (Input.dUp.IsPressed)
                    {
                        _currentExtras--;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    else if (Input.dDown.IsPressed)
                    {
                        _currentExtras++;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    break;
                #endregion
                #region State: Extras_Minigames
                // Wraps through ReCheck_menu; Submit loads build index 15 + cursor.
                case State.EXTRAS_MINIGAMES:
                    if (Input.dUp.IsPressed)
                    {
                        _currentMinigame--;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    else if (Input.dDown.IsPressed)
                    {
                        _currentMinigame++;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    break;
                #endregion
                #region State: Extras_Movies
                // Wraps through ReCheck_menu. Refresh scrolls the list once the cursor passes
                // entry 6.
                case State.EXTRAS_MOVIES:
                    if (Input.dUp.IsPressed)
                    {
                        _currentMovies--;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    else if (Input.dDown.IsPressed)
                    {
                        _currentMovies++;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    break;
                #endregion
                #region State: Extras_Soundtrack
                // The time label updates only on frames that get past the _delay check. Left and
                // right change track with clamping, so there is no wrap at either end.
                case State.EXTRAS_SOUNDTRACK:
                    selectableSoundtrack[2].text = _VHShum.time.ToString();
                    if (Input.dLeft.WasPressed)
                    {
                        soundtrackState = Soundtrack_State.PLAY;
                        selectableSoundtrack[0].text = "...>";
                        _currentSoundtrack--;
                        ReCheck_menu();
                        Refresh();

                        // LoadAudioData makes sure the clip's data is loaded before it plays
                        // through the hum source.
                        AudioClip localaudio_data = soundtracks[_currentSoundtrack];
                        localaudio_data.LoadAudioData();
                        _VHShum.clip = localaudio_data;
                        _VHShum.pitch = 1f;
                        _VHShum.Play();
                    }
                    else if (Input.dRight.WasPressed)
                    {
                        soundtrackState = Soundtrack_State.PLAY;
                        selectableSoundtrack[0].text = "...>";
                        _currentSoundtrack++;
                        ReCheck_menu();
                        Refresh();

                        AudioClip localaudio_data = soundtracks[_currentSoundtrack];
                        localaudio_data.LoadAudioData();
                        _VHShum.clip = localaudio_data;
                        _VHShum.pitch = 1f;
                        _VHShum.Play();
                    }
                    else if (Input.lToggle.WasPressed)
                    {
                        // The first press plays backwards at triple speed (a negative pitch plays
                        // the clip backwards); a second press goes to the next track at normal
                        // speed.
                        if (soundtrackState != Soundtrack_State.REWIND)
                        {
                            soundtrackState = Soundtrack_State.REWIND;
                            selectableSoundtrack[0].text = "...<";

                            AudioClip localaudio_data = soundtracks[_currentSoundtrack];
                            localaudio_data.LoadAudioData();
                            _VHShum.clip = localaudio_data;
                            _VHShum.pitch = -3f;
                            _VHShum.UnPause();
                        }
                        else
                        {
                            soundtrackState = Soundtrack_State.PLAY;
                            selectableSoundtrack[0].text = "...>";
                            _currentSoundtrack++;
                            ReCheck_menu();
                            Refresh();

                            AudioClip localaudio_data = soundtracks[_currentSoundtrack];
                            localaudio_data.LoadAudioData();
                            _VHShum.clip = localaudio_data;
                            _VHShum.pitch = 1f;
                            _VHShum.Play();
                        }
                    }
                    else if (Input.rToggle.WasPressed)
                    {
                        // The first press plays at triple speed; a second press goes to the next
                        // track at normal speed.
                        if (soundtrackState != Soundtrack_State.FASTFORWARD)
                        {
                            soundtrackState = Soundtrack_State.FASTFORWARD;
                            selectableSoundtrack[0].text = "...>>";

                            AudioClip localaudio_data = soundtracks[_currentSoundtrack];
                            localaudio_data.LoadAudioData();
                            _VHShum.clip = localaudio_data;
                            _VHShum.pitch = 3f;
                            _VHShum.UnPause();
                        }
                        else
                        {
                            soundtrackState = Soundtrack_State.PLAY;
                            selectableSoundtrack[0].text = "...>";
                            _currentSoundtrack++;
                            ReCheck_menu();
                            Refresh();

                            AudioClip localaudio_data = soundtracks[_currentSoundtrack];
                            localaudio_data.LoadAudioData();
                            _VHShum.clip = localaudio_data;
                            _VHShum.pitch = 1f;
                            _VHShum.Play();
                        }
                    }
                    else if (Input.pause.WasPressed)
                    {
                        // Pause sets pitch 0 and pauses; pressing again restores pitch 1 and
                        // resumes from the same point.
                        if (soundtrackState == Soundtrack_State.PAUSE)
                        {
                            soundtrackState = Soundtrack_State.PLAY;
                            selectableSoundtrack[0].text = "...>";

                            AudioClip localaudio_data = soundtracks[_currentSoundtrack];
                            localaudio_data.LoadAudioData();
                            _VHShum.clip = localaudio_data;
                            _VHShum.pitch = 1f;
                            _VHShum.UnPause();
                        }
                        else
                        {
                            soundtrackState = Soundtrack_State.PAUSE;
                            selectableSoundtrack[0].text = "...||";

                            AudioClip localaudio_data = soundtracks[_currentSoundtrack];
                            localaudio_data.LoadAudioData();
                            _VHShum.clip = localaudio_data;
                            _VHShum.pitch = 0f;
                            _VHShum.Pause();
                        }
                    }
                    break;
                #endregion
                #region State: Endinglist
                // Clamped at both ends here, not wrapped, because ReCheck_menu does not touch this
                // cursor.
                case State.EXTRAS_ENDINGLIST:
                    if (Input.dUp.IsPressed)
                    {
                        _currentEndingList--;

                        if (_currentEndingList < 0)
                            _currentEndingList = 0;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    else if (Input.dDown.IsPressed)
                    {
                        _currentEndingList++;

                        if (_currentEndingList > selectableEndingList.Length - 1)
                            _currentEndingList = selectableEndingList.Length - 1;

                        _delay = true;
                        Invoke("re_enable", 0.5f);

                        ReCheck_menu();
                        Refresh();
                    }
                    break;
                #endregion
                #region State: Extras_Achievements
                // Left and right step by one and wrap through ReCheck_menu.
                case State.EXTRAS_ACHIEVEMENTS:
                    if (Input.dLeft.IsPressed)
                        _currentAchievement--;
                    else if (Input.dRight.IsPressed)
                        _currentAchievement++;
                    else if (Input.dUp.IsPressed)
                    {
                        // Rows are of uneven width, so up and down jump 8 or 9 depending on
                        // position, clamped to the grid. For example, 20 up gives 11, 12 up gives
                        // 4, 3 down gives 11 and 10 down gives 19.
                        _currentAchievement -= (_currentAchievement > 16 ? 9 : 8);

                        if (_currentAchievement < 0)
                            _currentAchievement = 0;
                    }
                    else if (Input.dDown.IsPressed)
                    {
                        _currentAchievement += (_currentAchievement > 7 ? 9 : 8);

                        if (_currentAchievement > achievements.Length - 1)
                            _currentAchievement = achievements.Length - 1;
                    }

                    if (Input.dUp.IsPressed || Input.dDown.IsPressed || Input.dLeft.IsPressed || Input.dRight.IsPressed)
                    {
                        // Skipped when confirm was pressed in the same frame, because Submit has
                        // just shown the details and Achievement_Toggle(false) would hide them
                        // again.
                        if (!Input.buttonDOWN.WasPressed)
                        {
                            _delay = true;
                            Invoke("re_enable", 0.5f);

                            ReCheck_menu();
                            Refresh();

                            Achievement_Toggle(false);
                        }
                    }
                    break;
                #endregion
                #region State: Save Slot
                // The three slots wrap 0 to 2 with no throttle.
                case State.SAVESLOT:
                    if (Input.dLeft.WasPressed)
                    {
                        _currentSaveSlot--;

                        if (_currentSaveSlot < 0)
                            _currentSaveSlot = 2;

                        Refresh();
                    }
                    else if (Input.dRight.WasPressed)
                    {
                        _currentSaveSlot++;

                        if (_currentSaveSlot > 2)
                            _currentSaveSlot = 0;

                        Refresh();
                    }
                    // Custom delay.
                    else if ((UnityEngine.Input.GetKey(KeyCode.Delete) || Input.buttonUP.IsPressed) && !Input.dRight.IsPressed && !Input.dLeft.IsPressed)
                    {
                        if (!IsInvoking("DeleteSlot"))
                            InvokeRepeating("DeleteSlot", 0f, 1f);
                    }
                    else if (IsInvoking("DeleteSlot"))
                    {
                        CancelInvoke("DeleteSlot");
                        selectableSave.Find("_deleteText").GetComponent<Text>().text = currentLanguage == 0 ? "Hold the <color=cyan>DELETE</color> button to" + "\n"
                                + "clear save slot data." : "Przytrzymaj <color=cyan>DELETE</color> aby" + "\n" + "usunąć stan gry.";

                        deleteProgress = 0;
                    }
                    break;
                #endregion
                #region State: Stage Navigator
                case State.STAGE_NAVIGATOR:
                    if (Input.dLeft.WasPressed)
                    {
                        _currentStage--;

                        if (_currentStage < 0)
                            _currentStage = stages.Length - 1;

                        Refresh();
                    }
                    else if (Input.dRight.WasPressed)
                    {
                        _currentStage++;

                        if (_currentStage >= stages.Length)
                            _currentStage = 0;

                        Refresh();
                    }

                    // The backout button flips between single and continuous play; Refresh updates
                    // the label.
                    if (Input.backout.WasPressed)
                    {
                        collectorMode = !collectorMode;
                        Refresh();
                    }
                    break;
                    #endregion
            }
        }
    }
    #endregion
    #region Save Operate
    /// <summary>
    /// Counts DeleteSlot calls during one hold; it is reset on release or after a deletion.
    /// </summary>
    private int deleteProgress = 0;
    /// <summary>
    /// Calls 1 to 6 each turn one more letter of DELETE red as a progress bar. Call 7 wipes the
    /// selected slot and redraws every slot preview.
    /// </summary>
    private void DeleteSlot()
    {
        deleteProgress++;

        switch (deleteProgress)
        {
            case 1:
                if (currentLanguage == 1)
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Przytrzymaj <color=red>D</color><color=cyan>ELETE</color> aby" + "\n" + "usunąć stan gry.";
                else
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Hold the <color=red>D</color><color=cyan>ELETE</color> button to" + "\n" + "clear save slot data.";
                break;

            case 2:
                if (currentLanguage == 1)
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Przytrzymaj <color=red>DE</color><color=cyan>LETE</color> aby" + "\n" + "usunąć stan gry.";
                else
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Hold the <color=red>DE</color><color=cyan>LETE</color> button to" + "\n" + "clear save slot data.";
                break;

            case 3:
                if (currentLanguage == 1)
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Przytrzymaj <color=red>DEL</color><color=cyan>ETE</color> aby" + "\n" + "usunąć stan gry.";
                else
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Hold the <color=red>DEL</color><color=cyan>ETE</color> button to" + "\n" + "clear save slot data.";
                break;

            case 4:
                if (currentLanguage == 1)
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Przytrzymaj <color=red>DELE</color><color=cyan>TE</color> aby" + "\n" + "usunąć stan gry.";
                else
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Hold the <color=red>DELE</color><color=cyan>TE</color> button to" + "\n" + "clear save slot data.";
                break;

            case 5:
                if (currentLanguage == 1)
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Przytrzymaj <color=red>DELET</color><color=cyan>E</color> aby" + "\n" + "usunąć stan gry.";
                else
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Hold the <color=red>DELET</color><color=cyan>E</color> button to" + "\n" + "clear save slot data.";
                break;

            case 6:
                if (currentLanguage == 1)
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Przytrzymaj <color=red>DELETE</color> aby" + "\n" + "usunąć stan gry.";
                else
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Hold the <color=red>DELETE</color> button to" + "\n" + "clear save slot data.";

                break;

            case 7:

                if (currentLanguage == 1)
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Przytrzymaj <color=cyan>DELETE</color> aby" + "\n" + "usunąć stan gry.";
                else
                    selectableSave.Find("_deleteText").GetComponent<Text>().text = "Hold the <color=cyan>DELETE</color> button to" + "\n" + "clear save slot data.";

                deleteProgress = 0;

                // Points Game at the slot being wiped before clearing its choice data.
                Game.currentSlot = _currentSaveSlot;

                Game.DeleteChoiceData();

                // Removes every per-slot ending flag, the regret keys and the game_beaten flag,
                // all built as "slot{n}_" plus the key name.
                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_ending_neutral");
                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_ending_bleed");
                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_ending_fall");
                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_ending_true");
                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_ending_forhonor");
                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_ending_kia");
                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_ending_never");
                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_ending_falsecourage");
                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_ending_rodionexecution");
                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_ending_finalsacrifice");

                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_regret_8");
                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_regret_12");
                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_regret_11");

                PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_game_beaten");

                string saveAppend = "";
                // Achievement keys are padded to two digits: i = 3 gives "_ach03", i = 15 gives
                // "_ach15". Keys 00 to 29 are removed.
                for (int i = 0; i < 30; i++)
                {
                    if (i < 10)
                        saveAppend = "0" + i;
                    else
                        saveAppend = i.ToString();

                    PlayerPrefs.DeleteKey("slot" + _currentSaveSlot + "_ach" + saveAppend);
                }

                // Same preview build as Awake. Game.currentSlot again ends at 2.
                for (int i = 0; i < 3; i++)
                {
                    Game.currentSlot = i;

                    if (Game.HasCheckpoint())
                    {
                        selectableSave.Find("Slot" + i + "/_image").GetComponent<RawImage>().texture = _saveImages[Game.GetCheckpoint()];
                        selectableSave.Find("Slot" + i + "/_checkpointText").GetComponent<Text>().text = (currentLanguage == 0 ? "Checkpoint" + "\n" : "Punkt kontrolny" + "\n") + Game.GetCheckpoint();
                    }
                    else
                    {
                        // Visuals.
                        selectableSave.Find("Slot" + i + "/_image").GetComponent<RawImage>().texture = _noSaveDataImage;

                        if (currentLanguage == 1)
                        {
                            selectableSave.Find("Slot" + i + "/_checkpointText").GetComponent<Text>().rectTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
                            selectableSave.Find("Slot" + i + "/_checkpointText").GetComponent<Text>().text = "~PUSTY~";
                        }
                        else
                        {
                            selectableSave.Find("Slot" + i + "/_checkpointText").GetComponent<Text>().text = "~EMPTY~";
                        }

                        // Visual static.
                        InvokeRepeating("SaveStatic" + i, 0.025f, 0.025f);
                    }
                }

                Debug.Log("Data has been deleted. You can say that Maciek has memory loss from all the trauma [flashbacks to the deleted scenes in the extras which you can unlock, btw]... so yeah, I just explained data deletion. BOOM! where's my storytelling prize?");
                Refresh();
                break;
        }
    }
    #endregion
    /// <summary>
    /// iTween.ValueTo calls this by name with each interpolated pivot x, because pivots are not
    /// tweened directly.
    /// </summary>
    private void UpdateHighlighterPivot(float pivotX) { _highlighter.rectTransform.pivot = new Vector2(pivotX, 0.5f); }

    /// <summary>
    /// Receives each interpolated size from iTween.ValueTo.
    /// </summary>
    private void UpdateHighlighterSize(Vector2 size) { _highlighter.rectTransform.sizeDelta = size; }

    /// <summary>
    /// Draws the screen for the current state: it enables the needed lists, hides the others,
    /// colors the selected entry red, and tweens the highlighter and blue panel over 0.25 s. Blue
    /// panel tweens are named "blueTestAGAIN" so Submit and Cancel can stop them.
    /// </summary>
    private void Refresh()
    {
        switch (_state)
        {
            #region State: Menu
            case State.MENU:
                {
                    // The panel starts at -7 and rises 0.5 per unlocked entry, so with both
                    // unlocked it ends at -6.
                    float yPos = -7f;

                    _highlighter.enabled = true;
                    for (int i = 0; i < selectableMenu.Length; i++)
                    {
                        selectableMenu[i].color = Color.white;
                        selectableMenu[i].enabled = true;


                        if ((i == 1 && !stageSelection) || (i == 2 && !extras_shown))
                        {
                            selectableMenu[i].enabled = false;
                        }
                    }
                    foreach (Text item in selectableOptions)
                        item.enabled = false;
                    foreach (Text item in Options_info)
                        item.enabled = false;
                    foreach (Text item in selectableOptionsExtra)
                        item.enabled = false;
                    foreach (Text item in OptionsExtra_info)
                        item.enabled = false;
                    foreach (Text item in selectableExtras)
                        item.enabled = false;
                    foreach (Text item in selectableMovies)
                        item.enabled = false;
                    foreach (Text item in selectableSoundtrack)
                        item.enabled = false;
                    foreach (Text item in selectableEndingList)
                        item.enabled = false;
                    foreach (Text item in selectableSave.GetComponentsInChildren<Text>())
                        item.enabled = false;
                    foreach (RawImage item in selectableSave.GetComponentsInChildren<RawImage>())
                        item.enabled = false;

                    selectableMenu[_currentMenu].color = Color.red;

                    yPos += (extras_shown ? 0.5f : 0f);
                    yPos += (stageSelection ? 0.5f : 0f);

                    // Pivot 0 anchors the highlighter on its left edge at x -7.25, and its width
                    // follows the selected entry's text box.
                    iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.pivot.x,
                        "to", 0f,
                        "time", 0.25f, "easetype", "linear",
                        "onupdate", "UpdateHighlighterPivot", "onupdatetarget", gameObject));

                    iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.sizeDelta,
                        "to", new Vector2(selectableMenu[_currentMenu].rectTransform.sizeDelta.x, 0.5f),
                        "time", 0.25f, "easetype", "linear",
                        "onupdate", "UpdateHighlighterSize", "onupdatetarget", gameObject));

                    iTween.MoveTo(_blueScreen.gameObject, iTween.Hash("name", "blueTestAGAIN", "y", yPos,
                        "time", 0.25f, "islocal", true, "easetype", "linear"));

                    iTween.MoveTo(_highlighter.gameObject, iTween.Hash("x", -7.25f,
                    "y", selectableMenu[_currentMenu].rectTransform.localPosition.y,
                    "time", 0.25f, "islocal", true, "easetype", "linear"));

                    iTween.ScaleTo(_blueScreen.gameObject, iTween.Hash("name", "blueTestAGAIN",
                    "x", 1f,
                    "y", 1f,
                    "time", 0.25f, "islocal", true));

                }
                break;
            #endregion
            #region State: Options
            // Keeps the main menu visible in gray behind the options. The highlighter switches to
            // a right pivot at x 7.25 with a fixed width of 5.
            case State.OPTIONS:
                {
                    for (int i = 0; i < selectableMenu.Length; i++)
                    {
                        selectableMenu[i].enabled = true;
                        selectableMenu[i].color = Color.gray;

                        if ((i == 1 && !stageSelection) || (i == 2 && !extras_shown))
                        {
                            selectableMenu[i].enabled = false;
                        }
                    }

                    foreach (Text item in selectableOptions)
                    {
                        item.enabled = true;
                        item.color = Color.white;
                    }
                    foreach (Text item in Options_info)
                        item.enabled = true;
                    foreach (Text item in selectableOptionsExtra)
                        item.enabled = false;
                    foreach (Text item in OptionsExtra_info)
                        item.enabled = false;
                    foreach (Text item in selectableExtras)
                        item.enabled = false;
                    foreach (Text item in selectableMovies)
                        item.enabled = false;
                    foreach (Text item in selectableSoundtrack)
                        item.enabled = false;
                    foreach (Text item in selectableEndingList)
                        item.enabled = false;

                    selectableOptions[_currentOptions].color = Color.red;

                    // Fixed row heights indexed by _currentOptions, so the list can have at most
                    // six entries.
                    float[] highY = { 0f, -0.75f, -1.5f, -2.175f, -3.2f, -3.72f };

                    iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.pivot.x,
                        "to", 1f,
                        "time", 0.25f, "easetype", "linear",
                        "onupdate", "UpdateHighlighterPivot", "onupdatetarget", gameObject));

                    iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.sizeDelta,
                        "to", new Vector2(5f, 0.5f),
                        "time", 0.25f, "easetype", "linear",
                        "onupdate", "UpdateHighlighterSize", "onupdatetarget", gameObject));

                    iTween.MoveTo(_blueScreen.gameObject, iTween.Hash("name", "blueTestAGAIN", "y", -3.75f,
                        "time", 0.25f, "islocal", true, "easetype", "linear"));

                    iTween.MoveTo(_highlighter.gameObject, iTween.Hash("x", 7.25f,
                      "y", highY[_currentOptions],
                      "time", 0.25f, "islocal", true, "easetype", "linear"));
                }
                break;
            #endregion
            #region State: Settings_More
            case State.OPTIONS_EXTRA:
                {
                    foreach (Text item in selectableOptionsExtra)
                    {
                        item.enabled = true;
                        item.color = Color.white;
                    }
                    foreach (Text item in OptionsExtra_info)
                        item.enabled = true;
                    foreach (Text item in selectableOptions)
                        item.enabled = false;
                    foreach (Text item in Options_info)
                        item.enabled = false;
                    foreach (Text item in selectableExtras)
                        item.enabled = false;
                    foreach (Text item in selectableMovies)
                        item.enabled = false;
                    foreach (Text item in selectableSoundtrack)
                        item.enabled = false;
                    foreach (Text item in selectableEndingList)
                        item.enabled = false;

                    selectableOptionsExtra[_currentOptionsExtra].color = Color.red;

                    // Fixed row heights for the four extra options.
                    float[] highY = { -1.45f, -2.2f, -2.95f, -3.7f };
                    iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.pivot.x,
                        "to", 1f,
                        "time", 0.25f, "easetype", "linear",
                        "onupdate", "UpdateHighlighterPivot", "onupdatetarget", gameObject));

                    iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.sizeDelta,
                        "to", new Vector2(6f, 0.5f),
                        "time", 0.25f, "easetype", "linear",
                        "onupdate", "UpdateHighlighterSize", "onupdatetarget", gameObject));

                    iTween.MoveTo(_blueScreen.gameObject, iTween.Hash("name", "blueTestAGAIN", "y", -5.25f,
                        "time", 0.25f, "islocal", true, "easetype", "linear"));

                    iTween.MoveTo(_highlighter.gameObject, iTween.Hash("x", 7.25f,
                      "y", highY[_currentOptionsExtra],
                      "time", 0.25f, "islocal", true, "easetype", "linear"));
                }
                break;
            #endregion
            #region State: Extras_Minigames
            // The highlight follows the selected minigame's own y position while the blue panel
            // sits at -7.5.
            case State.EXTRAS_MINIGAMES:
                {
                    foreach (Text item in selectableMenu)
                        item.enabled = false;

                    foreach (Text item in selectableExtras)
                        item.enabled = false;

                    foreach (Text item in selectableMinigames)
                    {
                        item.enabled = true;
                        item.color = Color.white;
                    }

                    selectableMinigames[_currentMinigame].color = Color.red;


                    iTween.MoveTo(_blueScreen.gameObject, iTween.Hash("name", "blueTestAGAIN", "y", -7.5f,
                        "time", 0.25f, "islocal", true, "easetype", "linear"));


                    iTween.MoveTo(_highlighter.gameObject, iTween.Hash("x", 7.25f,
                        "y", selectableMinigames[_currentMinigame].rectTransform.localPosition.y,
                         "time", 0.25f, "islocal", true, "easetype", "linear"));
                }
                break;
            #endregion
            #region State: Extras
            // Locked photo, movie, music and plot entries are gray. The selected entry is colored
            // red afterwards, so red shows even on a locked one.
            case State.EXTRAS:
                _highlighter.enabled = true;
                for (int i = 0; i < selectableMenu.Length; i++)
                {
                    selectableMenu[i].enabled = true;
                    selectableMenu[i].color = Color.gray;

                    if ((i == 1 && !stageSelection) || (i == 2 && !extras_shown))
                    {
                        selectableMenu[i].enabled = false;
                    }
                }

                foreach (RawImage item in achievements)
                    item.enabled = false;
                foreach (Text item in selectableExtras)
                {
                    item.enabled = true;

                    if (item == selectableExtras[0] && !showPhotos)
                        item.color = Color.gray;
                    else if (item == selectableExtras[1] && !showMovies)
                        item.color = Color.gray;
                    else if (item == selectableExtras[2] && !showMusic)
                        item.color = Color.gray;
                    else if (item == selectableExtras[4] && !showPlot)
                        item.color = Color.gray;
                    else
                        item.color = Color.white;
                }
                foreach (Text item in selectableMinigames)
                    item.enabled = false;
                foreach (Text item in selectableMovies)
                    item.enabled = false;
                foreach (Text item in selectableSoundtrack)
                    item.enabled = false;
                foreach (Text item in selectableEndingList)
                    item.enabled = false;

                selectableExtras[_currentExtras].color = Color.red;

                iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.pivot.x,
                    "to", 1f,
                    "time", 0.25f, "easetype", "linear",
                    "onupdate", "UpdateHighlighterPivot", "onupdatetarget", gameObject));

                iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.sizeDelta,
                    "to", new Vector2(5f, 0.5f),
                    "time", 0.25f, "easetype", "linear",
                    "onupdate", "UpdateHighlighterSize", "onupdatetarget", gameObject));

                iTween.MoveTo(_blueScreen.gameObject, iTween.Hash("name", "blueTestAGAIN", "y", -5f,
                    "time", 0.25f, "islocal", true, "easetype", "linear"));

                iTween.MoveTo(_highlighter.gameObject, iTween.Hash("x", 7.25f,
                    "y", selectableExtras[_currentExtras].rectTransform.localPosition.y,
                     "time", 0.25f, "islocal", true, "easetype", "linear"));

                iTween.ScaleTo(_blueScreen.gameObject, iTween.Hash("name", "blueTestAGAIN",
                    "x", 1f,
                    "y", 1,
                    "time", 0.25f, "islocal", true));

                break;
            #endregion
            #region State: Extras_Movies
            case State.EXTRAS_MOVIES:
                {
                    float yPos = 0f;

                    _highlighter.enabled = true;
                    foreach (Text item in selectableMenu)
                        item.enabled = false;
                    foreach (RawImage item in achievements)
                        item.enabled = false;
                    foreach (Text item in selectableExtras)
                        item.enabled = false;
                    foreach (Text item in selectableMovies)
                    {
                        item.enabled = true;
                        item.color = Color.white;
                    }
                    foreach (Text item in selectableSoundtrack)
                        item.enabled = false;

                    selectableMovies[_currentMovies].color = Color.red;
                    // Past entry 6 the list's parent slides up 0.5, and below entry 5 it slides
                    // back. At 5 and 6 it stays where it is, so the list does not bounce between
                    // positions.
                    if (_currentMovies > 6)
                    {
                        if (selectableMovies[0].transform.parent.localPosition.y == 0f)
                        {
                            yPos = 0.5f;
                            iTween.MoveTo(selectableMovies[0].transform.parent.gameObject, iTween.Hash("y", 0.5f,
                        "time", 0.25f, "islocal", true, "easetype", "linear"));
                        }
                    }
                    else if (_currentMovies < 5)
                    {
                        if (selectableMovies[0].transform.parent.localPosition.y == 0.5f)
                        {
                            yPos = 0f;
                            iTween.MoveTo(selectableMovies[0].transform.parent.gameObject, iTween.Hash("y", 0f,
                        "time", 0.25f, "islocal", true, "easetype", "linear"));
                        }
                    }

                    iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.pivot.x,
                        "to", 1f,
                        "time", 0.25f, "easetype", "linear",
                        "onupdate", "UpdateHighlighterPivot", "onupdatetarget", gameObject));

                    iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.sizeDelta,
                        "to", new Vector2(7f, 0.5f),
                        "time", 0.25f, "easetype", "linear",
                        "onupdate", "UpdateHighlighterSize", "onupdatetarget", gameObject));

                    iTween.MoveTo(_highlighter.gameObject, iTween.Hash("x", 7.25f,
                        "y", selectableMovies[_currentMovies].rectTransform.localPosition.y + yPos,
                         "time", 0.25f, "islocal", true, "easetype", "linear"));
                }
                break;
            #endregion
            #region State: Endinglist
            case State.EXTRAS_ENDINGLIST:
                _highlighter.enabled = true;
                foreach (Text item in selectableMenu)
                {
                    if (item.enabled)
                        item.enabled = true;

                    item.color = Color.gray;
                }

                foreach (Text item in selectableExtras)
                    item.enabled = false;

                // The three arrays are parallel by index. Each name is white when its save flag is
                // nonzero and gray otherwise.
                string[] ending_save = new string[10]
                {
                    "ending_neutral", "ending_bleed", "ending_fall", "ending_true", "ending_forhonor",
                    "ending_kia", "ending_never", "ending_falsecourage", "ending_rodionexecution", "ending_finalsacrifice"
                };

                string[] ending_nameEN = new string[10]
                {
                    "All lies", "Bleeding out", "The fall", "Hope", "For honor",
                    "K.I.A.", "Never", "False Courage", "Execution", "F. Sacrifice"
                };

                string[] ending_namePL = new string[10]
                {
                    "Same kłamstwa", "Wykrwawiając się", "Jesień", "Nadzieja", "Za honor",
                    "K.I.A.", "Nigdy", "Fałszywa odwaga", "Egzekucja", "Poświęcenie"
                };

                for (int i = 0; i < selectableEndingList.Length; i++)
                {
                    selectableEndingList[i].enabled = true;
                    selectableEndingList[i].text = (currentLanguage == 0 ? ending_nameEN[i] : ending_namePL[i]);
                    selectableEndingList[i].color = (Game.GetSave(ending_save[i]) != 0 ? Color.white : Color.gray);
                }
                selectableEndingList[_currentEndingList].color = Color.red;

                iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.pivot.x,
                    "to", 1f,
                    "time", 0.25f, "easetype", "linear",
                    "onupdate", "UpdateHighlighterPivot", "onupdatetarget", gameObject));

                iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.sizeDelta,
                    "to", new Vector2(5f, 0.5f),
                    "time", 0.25f, "easetype", "linear",
                    "onupdate", "UpdateHighlighterSize", "onupdatetarget", gameObject));

                iTween.MoveTo(_blueScreen.gameObject, iTween.Hash("name", "blueTestAGAIN", "y", -5f,
                    "time", 0.25f, "islocal", true, "easetype", "linear"));

                iTween.MoveTo(_highlighter.gameObject, iTween.Hash("x", 7.25f,
                    "y", selectableEndingList[_currentEndingList].rectTransform.localPosition.y,
                     "time", 0.25f, "islocal", true, "easetype", "linear"));

                iTween.ScaleTo(_blueScreen.gameObject, iTween.Hash("name", "blueTestAGAIN",
                    "x", 1f,
                    "y", 1.35f,
                    "time", 0.25f, "islocal", true));
                break;
            #endregion
            #region State: Extras_Achievements
            case State.EXTRAS_ACHIEVEMENTS:
                _highlighter.enabled = false;
                foreach (Text item in selectableMenu)
                    item.enabled = false;
                foreach (Text item in selectableExtras)
                    item.enabled = false;
                foreach (Text item in selectableMovies)
                    item.enabled = false;
                foreach (Text item in selectableSoundtrack)
                    item.enabled = false;
                // Achievement_Data.Check runs after each image is reset to white; the selected one
                // is then colored red.
                foreach (RawImage item in achievements)
                {
                    item.color = Color.white;
                    item.enabled = true;
                    item.GetComponent<Achievement_Data>().Check();
                }

                achievements[_currentAchievement].color = Color.red;
                break;
            #endregion
            #region State: Extras_Soundtrack
            case State.EXTRAS_SOUNDTRACK:
                foreach (Text item in selectableMenu)
                    item.enabled = false;
                foreach (Text item in selectableOptions)
                    item.enabled = false;
                foreach (Text item in Options_info)
                    item.enabled = false;
                foreach (Text item in selectableExtras)
                    item.enabled = false;
                foreach (Text item in selectableMovies)
                    item.enabled = false;
                foreach (Text item in selectableSoundtrack)
                    item.enabled = true;

                // Adding a char to a string concatenates, so track 3 shows as "[03]" and track 12
                // as "[12]".
                string track = _currentSoundtrack < 10 ? '0' + _currentSoundtrack.ToString() : _currentSoundtrack.ToString();
                selectableSoundtrack[1].color = Color.green;
                selectableSoundtrack[1].text = "[" + track + "]" + "  " + soundtracks[_currentSoundtrack].name;

                // Drawing a track counts as viewing it for CheckForAchievement_LAST.
                _extrasSoundtrack_checked[_currentSoundtrack] = 1;

                iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.pivot.x,
                "to", 0f,
                "time", 0.25f, "easetype", "linear",
                "onupdate", "UpdateHighlighterPivot", "onupdatetarget", gameObject));

                iTween.ValueTo(_highlighter.gameObject, iTween.Hash("from", _highlighter.rectTransform.sizeDelta,
                    "to", new Vector2(selectableSoundtrack[0].rectTransform.sizeDelta.x, 0.5f),
                    "time", 0.25f, "easetype", "linear",
                    "onupdate", "UpdateHighlighterSize", "onupdatetarget", gameObject));

                iTween.MoveTo(_blueScreen.gameObject, iTween.Hash("name", "blueTestAGAIN", "y", -7,
                    "time", 0.25f, "islocal", true, "easetype", "linear"));

                iTween.MoveTo(_highlighter.gameObject, iTween.Hash("x", -7.25f,
                    "y", selectableSoundtrack[0].rectTransform.localPosition.y,
                    "time", 0.25f, "islocal", true, "easetype", "linear"));
                break;
            #endregion
            #region State: Save Slot
            case State.SAVESLOT:
                _highlighter.enabled = false;

                foreach (Text item in selectableSave.GetComponentsInChildren<Text>())
                {
                    item.color = Color.white;
                    item.enabled = true;
                }

                foreach (RawImage item in selectableSave.GetComponentsInChildren<RawImage>())
                {
                    item.enabled = true;
                }

                selectableSaveSlot[_currentSaveSlot].color = Color.red;

                // Slot 0 sits at x -5, slot 1 at 0 and slot 2 at 5.
                int newX = -5;
                if (_currentSaveSlot == 1)
                    newX = 0;
                else if (_currentSaveSlot == 2)
                    newX = 5;
                else
                    newX = -5;

                iTween.MoveTo(_saveHighlight.gameObject, iTween.Hash("x", newX,
                      "y", 0f,
                      "time", 0.25f, "islocal", true, "easetype", "linear"));

                iTween.ScaleTo(_saveHighlight.gameObject, iTween.Hash("x", 1f,
                    "y", 1f,
                    "time", 0.25f, "islocal", true, "easetype", "linear"));
                break;
            #endregion
            #region State: Stage Navigator
            case State.STAGE_NAVIGATOR:
                _highlighter.enabled = false;

                foreach (Stage item in stages)
                {
                    item.highlighter.enabled = false;
                    item.textToDisplay.enabled = false;
                }

                foreach (Text item in selectableMenu)
                    item.enabled = false;

                // Stops every tween on the blue panel before placing it at a fixed position for
                // this screen.
                iTween.Stop(_blueScreen.gameObject);

                // Chooses the language first, then the mode: collectorMode true shows single play,
                // false shows continuous play.
                collectorModeText.text = currentLanguage == 0 ? collectorMode ? "Single play" : "Continuous play" : collectorMode ? "Pojedyncza gra" : "Ciągła rozgrywka";

                stages[_currentStage].highlighter.enabled = true;
                stages[_currentStage].textToDisplay.enabled = true;

                _blueScreen.rectTransform.anchoredPosition = new Vector2(0f, 0.5f);

                // Slides the stage strip so the selected stage comes into view over 0.5 s.
                iTween.MoveTo(stageCanvas.transform.Find("StageParent").gameObject, iTween.Hash("x", stages[_currentStage].cameraPositionWhenSelected,
                    "time", 0.5f, "islocal", true));

                iTween.ScaleTo(_blueScreen.gameObject, iTween.Hash("name", "blueTestAGAIN", "x", 1f,
                  "y", 0.6f, "time", 0.25f, "islocal", true));
                break;
                #endregion
        }
    }
    /// <summary>
    /// Public so the showcase can step through photos. It clamps at the first and last photo
    /// without wrapping, and marks the new photo viewed.
    /// </summary>
    public void MoveShowcase_Photo(bool next)
    {
        if (next)
        {
            if (_currentPhoto < photos.Length - 1)
            {
                _currentPhoto++;
            }
        }
        else
        {
            if (_currentPhoto > 0)
            {
                _currentPhoto--;
            }
        }

        if (currentLanguage == 1)
        {
            _showcaseOperator.InstallData(photos[_currentPhoto]._title[currentLanguage], photos[_currentPhoto]._description[currentLanguage], "Przybliż", "Następne", "Poprzednie");
        }
        else
        {
            _showcaseOperator.InstallData(photos[_currentPhoto]._title[currentLanguage], photos[_currentPhoto]._description[currentLanguage], "Zoom", "Next", "Previous");
        }
        _showcaseOperator.ShowInfo(true);
        _showcaseOperator.ChangeSourceImage(photos[_currentPhoto].textLoad(), photos[_currentPhoto]._addSize);

        // Remove "new".
        _extrasPhotos_checked[_currentPhoto] = 1;
    }

    /// <summary>
    /// Only 1 counts as true, so a missing pref, which reads as 0, is false.
    /// </summary>
    private bool IntToBool(int value) { return value == 1; }
    private int BoolToInt(bool value)
    {
        if (value)
            return 1;

        return 0;
    }

    /// <summary>
    /// Reloads the fullscreen flag from the pref and relabels it; it does not change the screen
    /// mode.
    /// </summary>
    private void Apply_Fullscreen()
    {
        _fullscreen = IntToBool(PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode"));
        Options_info[1].text = _fullscreen ? (currentLanguage == 1 ? "<WŁĄCZONY>" : "<ON>") : (currentLanguage == 1 ? "<WYŁĄCZONY>" : "<OFF>");
    }

    /// <summary>
    /// On first run both VHS toggles default to on. A missing "_VHSChrom" reads as 0, so aberration
    /// stays enabled. The values go to Game's statics and GUIsystem's effect, then the labels are
    /// rebuilt.
    /// </summary>
    private void Apply_VHSeffects()
    {
        if (!PlayerPrefs.HasKey("_VHSsaturation") || !PlayerPrefs.HasKey("_VHSlayer"))
        {
            PlayerPrefs.SetInt("_VHSsaturation", 1);
            PlayerPrefs.SetInt("_VHSlayer", 1);
        }

        _VHSsaturation = IntToBool(PlayerPrefs.GetInt("_VHSsaturation"));
        _VHSlayer = IntToBool(PlayerPrefs.GetInt("_VHSlayer"));
        VHSeffect.disableChromaticAberration = IntToBool(PlayerPrefs.GetInt("_VHSChrom"));

        Game.VHS_saturation = _VHSsaturation;
        Game.VHS_layer = _VHSlayer;
        GUIsystem.Init._vhsEffect.ApplyConfigurations();

        OptionsExtra_info[1].text = _VHSsaturation ? (currentLanguage == 1 ? "<WŁĄCZONY>" : "<ON>") : (currentLanguage == 1 ? "<WYŁĄCZONY>" : "<OFF>");
        OptionsExtra_info[2].text = _VHSlayer ? (currentLanguage == 1 ? "<WŁĄCZONY>" : "<ON>") : (currentLanguage == 1 ? "<WYŁĄCZONY>" : "<OFF>");
        OptionsExtra_info[3].text = !VHSeffect.disableChromaticAberration ? (currentLanguage == 1 ? "<WŁĄCZONY>" : "<ON>") : (currentLanguage == 1 ? "<WYŁĄCZONY>" : "<OFF>");
    }

    /// <summary>
    /// The first entry reads Resume or Continue when the slot has a checkpoint above 0. Its width
    /// shrinks by 0.5 in English or by 1 in Polish, and the highlighter width follows it.
    /// </summary>
    private void TranslatePlayItem()
    {
        int CHECKPOINT = Game.GetCheckpoint();

        switch (currentLanguage)
        {
            case 1:

                if (CHECKPOINT > 0)
                {
                    selectableMenu[0].text = ("Kontynuuj");
                    selectableMenu[0].rectTransform.sizeDelta = new Vector2(selectableMenu[0].rectTransform.sizeDelta.x - 1, 1);
                }
                else
                    selectableMenu[0].text = ("Odtwórz taśmę");

                break;

            default:

                if (CHECKPOINT > 0)
                {
                    selectableMenu[0].text = ("Resume");
                    selectableMenu[0].rectTransform.sizeDelta = new Vector2(selectableMenu[0].rectTransform.sizeDelta.x - 0.5f, 1);
                }
                else
                    selectableMenu[0].text = ("Play VHS");
                break;
        }
    }

    /// <summary>
    /// Loads the language and writes the static menu, options, extras, stage, delete and warning
    /// texts. Case 1 is Polish with fixed menu widths; every other value uses English. The first
    /// menu entry is filled later by TranslatePlayItem.
    /// </summary>
    private void TranslateShit()
    {
        currentLanguage = PlayerPrefs.GetInt("__Language");

        switch (currentLanguage)
        {
            case 1:

                selectableMenu[1].text = ("Nawigator poziomów");
                selectableMenu[2].text = ("Dodatki");
                selectableMenu[3].text = ("Konfiguracja");
                selectableMenu[4].text = ("Wyłącz wideo");

                selectableMenu[0].rectTransform.sizeDelta = new Vector2(5.5f, 1);
                selectableMenu[1].rectTransform.sizeDelta = new Vector2(7.5f, 1);
                selectableMenu[2].rectTransform.sizeDelta = new Vector2(5.5f, 1);
                selectableMenu[3].rectTransform.sizeDelta = new Vector2(5.5f, 1);
                selectableMenu[4].rectTransform.sizeDelta = new Vector2(5.5f, 1);

                selectableExtras[0].text = ("Zdjęcia");
                selectableExtras[1].text = ("Filmy");
                selectableExtras[2].text = ("Ścieżka dźwiękowa");
                selectableExtras[3].text = ("Lista zakończeń");
                selectableExtras[4].text = ("Scenariusze");
                selectableExtras[5].text = ("Minigry");
                selectableExtras[6].text = ("Osiągnięcia");

                selectableOptions[0].text = ("Rozdzielczość");
                selectableOptions[1].text = ("Pełny ekran");
                selectableOptions[2].text = ("Poziom głośności");
                selectableOptions[3].text = ("VSync");
                selectableOptions[4].text = ("Więcej opcji");

                selectableOptionsExtra[0].text = ("Jasność");
                selectableOptionsExtra[1].text = ("Skala szarości VHS");
                selectableOptionsExtra[2].text = ("Druga warstwa VHS");
                selectableOptionsExtra[3].text = ("Aberracja chromatyczna");

                stageCanvas.transform.Find("title").GetComponent<Text>().text = "Nawigator poziomów";

                selectableSave.Find("_deleteText").GetComponent<Text>().text = "Przytrzymaj <color=cyan>DELETE</color> aby" + "\n" + "usunąć stan gry.";

                _warningText[0].text = "OSTRZEŻENIE";
                _warningText[1].text = "Ta gra jest oparta na decyzjach," + "\n" + "które będą miały późniejsze konsekwencje" + "\n" +
                "i mogą zmienić bieg historii." + "\n" + "\n" +
                "Gra automatycznie zapisuje postęp" + "\n" + "po podjęciu wyboru. Nie będziesz w" + "\n" +
                "stanie cofnąć czasu i naprawić" + "\n" + "swojego błędu.";
                break;

            default:

                selectableMenu[1].text = ("Stage Navigator");
                selectableMenu[2].text = ("Extras");
                selectableMenu[3].text = ("Config.");
                selectableMenu[4].text = ("Off");

                selectableExtras[0].text = ("Photos");
                selectableExtras[1].text = ("Movies");
                selectableExtras[2].text = ("Soundtrack");
                selectableExtras[3].text = ("Ending list");
                selectableExtras[4].text = ("Scenarios");
                selectableExtras[5].text = ("Minigame");
                selectableExtras[6].text = ("Achievements");

                selectableOptions[0].text = ("Resolution");
                selectableOptions[1].text = ("Fullscreen");
                selectableOptions[2].text = ("Sound vol.");
                selectableOptions[3].text = ("VSync");
                selectableOptions[4].text = ("Extra Settings");

                selectableOptionsExtra[0].text = ("Brightness");
                selectableOptionsExtra[1].text = ("VHS Grayscale");
                selectableOptionsExtra[2].text = ("2nd VHS layer");
                selectableOptionsExtra[3].text = ("Chr.Aberration");

                stageCanvas.transform.Find("title").GetComponent<Text>().text = "Stage Navigator";

                selectableSave.Find("_deleteText").GetComponent<Text>().text = "Hold the <color=cyan>DELETE</color> button to" + "\n"
                                + "clear save slot data.";

                _warningText[0].text = "WARNING";
                _warningText[1].text = "This is a choice based game" + "\n" + "in which your decisions will change the" + "\n" +
                "outcome of others." + "\n" + "\n" +
                "The game saves automatically after you" + "\n" + "make a decision. You will not be able" + "\n" +
                "to rewind and change your actions.";
                break;
        }
    }
}
