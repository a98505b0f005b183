// Stand-in for UnityEngine's audio and video modules: AudioSource and VideoPlayer play their clips over
// the clips' length in simulated time; no sound or picture is produced, the console says what starts.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public sealed class AudioHighPassFilter : Behaviour
    {
    }

    public sealed class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000;
    }

    public sealed class AudioSource : Behaviour
    {
        float startedAt, pausedAt;
        bool playing, paused;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1;
        public float volume { get; set; } = 1;
        public bool bypassEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public float minDistance { get; set; } = 1;
        public float spatialBlend { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }

        public float time
        {
            get
            {
                if (!playing)
                    return 0;
                float t = ((paused ? pausedAt : Time.unscaledTime) - startedAt) * System.Math.Abs(pitch);
                return clip == null ? 0 : loop ? t % clip.length : System.Math.Min(t, clip.length);
            }
            set { startedAt = (paused ? pausedAt : Time.unscaledTime) - value; }
        }

        public bool isPlaying
        {
            get { return playing && !paused && clip != null && (loop || time < clip.length) && isActiveAndEnabled; }
        }

        public void Play()
        {
            playing = true;
            paused = false;
            startedAt = Time.unscaledTime;
            if (clip != null)
                Engine.Show("[sound] " + clip.name);
        }

        public void Stop()
        {
            playing = paused = false;
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                paused = true;
                pausedAt = Time.unscaledTime;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                startedAt += Time.unscaledTime - pausedAt;
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
                Engine.Show("[sound] " + clip.name);
        }
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        // no clip exists here: a blank one is long enough for every moment the scenes wait on
        public double length { get; set; } = 180;
    }

    public sealed class VideoPlayer : Behaviour
    {
        VideoClip _clip;
        double _time;
        bool playing;
        int lastFrame;
        public bool isLooping { get; set; }
        float speed = 1;
        public float targetCameraAlpha { get; set; } = 1;
        public bool isPrepared { get; private set; }

        public VideoClip clip
        {
            get { return _clip; }
            set
            {
                if (_clip == value)
                    return;
                _clip = value;
                _time = 0;
                isPrepared = false;
                if (playing && value != null)
                    Engine.Show("[video] " + value.name);
            }
        }

        // advances with unscaled time x playbackSpeed while playing
        public double time
        {
            get { Catch(); return _time; }
            set { Catch(); _time = value; }
        }

        public bool isPlaying
        {
            get { Catch(); return playing; }
        }

        public float playbackSpeed
        {
            get { return speed; }
            set { Catch(); speed = value; }
        }

        void Catch()
        {
            int frames = Engine.Frame - lastFrame;
            lastFrame = Engine.Frame;
            if (!playing || _clip == null || frames <= 0)
                return;
            _time += frames * Engine.Step * speed;
            if (_time >= _clip.length)
            {
                if (isLooping)
                    _time %= _clip.length;
                else
                {
                    _time = _clip.length;
                    playing = false;
                }
            }
        }

        public void Play()
        {
            Catch();
            if (!playing && _clip != null)
                Engine.Show("[video] " + _clip.name);
            playing = true;
            isPrepared = true;
        }

        public void Pause()
        {
            Catch();
            playing = false;
        }

        public void Stop()
        {
            Catch();
            playing = false;
            _time = 0;
        }

        /// <summary>
        /// This marks the player prepared at once; in Unity preparation runs asynchronously and
        /// isPrepared turns true only later.
        /// </summary>
        public void Prepare()
        {
            isPrepared = true;
        }

        /// <summary>
        /// This has no effect in this stub, unlike Unity, which turns the given audio track on or
        /// off.
        /// </summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        /// <summary>
        /// This ignores its arguments here; Unity routes the track's audio through the given
        /// AudioSource.
        /// </summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }
    }
}
