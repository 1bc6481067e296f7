/*
 * Keeps a static table of achievements loaded from the asset at InfoPath, along with the sum of
 * their point values and the points the player has earned. Initialize must run after InfoPath is
 * set; it loads the table once and then restores progress from GameData. Triggering an achievement
 * may award it through GameData.engine and always saves the whole state. That state is stored as
 * one '#'-joined string under the GameData key AchievementProgress, then written out by
 * FileManager.
 */
using dataClasses;
using dataClasses.spriteSheetData;
using DaldeRio.engineCore.input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;
using System;
using System.Linq;

namespace DaldeRio.engineCore.achievements {
	public class AchievementManager {

		public static string InfoPath = "";

		private static Achievement[] _achievements;
		private static Achievement[] Achievements { get { return _achievements; } }

		private static int _totalAchievements = 0;

		private static uint _totalPoints = 0;
		private static uint _currentPoints = 0;
		public static uint CurrentPoints { get { return _currentPoints; } }
		public static uint TotalPoints { get { return _totalPoints; } }
		
		/// <summary>
		/// Save current achievement data, including achieved, timestamps.
		/// </summary>
		public static void SaveAchievementProgress () {
			//Stores the string value: StateToString into the GameData key "AchievementProgress" for later storage on disk
			GameData.SetData(GameData.ACHIEVEMENT_PROGRESS,StateToString());
			file.FileManager.Save();
		}
		/// <summary>
		/// Load achievement data, including achieved, timestamps.
		/// </summary>
		public static void LoadAchievementProgress () {
			//Gets the string value from the GameData key "AchievementProgress" and feeds it to the Achievement for processing.
			StateFromString(GameData.GetData(GameData.ACHIEVEMENT_PROGRESS) as string);
		}
		/// <summary>
		/// Initializes the achievements and tracked parameters.
		/// </summary>
		public static void Initialize() {
			// The null check makes Initialize run only once, so _totalPoints is summed only once;
			// while InfoPath is still empty it returns without loading, and the table stays null.
			if (_achievements != null) {
				return;
			}
			if (InfoPath=="") {
				return;
			}
			AchievementData achievementData = AssetLoader.Load<AchievementData>(InfoPath, AssetLoader.ContentType.Default);
			_totalAchievements = achievementData.Achievements.Length;
			_achievements = new Achievement[_totalAchievements];
			for (int i = 0; i < _totalAchievements; i++) {
				_achievements[i] = new Achievement(achievementData.Achievements[i]);
			}
			for (int i = 0; i < _totalAchievements; i++) {
				_totalPoints += _achievements[i].PointValue;
			}
			LoadAchievementProgress();
		}
		/// <summary>
		/// Re-initializes achievement states to fresh values. Does not delete any GameData values related to achievement tracers though. Do that at your own risk
		/// </summary>
		public static void Reset() {
			if (_achievements == null) {
				return;
			}
			for (int i = 0; i < _totalAchievements; i++) {
				_achievements[i].Reset();
			}
			_currentPoints = 0;
			SaveAchievementProgress();
		}
		/// <summary>
		/// Gets the achievement with the specified ID.
		/// </summary>
		public static Achievement GetAchievement(uint id) {
			if (_achievements == null) {
				Initialize();
			}
			// Ids past the end of the table give null, as does any id when the table could not be
			// loaded, since the count is then 0.
			if (id >= 0 && id < _totalAchievements) {
				return _achievements[id];
			}
			return null;
		}
		/// <summary>
		/// Triggers the achievement by id, with an optional parameter.
		/// </summary>
		public static void TriggerAchievement(uint id, string parameters="") {
			if (_achievements == null) {
				return;
			}
			// id must be lower than the achievement count, since it indexes the table directly.
			if (_achievements[id] == null) {
				return;
			}
			// Achievement.Trigger decides from the parameters whether this trigger completes the
			// achievement; progress is saved either way.
			if (_achievements[id].Trigger(parameters) == true)
				AwardAchievement(id);

			SaveAchievementProgress();
		}
		/// <summary>
		/// Called when an achievement has been awarded to the player.
		/// </summary>
		protected static void AwardAchievement(uint id) {
			_currentPoints += _achievements[id].PointValue;
			GameData.engine.DoAchievementAward(id);
		}
		/// <summary>
		/// Gets a string representing the state of all achievements.
		/// </summary>
		public static string StateToString() {
			if (_achievements == null) {
				Initialize();
			}
			// States are joined with '#', so three achievements give s0#s1#s2, with the parts in
			// table order.
			string rStr = _achievements[0].StateToString();
			for (int i = 1; i < _totalAchievements; i++) {
				rStr += "#" + _achievements[i].StateToString();
			}
			return rStr;
		}
		/// <summary>
		/// Load achievements based upon a string. See AchievementManager.StateToString()
		/// </summary>
		public static void StateFromString(string input) {
			if (_achievements == null) {
				Initialize();
			}
			// An empty string leaves every achievement as it is.
			if (input == "") {
				return;
			}
			string[] parts = input.Split('#');
			// Parts are matched to achievements by position; achievements past the last part (added
			// after the save was written) keep their state.
			for (int i = 0; i < _totalAchievements && i < parts.Length; i++) {
				_achievements[i].StateFromString(parts[i]);
			}
			//Tally up the amount of points the player has achieved.
			_currentPoints = 0;
			// Earned points are recounted from zero, so loading twice does not double them.
			for (int i = 0; i < _totalAchievements; i++) {
				if (_achievements[i].Achieved) {
					_currentPoints += _achievements[i].PointValue;
				}
			}
		}
	}
}
