/*
 * Plays the game's music and sound effects from one persistent host GameObject. When the core
 * starts, it loads the music and sound on/off flags from local storage and creates the host with
 * two music sources and one looped-sound source. It then starts an endless coroutine that walks
 * the current playlist and crossfades between the two music sources. Each one-shot sound gets its
 * own AudioSource on the host, filed by clip with an optional owner object so it can be stopped,
 * re-volumed or replaced. A delayed callback removes each one after its clip length. audioState is
 * null until OnStart runs, so the play, stop and volume methods that read it need the core to have
 * started first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Discord;
using ValroNex.Extensions;
using ValroNex.SceneLoading;
using Opencoding.CommandHandlerSystem;
using UnityDI;
using UnityEngine;

namespace ValroNex.Audio
{
    /// <summary>
    /// Built by the UnityDI container; OnInjected runs once the [Dependency] fields are filled and
    /// only subscribes to events, so no host object or sources exist until core fires onStart.
    /// </summary>
    [InjectableObject]
    public class AudioManager : IDependent
    {
        /// <summary>
        /// Decides what happens at the end of the playlist: None makes GetNextClip return null so
        /// no clip starts, Once stops after the last entry, and Loop wraps back to the first.
        /// </summary>
        public enum MusicPlayback
        {
            None,
            Once,
            Loop
        }

        /// <summary>
        /// Playlist walked by PlayClip; PlayMusicList replaces it, skipping keys that don't
        /// resolve, so indices refer only to found clips.
        /// </summary>
        private List<AudioClip> musicList = new List<AudioClip>();
        /// <summary>
        /// Live one-shot sources keyed by clip; each AudioPair ties a source to the owner object
        /// the caller passed, which may be null.
        /// </summary>
        private Dictionary<AudioClip, List<AudioPair>> soundsCollection = new Dictionary<AudioClip, List<AudioPair>>();

        /// <summary>
        /// musicSource and musicSource2 take turns: while firstSourceSelected is true the next clip
        /// is loaded into musicSource2, otherwise into musicSource.
        /// </summary>
        private AudioSource musicSource;
        private AudioSource musicSource2;
        /// <summary>
        /// Used only for the single looped sound from PlayLoopedSound.
        /// </summary>
        private AudioSource soundsSource;
        private bool firstSourceSelected = true;
        /// <summary>
        /// Seconds of fade between tracks, also subtracted from each track's wait so the next track
        /// fades in before the current one ends.
        /// </summary>
        private float crossFadeTime = 3;
        private int currentMusicListIndex;
        /// <summary>
        /// Set by PlayMusic and PlayMusicOnce to end PlayClip's current wait early; PlayClip clears
        /// it after picking the next clip.
        /// </summary>
        private bool musicMustBeInterrupted;
        private GameObject go;
        private MusicPlayback musicPlaybackType;

        [Dependency]
        protected Core core;

        [Dependency]
        protected LocalStorage storage;

        [Dependency]
        protected SceneLoader sceneLoader;

        [Dependency] private AudioLoader audioLoader;

        private AudioState audioState;
        private const string AUDIO_STORAGE_KEY = "audio";
        /// <summary>
        /// Set on stop so that later sound requests and pending volume changes don't touch the
        /// destroyed host.
        /// </summary>
        private bool isDestroying;

        /// <summary>
        /// Besides the lifecycle and scene hooks, this exposes every [CommandHandler] method
        /// through CommandHandlers.
        /// </summary>
        public void OnInjected()
        {
            core.onStart += OnStart;
            core.onStop += OnStop;
            CommandHandlers.RegisterCommandHandlers(this);
            sceneLoader.OnLoadScene += OnSceneLoaded;
        }

        private void OnSceneLoaded(string sceneName)
        {
            audioLoader.OnSceneLoaded(sceneName);
        }

        /// <summary>
        /// The flag is raised before Destroy so callbacks that are already scheduled see it.
        /// </summary>
        private void OnStop()
        {
            isDestroying = true;
            UnityEngine.Object.Destroy(go);
        }

        /// <summary>
        /// Order matters: Init calls UpdateEnabledMode, which reads and saves audioState, so the
        /// state must be loaded first. The coroutine starts last so both music sources exist.
        /// </summary>
        private void OnStart()
        {
            InitAudioState();
            Init();
            core.StartCoroutine(PlayClip());
        }

        /// <summary>
        /// Raising the interrupt flag ends the current wait at its next check, so the new looped
        /// clip starts at once instead of after the current track.
        /// </summary>
        [CommandHandler]
        public void PlayMusic(string clipKey)
        {
            musicMustBeInterrupted = true;
            PlayMusicList(new List<string> {clipKey}, MusicPlayback.Loop);
        }

        [CommandHandler]
        public void PlayMusicOnce(string clipKey)
        {
            musicMustBeInterrupted = true;
            PlayMusicList(new List<string> {clipKey}, MusicPlayback.Once);
        }

        /// <summary>
        /// single stops other playing instances of the same clip first; go is the owner that
        /// StopSound and ChangeSoundVolume use to pick this instance.
        /// </summary>
        [CommandHandler]
        public void PlaySound(string clipKey, bool single = false, GameObject go = null)
        {
            if (!audioState.soundsEnabled)
            {
                return;
            }

            AudioClip clip = audioLoader.GetSound(clipKey);
            if (clip != null)
            {
                PlayOneShotSound(clip, single, go);
            }
            else
            {
                Log.Warning("Sound with key {0} was not found, ignoring.", clipKey);
            }
        }

        /// <summary>
        /// An empty but present list still counts as having the sound.
        /// </summary>
        private bool HasThisSound(AudioClip clip)
        {
            return soundsCollection.ContainsKey(clip) && soundsCollection[clip] != null;
        }

        /// <summary>
        /// Adds a fresh AudioSource to the host for every play, so overlapping plays of one clip
        /// each get their own source and entry.
        /// </summary>
        private void PlayOneShotSound(AudioClip clip, bool single, GameObject go)
        {
            if (isDestroying)
            {
                return;
            }

            if (!audioState.soundsEnabled)
            {
                return;
            }

            if (clip != null)
            {
                var source = this.go.AddComponent<AudioSource>();

                source.clip = clip;
                source.Play();

                if (!soundsCollection.ContainsKey(clip))
                {
                    soundsCollection.Add(clip, new List<AudioPair> {new AudioPair(source, go)});
                }
                else if (soundsCollection[clip] == null)
                {
                    soundsCollection[clip] = new List<AudioPair> {new AudioPair(source, go)};
                }
                else
                {
                    // With single, every registered instance of this clip is stopped while its
                    // entry still exists, which StopOneShotSound requires, and only then is the
                    // list cleared.
                    if (single)
                    {
                        foreach (var pair in soundsCollection[clip])
                        {
                            StopOneShotSound(pair.Source);
                        }

                        soundsCollection[clip].Clear();
                    }

                    soundsCollection[clip].Add(new AudioPair(source, go));
                }

                // After clip.length seconds of game time the source is stopped and destroyed, its
                // pair is removed, and the clip key is dropped once no pairs remain; if the pair
                // was already removed, Find yields null and Remove does nothing.
                Wait(clip.length, () =>
                {
                    StopOneShotSound(source);

                    if (HasThisSound(clip))
                    {
                        soundsCollection[clip].Remove(soundsCollection[clip].Find(p => p.Source == source));
                        if (soundsCollection[clip].Count == 0)
                        {
                            soundsCollection.Remove(clip);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// With an owner, only the first instance that owner started is stopped and the list may
        /// stay present but empty; without an owner, every instance is stopped and the clip key is
        /// removed.
        /// </summary>
        public void StopSound(string clipKey, GameObject go = null)
        {
            if (!audioState.soundsEnabled)
            {
                return;
            }

            AudioClip clip = audioLoader.GetSound(clipKey);

            if (clip != null)
            {
                if (HasThisSound(clip))
                {
                    if (go)
                    {
                        AudioPair pair = soundsCollection[clip].Find(p => p.Object == go);

                        if (pair != null)
                        {
                            StopOneShotSound(pair.Source);
                            soundsCollection[clip].Remove(pair);
                        }
                        else
                        {
                            Debug.LogWarningFormat("Can't find an AudioPair with Object {0} and clip {1}", go, clip);
                        }
                    }
                    else
                    {
                        // Sources are stopped before the key is removed, because StopOneShotSound
                        // only acts while the clip is still registered.
                        foreach (var pair in soundsCollection[clip])
                        {
                            StopOneShotSound(pair.Source);
                        }

                        soundsCollection.Remove(clip);
                    }
                }
            }
            else
            {
                Log.Warning("Music with key {0} was not found, ignoring.", clipKey);
            }
        }

        /// <summary>
        /// Stops and destroys the source only while its clip still has an entry in
        /// soundsCollection, so callers must stop before they remove entries.
        /// </summary>
        private void StopOneShotSound(AudioSource source)
        {
            if (source != null)
            {
                AudioClip clip = source.clip;
                if (clip != null && HasThisSound(clip))
                {
                    source.Stop();
                    UnityEngine.Object.Destroy(source);
                }
            }
        }

        /// <summary>
        /// Replaces the playlist and resets the index but raises no interrupt, so the new list
        /// takes over only when the current wait ends; if no key resolves, no new clip starts.
        /// </summary>
        [CommandHandler]
        public void PlayMusicList(List<string> clips, MusicPlayback type)
        {
            musicPlaybackType = type;

            musicList.Clear();

            foreach (string clipKey in clips)
            {
                AudioClip clip = audioLoader.GetMusic(clipKey);

                if (clip != null)
                {
                    musicList.Add(clip);
                }
            }

            currentMusicListIndex = 0;
        }

        /// <summary>
        /// Each pass loads the next clip into the idle source, plays it if music is enabled, shifts
        /// volume onto it, flips the selection and advances the index, then waits for the clip or
        /// an interrupt.
        /// </summary>
        private IEnumerator PlayClip()
        {
            while (true)
            {
                AudioClip nextClip = GetNextClip();

                if (nextClip != null)
                {
                    if (firstSourceSelected)
                    {
                        musicSource2.clip = nextClip;
                        if (audioState.musicEnabled)
                        {
                            musicSource2.Play();
                        }

                        // With several tracks, DOTween fades the two sources over crossFadeTime;
                        // with one track the volumes swap at once, so a looping single track
                        // restarts on the other source.
                        if (musicList.Count > 1)
                        {
                            musicSource.DOFade(0, crossFadeTime);
                            musicSource2.DOFade(1, crossFadeTime);
                        }
                        else
                        {
                            musicSource.volume = 0;
                            musicSource2.volume = 1;
                        }

                        firstSourceSelected = false;
                        AdvanceIndex();
                    }
                    else
                    {
                        musicSource.clip = nextClip;

                        if (audioState.musicEnabled)
                        {
                            musicSource.Play();
                        }

                        if (musicList.Count > 1)
                        {
                            musicSource.DOFade(1, crossFadeTime);
                            musicSource2.DOFade(0, crossFadeTime);
                        }
                        else
                        {
                            musicSource.volume = 1;
                            musicSource2.volume = 0;
                        }

                        firstSourceSelected = true;
                        AdvanceIndex();
                    }
                }

                // Example: in a two-track list a 120 s clip waits 117 s so the next 3 s fade
                // overlaps its end, while a single-track list waits the full 120 s. With no clip
                // the loop polls every second. A clip shorter than 3 s in a multi-track list gives
                // a negative wait that ends at the first check.
                float clipTime = nextClip != null ? musicList.Count > 1 ? nextClip.length - crossFadeTime : nextClip.length : 1f;
                musicMustBeInterrupted = false;
                yield return new WaitForSecondsOrUntil(clipTime, NeedInterruption);
            }
        }

        private bool NeedInterruption()
        {
            return musicMustBeInterrupted;
        }

        /// <summary>
        /// For Once the index is left past the end. Example: with two clips it goes 0, 1, 2, and
        /// GetNextClip then returns null.
        /// </summary>
        private void AdvanceIndex()
        {
            currentMusicListIndex++;
            if (currentMusicListIndex >= musicList.Count)
            {
                if (musicPlaybackType == MusicPlayback.Loop)
                {
                    currentMusicListIndex = 0;
                }
            }
        }

        /// <summary>
        /// For Loop the index is trusted to be in range, since AdvanceIndex wraps it and
        /// PlayMusicList resets it; for Once it is range-checked.
        /// </summary>
        private AudioClip GetNextClip()
        {
            if (musicPlaybackType == MusicPlayback.Loop)
            {
                if (musicList.Count > 0)
                {
                    return musicList[currentMusicListIndex];
                }
            }
            else if (musicPlaybackType == MusicPlayback.Once)
            {
                if (currentMusicListIndex >= 0 && currentMusicListIndex < musicList.Count)
                {
                    return musicList[currentMusicListIndex];
                }
            }

            return null;
        }

        private void Init()
        {
            bool init = true;

            if (!init)
            {
                return;
            }

            // DontDestroyOnLoad below keeps this host and all its sources alive across scene loads
            // until OnStop destroys it.
            go = new GameObject {name = "[AUDIO]"};

            musicSource = go.AddComponent<AudioSource>();
            musicSource2 = go.AddComponent<AudioSource>();
            soundsSource = go.AddComponent<AudioSource>();

            UpdateEnabledMode();

            UnityEngine.Object.DontDestroyOnLoad(go);
        }

        /// <summary>
        /// Turns whole components on or off instead of stopping playback, covering live one-shot
        /// sources too, and saves the state on every call, so each setter change is persisted.
        /// </summary>
        private void UpdateEnabledMode()
        {
            musicSource.enabled = audioState.musicEnabled;
            musicSource2.enabled = audioState.musicEnabled;
            soundsSource.enabled = audioState.soundsEnabled;

            foreach (var collection in soundsCollection.Values)
            {
                foreach (var pair in collection)
                {
                    pair.Source.enabled = audioState.soundsEnabled;
                }
            }

            SaveAudioState();
        }

        [CommandHandler]
        public void PlayRandomSound(string prefix, bool single = false, GameObject go = null)
        {
            if (!audioState.soundsEnabled)
            {
                return;
            }

            // An empty or null prefix is logged and nothing plays.
            if (!string.IsNullOrEmpty(prefix))
            {
                AudioClip clip = audioLoader.GetRandomSound(prefix);

                if (clip != null)
                {
                    PlayOneShotSound(clip, single, go);
                }
                else
                {
                    Log.Warning("There are no sound with {0} prefix", prefix);
                }
            }
            else
            {
                Log.Warning("Trying to get AudioDB elements with empty prefix");
            }
        }

        public bool MusicEnabled
        {
            get { return audioState.musicEnabled; }
            set
            {
                audioState.musicEnabled = value;
                UpdateEnabledMode();
            }
        }

        public bool SoundsEnabled
        {
            get { return audioState.soundsEnabled; }
            set
            {
                audioState.soundsEnabled = value;
                UpdateEnabledMode();
            }
        }

        /// <summary>
        /// Falls back to a new state with both flags true when nothing is stored.
        /// </summary>
        private void InitAudioState()
        {
            audioState = storage.Get<AudioState>(AUDIO_STORAGE_KEY) ?? new AudioState();
        }

        private void SaveAudioState()
        {
            storage.Put(AUDIO_STORAGE_KEY, audioState);
        }

        [CommandHandler]
        public void PlaySoundDelayed(string clip, float delay)
        {
            Wait(delay, () => PlaySound(clip));
        }

        [CommandHandler]
        public void PlayRandomSoundDelayed(string prefix, float delay)
        {
            Wait(delay, () => PlayRandomSound(prefix));
        }

        /// <summary>
        /// A null action or a negative delay is logged and dropped; with zero delay, WaitFor runs
        /// the action during this StartCoroutine call.
        /// </summary>
        private void Wait(float delay, Action action)
        {
            if (action == null)
            {
                Log.Warning("Trying execute null action with delay");
                return;
            }

            if (delay < 0)
            {
                Log.Warning("Trying wait for negative time");
                return;
            }

            core.StartCoroutine(WaitFor(delay, action));
        }

        /// <summary>
        /// WaitForSeconds counts scaled game time, unlike WaitForSecondsOrUntil, which counts real
        /// time.
        /// </summary>
        private IEnumerator WaitFor(float delay, Action action)
        {
            if (delay != 0f)
            {
                yield return new WaitForSeconds(delay);
            }

            action();
        }

        /// <summary>
        /// Does not check soundsEnabled here; PlayOneShotSound does.
        /// </summary>
        [CommandHandler]
        public void PlayPrefixSoundClampedBy(string prefix, int index, bool single = false, GameObject go = null)
        {
            AudioClip clip = audioLoader.GetPrefixSoundClampedBy(prefix, index);

            if (clip != null)
            {
                PlayOneShotSound(clip, single, go);
            }
        }

        /// <summary>
        /// Only one looped sound exists at a time, so a new call replaces whatever soundsSource was
        /// playing.
        /// </summary>
        public void PlayLoopedSound(string clipName)
        {
            if (!audioState.soundsEnabled)
            {
                return;
            }

            AudioClip clip = audioLoader.GetSound(clipName);

            if (clip != null)
            {
                soundsSource.loop = true;
                soundsSource.clip = clip;
                soundsSource.Play();
            }
        }

        /// <summary>
        /// Stops only when the key resolves to the clip that is loaded now, so stopping a different
        /// key leaves the loop playing.
        /// </summary>
        public void StopLoopedSound(string clipName)
        {
            if (!audioState.soundsEnabled)
            {
                return;
            }

            AudioClip clip = audioLoader.GetSound(clipName);

            if (soundsSource.clip != null && soundsSource.clip.Equals(clip))
            {
                soundsSource.Stop();
                soundsSource.clip = null;
                soundsSource.loop = false;
            }
        }

        public void ChangeSoundVolume(string clipKey, float volume, GameObject go = null)
        {
            if (!audioState.soundsEnabled)
            {
                return;
            }

            AudioClip clip = audioLoader.GetSound(clipKey);

            if (clip != null)
            {
                ChangeVolume(clip, volume, go);
            }
        }

        /// <summary>
        /// With an owner, only that owner's first instance changes; without one, every instance of
        /// the clip changes.
        /// </summary>
        private void ChangeVolume(AudioClip clip, float volume, GameObject go)
        {
            if (isDestroying)
            {
                return;
            }

            if (clip != null && HasThisSound(clip))
            {
                if (go)
                {
                    AudioPair pair = soundsCollection[clip].Find(p => p.Object == go);

                    if (pair != null)
                    {
                        pair.Source.volume = volume;
                    }
                }
                else
                {
                    ChangeVolumeForAllPairs(clip, volume);
                }
            }
        }

        private void ChangeVolumeForAllPairs(AudioClip clip, float volume)
        {
            if (clip != null && HasThisSound(clip))
            {
                foreach (AudioPair pair in soundsCollection[clip])
                {
                    // Skips sources that Unity has already destroyed.
                    if (pair.Source)
                    {
                        pair.Source.volume = volume;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the playback position in seconds of the instance that has played least. Example:
        /// instances at 0.4 s and 1.2 s give 0.4. Returns null if the key is unknown, the clip is
        /// not registered, or its list is empty.
        /// </summary>
        public float? GetMinSoundTime(string clipKey)
        {
            AudioClip clip = audioLoader.GetSound(clipKey);

            if (clip != null && HasThisSound(clip))
            {
                var minTimeAudioPairs = soundsCollection[clip]
                    .Where(pair => pair.Source.time == soundsCollection[clip].Min(p => p.Source.time)).ToList();
                var times = minTimeAudioPairs.Select(pair => pair.Source.time).ToList();
                if (times.Count > 0)
                {
                    return times.First();
                }
            }

            return null;
        }

        public List<string> GetPrefixClipKeys(string prefix)
        {
            return audioLoader.GetPrefixClipKeys(prefix);
        }

        /// <summary>
        /// Links one playing source to the owner object it was started for.
        /// </summary>
        private class AudioPair
        {
            public AudioPair(AudioSource source, GameObject go)
            {
                Source = source;
                Object = go;
            }

            public AudioSource Source { get; private set; }
            public GameObject Object { get; private set; }
        }

        /// <summary>
        /// keepWaiting stays true until real time since startup passes the target or the predicate
        /// returns true. Real time ignores Time.timeScale, so paused game time does not stretch
        /// music waits.
        /// </summary>
        private class WaitForSecondsOrUntil : CustomYieldInstruction
        {
            private Func<bool> predicate;
            private float targetTime;

            public WaitForSecondsOrUntil(float time, Func<bool> predicate = null)
            {
                targetTime = UnityEngine.Time.realtimeSinceStartup + time;
                this.predicate = predicate;
            }

            public override bool keepWaiting
            {
                get
                {
                    bool waitingForPredicate = true;
                    if (predicate != null)
                    {
                        waitingForPredicate = !predicate();
                    }

                    return targetTime >= UnityEngine.Time.realtimeSinceStartup && waitingForPredicate;
                }
            }
        }
    }
}
