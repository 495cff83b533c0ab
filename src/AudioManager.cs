using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using DalvaVo;

namespace DalvaVo
{
    // This is a game component that implements IUpdateable.
    public class AudioManager : Microsoft.Xna.Framework.GameComponent
    {
        /// <summary>
        /// Single instance created by Initialize; most play methods return early while it is null,
        /// so they stay silent until Initialize has run.
        /// </summary>
        static AudioManager audioManager = null;
        FileInfo[] audioFileList;
        FileInfo[] musicFileList;
        DirectoryInfo audioFolder;
        DirectoryInfo musicFolder;

        /// <summary>
        /// Keyed by file name without extension. All lists are static, so calling Initialize again
        /// replaces them and the random generator.
        /// </summary>
        static Dictionary<string, SoundEffect> soundList;
        static List<string> musicList;
        static List<string> tauntList;
        static List<string> tauntListCopy;
        static List<string> musicListCopy;
        static List<string> compList;
        static List<string> loopMusicList;
        static List<string> loopMusicListCopy;
        static Random rndGen;

        static Song soundtrack;
        static Song splashMusic;
        static Song poemMusic;

        /// <summary>
        /// Initializes a new instance of the <see cref="AudioManager"/> class.
        /// </summary>
        /// <param name="game">Game object</param>
        private AudioManager(Game game, DirectoryInfo audioDirectory)
            : base(game)
        {
            // A NoAudioHardwareException is swallowed here. If it is thrown before the lists are
            // created, they stay null and the null checks in the play methods turn playback into a
            // no-op.
            try
            {
                // Set the location of the sound files
                audioFolder = audioDirectory;

                // Load the list of audio files
                audioFileList = audioFolder.GetFiles("*.xnb");

                // Initialise the sound list
                soundList = new Dictionary<string, SoundEffect>();

                musicList = new List<string>();
                tauntList = new List<string>();
                // Each Copy list is a shuffle bag. Random picks remove their entry, and the bag is
                // refilled from its source once empty, so no entry repeats until all have played.
                tauntListCopy = new List<string>();
                musicListCopy = new List<string>();
                loopMusicList = new List<string>();
                loopMusicListCopy = new List<string>();
                compList = new List<string>();

                rndGen = new Random();

                // Load all the audio files into memory
                for (int i = 0; i < audioFileList.Length; ++i)
                {
                    // Extract the name of the sound file (without the extension)
                    string soundName = Path.GetFileNameWithoutExtension(audioFileList[i].Name);

                    // Add this sound to the sound list
                    soundList[soundName] = game.Content.Load<SoundEffect>(@"audio\wav\" + soundName);

                    /// Store the name of the sound therein as well to enable look-ups by sound object reference
                    soundList[soundName].Name = soundName;

                    // Store the name of looped music sample in loop music list for random play function
                    if (soundName.Length > 9)
                    {
                        // Only names longer than nine characters are tested, which keeps Substring
                        // from throwing; a name that is exactly the prefix is not added.
                        if (soundName.Substring(0, 9) == "BMGDMWAV_")
                            loopMusicList.Add(soundName);
                    }
                    
                }


            }
            catch (NoAudioHardwareException)
            {
            }

        }

        /// <summary>
        /// A null game makes this a no-op, leaving audioManager null. Each call adds another
        /// component to the game.
        /// </summary>
        public static void Initialize(Game game, DirectoryInfo audioDirectory)
        {
            if (game == null)
                return;

            // Initialize the audio manager instance
            audioManager = new AudioManager(game, audioDirectory);

            // Add the component to the game's components for automatic updating
            game.Components.Add(audioManager);
        }

        /// <summary>
        /// soundtrack is set only by PlayRandomMusic; before that this does nothing.
        /// </summary>
        public static void PlaySoundTrack()
        {
            if (soundtrack == null)
                return;
            // Start the background music
            MediaPlayer.Play(soundtrack);
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = WorldRules.MusicVolume;
        }

        public static void PlayMenuMusic()
        {
            if (splashMusic == null)
                return;
            // Start the background music
            MediaPlayer.Play(splashMusic);
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Volume = WorldRules.MusicVolume;
        }

        public static void PlayPoem()
        {
            if (poemMusic == null)
                return;
            // Start the background music
            MediaPlayer.Play(poemMusic);
            // The poem plays once, while the soundtrack and menu music repeat.
            MediaPlayer.IsRepeating = false;
            MediaPlayer.Volume = WorldRules.MusicVolume;
        }

        public static void SetMusicVolume(float volume)
        {
            // Stored for later Play calls and also applied at once, so a song already playing
            // changes volume immediately.
            WorldRules.MusicVolume = volume;
            MediaPlayer.Volume = WorldRules.MusicVolume;
        }

        public static void SetSFXVolume(float volume)
        {
            // Only stored; effects already playing keep their volume, and new ones read this
            // value.
            WorldRules.SFXVolume = volume;
        }

        public static void FillTauntList()
        {
            // Any entries still left in the bag are discarded before refilling.
            tauntListCopy.Clear();

            for (int i = 0; i < tauntList.Count; i++)
            {
                tauntListCopy.Add(tauntList[i]);
            }
        }

        public static void FillLoopMusicList()
        {
            loopMusicListCopy.Clear();

            for (int i = 0; i < loopMusicList.Count; i++)
            {
                loopMusicListCopy.Add(loopMusicList[i]);
            }
        }

        public static void FillMusicList()
        {
            musicListCopy.Clear();

            for (int i = 0; i < musicList.Count; i++)
            {
                musicListCopy.Add(musicList[i]);
            }
        }

        /// <summary>
        /// Plays a bad joke
        /// </summary>
        public static float PlayRandomTaunt()
        {
            // Returns the taunt length in seconds, or 0 when no taunt was played.
            float duration = 0.0f;

            if (tauntListCopy != null && tauntListCopy.Count < 1)
            {
                FillTauntList();
            }

            if (audioManager == null || soundList == null || tauntList == null || tauntListCopy.Count < 1)
            {
                return 0.0f;
            }
            else
            {
                // The upper bound of Next is exclusive, so rand is always a valid index.
                int rand = rndGen.Next(0, tauntListCopy.Count); ;

                string tauntName = tauntListCopy[rand];
                // Removing the pick keeps it from repeating until the bag is refilled.
                tauntListCopy.RemoveAt(rand);

                // Play the sound
                if (soundList.ContainsKey(tauntName))
                {
                    soundList[tauntName].Play();
                    TimeSpan length = soundList[tauntName].Duration; 
                    // Built from the Seconds and Milliseconds components only: 2 s and 350 ms give
                    // 2.35.
                    int sec = length.Seconds;
                    int ms = length.Milliseconds; 
                    duration =  (float)sec +(float)ms /1000;
                }
                // RadioBuzz plays with every pick, even when the taunt name is not in soundList.
                if (soundList.ContainsKey("RadioBuzz"))
                {
                    soundList["RadioBuzz"].Play();
                }
                return duration;
            }
        }

        public static void PlayRandomMusic(Game game)
        {
            // The current song is stopped before the checks, so an empty music list leaves
            // silence.
            MediaPlayer.Stop();

            if (musicListCopy != null && musicListCopy.Count < 1)
            {
                FillMusicList();
            }

            if (audioManager == null || musicList == null || musicListCopy.Count < 1)
            {
                return;
            }

            int rand = rndGen.Next(0, musicListCopy.Count); ;

            string musicName = musicListCopy[rand];
            musicListCopy.RemoveAt(rand);
            soundtrack = null;
            // PlaySoundTrack then turns on repeating and applies the music volume.
            soundtrack = game.Content.Load<Song>(@"audio\music\" + musicName);

            if (soundtrack == null)
                return;

            PlaySoundTrack();
        }

        public static void PlayRandomComp()
        {
            if (audioManager == null || soundList == null || compList == null || compList.Count < 1)
            {
                return;
            }

            // For random number
            int rand = rndGen.Next(0, compList.Count);

            string soundName = compList[rand];

            // Play the sound
            if (soundList.ContainsKey(soundName))
            {
                soundList[soundName].Play();
            }


        }


        /// <summary>
        /// instance stays null when there is no loop sample to play. A returned instance loops
        /// until the caller stops it.
        /// </summary>
        public static void PlayRandomLoopMusic(out SoundEffectInstance instance)
        {
            instance = null;

            if (loopMusicListCopy != null && loopMusicListCopy.Count < 1)
            {
                FillLoopMusicList();
            }

            if (audioManager == null || soundList == null || loopMusicListCopy.Count < 1)
                return;

            int rand = rndGen.Next(0, loopMusicListCopy.Count);
            string soundName = loopMusicListCopy[rand];
            loopMusicListCopy.RemoveAt(rand);

            // Play the sound
            if (soundList.ContainsKey(soundName))
            {
                // Loop music plays at the music volume, not the SFX volume.
                PlaySoundEffect(soundName, true, out instance, WorldRules.MusicVolume);
            }
        }

        /// <summary>
        /// Plays a sound non-looped
        /// </summary>
        /// <param name="soundName">Name of the sound effect</param>
        public static void PlaySoundEffect(string soundName)
        {
            if (audioManager == null || soundList == null)
            {
                return;
            }

            if (soundList.ContainsKey(soundName))
            {
                float volume = WorldRules.SFXVolume;

                // Plays at the SFX volume, centred, at normal pitch.
                soundList[soundName].Play(
                    /*volume*/volume,
                    /*pitch*/0.0f,
                    /*pan*/0.0f);
            }
        }

        /// <summary>
        /// Plays a sound non-looped
        /// </summary>
        /// <param name="soundName">Name of the sound effect</param>
        /// <param name="position">Physical position of the sound effect (for panning and attenuation)</param>
        public static void PlaySoundEffect(string soundName, Vector2 position)
        {
            if (audioManager == null || soundList == null)
            {
                return;
            }

            // Measure sound panning
            Vector2 measureVector = (position - World.LocalScreenPosition) / (float)World.dimensions.Width;

            // Calculate sound volume (double as a factor of original volume)
            float volumeDuplicizer = MathHelper.Clamp(2.0f - measureVector.Length(), 0.0f, 1.0f);
            // measureVector is the offset from LocalScreenPosition in screen widths. The factor is
            // 1 up to one width away and 0 from two widths. Squaring fades faster: at 1.5 widths
            // the factor is 0.5 and the volume is 0.25 × SFXVolume. Pan is the X offset clamped to
            // -1..1, so a sound half a width to the right pans 0.5.
            float volume = volumeDuplicizer * volumeDuplicizer * WorldRules.SFXVolume;

            // Calculate sound panning (left/right ear)
            float pan = MathHelper.Clamp(measureVector.X, -1.0f, 1.0f);

            if (soundList.ContainsKey(soundName))
            {
                soundList[soundName].Play(
                    /*volume*/volume,
                    /*pitch*/0.0f,
                    /*pan*/pan);
            }
        }

        /// <summary>
        /// Plays a sound non-looped
        /// </summary>
        /// <param name="soundName">Name of the sound effect</param>
        /// <param name="position">Physical position of the sound effect (for panning and attenuation)</param>
        public static void PlaySoundEffect(string soundName, Vector2 position, int pitchVariation)
        {
            if (audioManager == null || soundList == null)
            {
                return;
            }

            // Measure sound panning
            Vector2 measureVector = (position - World.LocalScreenPosition) / (float)World.dimensions.Width;

            // Calculate sound volume (double as a factor of original volume)
            float volumeDuplicizer = MathHelper.Clamp(2.0f - measureVector.Length(), 0.0f, 1.0f);
            // Same falloff and pan as the overload above.
            float volume = volumeDuplicizer * volumeDuplicizer * WorldRules.SFXVolume;

            // Calculate sound panning (left/right ear)
            float pan = MathHelper.Clamp(measureVector.X, -1.0f, 1.0f);

            if (soundList.ContainsKey(soundName))
            {
                // 0, 1 and 2 select pitch -0.1, 0 and +0.1; any other value plays at normal pitch.
                switch (pitchVariation)
                {
                    case 0: soundList[soundName].Play(
                        /*volume*/volume,
                        /*pitch*/-0.1f,
                        /*pan*/pan); break;
                    case 1: soundList[soundName].Play(
                        /*volume*/volume,
                        /*pitch*/0.0f,
                        /*pan*/pan); break;
                    case 2: soundList[soundName].Play(
                        /*volume*/volume,
                        /*pitch*/+0.1f,
                        /*pan*/pan); break;
                    default: soundList[soundName].Play(
                        /*volume*/volume,
                        /*pitch*/0.0f,
                        /*pan*/pan); break;

                }
            }
        }

        /// <summary>
        /// Plays a sound, may be looped
        /// </summary>
        /// <param name="soundName">Name of the sound effect</param>
        /// <param name="looped">Determines if the sound is played looped or non-looped</param>
        public static void PlaySoundEffect(string soundName, bool looped, out SoundEffectInstance instance)
        {
            // instance stays null when the manager is not ready or the name is unknown.
            instance = null;

            if (audioManager == null || soundList == null)
            {
                return;
            }

            if (soundList.ContainsKey(soundName))
            {
                // An InstancePlayLimitException is swallowed, so callers must not assume a
                // returned instance is playing.
                try
                {
                    instance = soundList[soundName].CreateInstance();

                    // to make sure that one instance is set
                    if (instance != null)
                    {
                        instance.IsLooped = looped;
                        instance.Play();
                    }
                }
                catch (InstancePlayLimitException)
                {
                }
            }
        }

        /// <summary>
        /// Plays a sound, may be looped
        /// </summary>
        /// <param name="soundName">Name of the sound effect</param>
        /// <param name="looped">Determines if the sound is played looped or non-looped</param>
        public static void PlaySoundEffect(string soundName, bool looped, out SoundEffectInstance instance, float Volume)
        {
            instance = null;

            if (audioManager == null || soundList == null)
            {
                return;
            }

            if (soundList.ContainsKey(soundName))
            {
                try
                {
                    instance = soundList[soundName].CreateInstance();

                    // to make sure that one instance is set
                    if (instance != null)
                    {
                        // Volume is used as given and is not scaled by SFXVolume.
                        instance.Volume = Volume;
                        instance.IsLooped = looped;
                        instance.Play();
                    }
                }
                catch (InstancePlayLimitException)
                {
                }
            }
        }
        /// <summary>
        /// Plays a sound, may be looped
        /// </summary>
        /// <param name="soundName">Name of the sound effect</param>
        /// <param name="position">Physical position of the sound effect (for panning and attenuation)</param>
        /// <param name="looped">Determines if the sound is played looped or non-looped</param>
        public static void PlaySoundEffect(string soundName, bool looped, out SoundEffectInstance instance, Vector2 position)
        {
            instance = null;

            if (audioManager == null || soundList == null)
            {
                return;
            }

            // Measure sound panning
            Vector2 measureVector = (position - World.LocalScreenPosition) / (float)World.dimensions.Width;

            // Calculate sound volume (double as a factor of original volume)
            float volumeDuplicizer = MathHelper.Clamp(2.0f - measureVector.Length(), 0.0f, 1.0f);
            float volume = volumeDuplicizer * volumeDuplicizer * WorldRules.SFXVolume;

            // Calculate sound panning (left/right ear)
            float pan = MathHelper.Clamp(measureVector.X, -1.0f, 1.0f);

            if (soundList.ContainsKey(soundName))
            {
                try
                {
                    // Pitch is fixed at 0; falloff and pan follow the positional one-shot
                    // overload.
                    instance = soundList[soundName].CreateInstance();

                    instance.Pan = pan;
                    instance.Volume = volume;
                    instance.Pitch = 0.0f;

                    if (instance != null)
                    {
                        instance.IsLooped = looped;
                        instance.Play();
                    }
                }
                catch (InstancePlayLimitException)
                {
                }
            }
        }
    }
}
