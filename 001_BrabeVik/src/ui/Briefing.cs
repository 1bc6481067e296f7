/*
 * Runs the pre-level briefing screen. onShow receives the level's LevelData, lays out every panel
 * against GameData.UIFRAME and resets the timers, then update drives three per-frame sequences.
 * showTeamCaptainEffect counts down before crowning the controlling player in multiplayer,
 * showSkillPointAddition tallies new skill points one at a time, and showElements reveals the
 * upgrade rows one by one on the second level. The focus group is disabled while the tally or the
 * reveal runs and is re-enabled when they finish. handleStart saves, hands the briefing's
 * controller to the story and tutorial screens, and passes the stored LevelData to the Story
 * screen.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore;
using DaldeRio.engineCore.achievements;
using DaldeRio.engineCore.@file;
using DaldeRio.engineCore.particleSystem;
using DaldeRio.engineCore.sound;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.input;
using BrabeVik.effects;
using BrabeVik.objects;
using BrabeVik.ui.elements;

namespace BrabeVik.ui {
    public class Briefing : MenuScreen {
		enum Button {
			Start
		}
						
		/// <summary>
		/// One upgrade key per row. Index i is also the row's focus index and vertical slot, so
		/// index 6 (TurretNumber) is the row that onShow and showElements treat specially for
		/// multiplayer.
		/// </summary>
		private string[] upgradeReferences = new string[] {
			"BulletDamage",
			"BulletFlight",
			"CombinedFireRate",
			"ShieldCooldown", 
			"SupportSystem", 
			"Bomb",
			"TurretNumber"
		};

		/// <summary>
		/// Sized to match upgradeReferences; the constructor fills each slot in order.
		/// </summary>
		private UpgradeElement[] upgradeElements = new UpgradeElement[7];
		private DecoEntity briefingSlab, briefingSlab2, pointsSlab, teamCaptainIcon;
		private TextObject levelTitle, levelDescription, captainText, skillPoints, briefingSlab2Text;
		private DaldeRio.engineCore.ui.Button startButton;
		private DecoEntity startButtonEffect;
		private ParticleBoss skillPointEffect, teamCaptainEffect;
		private dataClasses.levelStructure.LevelData levelData;
		/// <summary>
		/// Index of the next upgrade row that showElements will reveal; it runs from 0 up to 7.
		/// </summary>
		private int targetElement;
		/// <summary>
		/// delayCount counts frames down to the next row reveal, skillCount counts down to the next
		/// +1 of the tally, and skillValue is the number the tally currently shows.
		/// </summary>
		private uint delayCount, skillCount, skillValue;
		private bool showSkillEffect;
		/// <summary>
		/// Counts down from captainDuration and keeps going negative: -1 starts the crown burst and
		/// -15 reveals the captain text.
		/// </summary>
		private int captainCount;

		/// <summary>
		/// Durations are in update calls: 25 between row reveals, 10 between tally steps and 90
		/// before the crown appears.
		/// </summary>
		private uint delayDuration = 25;
		private uint skillDuration = 10;
		private int captainDuration = 90;

		/// <summary>
		/// Points granted before this showing. onShow subtracts it so the tally starts from the
		/// earlier total, then zeroes it so a later show without new points does not tally them
		/// again.
		/// </summary>
		public static int lastPointsAdded;

		protected ui.elements.InputElement _backPrompt,
						_fakeStart;

		public Briefing()
			: base(8, "ui/briefing_screen_bg") {

			// <Background assets>
			this._backPrompt = new ui.elements.InputElement(GameInput.Key.Start, this.focusGroup, "Main Menu", 0, 0);
			this._backPrompt.Position = elements.InputElement.LabelPosition.Left;
			this.entities.Add(this._backPrompt);

			this._fakeStart = new ui.elements.InputElement(GameInput.Key.A, this.focusGroup, "", 0, 0);
			this._fakeStart.Visible = false;
			this.entities.Add(this._fakeStart);

			// </Background>
			this.focusGroup.CurrentControlMode = FocusGroup.ControlMode.SPECIFIED;

			this.briefingSlab = this.NewDeco(0, 0, "ui/UI_PrimaryXML", "BriefingSlab", 0.01f);			
			this.briefingSlab.layer = 0.5f;
			this.briefingSlab2 = this.NewDeco(0, 0, "ui/UI_PrimaryXML", "BriefingSlab2", 0.01f);
			this.briefingSlab2.layer = 0.5f;
			this.pointsSlab = this.NewDeco(0, 0, "ui/UI_PrimaryXML", "BriefingPointsSlab", 0.01f);
			this.pointsSlab.layer = 0.5f;
			this.levelTitle = this.NewTextObject("", "font/Menu_30pt", 0, 0);
			this.levelDescription = this.NewTextObject("", "font/Menu_14pt", 0, 0);
			this.levelDescription.TextboxWidth = 415;
			this.captainText = this.NewTextObject("", "font/Menu_20pt");
			this.captainText.Color = new Color(255, 195, 11);
			this.briefingSlab2Text = this.NewTextObject("No penalties for refunding\npoints and trying different tactics", "font/Menu_20pt");
			this.briefingSlab2Text.Color = new Color(255, 195, 11);

			this.teamCaptainIcon = this.NewDeco(0, 0, "ui/UI_PrimaryXML", "Summary_Crown");
			this.teamCaptainIcon.layer = 0.3f;

			this.skillPoints = this.NewTextObject("0", "font/Menu_24pt", 0, 0);
			// Gold while points remain to spend and dark brown when none remain; update keeps this
			// in step once no tally is running.
			this.skillPoints.Color = (PlayerStatus.SkillPoints > 0 ? new Color(255, 195, 11) : new Color(64, 41, 21));
			this.skillPoints.Text = PlayerStatus.SkillPoints.ToString();
			this.skillPoints.layer = 0.3f;
						
			// Rows stack 61 px apart below the points slab. For example, row 2 sits at UIFRAME.Top
			// + 60 + slab height + 5 + 122 + 28.
			for (int i = 0; i < this.upgradeReferences.Length; i++) {
				this.upgradeElements[i] = new UpgradeElement(183, 
					GameData.UIFRAME.Top + 60 + pointsSlab.renderObject.renderRect.Height + 5 + (i*61) + 28, 
					this.upgradeReferences[i]);

				entities.Add(this.upgradeElements[i]);


				// Registers row i at focus index i in column 0, matching its vertical order.
				_fg.AddElementToIndex(this.upgradeElements[i], (uint)i, 0);
			}

			this.startButton = this.NewButton(0, 0, "ui/UI_PrimaryXML", "EnterBattle_Button", Button.Start, 7, 0);
			this.startButton.layer = 0.2f;
			this.startButtonEffect = this.NewDeco(0, 0, "ui/UI_PrimaryXML", "UP_EnterBattle_Button", 0);
			this.startButtonEffect.layer = 0.1f;

			// Both origins are centred on the button, so the pulse in update scales the glow
			// around the button's centre.
			this.startButtonEffect.renderObject.origin.X = this.startButton.renderObject.origin.X = this.startButton.renderObject.renderRect.Width / 2;
			this.startButtonEffect.renderObject.origin.Y = this.startButton.renderObject.origin.Y = this.startButton.renderObject.renderRect.Height / 2;
		}
					   
		public override void update() {
			// The captain and tally steps run first. The row reveal and the live point readout
			// only resume once showSkillEffect is false, so the tally's text is not overwritten
			// while it counts.
			base.update();
			this.showTeamCaptainEffect();
			this.showSkillPointAddition();
			if (!this.showSkillEffect) {
				this.showElements();

				this.skillPoints.Color = (PlayerStatus.SkillPoints > 0 ? new Color(255, 195, 11) : new Color(64, 41, 21));
				this.skillPoints.Text = PlayerStatus.SkillPoints.ToString();
			}

			// t cycles from 0 to 1 over 50 frames and drives the start button's pulse. It resets
			// to 0 whenever the button is not selected, so each pulse starts from the beginning.
			this.t += .02f;
			if (this.t >= 1)
				this.t = 0;

			if (this.startButton.currentState == DaldeRio.engineCore.ui.Button.ButtonState.SELECTED) {
				this.startButtonEffect.renderObject.scale.X = this.startButtonEffect.renderObject.scale.Y = MathHelper.Lerp(1f, 1.15f, this.t);
				this.startButtonEffect.renderObject.color = Color.Lerp(Color.Gold, Color.Transparent, this.t);
			} else {
				this.startButtonEffect.renderObject.scale.X = this.startButtonEffect.renderObject.scale.Y = 1;
				this.startButtonEffect.renderObject.color = Color.White;
				this.t = 0;
			}

			if (this.focusGroup.SpecifiedController.Back.pressed) {
				GameData.ui.ShowScreen(UI.MenuScreen.Start);
			}

			if (this.focusGroup.InputPressed(GameInput.Key.Y)) { 
				GameData.ui.ShowScreen(UI.MenuScreen.Briefing);
			}

			this._fakeStart.Visible = this.focusGroup.CurrentFocus == this.startButton;
		}

		/// <summary>
		/// Triggers achievement 3 when at least three upgrades are maxed and achievement 10 when
		/// everything is upgraded, then saves before leaving the screen.
		/// </summary>
		public void handleStart() {
			if (PlayerStatus.UpgradesMaxed >= 3)
				AchievementManager.TriggerAchievement(3, "");
			if (PlayerStatus.FullyUpgraded())
				AchievementManager.TriggerAchievement(10, "");
			FileManager.Save();

            /* STORY SCREEN */
            GameData.ui.RetrieveScreen(UI.MenuScreen.Story).focusGroup.SpecifiedController = this.focusGroup.SpecifiedController;
            // The Story screen and HowToPlay pages 0–4 take over the briefing's controller, so the
            // same player keeps control through the story and tutorial.
            GameData.ui.RetrieveScreen(UI.MenuScreen.HowToPlay_0).focusGroup.SpecifiedController = this.focusGroup.SpecifiedController;
            GameData.ui.RetrieveScreen(UI.MenuScreen.HowToPlay_1).focusGroup.SpecifiedController = this.focusGroup.SpecifiedController;
            GameData.ui.RetrieveScreen(UI.MenuScreen.HowToPlay_2).focusGroup.SpecifiedController = this.focusGroup.SpecifiedController;
            GameData.ui.RetrieveScreen(UI.MenuScreen.HowToPlay_3).focusGroup.SpecifiedController = this.focusGroup.SpecifiedController;
            GameData.ui.RetrieveScreen(UI.MenuScreen.HowToPlay_4).focusGroup.SpecifiedController = this.focusGroup.SpecifiedController;

            // levelData is handed on and then cleared, so a second start without a new onShow
            // passes null.
            GameData.ui.ShowScreen(UI.MenuScreen.Story, this.levelData);
            this.levelData = null;
        }

		public override void onShow(object args = null) {
			base.onShow(args);
			// Only a LevelData argument re-lays out the screen; a null or other argument returns
			// right after the base call.
			if (args == null || !(args is dataClasses.levelStructure.LevelData))
				return;

            // On the first level of a normal run, or on level 1 of the Xbox demo, control goes to
            // the first occupied player slot, and First throws if every slot is null. Otherwise
            // the existing controller is kept, with the primary input as the fallback when none is
            // set.
            if (!GameData.NewGamePlus) {
                if (GameData.CurrentLevel == 0 || (GameData.XBOX && GameData.DEMO && GameData.CurrentLevel == 1)) {
                    PlayerActor player = PlayerStatus.Players.First(x => x != null);
                    this.focusGroup.SpecifiedController = player.Input;
                }
            }

			this.focusGroup.CurrentControlMode = FocusGroup.ControlMode.SPECIFIED;
			if (this.focusGroup.SpecifiedController == null)
				this.focusGroup.SpecifiedController = GameInput.PrimaryInput;
		   
			dataClasses.levelStructure.LevelData levelData = args as dataClasses.levelStructure.LevelData;
			this.levelData = levelData;

			this._backPrompt.update();
			this._backPrompt.X = GameData.UIFRAME.Right - 30 - this._backPrompt.Width;
			this._backPrompt.Y = GameData.UIFRAME.Top + 10;

			this._fakeStart.update();
			this._fakeStart.X = GameData.UIFRAME.Right - 100 + 23;
			this._fakeStart.Y = GameData.UIFRAME.Bottom - 20 - 36;

			// The offsets are fixed pixel distances. The slab sits at UIFRAME.Left + 711, and
			// levelTitle subtracts that 696 again, which puts the title at UIFRAME.Left + 40.
			this.briefingSlab2.X = this.briefingSlab.X = GameData.UIFRAME.Left + 15 + 696;
			this.briefingSlab.Y = GameData.UIFRAME.Top + (GameData.UIFRAME.Height * 0.5f) - (167 + 92 - 21);
			this.briefingSlab2.Y = this.briefingSlab.Y + 243;
			this.levelTitle.X = this.briefingSlab.X + 25 - 696;
			this.levelTitle.Y = this.briefingSlab.Y - 50 - 21;
			this.levelDescription.X = this.briefingSlab.X + 25;
			this.levelDescription.Y = this.briefingSlab.Y + 25;
			this.captainText.X = this.briefingSlab.X + 125 - 110 - 25;
			this.captainText.Y = this.briefingSlab.Y + 270 + 88 + 51 - 383;
			this.captainText.Align = TextObject.Alignment.Center;
			this.captainText.TextboxWidth = 450;
			// Names the controlling player by its upper-cased playerIndex.
			this.captainText.Text = "" + "Player " + this.focusGroup.SpecifiedController.playerIndex.ToString().ToUpper() + " is now\nTEAM CHIEFTAIN!\nHonor is yours to distribute points";

			this.briefingSlab2Text.X = this.captainText.X;
			this.briefingSlab2Text.Y = this.captainText.Y + 243;
			this.briefingSlab2Text.Align = TextObject.Alignment.Center;
			this.briefingSlab2Text.TextboxWidth = 450;
			if (GameData.XBOX && GameData.DEMO && GameData.CurrentLevel == 1) {
			    this.briefingSlab2Text.Text = "For demo first level skipped\nand extra points have been added";
			} else {
				this.briefingSlab2Text.Text = "No penalties for refunding\npoints and trying different tactics";
			}

			this.teamCaptainIcon.X = this.briefingSlab.X + 25 + 43 + 177 -31;
			this.teamCaptainIcon.Y = this.briefingSlab.Y + 250 + 37 + 88 - 210;
						
			this.levelTitle.Text = levelData.LevelTitle;

			this.pointsSlab.X = GameData.UIFRAME.Right - this.pointsSlab.renderObject.renderRect.Width - 533;
			this.pointsSlab.Y = GameData.UIFRAME.Top + 65 + 29;

			this.startButtonEffect.X = this.startButton.X = 1094;
			this.startButtonEffect.Y = this.startButton.Y = 597;
			this.skillPoints.X = this.pointsSlab.X + this.pointsSlab.renderObject.renderRect.Width - 85;
			this.skillPoints.Y = this.pointsSlab.Y + 8;
			// The TurretNumber row is re-enabled on every show; the multiplayer branch below may
			// disable it again.
			this.upgradeElements[6].Enabled = true;

			Level.ClearLevel();

		   // The hint slab shows on level 1 of the Xbox demo, on every third level ((CurrentLevel
		   // + 1) % 3 == 0, so levels 2, 5 and 8), or once 8 or more points are banked.
		   this.briefingSlab2.Visible = this.briefingSlab2Text.Visible = (GameData.XBOX && GameData.DEMO && GameData.CurrentLevel == 1) || (GameData.CurrentLevel + 1) % 3 == 0 || PlayerStatus.SkillPoints >= 8;
			// The captain panel starts hidden for showTeamCaptainEffect to reveal. captainCount is
			// only armed when there is not exactly one player, which is also the only case in
			// which that method runs.
			this.briefingSlab.Visible = this.captainText.Visible = this.teamCaptainIcon.Visible = false;
			if (PlayerStatus.TotalPlayers != 1)
				this.captainCount = this.captainDuration;

			// In a normal run, levels 0 and 1 start with no upgrades shown. Level 0 focuses the
			// start button directly. Level 1 shows a zeroed counter, locks focus and arms
			// showElements to reveal rows from index 0 every 25 frames.
			if (!GameData.NewGamePlus) {
				if (GameData.CurrentLevel < 2) {
					this.pointsSlab.Visible = this.skillPoints.Visible = false;
					foreach (UpgradeElement element in this.upgradeElements) {
						element.Visible = element.Enabled = false;
					}
				}
				if (GameData.CurrentLevel == 0) {
					this.focusGroup.CurrentFocus = this.startButton;
				} else
					this.focusGroup.CurrentFocus = this.upgradeElements[0];

				if (GameData.CurrentLevel == 1) {
					this.pointsSlab.Visible = this.skillPoints.Visible = true;
					this.skillPoints.Text = "0";
					this.focusGroup.Enabled = false;

					this.delayCount = this.delayDuration;
					this.targetElement = 0;
				}
			} else {
				// New Game Plus shows and enables every row at once.
				foreach (UpgradeElement element in this.upgradeElements) {
					{
						element.Visible = element.Enabled = true;
					}					
				}
				this.focusGroup.CurrentFocus = this.upgradeElements[0];
			}			   
									
			// With more than one player the TurretNumber upgrade is unavailable, and it is stepped
			// down until decreaseLevel returns false.
			if (PlayerStatus.TotalPlayers > 1) {
				this.upgradeElements[6].Enabled = false;
				while(this.upgradeElements[6].GetUpgrade().decreaseLevel()) {}
			}


			// A non-zero balance starts the tally from the earlier total. For example, SkillPoints
			// 5 with lastPointsAdded 2 gives skillValue 3, and showSkillPointAddition then steps
			// the display to 4 and then 5 at 10-frame intervals. Focus stays locked until the
			// tally ends.
			if (PlayerStatus.SkillPoints != 0) {
				this.skillPoints.Color = new Color(64, 41, 21);
				skillCount = this.skillDuration;
				skillValue = (uint)(PlayerStatus.SkillPoints - lastPointsAdded);
				this.focusGroup.Enabled = false;
				this.showSkillEffect = true;
			}
			lastPointsAdded = 0;

			// Both effects are created on each show with spawnsPerSecond 0, so they only emit on
			// burst. The crown effect is a 1 px high strip as wide as the icon, shifted left by
			// half the icon's width.
			this.teamCaptainEffect = ParticleDatabase.enemyExplosion();
			this.teamCaptainEffect.X = this.teamCaptainIcon.X - (this.teamCaptainIcon.renderObject.renderRect.Width / 2);
			this.teamCaptainEffect.Y = this.teamCaptainIcon.Y;
			this.teamCaptainEffect.colorStart = new Color(255, 195, 11);
			this.teamCaptainEffect.colorEnd = Color.Transparent;
			this.teamCaptainEffect.Width = (uint)(this.teamCaptainIcon.renderObject.renderRect.Width);
			this.teamCaptainEffect.Height = 1;
			this.teamCaptainEffect.spawnsPerSecond = 0;
			this.teamCaptainEffect.lifeMin = 12;
			this.teamCaptainEffect.lifeMax = 15;
			this.teamCaptainEffect.fade = false;
			this.teamCaptainEffect.particleLayer = 0.1f;
			GameData.ui.add(this.teamCaptainEffect);

			this.skillPointEffect = ParticleDatabase.enemyExplosion();
			this.skillPointEffect.X = skillPoints.X;
			this.skillPointEffect.Y = skillPoints.Y;
			this.skillPointEffect.colorStart = new Color(255, 195, 11);
			this.skillPointEffect.colorEnd = Color.Transparent;
			this.skillPointEffect.Width = 60;
			this.skillPointEffect.Height = 30;
			this.skillPointEffect.spawnsPerSecond = 0;
			this.skillPointEffect.particleLayer = 0.1f;
			GameData.ui.add(this.skillPointEffect);
		}

		/// <summary>
		/// Phase of the start button pulse, from 0 to 1.
		/// </summary>
		private float t;
		/// <summary>
		/// Runs only when there is not exactly one player and this is not level 0 of a normal run.
		/// With captainCount armed at 90, the 100-particle burst and the crown appear on the 91st
		/// call (count -1). The text appears and the effect is killed on the 105th call (count
		/// -15). The spawning check keeps start and burst from repeating while the effect runs.
		/// </summary>
		private void showTeamCaptainEffect() {
			if (PlayerStatus.TotalPlayers == 1 || (!GameData.NewGamePlus && GameData.CurrentLevel == 0))
				return;
			this.briefingSlab.Visible = true;

			this.captainCount--;
			if (this.captainCount < 0 && !this.captainText.Visible) {
				if (!this.teamCaptainEffect.spawning) {
					this.teamCaptainEffect.start();
					this.teamCaptainEffect.burst(100);
					this.teamCaptainIcon.Visible = true;
				}

				if (this.captainCount == -15) {
					this.captainText.Visible = true;
					this.teamCaptainEffect.kill();
				}
			}
		}

		/// <summary>
		/// Every skillDuration frames, while skillValue is below SkillPoints, adds one to the
		/// display, plays the tally sound and bursts 5 particles. Once caught up it kills the
		/// effect and re-enables focus, except on level 1 of a normal run, where showElements
		/// unlocks focus after its reveal.
		/// </summary>
		private void showSkillPointAddition() {
			if (this.showSkillEffect) {
				if (!this.skillPointEffect.spawning) {
					this.skillPointEffect.start();
				}

				if (this.skillValue < PlayerStatus.SkillPoints) {
					this.skillCount--;
					if (this.skillCount == 0) {
						this.skillValue++;
                        this.skillPoints.Text = this.skillValue.ToString();
                        this.skillPoints.Color = new Color(255, 195, 11);
                        this.skillCount = this.skillDuration;
						SoundManager.playSound("FX_Menu_tallySkills");
						this.skillPointEffect.burst(5);
					}
				} else {
					this.showSkillEffect = false;
					this.skillPointEffect.kill();
					if (GameData.NewGamePlus || GameData.CurrentLevel > 1)
						this.focusGroup.Enabled = true;
				}
			}
		}

		/// <summary>
		/// On level 1 of a normal run, reveals one row every delayDuration frames. Row 6 still uses
		/// its slot but is only shown with a single player. After all seven slots (175 frames)
		/// focus is enabled, and it is set again on every later call.
		/// </summary>
		private void showElements() {
			if (!GameData.NewGamePlus && GameData.CurrentLevel == 1) {
				if (this.targetElement < this.upgradeElements.Length) {
					this.delayCount--;
					if (this.delayCount == 0) {
						if (this.targetElement != 6 || (this.targetElement == 6 && PlayerStatus.TotalPlayers == 1))
							this.upgradeElements[this.targetElement].Visible = this.upgradeElements[this.targetElement].Enabled = true;
						
						this.delayCount = this.delayDuration;
						this.targetElement++;
					}
				} else {
					this.focusGroup.Enabled = true;
				}
			}
		}
	}
}
