using System;
using Microsoft.Xna.Framework;

namespace DalvaVo
{
    /// <summary>
    /// The options menu: the music and sound-effect volumes, each stepped by selecting its
    /// entry, and a way back to the main menu.
    /// </summary>
    public class OptionsMenuScreen : MenuScreen
    {
        /// <summary>
        /// Selecting a volume entry raises it by a tenth, wrapping from full back to silent.
        /// </summary>
        const int VolumeSteps = 10;

        public OptionsMenuScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(WorldRules.menuTransOnTime);
            TransitionOffTime = TimeSpan.FromSeconds(WorldRules.menuTransOffTime);
            SetMenuEntryText();
        }

        /// <summary>
        /// Each volume entry shows its value, from 0 to 10.
        /// </summary>
        void SetMenuEntryText()
        {
            MenuEntries.Clear();
            MenuEntries.Add("Music Volume: " + (int)Math.Round(WorldRules.MusicVolume * VolumeSteps));
            MenuEntries.Add("Sound Effects Volume: " + (int)Math.Round(WorldRules.SFXVolume * VolumeSteps));
            MenuEntries.Add("Back");
        }

        static float NextVolume(float volume)
        {
            int step = (int)Math.Round(volume * VolumeSteps) + 1;
            return (step > VolumeSteps ? 0 : step) / (float)VolumeSteps;
        }

        protected override void OnSelectEntry(int entryIndex)
        {
            switch (entryIndex)
            {
                case 0:
                    AudioManager.SetMusicVolume(NextVolume(WorldRules.MusicVolume));
                    break;
                case 1:
                    AudioManager.SetSFXVolume(NextVolume(WorldRules.SFXVolume));
                    AudioManager.PlaySoundEffect("XSelect");
                    break;
                case 2:
                    OnCancel();
                    break;
            }
            SetMenuEntryText();
        }
    }
}
