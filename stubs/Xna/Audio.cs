// Plain stand-in for Microsoft.Xna.Framework.Audio (XACT) of XNA Framework 3.1: the engine and banks open their
// files, cues and categories keep the state the game gives them, and no sound is made.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    /// <summary>
    /// The engine makes one shared record per category name the first time GetCategory asks for it,
    /// so every AudioCategory of a name sees the same volume and stop flag, and a cue goes from
    /// prepared to playing to stopped only when the game calls Play or Stop.
    /// </summary>
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate
    }

    public class AudioEngine : IDisposable
    {
        Dictionary<string, AudioCategory.State> categories = new Dictionary<string, AudioCategory.State>();

        public AudioEngine(string settingsFile)
        {
            OpenFile(settingsFile);
        }

        // A missing file throws, as XNA does for a missing engine settings or bank file.
        internal static void OpenFile(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Could not find file '" + path + "'.", path);
            }
            File.OpenRead(path).Close();
        }

        public void Update()
        {
        }

        public AudioCategory GetCategory(string name)
        {
            AudioCategory.State state;
            if (!categories.TryGetValue(name, out state))
            {
                state = new AudioCategory.State();
                categories.Add(name, state);
            }
            return new AudioCategory(name, state);
        }

        public void Dispose()
        {
        }
    }

    public struct AudioCategory
    {
        // The engine's record of a category, shared by every AudioCategory value of that name.
        internal class State
        {
            public float Volume = 1.0f;
            public bool Stopped;
        }

        string name;
        State state;

        internal AudioCategory(string name, State state)
        {
            this.name = name;
            this.state = state;
        }

        public string Name { get { return name; } }

        public void SetVolume(float volume)
        {
            state.Volume = volume;
        }

        /// <summary>
        /// Only the flag is set: cues in the category keep playing here, while XNA stops every
        /// sound in the category.
        /// </summary>
        public void Stop(AudioStopOptions options)
        {
            state.Stopped = true;
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            AudioEngine.OpenFile(nonStreamingWaveBankFilename);
        }

        public WaveBank(AudioEngine audioEngine, string streamingWaveBankFilename, int offset, short packetsize)
        {
            AudioEngine.OpenFile(streamingWaveBankFilename);
        }
    }

    public class SoundBank
    {
        public SoundBank(AudioEngine audioEngine, string filename)
        {
            AudioEngine.OpenFile(filename);
        }

        public Cue GetCue(string name)
        {
            return new Cue(name);
        }

        public void PlayCue(string name)
        {
            GetCue(name).Play();
        }
    }

    public class AudioEmitter
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; } = new Vector3(0, 0, -1);
        public Vector3 Up { get; set; } = new Vector3(0, 1, 0);
        public Vector3 Velocity { get; set; }
    }

    public class AudioListener
    {
        public Vector3 Position { get; set; }
        public Vector3 Forward { get; set; } = new Vector3(0, 0, -1);
        public Vector3 Up { get; set; } = new Vector3(0, 1, 0);
        public Vector3 Velocity { get; set; }
    }

    public class Cue : IDisposable
    {
        enum CueState { Prepared, Playing, Stopped }

        string name;
        CueState state = CueState.Prepared;
        bool paused;
        bool disposed;
        Dictionary<string, float> variables = new Dictionary<string, float>();

        internal Cue(string name)
        {
            this.name = name;
        }

        public string Name { get { return name; } }
        public bool IsCreated { get { return false; } }
        public bool IsPreparing { get { return false; } }
        public bool IsPrepared { get { return state == CueState.Prepared; } }
        public bool IsPlaying { get { return state == CueState.Playing; } }
        public bool IsPaused { get { return paused; } }
        public bool IsStopping { get { return false; } }
        public bool IsStopped { get { return state == CueState.Stopped; } }
        public bool IsDisposed { get { return disposed; } }

        /// <summary>
        /// A cue here stays playing until Stop is called and can be played again after it, while
        /// XNA ends a cue when its sound finishes and plays each cue only once.
        /// </summary>
        public void Play()
        {
            state = CueState.Playing;
        }

        public void Pause()
        {
            paused = true;
        }

        public void Resume()
        {
            paused = false;
        }

        public void Stop(AudioStopOptions options)
        {
            state = CueState.Stopped;
            paused = false;
        }

        public void Apply3D(AudioListener listener, AudioEmitter emitter)
        {
        }

        public void SetVariable(string name, float value)
        {
            variables[name] = value;
        }

        public void Dispose()
        {
            disposed = true;
        }
    }
}
