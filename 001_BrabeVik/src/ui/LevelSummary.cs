/*
 * Shows the end-of-level summary. It awards skill points and score to PlayerStatus, animates a bar
 * for each player and lets the players continue, replay or return to the main menu. onShow runs
 * with the finished LevelData. It calls SummaryCalculation, which records the awards in
 * _earnedSkillPoints and _earnedPoints and applies them, and then UpdateElementData, which fills
 * the texts. update then tallies the bars each frame and polls A, Y and B. The matching handlers
 * read the same fields: continue and main menu pass the skill points on to Briefing, and a
 * confirmed replay subtracts both amounts again before reopening the briefing for _lastLevel.
 */
using System;
using System.Linq;
using DaldeRio.engineCore;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.input;
using dataClasses.levelStructure;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.achievements;
using BrabeVik.objects;
using DaldeRio.engineCore.@file;

namespace BrabeVik.ui
{
    public class LevelSummary : MenuScreen
    {
        /// <summary>
        /// Set from the onShow argument. UpdateElementData uses it to check for a bonus, and
        /// ReplayYES uses it to reopen the briefing. The continue and main-menu handlers clear it.
        /// </summary>
        private LevelData _lastLevel = null;

        /// <summary>
        /// This field and _earnedPoints hold what SummaryCalculation added to PlayerStatus, so that
        /// ReplayYES can take exactly that amount back.
        /// </summary>
        private int _earnedSkillPoints = 0;
        private uint _earnedPoints = 0;

        private TextObject _menuTitle;

        private TextObject _totalScore_Left;
        private TextObject _totalScore_Right;

        private TextObject _skillPointColumn_Left;
        private TextObject _skillPointColumn_Right;

        private TextObject _skillPointColumn_SpyLeft;
        private TextObject _skillPointColumn_SpyRight;

        private TextObject _skillPointColumn_Skills;

        private TextObject[] _playerLabel = new TextObject[4];
        private TextObject[] _playerScore = new TextObject[4];

        private DaldeRio.engineCore.objects.DecoEntity Crown;

        private ui.elements.ScoreElement[] _playerBar = new ui.elements.ScoreElement[4];

        /// <summary>
        /// Tally state per player slot. The increment is one hundredth of the maximum, so a score
        /// of 1200 rises by 12 per update and fills after 100 updates. A score of 0 counts as
        /// finished at once.
        /// </summary>
        private float[] _playerCurrentScore = new float[4];
        private float[] _playerMaxScore = new float[4];
        private float[] _playerIncrementScore = new float[4];

        private ui.elements.InputElement _continue;
        private ui.elements.InputElement _replay;
        private ui.elements.InputElement _mainMenu;

        private DaldeRio.engineCore.sound.PositionalSound tallySound;

        /// <summary>
        /// Makes the captain sound play only once per showing. onShow resets it.
        /// </summary>
        private bool CHING_SOUND = false;

        public LevelSummary() : base(2, "ui/uiSpriteSheet", "SummaryBackground")
        {
            // The primary input starts with control. SummaryCalculation later hands control to the
            // top scorer.
            focusGroup.SpecifiedController = GameInput.PrimaryInput;
            focusGroup.CurrentControlMode = FocusGroup.ControlMode.SPECIFIED;

            _menuTitle = NewTextObject("", "font/Menu_30pt", 0, 0);
            _totalScore_Left = NewTextObject("Total Score: ", "font/Menu_24pt", 0, 0);
            _totalScore_Right = NewTextObject("0", "font/Menu_24pt", 0, 0);

            _skillPointColumn_Left = NewTextObject("", "font/Menu_17pt", 0, 0);
            _skillPointColumn_Right = NewTextObject("", "font/Menu_17pt", 0, 0);

            _skillPointColumn_SpyLeft = NewTextObject("", "font/Menu_17pt", 0, 0);
            _skillPointColumn_SpyRight = NewTextObject("", "font/Menu_17pt", 0, 0);

            _skillPointColumn_Skills = NewTextObject("", "font/Menu_17pt", 0, 0);

            _skillPointColumn_SpyRight.Color = _skillPointColumn_SpyLeft.Color = new Microsoft.Xna.Framework.Color(167, 235, 243);
            _totalScore_Right.Color = _skillPointColumn_Skills.Color = new Microsoft.Xna.Framework.Color(254, 252, 62);

            // The width applies to all five skill columns. The alignment is set on only four of
            // them, so the Skills column keeps its default alignment.
            _skillPointColumn_Left.TextboxWidth = _skillPointColumn_Right.TextboxWidth = _skillPointColumn_SpyLeft.TextboxWidth = _skillPointColumn_SpyRight.TextboxWidth = _skillPointColumn_Skills.TextboxWidth = 250;
            _skillPointColumn_Left.Align = _skillPointColumn_Right.Align = _skillPointColumn_SpyLeft.Align = _skillPointColumn_SpyRight.Align = TextObject.Alignment.Left;

            // There are always four slots, one per possible player. UpdateElementData hides the
            // slots that have no player.
            for (int i = 0; i < 4; i++)
            {
                _playerLabel[i] = NewTextObject("Player " + (i + 1), "font/Menu_20pt", 0, 0);
                _playerBar[i] = new ui.elements.ScoreElement();
                deco.Add(_playerBar[i]);
                _playerScore[i] = NewTextObject("0000", "font/Menu_20pt", 0, 0);
                _playerScore[i].Color = Microsoft.Xna.Framework.Color.White;
            }
                
            // The three buttons use A, Y and B, the same keys that update polls to call the
            // handlers.
            _continue = new ui.elements.InputElement(GameInput.Key.A, focusGroup, "Continue", 0, 0);
            _continue.Position = ui.elements.InputElement.LabelPosition.Left;
            entities.Add(_continue);

            _replay = new ui.elements.InputElement(GameInput.Key.Y, focusGroup, "Replay", 0, 0);
            _replay.Position = ui.elements.InputElement.LabelPosition.Left;
            entities.Add(_replay);

            _mainMenu = new ui.elements.InputElement(GameInput.Key.B, focusGroup, "Main Menu", 0, 0);
            _mainMenu.Position = ui.elements.InputElement.LabelPosition.Left;
            entities.Add(_mainMenu);

            // The crown stays hidden until the tally finishes, and then appears only when more
            // than one player is playing.
            Crown = NewDeco(276, 0, "ui/UI_PrimaryXML", "Summary_Crown");
            Crown.Visible = false;
        }


        /// <summary>
        /// Keeps the earned skill points for Briefing, resets this screen's state and unloads the
        /// level content. A game without damage counts as a flawless victory. The level then
        /// advances, or, after the last level, the clear achievements fire and play wraps to level
        /// 0 in NewGamePlus. The game is saved before the Start screen opens.
        /// </summary>
        public void handleMainMenu()
        {
            Briefing.lastPointsAdded = _earnedSkillPoints;

            _earnedSkillPoints = 0;
            _earnedPoints = 0;

            _lastLevel = null;

            AssetLoader.Unload(AssetLoader.ContentType.Level);

            if (!PlayerStatus.DamageTaken)
            {
                GameData.FlawlessVictories++;
            }

            if (GameData.CurrentLevel < GameData.LastLevel)
            {
                GameData.CurrentLevel++;
            }
            else
            {
                if (!GameData.NewGamePlus)
                {
                    AchievementManager.TriggerAchievement(Achievement.NH_CLEAR_GAME);
                }
                else
                {
                    AchievementManager.TriggerAchievement(Achievement.NH_CLEAR_GAME_PLUS);
                }

                // The counter was incremented just above, so a flawless final level is included in
                // the comparison. For example, with 10 levels, FlawlessVictories must be exactly
                // 10.
                if (GameData.FlawlessVictories == GameData.TotalLevels)
                {
                    AchievementManager.TriggerAchievement(Achievement.NH_FLAWLESS_GAME);
                }

                GameData.CurrentLevel = 0;
                GameData.NewGamePlus = true;
            }

            FileManager.Save();

            GameData.ui.ShowScreen(UI.MenuScreen.Start);
        }

        /// <summary>
        /// Does the same bookkeeping as handleMainMenu. Then it either opens the briefing for the
        /// next level or, after the last level, shows the victory cutscene.
        /// </summary>
        public void handleContinue()
        {
            Briefing.lastPointsAdded = _earnedSkillPoints;

            _earnedSkillPoints = 0;
            _earnedPoints = 0;

            _lastLevel = null;

            AssetLoader.Unload(AssetLoader.ContentType.Level);

            if (!PlayerStatus.DamageTaken)
            {
                GameData.FlawlessVictories++;
            }

            if (GameData.CurrentLevel < GameData.LastLevel)
            {
                GameData.CurrentLevel++;
                GameData.ui.ShowScreen(UI.MenuScreen.Briefing, GameData.GetLevelData(GameData.CurrentLevel));
            }
            else
            {
                int outcome = (int)UI.Outcome.NormalEnding;

                if (!GameData.NewGamePlus)
                {
                    SoundManager.playBGM("M_Menu_Intro");

                    ((GameData.ui.RetrieveScreen(UI.MenuScreen.VictoryCutscene) as CutsceneScreen)).NextScreen = UI.MenuScreen.NewGamePlus;
                    
                    outcome = (int)UI.Outcome.NormalEnding;
                }
                else
                {
                    ((GameData.ui.RetrieveScreen(UI.MenuScreen.VictoryCutscene) as CutsceneScreen)).NextScreen = UI.MenuScreen.Start;
                    outcome = (int)UI.Outcome.PlusEnding;
                }

                if (GameData.FlawlessVictories == GameData.TotalLevels)
                {
                    AchievementManager.TriggerAchievement(Achievement.NH_FLAWLESS_GAME);
                }
                
                SoundManager.playBGM("M_Credits");
                // The cutscene is shown with the current CurrentLevel and NewGamePlus values. They
                // are changed only afterwards, and before FileManager.Save, so the save holds the
                // wrapped state.
                GameData.ui.ShowScreen(UI.MenuScreen.VictoryCutscene, outcome);
                GameData.CurrentLevel = 0;
                GameData.NewGamePlus = true;
            }

            FileManager.Save();
        }

        /// <summary>
        /// Called through reflection from the confirmation screen. handleReplay looks it up by the
        /// string "ReplayYES", so renaming it or making it non-public breaks replay. It subtracts
        /// the skill points and score that SummaryCalculation added, then reopens the briefing with
        /// the same level.
        /// </summary>
        public void ReplayYES()
        {
            Briefing.lastPointsAdded = 0;

            PlayerStatus.ReceiveSkillPoints(-_earnedSkillPoints);
            PlayerStatus.TotalScore -= _earnedPoints;
            _earnedSkillPoints = 0;
            _earnedPoints = 0;

            GameData.ui.ShowScreen(UI.MenuScreen.Briefing, _lastLevel);
            _lastLevel = null;
        }

        public void handleReplay()
        {
            EngineCore.doSnapshot();
            // The confirmation receives this instance and the method to invoke when the player
            // confirms.
            GameData.ui.ShowScreen(UI.MenuScreen.Confirmation, new confirmationDelegate("REPLAY LEVEL", this.GetType().GetMethod("ReplayYES"), this, new object[] { }));
        }

        public override void update()
        {
            base.update();

            // Stays true only if every slot has already reached its maximum this frame.
            bool done = true;

            for (int i = 0; i < 4; i++)
            {
                if (_playerCurrentScore[i] < _playerMaxScore[i])
                {
                    // The clamp keeps the last step from overshooting. For example, a maximum of
                    // 250 with an increment of 2.5 lands on exactly 250.
                    _playerCurrentScore[i] = FP.clamp(_playerCurrentScore[i] + _playerIncrementScore[i], 0, _playerMaxScore[i]);
                    done = false;
                }

                // Each bar's width is that player's share of the stage total. For example, 300 of
                // 1200 points fills 25%. With a stage total of 0 every bar stays empty.
                _playerBar[i].SetWidthByPercent(_earnedPoints == 0 ? 0 : (double)_playerCurrentScore[i] / _earnedPoints);
                // The score text follows the right end of the growing bar.
                _playerScore[i].X = _playerBar[i].X + _playerBar[i].Width + 170;
                _playerScore[i].Text = Math.Floor(_playerCurrentScore[i]).ToString();
            }

            if (done)
            {
                if (PlayerStatus.TotalPlayers > 1)
                {
                    Crown.Visible = true;
                }

                // Runs on every frame once the tally is done. The flag below limits the captain
                // sound to a single play.
                SoundManager.stopSound(tallySound);
                if (!CHING_SOUND)
                {
                    CHING_SOUND = true;
                    if (PlayerStatus.TotalPlayers > 1)
                    {
                        SoundManager.playSound("FX_Menu_summaryCaptain");
                    }
                }
            }

            // Input is read even during the tally, so the players can leave before the bars fill.
            if (focusGroup.InputPressed(GameInput.Key.A))
            {
                handleContinue();
            }
            if (focusGroup.InputPressed(GameInput.Key.Y))
            {
                handleReplay();
            }
            if (focusGroup.InputPressed(GameInput.Key.B))
            {
                handleMainMenu();
            }
        }

        public override void onShow(object args = null)
        {
            base.onShow(args);

            PlaceElements();

            // Only a LevelData argument runs the calculation. Showing the screen with any other
            // argument only repositions the elements and awards nothing again.
            if (args == null || !(args is LevelData))
            {
                return;
            }

            // now, args is a LevelData
            _lastLevel = args as LevelData;

            // clear out the level summary box to use.
            _menuTitle.Text = "";

            // SummaryCalculation must run first, because UpdateElementData shows
            // PlayerStatus.TotalScore after the points have been added.
            SummaryCalculation();
            UpdateElementData();

            tallySound = SoundManager.playSound("FX_Menu_briefPoints");

            if (PlayerStatus.TotalPlayers == 2)
            {
                AchievementManager.TriggerAchievement(Achievement.NH_PLAY_2P);
            }

            if (PlayerStatus.TotalPlayers == 4)
            {
                AchievementManager.TriggerAchievement(Achievement.NH_PLAY_4P);
            }

            if (GameData.BossLevel && PlayerStatus.AvailableBombs == PlayerStatus.Bomb.levelsCurrent)
            {
                AchievementManager.TriggerAchievement(Achievement.NH_USE_3_BOMBS);
            }

            if (!PlayerStatus.ShieldsDamaged)
            {
                AchievementManager.TriggerAchievement(Achievement.NH_PLAY_NO_SHIELDS);
            }

            // Fires once for each bonus kill. For example, two kills trigger the achievement
            // twice.
            for (int i = 0; i < PlayerStatus.BonusKills; ++i)
            {
                AchievementManager.TriggerAchievement(Achievement.NH_BONUS_KILLS);
            }

            CHING_SOUND = false;
        }

        /// <summary>
        /// Calculates skill point rewards and points total.
        /// </summary>
        protected void SummaryCalculation()
        {
            // Skill points are 4 for the clear, plus one per bonus kill, plus 1 if no damage was
            // taken. For example, 2 kills without damage give 7.
            _earnedSkillPoints = 0;
            _earnedPoints = 0;
            _earnedSkillPoints += 4;
            _earnedSkillPoints += PlayerStatus.BonusKills;

            if (!PlayerStatus.DamageTaken)
            {
                _earnedSkillPoints += 1;
            }

            // Starts from the first non-null player. First throws if there are none, so at least
            // one player must exist.
            PlayerActor maxScorer = (from x in PlayerStatus.Players where x != null select x).First();
            Crown.Y = _playerBar[maxScorer.PlayerIndex()].Y; // adjust the Captain Crown image to starting Y position.

            for (int i = 0; i < 4; i++)
            {
                _playerCurrentScore[i] = 0;

                if (PlayerStatus.Players[i] != null)
                {
                    _playerMaxScore[i] = PlayerStatus.Score[i];
                    _playerIncrementScore[i] = _playerMaxScore[i] / 100;
                    _earnedPoints += PlayerStatus.Score[i];

                    // The strict comparison keeps the earlier player on a tie. For example, with
                    // scores 500, 800 and 800, slot 1 gets the crown.
                    if (PlayerStatus.Score[i] > PlayerStatus.Score[maxScorer.PlayerIndex()])
                    {
                        maxScorer = PlayerStatus.Players[i];
                        Crown.Y = _playerBar[i].Y; // adjust
                    }
                }
            }

            // focus the briefing screen on the captain for appropriate X-Button for "DIF" hotkey
            GameData.ui.RetrieveScreen(UI.MenuScreen.Briefing).focusGroup.SpecifiedController = maxScorer.Input;
            focusGroup.SpecifiedController = maxScorer.Input;

            // The awards are applied here, so each call adds them to the totals again.
            PlayerStatus.ReceiveSkillPoints(_earnedSkillPoints);
            PlayerStatus.TotalScore += _earnedPoints;

        }

        /// <summary>
        /// Re-Render UI frame dependent TextObjects
        /// </summary>
        protected void PlaceElements()
        {
            // Every position is relative to GameData.UIFRAME, so calling this again picks up a
            // changed frame.
            _menuTitle.X = 10 + GameData.UIFRAME.Left;
            _menuTitle.Y = 10 + GameData.UIFRAME.Top;

            _totalScore_Left.X = 180 + GameData.UIFRAME.Left;
            _totalScore_Right.X = 372 + GameData.UIFRAME.Left;
            _totalScore_Left.Y = _totalScore_Right.Y = 100 + GameData.UIFRAME.Top;

            _skillPointColumn_Left.X = _skillPointColumn_SpyLeft.X = GameData.UIFRAME.Right - 626;
            _skillPointColumn_Right.X = _skillPointColumn_SpyRight.X = GameData.UIFRAME.Right - 410;
            _skillPointColumn_Skills.X = GameData.UIFRAME.Right - 150;
            _skillPointColumn_Left.Y = _skillPointColumn_Right.Y = _skillPointColumn_Skills.Y = _skillPointColumn_SpyLeft.Y = _skillPointColumn_SpyRight.Y = 116 + GameData.UIFRAME.Top;

            for (int i = 0; i < 4; i++)
            {
                _playerLabel[i].X = 210 + GameData.UIFRAME.Left + 60;
                // Rows are spaced by the label height plus 30 pixels.
                _playerLabel[i].Y = 256 + GameData.UIFRAME.Top + (_playerLabel[i].Height + 30) * i;

                _playerBar[i].X = 320 + GameData.UIFRAME.Left + 40;
                _playerBar[i].Y = _playerLabel[i].Y;

                _playerScore[i].X = _playerBar[i].X + _playerBar[i].Width + 200;
                _playerScore[i].Y = _playerLabel[i].Y;
            }

            _continue.X = GameData.UIFRAME.Right - _continue.Width - 10;
            // The buttons are stacked upward from the bottom edge. Continue sits three button
            // heights plus 30 pixels up, and the other two follow, each 5 pixels below the
            // previous one.
            _continue.Y = GameData.UIFRAME.Bottom - _continue.Height * 3 - 30;

            _replay.X = GameData.UIFRAME.Right - _replay.Width - 10;
            _replay.Y = _continue.Y + _continue.Height + 5;

            _mainMenu.X = GameData.UIFRAME.Right - _mainMenu.Width - 10;
            _mainMenu.Y = _replay.Y + _continue.Height + 5;
        }

        protected void UpdateElementData()
        {
            for (int i = 0; i < 4; i++)
            {
                if (PlayerStatus.Players[i] == null)
                {
                    _playerLabel[i].Visible = _playerBar[i].Visible = _playerScore[i].Visible = false;
                }
                else
                {
                    _playerLabel[i].Visible = _playerBar[i].Visible = _playerScore[i].Visible = true;
                }
            }

            // The columns share rows through newlines. Left and Right hold the labels, Skills
            // holds the values, and the spy texts start with two newlines so that they land on the
            // third row.
            _skillPointColumn_SpyRight.Text = _skillPointColumn_SpyLeft.Text = _skillPointColumn_Left.Text = _skillPointColumn_Right.Text = _skillPointColumn_Skills.Text = "";

            _totalScore_Right.Text = PlayerStatus.TotalScore.ToString();

            _skillPointColumn_Left.Text = "Stage Cleared -";
            _skillPointColumn_Left.Text += (!PlayerStatus.DamageTaken) ? "\nNo Damage Taken -" : "\nDamage Taken -";

            _skillPointColumn_Right.Text = "Skill Points Earned:\nSkill Point Bonus:";

            // These values match the clear and no-damage points used in SummaryCalculation.
            _skillPointColumn_Skills.Text = "4" + "\n" + ((!PlayerStatus.DamageTaken) ? "1" : "0");

            // The spy row and its value appear only when the level contains a bonus.
            if (Level.LevelContainsBonus(_lastLevel))
            {
                if (PlayerStatus.BonusKills != 0)
                {
                    _skillPointColumn_SpyLeft.Text = "\n\nSpy Ship Killed -";
                }
                else
                {
                    _skillPointColumn_SpyLeft.Text = "\n\nSpy Ship Missed -";
                }

                _skillPointColumn_SpyRight.Text = "\n\nSkill Point Bonus:";

                _skillPointColumn_Skills.Text += "\n" + PlayerStatus.BonusKills.ToString();
            }

        }

        /// <summary>
        /// Resets the crown and the texts and stops the tally sound before the base cleanup runs.
        /// </summary>
        public override void onClear()
        {
            Crown.Visible = false;

            _menuTitle.Text = "";
            _skillPointColumn_SpyRight.Text = _skillPointColumn_SpyLeft.Text = _skillPointColumn_Left.Text = _skillPointColumn_Right.Text = _skillPointColumn_Skills.Text = "";

            SoundManager.stopSound(tallySound);

            base.onClear();
        }
    }
}
