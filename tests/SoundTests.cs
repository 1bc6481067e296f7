using System.Collections.Generic;
using System.Reflection;
using DaldeRio.engineCore.sound;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BrabeVik.Tests
{
    public class SoundTests
    {
        static T Field<T>(System.Type t, string name, object o = null) =>
            (T)t.GetField(name, BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance).GetValue(o);

        static Cue CueOf(PositionalSound s) => Field<Cue>(typeof(PositionalSound), "_cue", s);
        static Cue Bgm => Field<Cue>(typeof(SoundManager), "_bgm");

        static float CategoryVolume(string name) =>
            Field<float[]>(typeof(AudioCategory), "_volume", Field<AudioEngine>(typeof(SoundManager), "_audioEngine").GetCategory(name))[0];

        [Fact]
        public void MenuMusicAndCuePlayThenACutsceneAndGameOverStopThem()
        {
            GameHost.ToMainMenu();
            Assert.Equal("M_Menu", SoundManager.currentBGM);
            Assert.True(GameHost.Get(() => Bgm.IsPlaying));

            PositionalSound s = null;
            bool played = false, stopped = false;
            GameHost.Do(() =>
            {
                s = SoundManager.playSound("FX_Menu_buttonConfirm");
                played = CueOf(s).IsPlaying;
                GameData.ui.ShowScreen(UI.MenuScreen.DeathCutscene);
                stopped = CueOf(s).IsStopped;
            }, 3);
            Assert.True(played);
            Assert.True(stopped);
            Assert.DoesNotContain(s, Field<List<PositionalSound>>(typeof(SoundManager), "_sounds"));
            Assert.IsType<ui.GameOver>(GameHost.Screen);
            Assert.False(Bgm.IsPlaying);
        }

        [Fact]
        public void OptionsVolumesSetTheMusicAndDefaultCategories()
        {
            GameHost.ToMainMenu();
            GameHost.Do(() => ((ui.Start)GameHost.Screen).handleOptions(), 30);
            float music = SoundManager.bgmVol, sound = SoundManager.sfxVol;
            GameHost.Stick(-1, 0, 4);
            GameHost.Press(Buttons.DPadDown);
            GameHost.Stick(-1, 0, 4);
            GameHost.Stick(-1, 0, 4);

            Assert.Equal(music - 0.1f, SoundManager.bgmVol, 3);
            Assert.Equal(sound - 0.2f, SoundManager.sfxVol, 3);
            Assert.Equal(SoundManager.bgmVol, CategoryVolume("Music"));
            Assert.Equal(SoundManager.sfxVol, CategoryVolume("Default"));
        }
    }
}
