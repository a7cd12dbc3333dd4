// Part of the plain Unity stand-in (not Unity's code): stands in for Unity's AudioClip, AudioSource and
// AudioListener. Nothing is heard: an AudioSource records what it was last asked to play (per source and,
// in static fields, over all sources) so the host can print it.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Not in Unity (which has AudioClip.Create): an empty clip to name in code.</summary>
        public AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioSource() { }

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        /// <summary>True after Play until Stop (clips never end on their own here).</summary>
        public bool isPlaying { get; private set; }

        // Records of this source: the last clip played (by Play or PlayOneShot), at which volume and pitch.
        public string lastClipName;
        public float lastVolume;
        public float lastPitch;
        public bool lastMuted;
        public int playCount;

        // The same over every source, for the host.
        public static string lastPlayedClipName;
        public static float lastPlayedVolume;
        public static float lastPlayedPitch;
        public static int totalPlayCount;

        public void Play()
        {
            isPlaying = true;
            Record(clip, volume);
        }

        /// <summary>Plays <paramref name="clip"/> once at volume × volumeScale, leaving <c>clip</c> as it is.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            Record(clip, volume * volumeScale);
        }

        public void Stop() => isPlaying = false;

        private void Record(AudioClip c, float vol)
        {
            lastClipName = c != null ? c.name : null;
            lastVolume = vol;
            lastPitch = pitch;
            lastMuted = mute;
            playCount++;
            lastPlayedClipName = lastClipName;
            lastPlayedVolume = vol;
            lastPlayedPitch = pitch;
            totalPlayCount++;
        }

        internal static void ResetRecords()
        {
            lastPlayedClipName = null;
            lastPlayedVolume = 0f;
            lastPlayedPitch = 0f;
            totalPlayCount = 0;
        }
    }

    public class AudioListener : Behaviour
    {
        public AudioListener() { }

        /// <summary>The master volume (0..1).</summary>
        public static float volume { get; set; } = 1f;

        public static bool pause { get; set; }

        internal static void Reset()
        {
            volume = 1f;
            pause = false;
        }
    }
}
