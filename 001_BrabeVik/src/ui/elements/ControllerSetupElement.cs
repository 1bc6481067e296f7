/*
 * Shows one player slot's setup panel: a join prompt while waiting for a player, and, once a
 * player is assigned, a fire-mode selector and a sensitivity slider driven only by that player's
 * input. Assigning Player binds the panel's focus group to that player's controller. update
 * applies slider and left/right input to the player, and render picks the icon for the current
 * fire mode.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.ui;
using DaldeRio.engineCore.utils;
using BrabeVik.objects;
using System;

namespace BrabeVik.ui.elements {
	public class ControllerSetupElement : Entity {
		private PlayerActor _player;

		private FocusGroup _focusGroup = new FocusGroup(2);

		public PlayerActor Player {
			get { return _player; }
			// Reassigning the same player does nothing. Null detaches the focus group from any
			// controller; otherwise the group reads that player's input and the slider starts at
			// the player's stored sensitivity.
			set {
				if (_player == value) return;

				_player = value;

				if (_player == null) {
					_focusGroup.SpecifiedController = null;
					return;
				}

				_focusGroup.SpecifiedController = _player.Input;
				_slider.percent = _player.ControllerSensitivity;
			}
		}

		private bool _wait;
		private TextObject _num;
		private TextObject _join;
		private TextObject _or;
		private RenderObject _xboxButton;
		private RenderObject _pcButton;
		private RenderObject _mode;

		private PreferenceElement _preference;
		private SensitivitySlider _slider;

		public ControllerSetupElement(uint playerSlot, bool wait = false) : base() {
			ContentType = AssetLoader.ContentType.Default;

			_wait = wait;

			_focusGroup.CurrentControlMode = FocusGroup.ControlMode.SPECIFIED;

			// A waiting slot shows the active background even before anyone joins.
			if (!_wait) {
				renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "TowerBackground_Inactive", ContentType));
			} else {
				renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "TowerBackground_Active", ContentType));
			}

			layer = .02f;

			//setup text
			_num = new TextObject("Player " + playerSlot, "font/Menu_24pt", this, 75, 55, .001f);
			_join = new TextObject("  Push\n\nTo Join", "font/Menu_24pt", this, 85, 310, .002f);

			_xboxButton = new RenderObject(this) { X = 125, Y = 353, layerOffset = -.001f };
			_xboxButton.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "AButtonGraphic", ContentType));

			if (!DaldeRio.engineCore.GameData.XBOX) {
				_or = new TextObject("or", "font/Menu_24pt", this, 118, 347, .001f);
				// Off Xbox, the controller button sits 5 units left of "or" and the keyboard
				// button 10 units right of it.
				_xboxButton.X = _or.X - _xboxButton.renderRect.Width - 5;

				_pcButton = new RenderObject(this) { X = _or.X + _or.Width + 10, Y = 348, layerOffset = -.001f };
				_pcButton.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "ZButton", ContentType));
			}

			_mode = new RenderObject(this) { X = 140, Y = 355, layerOffset = -.001f };

			//setup menu preferences
			_preference = new PreferenceElement();

			_slider = new SensitivitySlider();
			_slider.layer = .1f;

			// Preference takes focus row 0 and the slider row 1.
			_focusGroup.AddElementToIndex(_preference, 0, 0);
			_focusGroup.AddElementToIndex(_slider, 1, 0);
		}

		public override void added() {
			base.added();

			// Positions are set here, relative to the panel's own X and Y, since those are read
			// after it is added.
			_preference.X = X + 50;
			_preference.Y = Y + 285;
			_preference.layer = layer - .001f;

			_slider.X = X + 105;
			_slider.Y = Y + 440;
			_slider.layer = layer - .001f;
		}

		public override void update() {
			base.update();

			//set the background depending on whether a player has joined
			if (!_wait && _player == null) {
				renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "TowerBackground_Inactive", ContentType));
			} else {
				renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "TowerBackground_Active", ContentType));
			}

			// With no player, the focus group is not updated, so the panel ignores input.
			if (_player == null) return;

			_focusGroup.update();


			_slider.update();
			// Sensitivity is written back only while the slider has focus.
			if (_slider.Focus) {
				_player.ControllerSensitivity = (float)_slider.percent;
			}
			
			//preference selection
			if (_preference.Focus) {
				//check prev
				if (_focusGroup.InputPressed(GameInput.Key.Left) || _focusGroup.InputPressed(GameInput.Key.HatLeft)) {
					_player.PrevFireMode();
				}

				//check next
				if (_focusGroup.InputPressed(GameInput.Key.Right) || _focusGroup.InputPressed(GameInput.Key.HatRight)) {
					_player.NextFireMode();
				}
			}
		}

		public override void render() {
			base.render();

			// An empty slot that is not waiting draws only the background.
			if (_player == null) {
				//show join page
				if (_wait) {
					_num.Render();
					_join.Render();

					_xboxButton.render();

					if (!DaldeRio.engineCore.GameData.XBOX) {
						_or.Render();
						_pcButton.render();
					}
				}
			} else {
				switch (_player.CurrentFireMode) {
					case PlayerActor.FireModes.Bumpers:
						_mode.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "XboxBumpersIcon", ContentType));
						break;
					case PlayerActor.FireModes.Buttons:
						_mode.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "XboxButtonsIcon", ContentType));
						break;
					default:
						_mode.useSpriteSheet(SpriteSheet.getSpriteSheet("ui/UI_PrimaryXML", "KeyboardIcon", ContentType));
						break;
				}

				// Keyboard mode disables and hides the slider.
				if (_player.CurrentFireMode.Equals(PlayerActor.FireModes.Keyboard)) {
					_slider.Enabled = false;
				} else {
					_slider.Enabled = true;
					_slider.render();
				}

				_num.Render();
				_preference.render();
				_mode.render();
			}
		}
	}
}
