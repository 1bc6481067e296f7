/*
 * Holds one player's input state: a Keystroke per gamepad control, stick vectors with their angles
 * and distances, and rumble strengths that fade out on their own. Each frame, update() refreshes
 * this state through GameInput.updatePlayerInput, lets the KeyLog record presses, then decays the
 * rumble and sends it to the gamepad. KeyLog collects pressed keys during a limited time window so
 * that button sequences can be matched with checkLog.
 */
using DaldeRio.engineCore.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace DaldeRio.engineCore.input {
    public class PlayerInput {

		public PlayerIndex playerIndex;
		public Vector2 LeftStick_Data = new Vector2();
		public double LeftStick_Angle;
		public float LeftStick_Distance;
		public Vector2 RightStick_Data = new Vector2();
		public double RightStick_Angle;
		public float RightStick_Distance;

		private float _rumbleLeft;
		public float RumbleLeft { get {return _rumbleLeft;} set {
			// Strengths of 0.05 or less snap to 0, which lets the per-frame decay reach a true
			// stop instead of shrinking forever.
			_rumbleLeft = (value>0.05 ? value : 0);
		} }
		private float _rumbleRight;
		public float RumbleRight { get { return _rumbleRight; } set {
			_rumbleRight = (value > 0.05 ? value : 0);
		} }
		/// <summary>
		/// Each update multiplies rumble by this factor: a strength of 1 falls to about 0.054 after
		/// 18 frames and drops to 0 on the 19th.
		/// </summary>
		private float rumbleReduction = 0.85f;
		private GameInput.InputType _InputType;
		public GameInput.InputType InputType { get { return _InputType; } }
		public KeyLog keyLog;

		//GAMEPAD INPUT
		public Keystroke    Left = new Keystroke(),
							Right = new Keystroke(),
							Up = new Keystroke(),
							Down = new Keystroke(),
					   RS_Left = new Keystroke(),
					   RS_Right = new Keystroke(),
					   RS_Up = new Keystroke(),
					   RS_Down = new Keystroke(),
							A = new Keystroke(),
							B = new Keystroke(),
							X = new Keystroke(),
							Y = new Keystroke(),
			   RightBumper = new Keystroke(),
			   LeftBumper = new Keystroke(),
			  RightTrigger = new Keystroke(),
			   LeftTrigger = new Keystroke(),
					 Start = new Keystroke(),
					  Back = new Keystroke(),
			   LeftStick   = new Keystroke(),
			   RightStick  = new Keystroke(),
				   HatLeft = new Keystroke(),
				  HatRight = new Keystroke(),
					 HatUp = new Keystroke(),
				   HatDown = new Keystroke(),
						N1 = new Keystroke(),
						N2 = new Keystroke(),
						N3 = new Keystroke(),
						N4 = new Keystroke();

		public PlayerInput (GameInput.InputType input = GameInput.InputType.NONE) {
			setInputType(input);
			keyLog = new KeyLog(this);
		}
		public Keystroke getKeystroke(GameInput.Key key) {
			Type type = this.GetType();
			// Key names are matched case-insensitively against this class's public instance
			// fields, so a key with no field of that name returns null.
			var field = type.GetField(key.ToString(),
				BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);

			if (field == null) {
				return null;
			}

			return field.GetValue(this) as Keystroke;
		}
		public void setInputType(GameInput.InputType input) {
			// Any other value is ignored and the previous input type is kept.
			if (input.Equals(GameInput.InputType.NONE) || 
				input.Equals(GameInput.InputType.KEYBOARD) || 
				input.Equals(GameInput.InputType.GAMEPAD_1) ||
				input.Equals(GameInput.InputType.GAMEPAD_2) ||
				input.Equals(GameInput.InputType.GAMEPAD_3) ||
				input.Equals(GameInput.InputType.GAMEPAD_4)
			) {
				_InputType = input;
			}
		}
		public void update() {
			// Input is read before the key log runs, so the log sees this frame's presses; the
			// vibration sent below is the already-decayed value.
			GameInput.updatePlayerInput(this);
			keyLog.update();
			RumbleRight *= rumbleReduction;
			RumbleLeft *= rumbleReduction;
			GamePad.SetVibration(playerIndex,_rumbleLeft,_rumbleRight);
		}
    }

	public class KeyLog {
		private PlayerInput owner;
		private List<GameInput.Key> _log = new List<GameInput.Key>();
		private bool _logKeys;
		private float _elapsed;
		private uint _frameElapse = 60;
		public List<GameInput.Key> Log { get { return _log; } }
		public uint LogDuration { get { return _frameElapse; } set { _frameElapse = value; } }
		public bool LogKeys { get { return _logKeys; } set { _logKeys = value; } }
		public KeyLog(PlayerInput player) {
			owner = player;
		}
		public void update () {
			if (!_logKeys) {
				_elapsed = 0;
				return;
			}
			// The window is LogDuration times GameData.targetElapsedTime of accumulated elapsed
			// time. Once it is reached, the log is cleared and logging switches itself off, so
			// LogKeys must be set again before a new sequence is recorded.
			if (_elapsed<_frameElapse*GameData.targetElapsedTime) { log(); } else {
				clearLog();
			}
		}
		private void log() {
			_elapsed += Convert.ToSingle(GameData.elapsedTime);
			// Keys pressed in the same frame are appended in this fixed order, A before B and so
			// on, and checkLog's positional match depends on that order.
			if (owner.A.pressed) { _log.Add(GameInput.Key.A); }
			if (owner.B.pressed) { _log.Add(GameInput.Key.B); }
			if (owner.X.pressed) { _log.Add(GameInput.Key.X); }
			if (owner.Y.pressed) { _log.Add(GameInput.Key.Y); }
			if (owner.Left.pressed) { _log.Add(GameInput.Key.Left); }
			if (owner.Right.pressed) { _log.Add(GameInput.Key.Right); }
			if (owner.Up.pressed) { _log.Add(GameInput.Key.Up); }
			if (owner.Down.pressed) { _log.Add(GameInput.Key.Down); }
			if (owner.HatUp.pressed) { _log.Add(GameInput.Key.HatUp); }
			if (owner.HatDown.pressed) { _log.Add(GameInput.Key.HatDown); }
			if (owner.HatLeft.pressed) { _log.Add(GameInput.Key.HatLeft); }
			if (owner.HatRight.pressed) { _log.Add(GameInput.Key.HatRight); }
			if (owner.LeftBumper.pressed) { _log.Add(GameInput.Key.LeftBumper); }
			if (owner.RightBumper.pressed) { _log.Add(GameInput.Key.RightBumper); }
			if (owner.LeftTrigger.pressed) { _log.Add(GameInput.Key.LeftTrigger); }
			if (owner.RightTrigger.pressed) { _log.Add(GameInput.Key.RightTrigger); }
			if (owner.LeftStick.pressed) { _log.Add(GameInput.Key.LeftStick); }
			if (owner.RightStick.pressed) { _log.Add(GameInput.Key.RightStick); }
			if (owner.Back.pressed) { _log.Add(GameInput.Key.Back); }
			if (owner.Start.pressed) { _log.Add(GameInput.Key.Start); }
		}
		public void clearLog() {
			_elapsed = 0;
			_log.RemoveRange(0,_log.Count);
			_logKeys = false;
		}
		public bool checkLog (GameInput.Key[] targetInput) {
			// Only the start of the log is compared, so extra later entries do not prevent a
			// match: for target {A, B}, a log of A, B, X matches, while B, A does not.
			if (_log.Count<1 || _log.Count<targetInput.Length) {return false;}
			for (int i = 0; i < targetInput.Length; i++) {
				if (!_log[i].Equals(targetInput[i])) {
					return false;
				}
			}
			// A successful match clears the log and stops logging, so one entered sequence is
			// reported only once.
			clearLog();
			return true;
		}
		public override string ToString() {
			// Yields the player index followed by the logged keys, separated by commas.
			string text = owner.playerIndex + ": ";
			if(_log.Count==0){return text;}
			text += _log[0];
			for (int i = 1; i < _log.Count; i++) {
				text += ", "+_log[i];
			}
			return text;
		}
	}
}
