// A stand-in of Unity's engine for running the game's scripts here: no speaker is rebuilt. A sound
// that starts writes one line to standard output naming its object and clip.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A blank placeholder clip that the host makes with a name and a length in seconds.
    /// </summary>
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; private set; }
    }

    public static class AudioSettings
    {
        /// <summary>
        /// The audio clock: seconds since the engine started.
        /// </summary>
        public static double dspTime { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        static readonly List<KeyValuePair<AudioSource, double>> s_Scheduled = new List<KeyValuePair<AudioSource, double>>();

        public AudioClip clip;
        public bool loop;

        public void Play()
        {
            Sound(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            Sound(clip);
        }

        /// <summary>
        /// Plays the clip when the audio clock reaches time.
        /// </summary>
        public void PlayScheduled(double time)
        {
            s_Scheduled.Add(new KeyValuePair<AudioSource, double>(this, time));
        }

        void Sound(AudioClip sound)
        {
            if (sound != null)
            {
                Console.WriteLine("sound: {0} plays {1}{2}", name, sound.name, loop && sound == clip ? " (looping)" : "");
            }
        }

        internal static void Advance(float deltaTime)
        {
            AudioSettings.dspTime += deltaTime;
            foreach (var due in s_Scheduled.Where(s => s.Value <= AudioSettings.dspTime).ToList())
            {
                s_Scheduled.Remove(due);
                if (due.Key != null)
                {
                    due.Key.Play();
                }
            }
        }

        internal static void Reset()
        {
            s_Scheduled.Clear();
            AudioSettings.dspTime = 0;
        }

        internal override string Describe()
        {
            return clip == null ? null : "audio " + clip.name;
        }
    }
}
