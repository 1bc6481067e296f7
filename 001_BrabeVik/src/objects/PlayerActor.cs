/*
 * Drives one player's on-screen actor. Each update moves it to the mouse position for keyboard
 * input, or by the left stick scaled by sensitivity otherwise, then clamps it to the play area.
 * Pressing HatUp spends a bomb that damages the whole screen. The actor draws two layers, a base
 * sprite and a tinted color layer, and the fire-mode setter swaps both sprites together. Assigning
 * Input binds that input to this player and forces Keyboard mode for keyboard input. Sensitivity
 * is stored in the 10 to 20 range but read and written as 0 to 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using DaldeRio.engineCore;
using DaldeRio.engineCore.core;
using DaldeRio.engineCore.input;
using DaldeRio.engineCore.objects;
using DaldeRio.engineCore.utils;
using DaldeRio.engineCore.sound;

namespace BrabeVik.objects
{
    public class PlayerActor : EntityBase
    {
        public const uint MaxSensitivity = 20;
        public const uint MinSensitivity = 10;
        /// <summary>
        /// Starts at 15, the midpoint of the range, so ControllerSensitivity reads 0.5 until it is
        /// set.
        /// </summary>
        private float _currentSensitivity = 15;
        private PlayerActor.FireModes _currentFireMode;
        private PlayerInput _input;
        protected PlayerIndex _player;
        private RenderObject colorLayer;
        public enum FireModes
        {
            None,
            Bumpers,
            Buttons,
            Keyboard
        };

        public PlayerActor.FireModes CurrentFireMode
        {
            get { return _currentFireMode; }
            set
            {
                // The sprites are reloaded only on a real change, so assigning the current mode
                // again costs nothing.
                if (_currentFireMode != value)
                {
                    _currentFireMode = value;
                    switch (value)
                    {
                        case FireModes.Buttons:
                            renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "Diamond1"));
                            colorLayer.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "Diamond1_COLOR"));
                            break;
                        case FireModes.Bumpers:
                            renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "Bumper1"));
                            colorLayer.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "Bumper1_COLOR"));
                            break;
                        case FireModes.Keyboard:
                            renderObject.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "Keyboard"));
                            colorLayer.useSpriteSheet(SpriteSheet.getSpriteSheet("turret/Turret_n_ReticlesXML", "Keyboard_COLOR"));
                            break;
                    }
                    // The tint is reapplied after every sprite swap, so the new color sheet takes
                    // the player's color.
                    colorLayer.color = getColor();
                }
            }
        }

        /// <summary>
        /// Brightens the player's reference color by adding 140 to each channel and saturating at
        /// 255. For example, R 100 becomes 240, but R 200 is not below 115, so it becomes 255.
        /// </summary>
        public Color getColor()
        {
            int offset = 140;
            Color c = GameData.ColorRef[PlayerIndex()] ;
            c.R = c.R < (255 - offset) ? (byte)(c.R + offset) : (byte)(255);
            c.G = c.G < (255 - offset) ? (byte)(c.G + offset) : (byte)(255);
            c.B = c.B < (255 - offset) ? (byte)(c.B + offset) : (byte)(255);
            return c;
        }
        public PlayerActor(PlayerIndex p, float x = 0, float y = 0, float z = 0)
            : base(x, y, z)
        {
            _player = p;
            // colorLayer must exist before CurrentFireMode is set below, because the setter writes
            // to it. The field starts as None, so setting Buttons always runs the switch.
            colorLayer = new RenderObject(this);
            // Each player index shifts both layers by 0.0001, and the color layer sits 0.0002
            // above its own base sprite. For player 2 the color layer is at 0.0004 and the base at
            // 0.0002.
            colorLayer.layerOffset = (0.0002f + 0.0001f * (PlayerIndex()));
            CurrentFireMode = PlayerActor.FireModes.Buttons;
            renderObject.layerOffset = (0 + 0.0001f * (PlayerIndex()));
        }

        public float ControllerSensitivity
        {
            // Maps the stored 10 to 20 value onto 0 to 1. For example, 15 gives (15 - 10) / 10 =
            // 0.5.
            get { return (_currentSensitivity - (float)MinSensitivity) / ((float)MaxSensitivity - (float)MinSensitivity); }
            set
            {
                float val = value;
                // Out-of-range input is clamped, so 1.3 stores 20 and -0.2 stores 10.
                val = FP.clamp(val, 0, 1);
                _currentSensitivity = (float)MinSensitivity + ((float)MaxSensitivity - (float)MinSensitivity) * val;
            }
        }

        public void NextFireMode()
        {
            // Keyboard players stay in Keyboard mode. For gamepads, this method and PrevFireMode
            // both toggle between Buttons and Bumpers.
            if (Input.InputType == GameInput.InputType.KEYBOARD) return;
            CurrentFireMode = (CurrentFireMode == FireModes.Buttons) ? FireModes.Bumpers : FireModes.Buttons;
        }
        public void PrevFireMode()
        {
            if (Input.InputType == GameInput.InputType.KEYBOARD) return;
            CurrentFireMode = (CurrentFireMode == FireModes.Buttons) ? FireModes.Bumpers : FireModes.Buttons;
        }

        public PlayerInput Input
        {
            get
            {
                return _input;
            }
            set
            {
                _input = value;
                // Binds the assigned input to this actor's player index. A non-keyboard input
                // leaves the current fire mode unchanged.
                _input.playerIndex = _player;
                if (_input.InputType == GameInput.InputType.KEYBOARD)
                {
                    CurrentFireMode = FireModes.Keyboard;
                }
            }
        }

        public PlayerIndex GetPlayer()
        {
            return _player;
        }

        public int PlayerIndex()
        {
            return (int)_player;
        }

        public bool fireSound = true;

        /// <summary>
        /// Does nothing when no bombs remain. Otherwise it spends one bomb and spawns an AreaDamage
        /// with no sprite, whose hitbox covers the full buffer from 0,0, so it deals 100 damage
        /// across the screen.
        /// </summary>
        private void useBomb()
        {
            if (PlayerStatus.AvailableBombs > 0)
            {
                PlayerStatus.AvailableBombs--;
                PlayerStatus.ControllerFeedback(1.0f, 1.0f);
                AreaDamage _damage = world.create(typeof(AreaDamage), true) as AreaDamage;
                _damage.renderObject.useSpriteSheet(null);
                _damage.color = Color.White;
                _damage.fromPlayer = -1;
                _damage.damage = 100;
                _damage.setHitbox(GameData.bufferWidth,GameData.bufferHeight,0,0);
                _damage.X = 0;
                _damage.Y = 0;
                Utils.flash.start(Color.White, 1f);
                Utils.quake.start(0.4f, 200f);
                SoundManager.playSound("FX_inGame_userBomb");
            }
        }

        public override void render()
        {
            // The color layer is drawn before the base sprite.
            colorLayer.render();
            base.render();
        }

        public override void update()
        {            
            // fireSound is reset to true at the start of every frame, before base.update runs.
            fireSound = true;

            base.update();

            if (Input.InputType == GameInput.InputType.KEYBOARD)
            {
                if (Input.HatUp.pressed)
                {
                    useBomb();
                }
                
                    // Keyboard input places the actor at the absolute mouse position rather than
                    // moving it by a delta.
                    Y = GameInput.mouseY;
                    X = GameInput.mouseX;
            }
            else
            {
                if (Input.HatUp.pressed)
                {
                    useBomb();
                }
                
                // Moves by stick deflection times sensitivity each update. A stick X of 0.5 at
                // sensitivity 15 moves 7.5 units. Y is subtracted, so positive stick Y moves the
                // actor up the screen.
                Y -= Input.LeftStick_Data.Y * _currentSensitivity;
                X += Input.LeftStick_Data.X * _currentSensitivity;
            }

            // Clamping runs after both input paths. The top, left and right edges come from
            // SAFEFRAME, while the bottom edge is fixed at 625.
            if (Y < GameData.SAFEFRAME.Top) Y = GameData.SAFEFRAME.Top;
            else if (Y > 625)   Y = 625;
            if (X < GameData.SAFEFRAME.Left) X = GameData.SAFEFRAME.Left;
            if (X > GameData.SAFEFRAME.Right) X = GameData.SAFEFRAME.Right;
        }
    }
}
