/*
 * Holds the game's player state as static members: actors and scores per slot, shared HP and
 * shield, bombs, skill points and upgrade levels. Reset starts a run. Update counts down the death
 * delay and recharges the shield from elapsed time, and ReceiveDamage drains the shield before HP.
 * Setters for skill points and total score write through to the engine's GameData store, while
 * Load reads those values straight into the backing fields. Upgrade levels live in public static
 * Upgrade<int> fields, which the upgrade_status methods find by name through reflection to save,
 * load, reset and count them.
 */
using Microsoft.Xna.Framework;
using DaldeRio.engineCore.input;
using System;
using System.Linq;

namespace BrabeVik.objects
{
    class PlayerStatus
    {
        protected static int totalSkillPoints;
        public static int TotalSkillPoints
        {
            get
            {
                return totalSkillPoints;
            }
            set
            {
                totalSkillPoints = value;
                // Each assignment, including the += in ReceiveSkillPoints, also writes the new
                // value to the engine's stored data.
                DaldeRio.engineCore.GameData.SetData(GameData.SKILL_POINTS, totalSkillPoints);
            }
        }

        protected static int skillPoints;
        public static int SkillPoints
        {
            get
            {
                return skillPoints;
            }
            set
            {
                skillPoints = value;
                DaldeRio.engineCore.GameData.SetData(GameData.AVAILABLE_SKILL_POINTS, skillPoints);
            }
        }

        protected static UInt32 totalScore = 0;
        public static UInt32 TotalScore
        {
            get
            {
                return totalScore;
            }
            set
            {
                totalScore = value;
                DaldeRio.engineCore.GameData.SetData(GameData.TOTAL_SCORE, totalScore);
            }
        }

        protected static UInt32 numPlayers = 0;
        public static UInt32 TotalPlayers
        {
            get
            {
                return numPlayers;
            }
        }

        protected static int availableBombs = 0;
        public static int AvailableBombs
        {
            get
            {
                return availableBombs;
            }
            set
            {
                availableBombs = value;
                // Each assignment also refreshes the level's bomb indicator, including the one
                // made by Reset.
                Level.UpdateBombIndicator();
            }
        }

        public static int BonusKills = 0;

        public const uint MaxHP = 3;

        public static int HP { get; protected set; }

        public static UInt32[] Score = new UInt32[4];

        private static int ShieldCapacity = 1;
        public static int ShieldStatus { get; protected set; }
        /// <summary>
        /// True only when the shield is exactly at capacity, which is 1 here, so a single hit takes
        /// it from charged to down.
        /// </summary>
        public static bool ShieldsCharged { get { return ShieldStatus == ShieldCapacity; } }
        public static bool ShieldsDown { get { return ShieldStatus <= 0; } }

        private static double ShieldCooldownCurrent = 0;

        public static PlayerActor[] Players = new PlayerActor[4];
        /// <summary>
        /// The lowest occupied slot, or null when no player is registered.
        /// </summary>
        public static PlayerActor PrimaryPlayer { get { return Players.FirstOrDefault(x => x != null); } }

        public static bool ShieldsDamaged = false;
        public static bool DamageTaken = false;

        public static bool dead = false;

        /// <summary>
        /// Starts a run: full HP and shield, cleared slot scores and flags, bombs equal to the Bomb
        /// upgrade level, and the death countdown restored for Update.
        /// </summary>
        public static void Reset()
        {
            HP = (int)MaxHP;
            ShieldStatus = ShieldCapacity;
            Score[0] = Score[1] = Score[2] = Score[3] = 0;
            BonusKills = 0;

            ShieldsDamaged = DamageTaken = false;

            AvailableBombs = Bomb.levelsCurrent;

            dead = false;
            deathWait = 1500;
        }

        public static void Load()
        {
            // Values go into the backing fields rather than the properties, so loading does not
            // write the same values back.
            totalSkillPoints = (int)DaldeRio.engineCore.GameData.GetData(GameData.SKILL_POINTS);
            skillPoints = (int)DaldeRio.engineCore.GameData.GetData(GameData.AVAILABLE_SKILL_POINTS);
            totalScore = (UInt32)DaldeRio.engineCore.GameData.GetData(GameData.TOTAL_SCORE);

            // SetUpgradeStatus throws if the stored string does not hold exactly one entry per
            // upgrade name.
            SetUpgradeStatus((string)DaldeRio.engineCore.GameData.GetData(GameData.UPGRADE_STATUS));
        }

        public static void ReceiveSkillPoints(int points)
        {
            // Both counters rise by the same amount, and each setter saves its own value.
            TotalSkillPoints += points;
            SkillPoints += points;
        }

        public static void ReceiveScore(int playerIndex, int score)
        {
            // Indices 0 to 3 address one slot. An index of -1 shares the score among all
            // registered players, and any other value is ignored.
            if(playerIndex < 0 || playerIndex > 3)
            {
                if(playerIndex == -1)
                {
                    for(int i = 0; i < 4; i++)
                    {
                        // Integer division: 10 points across 3 players gives each player 3, and
                        // the remainder is lost.
                        if (Players[i] != null) ReceiveScore(Players[i].PlayerIndex(), (int)(score / numPlayers));
                    }
                }
                return;
            }

            // Negative scores subtract but stop at zero: a total of 5 receiving -8 becomes 0,
            // while 10 receiving -4 becomes 6.
            if (score > 0) Score[playerIndex] += (UInt32)score;
            else if (Score[playerIndex] > Math.Abs(score)) Score[playerIndex] -= (UInt32)Math.Abs(score);
            else Score[playerIndex] = 0;
        }

        public static void ReceiveDamage(int damage = 1)
        {
            // This is set before the dead check, so hits after death still mark the shield as
            // damaged.
            ShieldsDamaged = true;
            if (dead) return;
            ControllerFeedback(5, 5);
            DaldeRio.engineCore.utils.Utils.quake.start(0.3f, 150);
            // The sound is chosen from the shield value before this hit is subtracted.
            if (ShieldStatus > 0) DaldeRio.engineCore.sound.SoundManager.playSound("FX_inGame_shieldDown");
            else DaldeRio.engineCore.sound.SoundManager.playSound("FX_inGame_impactGround");
            // The shield absorbs damage first and the overflow goes to HP: with shield 1 and HP 3,
            // a hit of 3 leaves shield at -2, so HP drops to 1 and the shield is set to 0.
            ShieldStatus -= damage;
            if (ShieldStatus < 0)
            {
                DamageTaken = true;
                HP += ShieldStatus;
                ShieldStatus = 0;
            }
            // The recharge timer restarts only if it had already reached the recharge time; a hit
            // during an ongoing recharge keeps its progress. With a recharge of 10000, a timer at
            // 12000 restarts at 0, while a timer at 4000 keeps counting and refills the shield
            // 6000 later.
            if (ShieldCooldownCurrent >= shieldRecharge) ShieldCooldownCurrent = 0;
            // Death sets dead and starts a flash and a long quake; Update then waits out deathWait
            // before leaving the level.
            if (HP <= 0)
            {
                DaldeRio.engineCore.achievements.AchievementManager.TriggerAchievement(9, "");
                dead = true;
                DaldeRio.engineCore.utils.Utils.flash.start(Color.White, 2.0f);
                DaldeRio.engineCore.utils.Utils.quake.start(0.4f, 2000);
            }
        }

        public static void ControllerFeedback(float left, float right)
        {
            for (int i = 0; i < 4; i++)
            {
                if (Players[i] != null)
                {
                    Players[i].Input.RumbleLeft = left;
                    Players[i].Input.RumbleRight = right;
                }
            }
        }

        public static double deathWait;
        public static void Update()
        {
            if (dead)
            {
                // deathWait is reduced by the same elapsedTime that drives the shield timer,
                // starting from the 1500 set by Reset.
                deathWait -= DaldeRio.engineCore.GameData.elapsedTime;
                if (deathWait <= 0)
                {
                    DaldeRio.engineCore.utils.Utils.flash.stop();
                    DaldeRio.engineCore.utils.Utils.quake.stop();
                    DaldeRio.engineCore.sound.SoundManager.stopBGM();
                    DaldeRio.engineCore.GameData.ui.ShowScreen(UI.MenuScreen.DeathCutscene);
                    DaldeRio.engineCore.EngineCore.DoMode(DaldeRio.engineCore.EngineCore.EngineMode.Menu);
                    Level.ClearLevel();
                }
            }

            // The timer keeps growing between hits and is not consumed by a recharge.
            ShieldCooldownCurrent += DaldeRio.engineCore.GameData.elapsedTime;
            // Each pass adds one shield point. The loop stops at ShieldCapacity, since the timer
            // itself is never reduced here.
            while (ShieldStatus < ShieldCapacity && ShieldCooldownCurrent >= shieldRecharge)
            {
                DaldeRio.engineCore.sound.SoundManager.playSound("FX_inGame_shieldUp");
                ShieldStatus++;
            }
        }

        public static void RegisterPlayer(PlayerInput i)
        {
            // On Xbox the keyboard cannot join; elsewhere up to four players register and any
            // later join is ignored.
            if (GameData.XBOX && i == GameInput.PlayerKeyboard) return;
            if (TotalPlayers < 4)
            {
                // The slot comes from GetPlayerIndex, which may first move an existing player. The
                // current count is passed as the actor's second argument before it is incremented.
                PlayerActor player = new PlayerActor(GetPlayerIndex(i), numPlayers, 0, 0) { Input = i };
                Players[player.PlayerIndex()] = player;
                numPlayers++;
            }
        }

        public static void RemovePlayer(PlayerActor p)
        {
            Players[p.PlayerIndex()] = null;
            // Frees the player's slot and lowers the count, so the caller must pass a registered
            // player.
            numPlayers--;
        }

        public static void ClearPlayers()
        {
            for (int i = 0; i < 4; i++)
            {
                Players[i] = null;
            }
            numPlayers = 0;
        }

        public static PlayerActor GetPlayerByInput(PlayerInput input)
        {
            return Players.FirstOrDefault(x => x != null && x.Input == input);
        }

        /// <summary>
        /// An input's slot is its position in GameInput.AvailableInput minus one, so the entry at
        /// position 2 maps to slot 1. Off Xbox, the entry at position 0 instead takes the first
        /// empty slot. Every other input first has CheckSlotForKeyboard move any occupant out of
        /// its fixed slot.
        /// </summary>
        public static PlayerIndex GetPlayerIndex(PlayerInput input)
        {
            int ind = Array.IndexOf(GameInput.AvailableInput, input);
            if (!GameData.XBOX)
            {
                if (ind == 0)
                {
                    //this is some hackery to circumvent controller names maintaining index location on deactivation, essentially treating controllers and keyboard as static slots.
                    //instead, let's see if we can have them grab the nearest empty space
                    //hacky solution 1 -- prioritize keyboard
                    //this will result in keyboard first spot in the range of controls not used by controllers if possible
                    for (int i = 0; i < 4; i++)
                    {
                        if (Players[i] == null)
                        {
                            return (PlayerIndex)i;
                        }
                    }
                }else CheckSlotForKeyboard((PlayerIndex)(ind - 1));
            }
            return (PlayerIndex)ind - 1;
        }

        /// <summary>
        /// Checking to see if this specific keyboard index is an available slot, or a controller is located at the first open space
        /// </summary>
        public static void CheckSlotForKeyboard(PlayerIndex index)
        {
            //if there is no player at this index, there is no conflict
            if (Players[(int)index] == null) return;

            //since there is already a player at this index, let us locate the next available player slot
            PlayerInput input = Players[(int)index].Input;
            // The occupant is recreated in the first empty slot with the same input, so the player
            // count stays the same.
            for(int i = 0; i < 4; i++)
            {
                if(Players[i] == null)
                {
                    Players[i] = new PlayerActor((PlayerIndex)i) { Input = input };
                    break;
                }
            }
            //finally, remove the controller at this slot, as the keyboard will take that place when it registers
            Players[(int)index] = null;
        }

        #region upgrade_status
        /// <summary>
        /// Separates the entries in the saved upgrade string.
        /// </summary>
        protected static string delimiter = "|";
        /// <summary>
        /// Each name must match a public static Upgrade&lt;int&gt; field of this class, because the
        /// reflection lookups skip names with no such field. This order also fixes the order of
        /// entries in the saved string.
        /// </summary>
        protected static string[] upgrade_names = new string[]
        {
            "BulletDamage",
            "BulletFlight",
            "CombinedFireRate",
            "ShieldCooldown",
            "SupportSystem",
            "TurretNumber",
            "Bomb"
        };

        /// <summary>
        /// Counts upgrades at their top level; only UpdateUpgradeStatus recomputes it.
        /// </summary>
        protected static UInt32 upgradesMaxed = 0;

        public static UInt32 UpgradesMaxed
        {
            get { return upgradesMaxed; }
            protected set { upgradesMaxed = value; }
        }

        /// <summary>
        /// Builds one level per upgrade joined by the delimiter, such as 2|1|0|0|3|1|0. With init
        /// set it produces all zeros without reading any field.
        /// </summary>
        public static string GetUpgradeStatus(bool init = false)
        {
            string strOut = "";

            System.Reflection.FieldInfo info;
            foreach (string upgrade in upgrade_names)
            {
                if (init) strOut += 0 + delimiter;
                else
                {
                    info = typeof(PlayerStatus).GetField(upgrade);
                    if (info != null)
                    {
                        strOut += (info.GetValue(null) as Upgrade<int>).levelsCurrent + delimiter;
                    }
                }
            }
            // Drops the trailing delimiter left by the loop.
            strOut = strOut.Substring(0, strOut.Length - 1);

            return strOut;
        }

        public static void SetUpgradeStatus(string data)
        {
            string[] split = data.Split(delimiter.ToCharArray());
            if (split.Length != upgrade_names.Length)
                throw new Exception("Upgrade Data Mismatch!");

            System.Reflection.FieldInfo info;
            for (int i = 0; i < split.Length; i++)
            {
                string name = upgrade_names[i];
                int value = 0;
                // An entry that fails to parse leaves value at 0, so that upgrade is set to level
                // 0.
                int.TryParse(split[i], out value);

                info = typeof(PlayerStatus).GetField(name);
                if (info != null)
                {
                    (info.GetValue(null) as Upgrade<int>).setLevel(value);
                }
            }
        }

        public static void ResetUpgradeStatus()
        {
            System.Reflection.FieldInfo info;
            foreach (string upgrade in upgrade_names)
            {
                info = typeof(PlayerStatus).GetField(upgrade);
                if (info != null)
                {
                    (info.GetValue(null) as Upgrade<int>).setLevel(0);
                }
            }
        }

        public static void UpdateUpgradeStatus()
        {
            // Saves the current levels, then recounts the maxed upgrades from zero.
            DaldeRio.engineCore.GameData.SetData(GameData.UPGRADE_STATUS, GetUpgradeStatus());
            upgradesMaxed = 0;

            System.Reflection.FieldInfo info;
            Upgrade<int> up;
            foreach (string upgrade in upgrade_names)
            {
                info = typeof(PlayerStatus).GetField(upgrade);
                if (info != null)
                {
                    up = (Upgrade<int>)info.GetValue(null);
                    if (up.levelsCurrent == up.levelsAmount) upgradesMaxed++;
                }
            }
        }

        public static bool FullyUpgraded()
        {
            // True only when every named upgrade was at its levelsAmount at the last
            // UpdateUpgradeStatus call.
            if (upgradesMaxed == upgrade_names.Length) return true;
            return false;
        }

        /// <summary>
        /// Raises every upgrade to its levelsAmount, then saves both the upgrade string and the
        /// file so the change persists.
        /// </summary>
        public static void MaxUpgrade()
        {
            System.Reflection.FieldInfo info;
            Upgrade<int> up;
            foreach (string upgrade in upgrade_names)
            {
                info = typeof(PlayerStatus).GetField(upgrade);
                if (info != null)
                {
                    up = (Upgrade<int>)info.GetValue(null);
                    up.setLevel(up.levelsAmount);
                }
            }
            UpdateUpgradeStatus();
            DaldeRio.engineCore.file.FileManager.Save();
        }
        #endregion

        #region upgradeCheats
        public static Upgrade<int> BulletDamage = UpgradeManager.createUpgrade("Bullet Damage", 0, 0, 7, new int[] { 0, 5, 7, 10, 10, 15, 15, 20 });
        public static int bulletDamage
        {
            get
            {
                // Maps the upgrade level to damage per bullet: levels 2 and 3 give 3, levels 5 and
                // 6 give 5, and any level outside 1 to 7 gives 1.
                switch (BulletDamage.levelsCurrent)
                {
                    case 1:
                        return 2;
                    case 2:
                    case 3:
                        return 3;
                    case 4:
                        return 4;
                    case 5:
                    case 6:
                        return 5;
                    case 7:
                        return 6;
                    case 0:
                    default:
                        return 1;
                }
            }
        }

        public static Upgrade<int> BulletFlight = UpgradeManager.createUpgrade("Bullet Aim Assist", 0, 0, 4, new int[] { 0, 2, 5, 12, 20 });
        public static double bulletVelocity
        {
            get
            {
                // Each level adds 3 to bullet speed, from 10 at level 0 to 22 at level 4; unknown
                // levels fall back to 10.
                switch (BulletFlight.levelsCurrent)
                {
                    case 0:
                    default:
                        return 10;
                    case 1:
                        return 13;
                    case 2:
                        return 16;
                    case 3:
                        return 19;
                    case 4:
                        return 22;
                }
            }
        }
        public static double bulletAimAssist
        {
            get
            {
                // Aim-assist strength rises with the same BulletFlight level, from 0 up to 0.030.
                switch (BulletFlight.levelsCurrent)
                {
                    case 0:
                    default:
                        return 0;
                    case 1:
                        return 0.006;
                    case 2:
                        return 0.009;
                    case 3:
                        return 0.015;
                    case 4:
                        return 0.030;
                }
            }
        }

        public static Upgrade<int> CombinedFireRate = UpgradeManager.createUpgrade("Bullet Rate of Fire", 0, 0, 5, new int[] { 0, 2, 5, 12, 18, 25 });
        public static double fireRate
        {
            get
            {
                // The value falls as the level rises, from 500 down to 100.
                switch (CombinedFireRate.levelsCurrent)
                {
                    case 0:
                    default:
                        return 500;
                    case 1:
                        return 375;
                    case 2:
                        return 300;
                    case 3:
                        return 200;
                    case 4:
                        return 150;
                    case 5:
                        return 100;
                }
            }
        }

        public static Upgrade<int> ShieldCooldown = UpgradeManager.createUpgrade("Shield Recharge", 0, 0, 3, new int[] { 0, 7, 10, 15 });
        /// <summary>
        /// This is compared with ShieldCooldownCurrent, which accumulates GameData.elapsedTime, so
        /// it uses that unit: 10000 at level 0 down to 2000 at level 3.
        /// </summary>
        public static double shieldRecharge
        {
            get
            {
                switch (ShieldCooldown.levelsCurrent)
                {
                    case 0:
                    default:
                        return 10000;
                    case 1:
                        return 8000;
                    case 2:
                        return 5000;
                    case 3:
                        return 2000;
                }
            }
        }

        public static Upgrade<int> SupportSystem = UpgradeManager.createUpgrade("Auto-Support Turret", 0, 0, 5, new int[] { 0, 6, 10, 15, 15, 20 });
        public static double supportRecharge
        {
            get
            {
                // Falls with each level from 3000 to 250; unknown levels use 3000.
                switch (SupportSystem.levelsCurrent)
                {
                    case 0:
                    default:
                        return 3000;
                    case 1:
                        return 2500;
                    case 2:
                        return 2000;
                    case 3:
                        return 1500;
                    case 4:
                        return 1000;
                    case 5:
                        return 250;
                }
            }
        }
        /// <summary>
        /// Support shots use the same damage table as bullets.
        /// </summary>
        public static int supportDamage { get { return bulletDamage; } }

        public static Upgrade<int> TurretNumber = UpgradeManager.createUpgrade("Additional Turrets", 1, 4, 3, new int[] { 0, 20, 20, 20 });

        /// <summary>
        /// Reset hands out bombs equal to this upgrade's current level.
        /// </summary>
        public static Upgrade<int> Bomb = UpgradeManager.createUpgrade("Bomb", 0, 0, 2, new int[] { 0, 10, 10 });
        #endregion
    }
}
