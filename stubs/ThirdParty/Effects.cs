// Stand-ins for the third-party image effects the scripts use: the game's copy of VHSPostProcessEffect
// (with its added `distortion`), RetroTVFX's CRTEffect, the Pixelation asset's Chunky and UI
// Extensions' SoftMaskScript. Plain behaviours holding their fields: nothing is rendered.
// Hellmade.Sound (Eazy Sound Manager) and com.spacepuppy are only named by `using` lines.
using UnityEngine;

public class VHSPostProcessEffect : MonoBehaviour
{
    public float distortion;
}

public class SoftMaskScript : MonoBehaviour
{
    public float CutOff;
}

namespace JetFistGames.RetroTVFX
{
    public enum VideoType { RF, Composite, Cable }

    public class CRTEffect : MonoBehaviour
    {
        public VideoType VideoMode = VideoType.Composite;
    }
}

namespace Assets.Pixelation.Scripts
{
    public class ImageEffectBase : MonoBehaviour
    {
    }

    public class Chunky : ImageEffectBase
    {
        public Color Color = Color.white;
    }
}

namespace Hellmade.Sound
{
    static class Unused
    {
    }
}

namespace com.spacepuppy
{
    static class Unused
    {
    }
}
