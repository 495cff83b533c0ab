/*
 * Once the welcome popup is up, checks that AudioManager can start loop music that is playing,
 * looped and at WorldRules.MusicVolume.
 */
using System;
using System.Collections.Generic;
using DalvaVo;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace DalvaVo.Tests
{
    public class SoundTests
    {
        [Fact]
        public void TheGameLoadsItsSoundsAtStartAndPlaysLoopMusicAtTheMusicVolume()
        {
            GameDriver.Play(LoopMusic);
        }

        static IEnumerable<Func<bool>> LoopMusic(GameDriver d)
        {
            yield return d.Until<InPlayMessageScreen>();
            SoundEffectInstance music;
            AudioManager.PlayRandomLoopMusic(out music);
            Assert.NotNull(music);
            Assert.Equal(SoundState.Playing, music.State);
            Assert.True(music.IsLooped);
            Assert.Equal(WorldRules.MusicVolume, music.Volume, 3);
            // Stopped so the looped instance does not keep playing past the test.
            music.Stop();
        }
    }
}
