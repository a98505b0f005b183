/*
 * Plays music and one-shot sounds through two shared 2D AudioSources, and hands out clips loaded
 * lazily from Resources. BGM_Play acts as a gate: when the requested clips differ from what BGM
 * holds, it cancels the running music coroutine on the main instance and starts BGM_Play_IE. That
 * coroutine loads the clips, plays the first, and can move on to a second. BGM, SFX and main each
 * reuse an object found by name or type before creating one, then cache it in a static field.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
    // audio sources
    private static Coroutine audioCoroutine;
    private static AudioSource _bgm;
    private static AudioManager _main;
    private static AudioSource _sfx;

    // audio clips
    private static AudioClip _uiDecision, _uiFastforwardHum, _uiItem, _uiNormalHum, _uiTapeInsert, _uiVHS_click, _uiVHS_startup, _uiVHS_unclick, ff_error, ff_move, ff_select;

    /// <summary>
    /// The body only runs when the returned enumerator is iterated, for example by StartCoroutine.
    /// newAudio needs at least one clip.
    /// </summary>
    public static IEnumerator BGM_Play(AudioClip[] newAudio)
    {
        // The second clip, if given, is compared too. So a call for {intro, loop} while loop is
        // already playing restarts nothing. Stopping the old coroutine keeps it from later
        // swapping its own second clip over the new music.
        if (BGM != null && BGM.clip != newAudio[0] && (newAudio.Length <= 1 || BGM.clip != newAudio[1]))
		{
			// stop current bgm coroutine if running
			if (audioCoroutine != null) main.StopCoroutine(audioCoroutine);

			// start new bgm coroutine
			audioCoroutine = main.StartCoroutine(BGM_Play_IE(newAudio));
		}
        yield return null;
    }

    /// <summary>
    /// Waits frame by frame until each clip's data is loaded, then plays clip 0 on loop. With a
    /// second clip, it waits clip 0's length in scaled time and switches to clip 1, which keeps
    /// loop = true. For example, a 12.5 s intro plays once and the loop clip takes over at 12.5 s.
    /// While Time.timeScale is 0, that wait stalls.
    /// </summary>
    private static IEnumerator BGM_Play_IE(AudioClip[] newAudio)
    {
        // start loading new audio
        newAudio[0].LoadAudioData();
        yield return new WaitUntil(() => newAudio[0].loadState == AudioDataLoadState.Loaded);
        if (newAudio.Length > 1)
        {
            newAudio[1].LoadAudioData();
            yield return new WaitUntil(() => newAudio[1].loadState == AudioDataLoadState.Loaded);
        }

        // play new audio
        BGM.Stop();
        // Setting the component's name renames its GameObject, so GameObject.Find in BGM keeps
        // locating it.
        BGM.name = "AudioManager_BGM";
        BGM.clip = newAudio[0];
        BGM.volume = 1f;
        BGM.loop = true;
        BGM.Play();
        if (newAudio.Length > 1)
        {
            yield return new WaitForSeconds(newAudio[0].length);
            BGM.clip = newAudio[1];
            BGM.Play();
        }
    }

    // properties
    public static AudioSource BGM
    {
        get
        {
            if (_bgm == null)
            {
                // A source found by name is reused as it is; only a newly created source gets the
                // settings below.
                if (GameObject.Find("AudioManager_BGM") == null)
                {
                    _bgm = new GameObject("AudioManager_BGM", typeof(AudioSource)).GetComponent<AudioSource>();
                    _bgm.bypassEffects = true;
                    _bgm.bypassReverbZones = true;
                    _bgm.rolloffMode = AudioRolloffMode.Linear;
                    _bgm.minDistance = 475f;
                    // spatialBlend 0 makes the source fully 2D, so its position has no effect on
                    // volume.
                    _bgm.spatialBlend = 0f;
                }
                else
                {
                    _bgm = GameObject.Find("AudioManager_BGM").GetComponent<AudioSource>();
                }

            }
            return _bgm;
        }
    }
    public static AudioClip FF_Error
    {
        get
        {
            // Resources.Load returns null when the asset is missing or is not an AudioClip. A null
            // result is not cached, so the load is tried again on the next access. Every clip
            // property below follows this pattern.
            if (ff_error == null)
            {
                ff_error = Resources.Load("Audio/FF/FF_error") as AudioClip;
            }
            return ff_error;
        }
    }
    public static AudioClip FF_Move
    {
        get
        {
            if (ff_move == null)
            {
                ff_move = Resources.Load("Audio/FF/FF_move") as AudioClip;
            }
            return ff_move;
        }
    }
    public static AudioClip FF_Select
    {
        get
        {
            if (ff_select == null)
            {
                ff_select = Resources.Load("Audio/FF/FF_select") as AudioClip;
            }
            return ff_select;
        }
    }
    public static AudioManager main
    {
        get
        {
            // With no AudioManager in the scene, one is created; the music coroutines run on it
            // and stop if it is destroyed.
            if (_main == null)
            {
                _main = FindObjectOfType<AudioManager>();
                if (_main == null)
                {
                    _main = new GameObject("AudioManager", typeof(AudioManager)).GetComponent<AudioManager>();
                }
            }
            return _main;
        }
    }
    public static AudioSource SFX
    {
        get
        {
            if (_sfx == null)
            {
                if (GameObject.Find("AudioManager_SFX") == null)
                {
                    _sfx = new GameObject("AudioManager_SFX", typeof(AudioSource)).GetComponent<AudioSource>();
                    _sfx.bypassEffects = true;
                    _sfx.bypassReverbZones = true;
                    _sfx.rolloffMode = AudioRolloffMode.Linear;
                    _sfx.minDistance = 475f;
                    _sfx.spatialBlend = 0f;
                }
                else
                {
                    _sfx = GameObject.Find("AudioManager_SFX").GetComponent<AudioSource>();
                }

            }
            return _sfx;
        }
    }
    public static AudioClip SFX_Click
    {
        get
        {
            if (_uiVHS_click == null)
            {
                _uiVHS_click = Resources.Load("Audio/VHS_click") as AudioClip;
            }
            return _uiVHS_click;
        }
    }
    public static AudioClip SFX_DecisionTime
    {
        get
        {
            if (_uiDecision == null)
            {
                _uiDecision = Resources.Load("Audio/DecisionMakingTime") as AudioClip;
            }
            return _uiDecision;
        }
    }
    public static AudioClip SFX_FastforwardHum
    {
        get
        {
            if (_uiFastforwardHum == null)
            {
                _uiFastforwardHum = Resources.Load("Audio/VHS_fastforward") as AudioClip;
            }
            return _uiFastforwardHum;
        }
    }
    public static AudioClip SFX_Item
    {
        get
        {
            if (_uiItem == null)
            {
                _uiItem = Resources.Load("Audio/Item_pickup_01") as AudioClip;
            }
            return _uiItem;
        }
    }
    public static AudioClip SFX_NormalHum
    {
        get
        {
            if (_uiNormalHum == null)
            {
                _uiNormalHum = Resources.Load("Audio/VHS_hum") as AudioClip;
            }
            return _uiNormalHum;
        }
    }
    public static AudioClip SFX_Startup
    {
        get
        {
            if (_uiVHS_startup == null)
            {
                _uiVHS_startup = Resources.Load("Audio/VHS_Startup") as AudioClip;
            }
            return _uiVHS_startup;
        }
    }
    public static AudioClip SFX_TapeInsert
    {
        get
        {
            if (_uiTapeInsert == null)
            {
                _uiTapeInsert = Resources.Load("Audio/_tapeInsert") as AudioClip;
            }
            return _uiTapeInsert;
        }
    }
    public static AudioClip SFX_Unclick
    {
        get
        {
            if (_uiVHS_unclick == null)
            {
                _uiVHS_unclick = Resources.Load("Audio/VHS_unclick") as AudioClip;
            }
            return _uiVHS_unclick;
        }
    }
}
