/*
 * Plays a copy of level 0, opens the level editor over it, edits waves and enemies through the
 * editor's commands, and saves. The saved XML is then read back, compared against the edited
 * level, and checked field by field.
 */
using System.IO;
using System.Linq;
using System.Xml;
using BrabeVik.editor;
using BrabeVik.xml;
using DaldeRio.engineCore;
using dataClasses.levelStructure;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Intermediate;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace BrabeVik.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Serializes through IntermediateSerializer into a string; it is used both to deep-copy a
        /// level and to compare two levels.
        /// </summary>
        static string Xml(LevelData level)
        {
            var s = new StringWriter();
            using (var w = XmlWriter.Create(s)) IntermediateSerializer.Serialize(w, level, null);
            return s.ToString();
        }

        [Fact]
        public void LevelEditedOverTheLevelIsSavedAsContentXmlThatReadsBackTheSame()
        {
            GameHost.ToMainMenu();
            LevelData level = null;
            // NewGame is saved here and restored after the editor closes, since it is a shared
            // static.
            bool newGame = GameHost.Get(() => GameData.NewGame);
            // A copy of level 0 (the content cache keeps the original), started as Story starts a level.
            GameHost.Do(() =>
            {
                GameData.NewGame = false;
                // The serialize and deserialize round trip gives a separate copy, so the editor's
                // changes don't reach the cached level 0.
                level = IntermediateSerializer.Deserialize<LevelData>(XmlReader.Create(new StringReader(Xml(GameData.GetLevelData(0)))), null);
                GameData.ui.ShowScreen(UI.MenuScreen.Story, level);
            }, 30);
            GameHost.Press(Buttons.A);
            GameHost.Until(() => EngineCore.Mode == EngineCore.EngineMode.Game);
            int waves = level.Waves.Length;

            // Opened over the level as Engine.DoGameMode adds it with GameData.EDITOR, and drawn.
            var editor = GameHost.Get(() => new Game3Editor());
            // Appended through newWorldOrder, which keeps the level world active under the editor.
            GameHost.Do(() => EngineCore.newWorldOrder = EngineCore.activeWorlds.Append(editor).ToList(), 3);
            GameHost.Do(() =>
            {
                // Two waves are added and one is removed, leaving one new wave; this is why the
                // assert below expects waves + 1.
                editor.ADD_WAVE();
                editor.ADD_WAVE();
                editor.REMOVE_WAVE();
                editor.ADD_ENEMY();
                editor.SINE_2();
                editor.COLOR_B();
                Game3Editor.currentEntity.time = 1500;
                Game3Editor.currentEntity.spawnX = 600;
                editor.ADD_ENEMY();
                editor.BONUS();
                Game3Editor.currentEntity.time = 1500;
                // A loadout other than the right-hand one (as LOADOUT sets it): the bonus enters from the left.
                Game3Editor.currentEntity.data.LoadoutPool = new[] { 5 };
                Game3Editor.currentEntity.data.PathPool = Game3Editor.getPathFromData(Game3Editor.currentEntity.data);
            });
            string file = GameHost.Get(() =>
            {
                editor.PREV_WAVE();
                editor.NEXT_WAVE();
                editor.SAVE();
                // The file goes to the current directory and is named after the last part of the
                // level path, plus ".xml".
                return Path.GetFullPath(Path.GetFileName(GameData.CurrentLevelPath) + ".xml");
            });
            GameHost.Do(() => EngineCore.DoMode(EngineCore.EngineMode.Menu), 10);
            GameHost.Do(() => GameData.NewGame = newGame);

            LevelData back;
            using (var r = XmlReader.Create(file)) back = IntermediateSerializer.Deserialize<LevelData>(r, null);
            // Deleted before the asserts, so a failing assert doesn't leave the file behind.
            File.Delete(file);
            // The edited in-memory level must serialize the same as the file read back.
            Assert.Equal(Xml(level), Xml(back));
            Assert.Equal(waves + 1, back.Waves.Length);
            var sub = Assert.Single(back.Waves[waves].SubWaveData);
            Assert.Equal(1500, sub.SubWaveTime);
            Assert.Equal(2, sub.SpawnData.Length);
            // The first spawn carries the editor's choices: sine type, medium basic level, colour
            // 1 from COLOR_B, and X 600.
            Assert.Equal(new[] { (int)enemyData.typePool.sine }, sub.SpawnData[0].TypePool);
            Assert.Equal(new[] { (uint)enemyData.levelPool.mediumBasic }, sub.SpawnData[0].LevelPool);
            Assert.Equal(new[] { 1 }, sub.SpawnData[0].ColorPool);
            Assert.Equal(600, sub.SpawnData[0].MinX);
            Assert.Equal((int)pathData.type.sine, sub.SpawnData[0].PathPool[0].Type);
            Assert.Equal((int)enemyData.typePool.bonus, sub.SpawnData[1].TypePool[0]);
            // The bonus spawn's MinY must be 150.
            Assert.Equal(150, sub.SpawnData[1].MinY);
            Assert.Equal(sub.SpawnData[1].PathPool[0].Nodes[0].X, sub.SpawnData[1].MinX);
        }
    }
}
