// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip. Nothing is heard; a source
// is "playing" from Play until its clip's length of game time has passed (always while it loops).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds. A blank placeholder lasts 1 s; the host may set it.</summary>
        public float length { get; set; } = 1f;
        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float spatialBlend;
        // Runtime state, not copied by Instantiate: a clone of a playing source is not playing.
        [NonSerialized] bool playing;
        [NonSerialized] float startTime;

        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }

        public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);

        /// <summary>Seconds into the clip (0 when not playing).</summary>
        public float time => isPlaying ? (loop ? (Time.time - startTime) % clip.length : Time.time - startTime) : 0f;

        // playOnAwake: plays when it becomes active and enabled; turning it or its object off stops it.
        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() { playing = false; }
    }
}
