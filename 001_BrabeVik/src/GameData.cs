/*
 * Holds game-wide static data: color and input-name tables, content paths, save-data key names,
 * and accessors that read and write fields on the shared gameData object after casting it to
 * SaveData. GetLevelData chooses one difficulty variant of a level entry from New Game Plus and
 * the player count, stores the chosen path in CurrentLevelPath and loads it. GetLoadoutInfo reads
 * enemy loadouts from LoadoutData by reflection, and its out-of-range log includes
 * CurrentLevelPath. levelList is never assigned here, so it must be set before any level accessor
 * runs, or reading Length throws.
 */
using dataClasses.levelStructure;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.utils;
using BrabeVik.ai;
using BrabeVik.effects;
using BrabeVik.file;
using BrabeVik.objects;
using BrabeVik.ui;
using BrabeVik.ui.elements;

namespace BrabeVik {
    public class GameData : DaldeRio.engineCore.GameData {
        public static int difficultyModifier = 1;
        public enum ColorType {
            [StringEnum.StringValue("RED")] Color1,
            [StringEnum.StringValue("BLUE")] Color2,
            [StringEnum.StringValue("GREEN")] Color3,
            [StringEnum.StringValue("YELLOW")] Color4,
        }

        public static int playerHitY = 660;
        /// <summary>
        /// Colors are listed in the same order as the ColorType string values, so index 0 is red
        /// and index 3 is yellow.
        /// </summary>
        public static Color[] ColorRef = { Color.Red, Color.Blue, Color.Green, Color.Yellow };
        public static string[] FireModeBumper = { "RightBumper", "LeftBumper", "LeftTrigger", "RightTrigger" };
        public static string[] FireModeButtons = { "B", "X", "A", "Y" };
        public static string[] FireModeKeyboard = { "N1", "N2", "N3", "N4" };

        /// <summary>
        /// Loaded in the static initializer; loadoutSource is a const, so it has its value here
        /// even though it is declared further down.
        /// </summary>
        private static LoadoutData loadoutData = AssetLoader.Load<LoadoutData>(loadoutSource);

        public const string levelListSource = "levels/levels";
        public const string loadoutSource = "enemies/LoadoutData";
        public const string uiSource = "ui/UI_PrimaryXML";

        public const string NEW_GAME_PLUS = "NewGamePlus";
        public const string SKILL_POINTS = "SkillPoints";
        public const string AVAILABLE_SKILL_POINTS = "AvailableSkillPoints";
        public const string TOTAL_SCORE = "TotalScore";
        public const string UPGRADE_STATUS = "UpgradeStatus";
        public static dataClasses.levelStructure.LevelStorage[] levelList;
        /// <summary>
        /// The new modifier hides the inherited member of the same name, so code reading it through
        /// the base type sees a separate value.
        /// </summary>
        public new static string CurrentLevelPath;

        /// <summary>
        /// Like the three accessors after it, this needs gameData to be a SaveData; otherwise the
        /// as cast yields null and the member access throws.
        /// </summary>
        public static bool NewGame {
            get {
                var saveData = gameData as SaveData;
                return saveData.NewGame;
            }
            set {
                var saveData = gameData as SaveData;
                saveData.NewGame = value;
            }
        }

        public static bool NewGamePlus {
            get {
                var saveData = gameData as SaveData;
                return saveData.NewGamePlus;
            }
            set {
                var saveData = gameData as SaveData;
                saveData.NewGamePlus = value;
            }
        }

        public static int CurrentLevel {
            get {
                var saveData = gameData as SaveData;
                return saveData.CurrentLevel;
            }

            set {
                var saveData = gameData as SaveData;
                saveData.CurrentLevel = value;
            }
        }

        public static uint FlawlessVictories {
            get {
                var saveData = gameData as SaveData;
                return saveData.FlawlessVictories;
            }

            set {
                var saveData = gameData as SaveData;
                saveData.FlawlessVictories = value;
            }
        }

        public static int LastLevel {
            // Index of the final entry, for example 29 for a 30-entry list, or -1 if the list is
            // empty.
            get { return (levelList.Length - 1); }
        }

        public static bool BossLevel {
            get {
                return (CurrentLevel == 9 || CurrentLevel == 19 || CurrentLevel == 29);
            }
        }
        public static int TotalLevels {
            get { return levelList.Length; }
        }

        public static LevelStorage GetLevelPath(int i) {
            // Only the upper bound is checked, so i must also be non-negative.
            if (levelList.Length <= i)
                return null;

            return levelList[i];
        }

        public static LevelData GetLevelData(int i) {
            if (levelList.Length <= i)
                return null;

            var levelPath = levelList[i];

            // Checks run from hardest to easiest. With New Game Plus, the first non-empty path
            // among XTREME, Hard and Medium wins. Otherwise the player count picks exactly one
            // tier, and an empty path drops straight to Easy: with 3 players and an empty Hard
            // path, Easy loads, not Medium.
            if (NewGamePlus || PlayerStatus.TotalPlayers == 4) {
                if (levelPath.XTREME != null && levelPath.XTREME != "") {
                    CurrentLevelPath = levelPath.XTREME;
                    return AssetLoader.Load<LevelData>(levelPath.XTREME);
                }
            }

            if (NewGamePlus || PlayerStatus.TotalPlayers == 3) {
                if (levelPath.Hard != null && levelPath.Hard != "") {
                    CurrentLevelPath = levelPath.Hard;
                    return AssetLoader.Load<LevelData>(levelPath.Hard);
                }
            }

            if (NewGamePlus || PlayerStatus.TotalPlayers == 2) {
                if (levelPath.Medium != null && levelPath.Medium != "") {
                    CurrentLevelPath = levelPath.Medium;
                    return AssetLoader.Load<LevelData>(levelPath.Medium);
                }
            }

            // Easy is the fallback and is loaded without any empty-path check.
            CurrentLevelPath = levelPath.Easy;
            return AssetLoader.Load<LevelData>(levelPath.Easy);
        }

        public static LoadoutInfo GetLoadoutInfo(Enemy.EnemyType type, uint tier, uint loadout) {
            // The enum member name must match a public field on LoadoutData; for example, Bomb
            // reads the field named "Bomb".
            var typeData = (TypeData)loadoutData.GetType().GetField(type.ToString()).GetValue(loadoutData);

            // Bombs always use loadout 0, whatever was requested.
            if (type == Enemy.EnemyType.Bomb)
                loadout = 0;

            // Tiers above 2 are clamped, so only the fields Tier_0, Tier_1 and Tier_2 are read; a
            // request for tier 5 reads Tier_2.
            if (tier > 2)
                tier = 2;

            var tierData = (LoadoutInfo[])typeData.GetType().GetField("Tier_" + tier).GetValue(typeData);

            // A bad index is logged and retried with loadout 0; for example, loadout 3 on a tier
            // with 2 entries returns entry 0.
            if (loadout > tierData.Length - 1) {
                Logger.log("LOADOUT OUT OF RANGE!<br>    LEVEL: " + CurrentLevelPath +
                    "<br>    ENEMY TYPE: " + type + "<br>    ENEMY TIER: " + tier + "<br>    BAD LOADOUT: " + loadout + "<br>");
                return GetLoadoutInfo(type, tier, 0);
            }

            return tierData[loadout];
        }

        public static GraphicData GetGraphicData(string id) {
            // Linear scan in list order; the first matching ID wins, and null is returned when
            // none matches.
            foreach (GraphicData data in loadoutData.GraphicLoadouts) {
                if (data.ID == id)
                    return data;
            }

            return null;
        }
    }
}
