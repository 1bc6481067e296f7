/*
 * Polls the mouse, the keyboard and four gamepad slots and turns them into per-player button and
 * stick states that game code can query. update() is the per-frame entry point. It saves the
 * previous mouse position and reads the new mouse state. It then calls update() on each gamepad
 * PlayerInput, and on the keyboard one unless GameData.XBOX is set. updatePlayerInput sends a
 * player to updateKeyboard or updateGamePad according to its InputType, and those two write check
 * flags and stick values onto that PlayerInput. The anyPlayer helpers and the logging members read
 * or write the same five shared static PlayerInput objects, so every caller sees one common input
 * state.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;


namespace DaldeRio.engineCore.input
{
    public class GameInput
    {
        /// <summary>
        /// Abstract button names shared by keyboard and gamepad; updateGamePad and updateKeyboard
        /// map each one to a physical control, and anyPlayerPressed and anyPlayerCheck handle all
        /// 24 values.
        /// </summary>
        public enum Key { Left, Right, Up, Down,
            RS_Left, RS_Right, RS_Up, RS_Down,

            A, B, X, Y,
            RightBumper, LeftBumper, RightTrigger, LeftTrigger,
            RightStick, LeftStick,
            Back, Start,
            HatUp, HatDown, HatLeft, HatRight
        };

        /// <summary>
        /// Says where a PlayerInput gets its data. NONE matches no branch in updatePlayerInput, so
        /// such a player is never refreshed.
        /// </summary>
        public enum InputType {
            NONE, KEYBOARD, GAMEPAD_1, GAMEPAD_2, GAMEPAD_3, GAMEPAD_4 };

        /// <summary>
        /// Threshold above which a stick axis counts as a digital direction (Left, Up, RS_Down and
        /// so on). The comparisons are strict, so an axis at exactly 0.8 does not count.
        /// </summary>
        private static float deadzone = 0.8f; // for non-analog
        /// <summary>
        /// Threshold below which analog stick data is zeroed, both per axis and for the stick's
        /// overall distance.
        /// </summary>
        private static float dataDeadZone = 0.08f; // analog

        /// <summary>
        /// Mouse buttons are held as Keystroke objects so they expose the same check/pressed pair
        /// as the player buttons; update() writes check each frame.
        /// </summary>
        public static Keystroke mouseLeft = new Keystroke();
        public static Keystroke mouseRight = new Keystroke();
        /// <summary>
        /// Previous frame's mouse position in game coordinates, used by mouseDX and mouseDY;
        /// update() overwrites both before reading the new state.
        /// </summary>
        private static int lastMouseX = -1;
        private static int lastMouseY = -1;

        /// <summary>
        /// Raw mouse state from the last update() call; the coordinate properties below are derived
        /// from it on every read.
        /// </summary>
        static MouseState mouseState;

        /// <summary>
        /// Not assigned here, so it stays null until other code picks a primary player.
        /// </summary>
        public static PlayerInput PrimaryInput = null;
        /// <summary>
        /// The five PlayerInput objects are created once and shared; the keyboard player is tagged
        /// PlayerIndex.One, the same index as the first gamepad.
        /// </summary>
        public static PlayerInput PlayerKeyboard = new PlayerInput(InputType.KEYBOARD) { playerIndex = PlayerIndex.One };
        public static PlayerInput PlayerGamePad1 = new PlayerInput(InputType.GAMEPAD_1) { playerIndex = PlayerIndex.One };
        public static PlayerInput PlayerGamePad2 = new PlayerInput(InputType.GAMEPAD_2) { playerIndex = PlayerIndex.Two };
        public static PlayerInput PlayerGamePad3 = new PlayerInput(InputType.GAMEPAD_3) { playerIndex = PlayerIndex.Three };
        public static PlayerInput PlayerGamePad4 = new PlayerInput(InputType.GAMEPAD_4) { playerIndex = PlayerIndex.Four };

        /// <summary>
        /// Holds the same instances as the named fields above, so a change made through this array
        /// is visible through them and the reverse.
        /// </summary>
        public static PlayerInput[] AvailableInput =
        { PlayerKeyboard, PlayerGamePad1, PlayerGamePad2, PlayerGamePad3, PlayerGamePad4 };
        public static PlayerIndex PrimaryIndex = PlayerIndex.One;

        public static MouseState mouse { get { return mouseState; } }
        /// <summary>
        /// Per-frame mouse movement in game coordinates, e.g. mouseX 200 this frame after 190 last
        /// frame gives 10. It is only meaningful after update() has run at least once.
        /// </summary>
        public static int mouseDX { get { return mouseX - lastMouseX; } }
        public static int mouseDY { get { return mouseY - lastMouseY; } }
        /// <summary>
        /// Converts window pixels to game coordinates by removing the screen offset and dividing by
        /// the scale, i.e. (X - offset.X) / scale, then converting to int. For example, X 500,
        /// offset 100 and scale 2 give 200.
        /// </summary>
        public static int mouseX { get { return (int)(mouseState.X / EngineCore.screenScale - EngineCore.screenOffset.X / EngineCore.screenScale); } }
        public static int mouseY { get { return (int)(mouseState.Y / EngineCore.screenScale - EngineCore.screenOffset.Y / EngineCore.screenScale); } }
        /// <summary>
        /// Delegates to Keystroke.pressed, as opposed to check, which update() sets to the raw held
        /// state.
        /// </summary>
        public static bool mouseLeftClick { get { return mouseLeft.pressed; }}
        public static bool mouseRightClick { get { return mouseRight.pressed; } }

       

        /// <summary>
        /// Must run once per frame before any query; it is the only place the mouse state and the
        /// stored previous position change.
        /// </summary>
        public static void update()
        {

            // update mouse state
            lastMouseX = mouseX;
            // Saved before Mouse.GetState() so the stored value is last frame's converted
            // position, which is what mouseDX and mouseDY subtract.
            lastMouseY = mouseY;
            mouseState = Mouse.GetState();
            mouseLeft.check = mouseState.LeftButton == ButtonState.Pressed;
            mouseRight.check = mouseState.RightButton == ButtonState.Pressed;

            // update keyboard (not on Xbox)
            if (!GameData.XBOX)
            {
                // Skipped on Xbox, so the keyboard player's flags keep whatever values they last
                // had, and the anyPlayer helpers still include them.
                PlayerKeyboard.update();
            }

            // update gamepads
            PlayerGamePad1.update();
            PlayerGamePad2.update();
            PlayerGamePad3.update();
            PlayerGamePad4.update();

           
        }



        /// <summary>
        /// Reads the device that matches the player's InputType and hands its state to
        /// updateKeyboard or updateGamePad. The GAMEPAD_n type, not the player's playerIndex field,
        /// selects which gamepad slot is read.
        /// </summary>
        public static void updatePlayerInput(PlayerInput player)
        {
            // KEYBOARD //
            if (player.InputType.Equals(InputType.KEYBOARD))
            {
                updateKeyboard(player, Keyboard.GetState());
            }

            // GAMEPAD //
            else
            {
                GamePadState gamepad;

                if (player.InputType.Equals(InputType.GAMEPAD_1))
                    gamepad = GamePad.GetState(PlayerIndex.One);
                else if (player.InputType.Equals(InputType.GAMEPAD_2))
                    gamepad = GamePad.GetState(PlayerIndex.Two);
                else if (player.InputType.Equals(InputType.GAMEPAD_3))
                    gamepad = GamePad.GetState(PlayerIndex.Three);
                else if (player.InputType.Equals(InputType.GAMEPAD_4))
                    gamepad = GamePad.GetState(PlayerIndex.Four);
                else return;

                updateGamePad(player, gamepad);
            }
        }


       

        /// <summary>
        /// Returns true when the key's pressed flag is set on at least one of the keyboard and four
        /// gamepad players. For example, Key.Start pressed on gamepad 3 alone returns true. Each
        /// key is handled by its own block, and a key whose flag is clear on all five falls through
        /// to false.
        /// </summary>
        public static bool anyPlayerPressed(Key key)
        {
            if (key.Equals(Key.A))
            {
                if (PlayerKeyboard.A.pressed || PlayerGamePad1.A.pressed || PlayerGamePad2.A.pressed || PlayerGamePad3.A.pressed || PlayerGamePad4.A.pressed)
                    return true;
            }
            if (key.Equals(Key.B))
            {
                if (PlayerKeyboard.B.pressed || PlayerGamePad1.B.pressed || PlayerGamePad2.B.pressed || PlayerGamePad3.B.pressed || PlayerGamePad4.B.pressed)
                    return true;
            }
            if (key.Equals(Key.X))
            {
                if (PlayerKeyboard.X.pressed || PlayerGamePad1.X.pressed || PlayerGamePad2.X.pressed || PlayerGamePad3.X.pressed || PlayerGamePad4.X.pressed)
                    return true;
            }
            if (key.Equals(Key.Y))
            {
                if (PlayerKeyboard.Y.pressed || PlayerGamePad1.Y.pressed || PlayerGamePad2.Y.pressed || PlayerGamePad3.Y.pressed || PlayerGamePad4.Y.pressed)
                    return true;
            }
            if (key.Equals(Key.Left))
            {
                if (PlayerKeyboard.Left.pressed || PlayerGamePad1.Left.pressed || PlayerGamePad2.Left.pressed || PlayerGamePad3.Left.pressed || PlayerGamePad4.Left.pressed)
                    return true;
            }
            if (key.Equals(Key.Right))
            {
                if (PlayerKeyboard.Right.pressed || PlayerGamePad1.Right.pressed || PlayerGamePad2.Right.pressed || PlayerGamePad3.Right.pressed || PlayerGamePad4.Right.pressed)
                    return true;
            }
            if (key.Equals(Key.Up))
            {
                if (PlayerKeyboard.Up.pressed || PlayerGamePad1.Up.pressed || PlayerGamePad2.Up.pressed || PlayerGamePad3.Up.pressed || PlayerGamePad4.Up.pressed)
                    return true;
            }
            if (key.Equals(Key.Down))
            {
                if (PlayerKeyboard.Down.pressed || PlayerGamePad1.Down.pressed || PlayerGamePad2.Down.pressed || PlayerGamePad3.Down.pressed || PlayerGamePad4.Down.pressed)
                    return true;
            }
            if (key.Equals(Key.Back))
            {
                if (PlayerKeyboard.Back.pressed || PlayerGamePad1.Back.pressed || PlayerGamePad2.Back.pressed || PlayerGamePad3.Back.pressed || PlayerGamePad4.Back.pressed)
                    return true;
            }
            if (key.Equals(Key.Start))
            {
                if (PlayerKeyboard.Start.pressed || PlayerGamePad1.Start.pressed || PlayerGamePad2.Start.pressed || PlayerGamePad3.Start.pressed || PlayerGamePad4.Start.pressed)
                    return true;
            }
            if (key.Equals(Key.HatDown))
            {
                if (PlayerKeyboard.HatDown.pressed || PlayerGamePad1.HatDown.pressed || PlayerGamePad2.HatDown.pressed || PlayerGamePad3.HatDown.pressed || PlayerGamePad4.HatDown.pressed)
                    return true;
            }
            if (key.Equals(Key.HatUp))
            {
                if (PlayerKeyboard.HatUp.pressed || PlayerGamePad1.HatUp.pressed || PlayerGamePad2.HatUp.pressed || PlayerGamePad3.HatUp.pressed || PlayerGamePad4.HatUp.pressed)
                    return true;
            }
            if (key.Equals(Key.HatLeft))
            {
                if (PlayerKeyboard.HatLeft.pressed || PlayerGamePad1.HatLeft.pressed || PlayerGamePad2.HatLeft.pressed || PlayerGamePad3.HatLeft.pressed || PlayerGamePad4.HatLeft.pressed)
                    return true;
            }
            if (key.Equals(Key.HatRight))
            {
                if (PlayerKeyboard.HatRight.pressed || PlayerGamePad1.HatRight.pressed || PlayerGamePad2.HatRight.pressed || PlayerGamePad3.HatRight.pressed || PlayerGamePad4.HatRight.pressed)
                    return true;
            }
            if (key.Equals(Key.LeftBumper))
            {
                if (PlayerKeyboard.LeftBumper.pressed || PlayerGamePad1.LeftBumper.pressed || PlayerGamePad2.LeftBumper.pressed || PlayerGamePad3.LeftBumper.pressed || PlayerGamePad4.LeftBumper.pressed)
                    return true;
            }
            if (key.Equals(Key.RightBumper))
            {
                if (PlayerKeyboard.RightBumper.pressed || PlayerGamePad1.RightBumper.pressed || PlayerGamePad2.RightBumper.pressed || PlayerGamePad3.RightBumper.pressed || PlayerGamePad4.RightBumper.pressed)
                    return true;
            }
            if (key.Equals(Key.LeftTrigger))
            {
                if (PlayerKeyboard.LeftTrigger.pressed || PlayerGamePad1.LeftTrigger.pressed || PlayerGamePad2.LeftTrigger.pressed || PlayerGamePad3.LeftTrigger.pressed || PlayerGamePad4.LeftTrigger.pressed)
                    return true;
            }
            if (key.Equals(Key.RightTrigger))
            {
                if (PlayerKeyboard.RightTrigger.pressed || PlayerGamePad1.RightTrigger.pressed || PlayerGamePad2.RightTrigger.pressed || PlayerGamePad3.RightTrigger.pressed || PlayerGamePad4.RightTrigger.pressed)
                    return true;
            }
            if (key.Equals(Key.RS_Down))
            {
                if (PlayerKeyboard.RS_Down.pressed || PlayerGamePad1.RS_Down.pressed || PlayerGamePad2.RS_Down.pressed || PlayerGamePad3.RS_Down.pressed || PlayerGamePad4.RS_Down.pressed)
                    return true;
            }
            if (key.Equals(Key.RS_Left))
            {
                if (PlayerKeyboard.RS_Left.pressed || PlayerGamePad1.RS_Left.pressed || PlayerGamePad2.RS_Left.pressed || PlayerGamePad3.RS_Left.pressed || PlayerGamePad4.RS_Left.pressed)
                    return true;
            }
            if (key.Equals(Key.RS_Right))
            {
                if (PlayerKeyboard.RS_Right.pressed || PlayerGamePad1.RS_Right.pressed || PlayerGamePad2.RS_Right.pressed || PlayerGamePad3.RS_Right.pressed || PlayerGamePad4.RS_Right.pressed)
                    return true;
            }
            if (key.Equals(Key.RS_Up))
            {
                if (PlayerKeyboard.RS_Up.pressed || PlayerGamePad1.RS_Up.pressed || PlayerGamePad2.RS_Up.pressed || PlayerGamePad3.RS_Up.pressed || PlayerGamePad4.RS_Up.pressed)
                    return true;
            }
            if (key.Equals(Key.LeftStick))
            {
                if (PlayerKeyboard.LeftStick.pressed || PlayerGamePad1.LeftStick.pressed || PlayerGamePad2.LeftStick.pressed || PlayerGamePad3.LeftStick.pressed || PlayerGamePad4.LeftStick.pressed)
                    return true;
            }
            if (key.Equals(Key.RightStick))
            {
                if (PlayerKeyboard.RightStick.pressed || PlayerGamePad1.RightStick.pressed || PlayerGamePad2.RightStick.pressed || PlayerGamePad3.RightStick.pressed || PlayerGamePad4.RightStick.pressed)
                    return true;
            }

            // Reached when the chosen key's flag is clear on all five players.
            return false;

        }

        /// <summary>
        /// Same shape as anyPlayerPressed but tests check, the raw held state that updateGamePad
        /// and updateKeyboard write, so it stays true for as long as any player holds the key down.
        /// </summary>
        public static bool anyPlayerCheck(Key key)
        {
            if (key.Equals(Key.A))
            {
                if (PlayerKeyboard.A.check || PlayerGamePad1.A.check || PlayerGamePad2.A.check || PlayerGamePad3.A.check || PlayerGamePad4.A.check)
                    return true;
            }
            if (key.Equals(Key.B))
            {
                if (PlayerKeyboard.B.check || PlayerGamePad1.B.check || PlayerGamePad2.B.check || PlayerGamePad3.B.check || PlayerGamePad4.B.check)
                    return true;
            }
            if (key.Equals(Key.X))
            {
                if (PlayerKeyboard.X.check || PlayerGamePad1.X.check || PlayerGamePad2.X.check || PlayerGamePad3.X.check || PlayerGamePad4.X.check)
                    return true;
            }
            if (key.Equals(Key.Y))
            {
                if (PlayerKeyboard.Y.check || PlayerGamePad1.Y.check || PlayerGamePad2.Y.check || PlayerGamePad3.Y.check || PlayerGamePad4.Y.check)
                    return true;
            }
            if (key.Equals(Key.Left))
            {
                if (PlayerKeyboard.Left.check || PlayerGamePad1.Left.check || PlayerGamePad2.Left.check || PlayerGamePad3.Left.check || PlayerGamePad4.Left.check)
                    return true;
            }
            if (key.Equals(Key.Right))
            {
                if (PlayerKeyboard.Right.check || PlayerGamePad1.Right.check || PlayerGamePad2.Right.check || PlayerGamePad3.Right.check || PlayerGamePad4.Right.check)
                    return true;
            }
            if (key.Equals(Key.Up))
            {
                if (PlayerKeyboard.Up.check || PlayerGamePad1.Up.check || PlayerGamePad2.Up.check || PlayerGamePad3.Up.check || PlayerGamePad4.Up.check)
                    return true;
            }
            if (key.Equals(Key.Down))
            {
                if (PlayerKeyboard.Down.check || PlayerGamePad1.Down.check || PlayerGamePad2.Down.check || PlayerGamePad3.Down.check || PlayerGamePad4.Down.check)
                    return true;
            }
            if (key.Equals(Key.Back))
            {
                if (PlayerKeyboard.Back.check || PlayerGamePad1.Back.check || PlayerGamePad2.Back.check || PlayerGamePad3.Back.check || PlayerGamePad4.Back.check)
                    return true;
            }
            if (key.Equals(Key.Start))
            {
                if (PlayerKeyboard.Start.check || PlayerGamePad1.Start.check || PlayerGamePad2.Start.check || PlayerGamePad3.Start.check || PlayerGamePad4.Start.check)
                    return true;
            }
            if (key.Equals(Key.HatDown))
            {
                if (PlayerKeyboard.HatDown.check || PlayerGamePad1.HatDown.check || PlayerGamePad2.HatDown.check || PlayerGamePad3.HatDown.check || PlayerGamePad4.HatDown.check)
                    return true;
            }
            if (key.Equals(Key.HatUp))
            {
                if (PlayerKeyboard.HatUp.check || PlayerGamePad1.HatUp.check || PlayerGamePad2.HatUp.check || PlayerGamePad3.HatUp.check || PlayerGamePad4.HatUp.check)
                    return true;
            }
            if (key.Equals(Key.HatLeft))
            {
                if (PlayerKeyboard.HatLeft.check || PlayerGamePad1.HatLeft.check || PlayerGamePad2.HatLeft.check || PlayerGamePad3.HatLeft.check || PlayerGamePad4.HatLeft.check)
                    return true;
            }
            if (key.Equals(Key.HatRight))
            {
                if (PlayerKeyboard.HatRight.check || PlayerGamePad1.HatRight.check || PlayerGamePad2.HatRight.check || PlayerGamePad3.HatRight.check || PlayerGamePad4.HatRight.check)
                    return true;
            }
            if (key.Equals(Key.LeftBumper))
            {
                if (PlayerKeyboard.LeftBumper.check || PlayerGamePad1.LeftBumper.check || PlayerGamePad2.LeftBumper.check || PlayerGamePad3.LeftBumper.check || PlayerGamePad4.LeftBumper.check)
                    return true;
            }
            if (key.Equals(Key.RightBumper))
            {
                if (PlayerKeyboard.RightBumper.check || PlayerGamePad1.RightBumper.check || PlayerGamePad2.RightBumper.check || PlayerGamePad3.RightBumper.check || PlayerGamePad4.RightBumper.check)
                    return true;
            }
            if (key.Equals(Key.LeftTrigger))
            {
                if (PlayerKeyboard.LeftTrigger.check || PlayerGamePad1.LeftTrigger.check || PlayerGamePad2.LeftTrigger.check || PlayerGamePad3.LeftTrigger.check || PlayerGamePad4.LeftTrigger.check)
                    return true;
            }
            if (key.Equals(Key.RightTrigger))
            {
                if (PlayerKeyboard.RightTrigger.check || PlayerGamePad1.RightTrigger.check || PlayerGamePad2.RightTrigger.check || PlayerGamePad3.RightTrigger.check || PlayerGamePad4.RightTrigger.check)
                    return true;
            }
            if (key.Equals(Key.RS_Down))
            {
                if (PlayerKeyboard.RS_Down.check || PlayerGamePad1.RS_Down.check || PlayerGamePad2.RS_Down.check || PlayerGamePad3.RS_Down.check || PlayerGamePad4.RS_Down.check)
                    return true;
            }
            if (key.Equals(Key.RS_Left))
            {
                if (PlayerKeyboard.RS_Left.check || PlayerGamePad1.RS_Left.check || PlayerGamePad2.RS_Left.check || PlayerGamePad3.RS_Left.check || PlayerGamePad4.RS_Left.check)
                    return true;
            }
            if (key.Equals(Key.RS_Right))
            {
                if (PlayerKeyboard.RS_Right.check || PlayerGamePad1.RS_Right.check || PlayerGamePad2.RS_Right.check || PlayerGamePad3.RS_Right.check || PlayerGamePad4.RS_Right.check)
                    return true;
            }
            if (key.Equals(Key.RS_Up))
            {
                if (PlayerKeyboard.RS_Up.check || PlayerGamePad1.RS_Up.check || PlayerGamePad2.RS_Up.check || PlayerGamePad3.RS_Up.check || PlayerGamePad4.RS_Up.check)
                    return true;
            }
            if (key.Equals(Key.LeftStick))
            {
                if (PlayerKeyboard.LeftStick.check || PlayerGamePad1.LeftStick.check || PlayerGamePad2.LeftStick.check || PlayerGamePad3.LeftStick.check || PlayerGamePad4.LeftStick.check)
                    return true;
            }
            if (key.Equals(Key.RightStick))
            {
                if (PlayerKeyboard.RightStick.check || PlayerGamePad1.RightStick.check || PlayerGamePad2.RightStick.check || PlayerGamePad3.RightStick.check || PlayerGamePad4.RightStick.check)
                    return true;
            }

            return false;

        }

        /// <summary>
        /// Fills a player's analog stick values and all check flags from one gamepad snapshot.
        /// Stick directions come from axis thresholds, and the buttons come from the library's
        /// IsButtonDown.
        /// </summary>
        public static void updateGamePad(PlayerInput player, GamePadState gamepad)
        {
           
            // LEFT STICK CENTER-WEIGHTED DATA FROM (0,0) TO (1,1) DIAGONALLY
            player.LeftStick_Angle = Math.Atan2(gamepad.ThumbSticks.Left.Y, gamepad.ThumbSticks.Left.X);
            // Atan2(y, x) gives the angle in radians, from -π to π, with 0 pointing right.
            // Distance is the stick's length shifted down by the dead zone. For example, a stick
            // at (0.6, 0.8) has length 1.0 and gives distance 0.92 with angle about 0.93 rad. A
            // length under 0.08 gives 0. The angle is computed even when the distance is zeroed.
            player.LeftStick_Distance = gamepad.ThumbSticks.Left.Length();
            if (player.LeftStick_Distance < dataDeadZone) player.LeftStick_Distance = 0;
            else player.LeftStick_Distance -= dataDeadZone;

            // RIGHT STICK CENTER-WEIGHTED DATA FROM (0,0) TO (1,1) DIAGONALLY
            player.RightStick_Angle = Math.Atan2(gamepad.ThumbSticks.Right.Y, gamepad.ThumbSticks.Right.X);
            // Same processing as the left stick, applied to the right stick.
            player.RightStick_Distance = gamepad.ThumbSticks.Right.Length();
            if (player.RightStick_Distance < dataDeadZone) player.RightStick_Distance = 0;
            else player.RightStick_Distance -= dataDeadZone;

            // Per-axis data is zeroed independently, so a stick at (0.05, 0.5) yields X 0 and Y
            // 0.5. Values outside the dead zone are kept unshifted, unlike the distance above.
            player.LeftStick_Data.X = (gamepad.ThumbSticks.Left.X < -dataDeadZone || gamepad.ThumbSticks.Left.X > dataDeadZone)
                ? gamepad.ThumbSticks.Left.X : 0;
            player.LeftStick_Data.Y = (gamepad.ThumbSticks.Left.Y < -dataDeadZone || gamepad.ThumbSticks.Left.Y > dataDeadZone)
                ? gamepad.ThumbSticks.Left.Y : 0;
            
            player.RightStick_Data.X = (gamepad.ThumbSticks.Right.X < - dataDeadZone || gamepad.ThumbSticks.Right.X > dataDeadZone)
                ? gamepad.ThumbSticks.Right.X : 0;
            player.RightStick_Data.Y = (gamepad.ThumbSticks.Right.Y < -dataDeadZone || gamepad.ThumbSticks.Right.Y > dataDeadZone)
                ? gamepad.ThumbSticks.Right.Y : 0;
            

            // Digital directions are set only when one axis alone passes 0.8. A full diagonal such
            // as (0.7, 0.7) has length near 1 yet sets none of the four flags.
            player.Left.check = gamepad.ThumbSticks.Left.X < -deadzone;
            player.Right.check = gamepad.ThumbSticks.Left.X > deadzone;
            player.Up.check = gamepad.ThumbSticks.Left.Y > deadzone;
            player.Down.check = gamepad.ThumbSticks.Left.Y < -deadzone;
            
            // The right stick gets the same digital thresholds as the left stick, writing to the
            // RS_ flags.
            player.RS_Left.check = gamepad.ThumbSticks.Right.X < -deadzone;
            player.RS_Right.check = gamepad.ThumbSticks.Right.X > deadzone;
            player.RS_Up.check = gamepad.ThumbSticks.Right.Y > deadzone;
            player.RS_Down.check = gamepad.ThumbSticks.Right.Y < -deadzone;
     
            // Face buttons, bumpers, triggers, Start, Back, stick clicks and the d-pad each map
            // one to one to a library button; the d-pad drives the Hat flags.
            player.A.check = gamepad.IsButtonDown(Buttons.A);
            player.B.check = gamepad.IsButtonDown(Buttons.B);
            player.X.check = gamepad.IsButtonDown(Buttons.X);
            player.Y.check = gamepad.IsButtonDown(Buttons.Y);
            player.LeftBumper.check = gamepad.IsButtonDown(Buttons.LeftShoulder);
            player.RightBumper.check = gamepad.IsButtonDown(Buttons.RightShoulder);
            // Triggers are read as buttons, so the analog amount is discarded and whether they
            // count as down is left to IsButtonDown.
            player.LeftTrigger.check = gamepad.IsButtonDown(Buttons.LeftTrigger);
            player.RightTrigger.check = gamepad.IsButtonDown(Buttons.RightTrigger);
            player.Start.check = gamepad.IsButtonDown(Buttons.Start);
            player.Back.check = gamepad.IsButtonDown(Buttons.Back);
            player.LeftStick.check = gamepad.IsButtonDown(Buttons.LeftStick);
            player.RightStick.check = gamepad.IsButtonDown(Buttons.RightStick);
            player.HatLeft.check = gamepad.IsButtonDown(Buttons.DPadLeft);
            player.HatRight.check = gamepad.IsButtonDown(Buttons.DPadRight);
            player.HatUp.check = gamepad.IsButtonDown(Buttons.DPadUp);
            player.HatDown.check = gamepad.IsButtonDown(Buttons.DPadDown);
        }


        /// <summary>
        /// Maps fixed keys onto the same flags updateGamePad uses, so game code can treat keyboard
        /// and gamepad alike. Stick angle, distance and data are never set here, so a keyboard
        /// player's analog values keep whatever they already held.
        /// </summary>
        public static void updateKeyboard(PlayerInput player, KeyboardState keyboard)
        {
            // Arrow keys stand in for the left stick's digital directions; the RS_ flags have no
            // keyboard mapping.
            player.Left.check = keyboard.IsKeyDown(Keys.Left);
            player.Right.check = keyboard.IsKeyDown(Keys.Right);
            player.Up.check = keyboard.IsKeyDown(Keys.Up);
            player.Down.check = keyboard.IsKeyDown(Keys.Down);

            player.A.check = keyboard.IsKeyDown(Keys.Z);
            player.B.check = keyboard.IsKeyDown(Keys.X);
            player.X.check = keyboard.IsKeyDown(Keys.C);
            player.Y.check = keyboard.IsKeyDown(Keys.V);
            player.LeftBumper.check = keyboard.IsKeyDown(Keys.Q);
            player.RightBumper.check = keyboard.IsKeyDown(Keys.W);
            player.LeftTrigger.check = keyboard.IsKeyDown(Keys.A);
            player.RightTrigger.check = keyboard.IsKeyDown(Keys.S);
            // Either Enter or Escape counts as Start.
            player.Start.check = keyboard.IsKeyDown(Keys.Enter) || keyboard.IsKeyDown(Keys.Escape);
            player.Back.check = keyboard.IsKeyDown(Keys.Back);
            player.LeftStick.check = keyboard.IsKeyDown(Keys.E);
            player.RightStick.check = keyboard.IsKeyDown(Keys.R);
            player.HatLeft.check = keyboard.IsKeyDown(Keys.J);
            player.HatRight.check = keyboard.IsKeyDown(Keys.L);
            // Space, not a direction key, drives HatUp, while J, L and K drive the other three Hat
            // flags.
            player.HatUp.check = keyboard.IsKeyDown(Keys.Space);
            player.HatDown.check = keyboard.IsKeyDown(Keys.K);

            // N1 to N4 have no Key value and are set only for keyboard players, so the anyPlayer
            // helpers never see them.
            player.N1.check = keyboard.IsKeyDown(Keys.D1);
            player.N2.check = keyboard.IsKeyDown(Keys.D2);
            player.N3.check = keyboard.IsKeyDown(Keys.D3);
            player.N4.check = keyboard.IsKeyDown(Keys.D4);
        }



        #region INPUT LOGGING

        /// <summary>
        /// Forwards the same key sequence to every player's keyLog.checkLog and returns true as
        /// soon as one of them matches; || stops at the first match, so later logs are not
        /// consulted.
        /// </summary>
        public static bool anyPlayerCheckLog(Key[] keys)
        {
            if (PlayerKeyboard.keyLog.checkLog(keys) ||
                PlayerGamePad1.keyLog.checkLog(keys) ||
                PlayerGamePad2.keyLog.checkLog(keys) ||
                PlayerGamePad3.keyLog.checkLog(keys) ||
                PlayerGamePad4.keyLog.checkLog(keys))
                return true;
            return false;
        }

        /// <summary>
        /// The getter is true if logging is on for any of the five players. The setter switches all
        /// five to the same value, so after setting false the getter is false.
        /// </summary>
        public static bool anyPlayerLogKeys
        {
            get
            {
                if (PlayerKeyboard.keyLog.LogKeys ||
                    PlayerGamePad1.keyLog.LogKeys ||
                    PlayerGamePad2.keyLog.LogKeys ||
                    PlayerGamePad3.keyLog.LogKeys ||
                    PlayerGamePad4.keyLog.LogKeys)
                    return true;
                return false;
            }
            set
            {
                // Chained assignment is evaluated right to left, so every keyLog receives value.
                PlayerKeyboard.keyLog.LogKeys =
                PlayerGamePad1.keyLog.LogKeys =
                PlayerGamePad2.keyLog.LogKeys =
                PlayerGamePad3.keyLog.LogKeys =
                PlayerGamePad4.keyLog.LogKeys =
                value;
            }
        }
        /// <summary>
        /// Gives all five players' key logs the same duration in frames. The uint type rules out
        /// negative values.
        /// </summary>
        public static void logDuration(
            uint frames)
        {
            PlayerKeyboard.keyLog.LogDuration =
            PlayerGamePad1.keyLog.LogDuration =
            PlayerGamePad2.keyLog.LogDuration =
            PlayerGamePad3.keyLog.LogDuration =
            PlayerGamePad4.keyLog.LogDuration = frames;
        }

        #endregion
    }
}
