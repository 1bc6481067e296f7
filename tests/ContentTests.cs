/*
 * Checks that the game content resolves: every level in both normal and New Game Plus mode, a
 * loadout and graphic for each non-boss enemy type at each tier, and every sprite sheet key named
 * in the two projects' source, found by scanning it with a regex.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using BrabeVik.objects;
using dataClasses.levelStructure;
using dataClasses.spriteSheetData;
using DaldeRio.engineCore.utils;
using Xunit;

namespace BrabeVik.Tests
{
    public class ContentTests
    {
        [Fact]
        public void EveryLevelAndItsHarderVariantLoads()
        {
            GameHost.Start();
            var levels = GameHost.Get(() =>
            {
                // The New Game Plus flag is saved and restored around the second pass, because the
                // engine keeps it in a static. CurrentLevelPath is read right after each
                // GetLevelData call, to pair each level with its path.
                bool plus = GameData.NewGamePlus;
                var all = Enumerable.Range(0, GameData.TotalLevels).Select(i => (GameData.GetLevelData(i), GameData.CurrentLevelPath)).ToList();
                GameData.NewGamePlus = true;
                all.AddRange(Enumerable.Range(0, GameData.TotalLevels).Select(i => (GameData.GetLevelData(i), GameData.CurrentLevelPath)));
                GameData.NewGamePlus = plus;
                return all;
            });
            // The same range runs in both modes, so 60 entries means TotalLevels is 30.
            Assert.Equal(60, levels.Count);
            Assert.All(levels, l => Assert.NotEmpty(l.Item1.Waves));
            int[] Types(LevelData l) => l.Waves.SelectMany(w => w.SubWaveData).SelectMany(s => s.SpawnData).SelectMany(s => s.TypePool).ToArray();
            // The boss levels are indices 9, 19 and 29, matching the levels BossTests plays.
            Assert.Contains((int)Enemy.EnemyType.Boss1, Types(levels[9].Item1));
            Assert.Contains((int)Enemy.EnemyType.Boss2, Types(levels[19].Item1));
            Assert.Contains((int)Enemy.EnemyType.Boss3, Types(levels[29].Item1));
            // Index 31 is level 1 in New Game Plus, so its path must differ from the normal level
            // 1.
            Assert.NotEqual(levels[1].Item2, levels[31].Item2);
        }

        [Fact]
        public void EveryEnemyTypeAndTierHasALoadoutAndAGraphic()
        {
            GameHost.Start();
            foreach (Enemy.EnemyType type in Enum.GetValues(typeof(Enemy.EnemyType)))
            {
                // Enum values from Boss1 onward are skipped.
                if (type >= Enemy.EnemyType.Boss1) continue;
                for (uint tier = 0; tier <= Enemy.MaxTier; tier++)
                {
                    var info = GameData.GetLoadoutInfo(type, tier, 0);
                    var graphic = GameData.GetGraphicData(info.GraphicConfiguration);
                    Assert.True(graphic != null, type + " tier " + tier);
                    var sheet = GameHost.Get(() => AssetLoader.Load<SpriteSheetHolder>(graphic.SpritesheetPath));
                    Assert.Contains(graphic.OverlayKey, sheet.spriteSheets.Keys);
                    Assert.Contains(graphic.ColorKey, sheet.spriteSheets.Keys);
                }
            }
        }

        [Fact]
        public void EverySpriteSheetKeyTheCodeNamesResolves()
        {
            GameHost.Start();
            var root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "BrabeVik.sln"))) root = Path.GetDirectoryName(root);
            // Buttons name a base key and show it as <state>_<key> (button.cs).
            var named = new Regex(@"(getSpriteSheet|SetGraphics|NewDeco|NewButton)\([^;""]*?""([^""]+)"",\s*""([^""]+)""");
            var states = Enum.GetNames(typeof(DaldeRio.engineCore.ui.Button.ButtonState));
            var pairs = Directory.GetFiles(root, "*.cs", SearchOption.AllDirectories)
                .Where(f => f.Contains("001_BrabeVik") || f.Contains("002_DaldeRioengineCore"))
                .SelectMany(f => named.Matches(File.ReadAllText(f)).Cast<Match>())
                .SelectMany(m => (m.Groups[1].Value == "NewButton" || m.Groups[1].Value == "SetGraphics"
                    ? states.Select(s => s + "_" + m.Groups[3].Value) : new[] { m.Groups[3].Value })
                    .Select(key => (sheet: m.Groups[2].Value, key)))
                .Distinct().ToList();
            // More than 120 pairs must be found, so the check fails if the regex or the folder
            // filter stops matching.
            Assert.True(pairs.Count > 120);
            var missing = GameHost.Get(() => pairs.Where(p =>
            {
                var holder = AssetLoader.Load<SpriteSheetHolder>(p.sheet);
                // A pair counts as missing when its holder doesn't load, its key is absent, or the
                // key's texture doesn't load.
                return holder == null || !holder.spriteSheets.ContainsKey(p.key) || AssetLoader.Load<Microsoft.Xna.Framework.Graphics.Texture2D>(holder.spriteSheets[p.key].graphicPath) == null;
            }).ToList());
            Assert.Empty(missing);
        }
    }
}
