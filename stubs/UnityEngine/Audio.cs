// Part of the plain Unity stand-in (not Unity's code): stands in for Unity's AudioClip, AudioSource and
// AudioListener. Nothing is heard: an AudioSource records the clip and pitch it was last asked to play so the
// host can print them.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Not in Unity (which has AudioClip.Create): an empty clip to name in code.</summary>
        public AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public float pitch { get; set; } = 1f;

        // Records of this source: the last clip played and at which pitch.
        public string lastClipName;
        public float lastPitch;

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            lastClipName = clip.name;
            lastPitch = pitch;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;

        internal static void Reset()
        {
            volume = 1f;
        }
    }
}
