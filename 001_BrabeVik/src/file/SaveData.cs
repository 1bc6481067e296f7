/*
 * Holds the game's saved progress and controller settings as typed fields on top of the engine's
 * save-data base. EmptyData supplies the blank record shape, Serialize, which stores every value
 * as a string, including several not declared as fields here.
 */
using DaldeRio.engineCore.@file;
using BrabeVik.objects;

namespace BrabeVik.@file {
    public class SaveData : DaldeRio.engineCore.@file.SaveData {
        public bool NewGamePlus;

        public int CurrentLevel;
        public uint FlawlessVictories;
        /// <summary>
        /// Filled by calling PlayerStatus.GetUpgradeStatus(true) each time a SaveData is
        /// constructed.
        /// </summary>
        public string UpgradeStatus = PlayerStatus.GetUpgradeStatus(true);
        public int SkillPoints;
        public int AvailableSkillPoints;
        public uint TotalScore;
        public uint ControllerLayout;
        public float ControllerSensitivity = 1;

        /// <summary>
        /// Struct string fields default to null, so the empty record starts with every value null.
        /// </summary>
        protected override object EmptyData() {
            return new Serialize();
        }

        public struct Serialize {
            public string NewGame;

            public string AchievementProgress;

            public string MusicVolume;
            public string SoundVolume;

            public string NewGamePlus;

            public string CurrentLevel;
            public string FlawlessVictories;

            public string SkillPoints;
            public string AvailableSkillPoints;
            public string TotalScore;
            public string UpgradeStatus;

            public string ControllerLayout;
            public string ControllerSensitivity;
        }
    }
}
