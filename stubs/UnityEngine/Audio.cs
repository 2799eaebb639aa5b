// Stand-in for Unity's AudioSource, AudioClip and ParticleSystem: no sound device or renderer, they print or record.
using System;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;

        // Prints "Sound: <object name>" (" (muted)" added when muted); a disabled source does not play, as Unity.
        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            Console.WriteLine("Sound: " + name + (mute ? " (muted)" : ""));
        }
    }

    public class ParticleSystem : Component
    {
        bool emissionEnabled = true, noiseEnabled;

        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        // As Unity, the modules are structs that write through to their system.
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public NoiseModule noise { get { return new NoiseModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }

        public struct NoiseModule
        {
            readonly ParticleSystem system;
            internal NoiseModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.noiseEnabled; } set { system.noiseEnabled = value; } }
        }
    }
}
