// A stand-in for the Unity engine: audio clips and sources that keep time, animations that play for
// their length, and an animator that records its state. Nothing is heard or drawn.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        bool paused;
        public AudioClip clip;
        public float pitch = 1;
        public float volume = 1;
        public bool loop;
        public float time;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0;
            paused = false;
            isPlaying = clip != null;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= paused;
            paused = false;
        }

        public void Stop()
        {
            isPlaying = paused = false;
            time = 0;
        }

        internal override void Tick()
        {
            if (!isPlaying)
                return;
            time += Time.unscaledDeltaTime * pitch;
            if (time < clip.length)
                return;
            if (loop)
                time %= clip.length;
            else
                Stop();
        }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class Animation : Component
    {
        float played;
        public AnimationClip clip;

        public bool isPlaying { get; private set; }

        public bool Play()
        {
            played = 0;
            isPlaying = clip != null;
            return isPlaying;
        }

        internal override void Tick()
        {
            if (isPlaying && (played += Time.deltaTime) >= clip.length)
                isPlaying = false;
        }
    }

    public class Animator : Component
    {
        /// <summary>The state last played.</summary>
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
        }
    }
}
