// Stand-ins for UnityEngine's AudioClip and AudioSource: no sound is made; the source keeps the
// clip it plays and whether it is playing.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = null != clip;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
