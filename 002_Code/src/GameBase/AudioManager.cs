/*
 * Caches loaded SoundEffects by path, and creates a new instance each time something plays. Sound
 * effects and voice lines are kept in one list, and the current voice and music are also held in
 * their own fields. Update must be called regularly: it disposes finished sound instances, drops a
 * finished voice, and resets the music state once a track stops. The enable flags are checked only
 * when playback starts. MusicEnabled is the exception, because it also pauses or resumes the track
 * that is playing.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace _Core
{
    /// <summary>
    /// Plays sound effects ("sounds/"), music ("music/") and voice ("voice/") from WAV content.
    /// A missing asset, or no audio device, plays nothing.
    /// </summary>
    public class AudioManager
    {
        /// <summary>
        /// Failed loads are cached as null too, so a missing asset is looked up only once.
        /// </summary>
        Dictionary<string, SoundEffect> effects = new Dictionary<string, SoundEffect>();
        /// <summary>
        /// Holds every live sound and voice instance; a voice instance sits both here and in the
        /// voice field.
        /// </summary>
        List<SoundEffectInstance> sounds = new List<SoundEffectInstance>();
        SoundEffectInstance music;
        SoundEffectInstance voice;

        string currentMusic = string.Empty;
        public string CurrentMusic { get { return currentMusic; } }

        bool musicEnabled = true;
        public bool MusicEnabled
        {
            get { return musicEnabled; }
            // Turning music off pauses the track rather than stopping it, so turning it back on
            // resumes from the same point.
            set
            {
                musicEnabled = value;
                if (music != null)
                {
                    if (value)
                        music.Resume();
                    else
                        music.Pause();
                }
            }
        }

        public bool SoundEffectsEnabled { get; set; }
        public bool VoiceEnabled { get; set; }
        public bool VoiceAvailable { get; set; }
        public float MusicVolume { get; set; }
        public float SoundVolume { get; set; }

        public AudioManager()
        {
            SoundEffectsEnabled = true;
            VoiceEnabled = true;
            MusicVolume = 1f;
            SoundVolume = 1f;
        }

        public void LoadContent()
        {
            // assets load on first use
        }

        public void UnloadContent()
        {
            StopMusic();
            StopAllSounds();
            effects.Clear();
        }

        public void Update(GameTime gameTime)
        {
            // The voice field is cleared before the loop below disposes its instance, so it never
            // points at a disposed instance.
            if (voice != null && voice.State == SoundState.Stopped)
                voice = null;
            for (int i = sounds.Count - 1; i >= 0; i--)
            {
                if (sounds[i].State == SoundState.Stopped)
                {
                    sounds[i].Dispose();
                    sounds.RemoveAt(i);
                }
            }
            // StopMusic resets CurrentMusic to empty when a non-looping track ends, which lets
            // PlayMusic start that same track again.
            if (music != null && music.State == SoundState.Stopped)
                StopMusic();
        }

        /// <summary>
        /// Loads and caches an asset; null when it is missing or there is no audio device.
        /// </summary>
        internal SoundEffect Load(string path)
        {
            SoundEffect effect;
            if (!effects.TryGetValue(path, out effect))
            {
                try
                {
                    effect = GameBase.ptr.Content.Load<SoundEffect>(path);
                }
                catch (ContentLoadException)
                {
                }
                catch (NoAudioHardwareException)
                {
                }
                // Stored even when the load failed, leaving effect null.
                effects[path] = effect;
            }
            return effect;
        }

        /// <summary>
        /// Plays name from folder, or a random variation of it from the AudioRandomContainerDB.
        /// </summary>
        SoundEffectInstance Play(string folder, string name, float volume, bool loop)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            string path = folder + name;
            AudioRandomContainerDB variations = GameBase.ptr.Database.Get(AudioRandomContainerDB.key) as AudioRandomContainerDB;
            // When a name has variations, one of them is picked uniformly at random. The picked
            // path is used as written, without the folder prefix.
            if (variations != null && variations.ContainsKey(name))
                path = variations.Get(name)[GameBase.ptr.Rand.GetInt(variations.Get(name).Count)];

            SoundEffect effect = Load(path);
            if (effect == null)
                return null;
            SoundEffectInstance instance = effect.CreateInstance();
            instance.IsLooped = loop;
            instance.Volume = volume;
            instance.Play();
            return instance;
        }

        public void PlaySound(string name)
        {
            PlaySound(name, 1f);
        }

        public void PlaySound(string name, float volume)
        {
            if (!SoundEffectsEnabled)
                return;
            // The final volume is the caller's volume times SoundVolume; for example, 0.5 with
            // SoundVolume 0.8 plays at 0.4.
            SoundEffectInstance instance = Play("sounds/", name, volume * SoundVolume, false);
            if (instance != null)
                sounds.Add(instance);
        }

        /// <summary>
        /// Plays a track once; CurrentMusic returns to string.Empty when it ends.
        /// </summary>
        public void PlayMusic(string name)
        {
            PlayMusic(name, false);
        }

        public void PlayMusic(string name, bool loop)
        {
            // Asking for the track that is already current does not restart it. While music is
            // disabled the request is dropped, and CurrentMusic stays unchanged.
            if (!musicEnabled || name == currentMusic)
                return;
            StopMusic();
            music = Play("music/", name, MusicVolume, loop);
            if (music != null)
                currentMusic = name;
        }

        public void PlayVoice(string name)
        {
            PlayVoice(name, false);
        }

        /// <summary>
        /// interrupt: cut off the voice line playing; otherwise a line already playing wins.
        /// </summary>
        public void PlayVoice(string name, bool interrupt)
        {
            if (!VoiceEnabled || (IsPlayingVoice() && !interrupt))
                return;
            // The stopped line stays in sounds until Update disposes it.
            if (voice != null)
                voice.Stop();
            SoundEffectInstance instance = Play("voice/", name, SoundVolume, false);
            if (instance != null)
            {
                voice = instance;
                sounds.Add(instance);
            }
        }

        public bool IsPlayingAnySound()
        {
            foreach (SoundEffectInstance instance in sounds)
            {
                if (instance.State == SoundState.Playing)
                    return true;
            }
            return false;
        }

        public bool IsPlayingVoice()
        {
            return voice != null && voice.State == SoundState.Playing;
        }

        /// <summary>
        /// Because voice instances are in sounds, this also stops and disposes the voice, and the
        /// field is then cleared.
        /// </summary>
        public void StopAllSounds()
        {
            foreach (SoundEffectInstance instance in sounds)
            {
                instance.Stop();
                instance.Dispose();
            }
            sounds.Clear();
            voice = null;
        }

        public void StopMusic()
        {
            if (music != null)
            {
                music.Stop();
                music.Dispose();
            }
            // Cleared even when there was no instance, so CurrentMusic is reset to empty after a
            // failed load as well.
            music = null;
            currentMusic = string.Empty;
        }
    }
}
