using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

//basically, this gives us a bunch of functions that can query for player mouse and key input from anywhere in the program

namespace Jukebox {
/// <summary>
/// This is a game component that implements IUpdateable. It helps me process input.
/// </summary>
    public class InputManager : Microsoft.Xna.Framework.GameComponent
    {

        //initializes all our states and lists
        private static List<Keys> KeysPressedLastFrame = new List<Keys>();

        /// <summary>
        /// All state is static, so every query reads whatever the latest Update stored, whichever
        /// instance ran it. Two Updates in one frame would make the last and current states equal.
        /// </summary>
        private static KeyboardState CurrentKeyState;

        /// <summary>
        /// Initialize does not set the mouse states, so before the first Update they hold the
        /// default state: buttons released, position and scroll zero. On the first Update the
        /// relative values therefore equal the absolute ones.
        /// </summary>
        private static MouseState CurrentMouseState, LastMouseState;
        /// <summary>
        /// Indexed by (int)PlayerIndex: One through Four map to 0 through 3.
        /// </summary>
        private static GamePadState[] CurrentGamePadState = new GamePadState[4];
        private static GamePadState[] LastGamePadState = new GamePadState[4];

        /// <summary>
        /// Reads the devices at once, so queries made before the first Update see real keyboard and
        /// pad state.
        /// </summary>
        public InputManager(Game thisGame)
            : base(thisGame)
        {
            Initialize();
        }

        /// <summary>
        /// Setting last equal to current for the pads means a button held, or a pad connected, at
        /// startup is not reported as a fresh press or connection on the first Update. The game may
        /// call this again when it initializes its components; that only re-reads the devices.
        /// </summary>
        public override void Initialize()
        {
            CurrentKeyState = Keyboard.GetState();
            CurrentGamePadState[0] = LastGamePadState[0] = GamePad.GetState(PlayerIndex.One);
            CurrentGamePadState[1] = LastGamePadState[1] = GamePad.GetState(PlayerIndex.Two);
            CurrentGamePadState[2] = LastGamePadState[2] = GamePad.GetState(PlayerIndex.Three);
            CurrentGamePadState[3] = LastGamePadState[3] = GamePad.GetState(PlayerIndex.Four);
        }

        /// <summary>
        /// Must run once per frame before game logic queries input. Every edge check compares the
        /// two most recent calls.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Enabled = true; //start this component

            KeysPressedLastFrame.Clear(); //we're going to replace this with the keys that are pressed in this frame, so clear it

            // The old CurrentKeyState must be read before it is replaced below. Done the other way
            // round, WasKeyDown would match IsKeyDown and non-repeat key checks would never fire.
            Keys[] keys = CurrentKeyState.GetPressedKeys();
            for (int i = 0; i < keys.Length; i++)
                KeysPressedLastFrame.Add(keys[i]); //add each of the keys that are currently down

            CurrentKeyState = Keyboard.GetState(); //record the current states of the keyboard

            LastMouseState = CurrentMouseState; //change the current to the last, so we can keep track over multiple frames
            CurrentMouseState = Mouse.GetState();

            // All four last states are copied before any new read, so each pad's pair stays
            // exactly one Update apart.
            LastGamePadState[0] = CurrentGamePadState[0];
            LastGamePadState[1] = CurrentGamePadState[1];
            LastGamePadState[2] = CurrentGamePadState[2];
            LastGamePadState[3] = CurrentGamePadState[3];
            CurrentGamePadState[0] = GamePad.GetState(PlayerIndex.One);
            CurrentGamePadState[1] = GamePad.GetState(PlayerIndex.Two);
            CurrentGamePadState[2] = GamePad.GetState(PlayerIndex.Three);
            CurrentGamePadState[3] = GamePad.GetState(PlayerIndex.Four);
        }

        /// <summary>
        /// Defaults to Repeat true, which reports true on every frame the key is held.
        /// </summary>
        public static bool IsKeyDown(Keys CheckKey)
        {return IsKeyDown(CheckKey, true); }
        /// <summary>
        /// With Repeat false, this is true only on the first Update where the key is down. A held
        /// key then returns false until it is released and pressed again.
        /// </summary>
        public static bool IsKeyDown(Keys CheckKey, bool Repeat) //determines if a specific key is pressed in the current frame, and wasn't pressed in the last
        {
            bool RetVal = CurrentKeyState.IsKeyDown(CheckKey); //if Repeat is true, this is all we check for

            if (RetVal == true && Repeat == false)
                return !WasKeyDown(CheckKey);
            return RetVal;
        }
        /// <summary>
        /// Checks the keys held as of the previous Update. The list is rebuilt on each Update, so
        /// this scans only those keys.
        /// </summary>
        public static bool WasKeyDown(Keys CheckKey) //determines if a specific key is pressed in the last frame
        {
            foreach (Keys k in KeysPressedLastFrame)
            {
                if (CheckKey == k)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Same Repeat rule as IsKeyDown. A button held for three Updates gives true, true, true
        /// with Repeat, and true, false, false without it.
        /// </summary>
        public static bool MouseLeftBtnDown(bool Repeat) //determines if the left mouse button is down in this frame and wasn't down in the last
        {
            bool RetVal = (CurrentMouseState.LeftButton == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasMouseLeftBtnDown();
            else
                return RetVal;
        }
        /// <summary>
        /// Defaults to Repeat true.
        /// </summary>
        public static bool MouseLeftBtnDown()
        { return MouseLeftBtnDown(true); }
        public static bool WasMouseLeftBtnDown() //determines if the left mouse button was down in the last frame
        {
            return (LastMouseState.LeftButton == ButtonState.Pressed);
        }

        public static bool MouseRightBtnDown(bool Repeat) //determines if the right mouse button is down in this frame and wasn't down in the last
        {
            bool RetVal = (CurrentMouseState.RightButton == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasMouseRightBtnDown();
            else
                return RetVal;
        }
        public static bool MouseRightBtnDown()
        { return MouseRightBtnDown(true); }
        public static bool WasMouseRightBtnDown()
        {
            return (LastMouseState.RightButton == ButtonState.Pressed);
        }

        public static bool MouseMiddleBtnDown(bool Repeat) //determines if the middle mouse button is down in this frame and wasn't down in the last
        {
            bool RetVal = (CurrentMouseState.MiddleButton == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasMouseMiddleBtnDown();
            else
                return RetVal;
        }
        public static bool MouseMiddleBtnDown()
        { return MouseMiddleBtnDown(true); }
        public static bool WasMouseMiddleBtnDown()
        {
            return (LastMouseState.MiddleButton == ButtonState.Pressed);
        }

        /// <summary>
        /// Same Repeat rule as the other mouse buttons.
        /// </summary>
        public static bool MouseXButton1BtnDown(bool Repeat) //determines if the mouse extra button 1 is down in this frame and wasn't down in the last
        {
            bool RetVal = (CurrentMouseState.XButton1 == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasMouseXButton1BtnDown();
            else
                return RetVal;
        }
        public static bool WasMouseXButton1BtnDown()
        {
            return (LastMouseState.XButton1 == ButtonState.Pressed);
        }

        public static bool MouseXButton2BtnDown(bool Repeat) //determines if the mouse extra button 2 is down in this frame and wasn't down in the last
        {
            bool RetVal = (CurrentMouseState.XButton2 == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasMouseXButton2BtnDown();
            else
                return RetVal;
        }
        public static bool WasMouseXButton2BtnDown()
        {
            return (LastMouseState.XButton2 == ButtonState.Pressed);
        }

        /// <summary>
        /// Comes from the state read at the last Update, not the live cursor.
        /// </summary>
        public static Vector2 MousePosition() //returns the mouse position
        {
            Vector2 RetVal;
            RetVal.X = CurrentMouseState.X;
            RetVal.Y = CurrentMouseState.Y;
            return RetVal;
        }
        /// <summary>
        /// Movement between the last two Updates. A cursor at (100, 50) last time and (104, 47) now
        /// gives (4, -3).
        /// </summary>
        public static Vector2 MouseRelativePosition() //returns the mouse position relative to the last position
        {
            Vector2 RetVal;
            RetVal.X = CurrentMouseState.X - LastMouseState.X;
            RetVal.Y = CurrentMouseState.Y - LastMouseState.Y;
            return RetVal;
        }
        public static int MouseXPosition()
        {
            return CurrentMouseState.X;
        }
        public static int MouseYPosition()
        {
            return CurrentMouseState.Y;
        }
        /// <summary>
        /// ScrollWheelValue is cumulative since the game started. Use MouseRelativeScrollPosition
        /// for per-frame wheel movement.
        /// </summary>
        public static int MouseScrollPosition()
        {
            return CurrentMouseState.ScrollWheelValue;
        }
        public static int MouseRelativeXPosition()
        {
            return CurrentMouseState.X - LastMouseState.X;
        }
        public static int MouseRelativeYPosition()
        {
            return CurrentMouseState.Y - LastMouseState.Y;
        }
        /// <summary>
        /// Difference in the cumulative wheel value between the last two Updates; zero when the
        /// wheel did not move.
        /// </summary>
        public static int MouseRelativeScrollPosition()
        {
            return CurrentMouseState.ScrollWheelValue - LastMouseState.ScrollWheelValue;
        }
        public static int MouseLastXPosition()
        {
            return LastMouseState.X;
        }
        public static int MouseLastYPosition()
        {
            return LastMouseState.Y;
        }
        public static int MouseLastScrollPosition()
        {
            return LastMouseState.ScrollWheelValue;
        }


        /// <summary>
        /// CurIndex is used as an array index, so only PlayerIndex One to Four are valid. Any other
        /// value throws IndexOutOfRangeException.
        /// </summary>
        public static bool ControllerConnected(PlayerIndex CurIndex) //determines if there is a controller conncted to this index
        {
            return CurrentGamePadState[(int)CurIndex].IsConnected;
        }
        /// <summary>
        /// True for exactly one Update after a pad appears, then false while it stays connected.
        /// </summary>
        public static bool ControllerConnectedThisFrame(PlayerIndex CurIndex) //determines if there is a controller conncted to this index this frame, but wasn't last frame
        {
            return (CurrentGamePadState[(int)CurIndex].IsConnected && !LastGamePadState[(int)CurIndex].IsConnected);
        }

        /// <summary>
        /// Same Repeat rule as IsKeyDown, applied per pad. Each pad's current state is compared
        /// only with its own last state.
        /// </summary>
        public static bool ControllerABtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the A button on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].Buttons.A == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerABtnDown(CurIndex);
            else
                return RetVal;
        }
        /// <summary>
        /// Defaults to Repeat true.
        /// </summary>
        public static bool ControllerABtnDown(PlayerIndex CurIndex)
        { return ControllerABtnDown(CurIndex, true); }
        /// <summary>
        /// The no-argument forms read pad one and report a fresh press only (Repeat false).
        /// </summary>
        public static bool ControllerABtnDown()
        { return ControllerABtnDown(PlayerIndex.One, false); }
        public static bool WasControllerABtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].Buttons.A == ButtonState.Pressed);
        }

        public static bool ControllerBBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the B button on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].Buttons.B == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerBBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerBBtnDown(PlayerIndex CurIndex)
        { return ControllerBBtnDown(CurIndex, true); }
        public static bool ControllerBBtnDown()
        { return ControllerBBtnDown(PlayerIndex.One, false); }
        public static bool WasControllerBBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].Buttons.B == ButtonState.Pressed);
        }

        public static bool ControllerXBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the X button on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].Buttons.X == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerXBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerXBtnDown(PlayerIndex CurIndex)
        { return ControllerXBtnDown(CurIndex, true); }
        public static bool ControllerXBtnDown()
        { return ControllerXBtnDown(PlayerIndex.One, false); }
        public static bool WasControllerXBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].Buttons.X == ButtonState.Pressed);
        }

        public static bool ControllerYBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the Y button on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].Buttons.Y == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerYBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerYBtnDown(PlayerIndex CurIndex)
        { return ControllerYBtnDown(CurIndex, true); }
        public static bool ControllerYBtnDown()
        { return ControllerYBtnDown(PlayerIndex.One, false); }
        public static bool WasControllerYBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].Buttons.Y == ButtonState.Pressed);
        }

        public static bool ControllerBackBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the back button on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].Buttons.Back == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerBackBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerBackBtnDown(PlayerIndex CurIndex)
        { return ControllerBackBtnDown(CurIndex, true); }
        public static bool WasControllerBackBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].Buttons.Back == ButtonState.Pressed);
        }

        public static bool ControllerStartBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the start button on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].Buttons.Start == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerStartBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerStartBtnDown(PlayerIndex CurIndex)
        { return ControllerStartBtnDown(CurIndex, true); }
        public static bool ControllerStartBtnDown()
        { return ControllerStartBtnDown(PlayerIndex.One, false); }
        public static bool WasControllerStartBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].Buttons.Start == ButtonState.Pressed);
        }

        public static bool ControllerLeftShoulderBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the left shoulder button on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].Buttons.LeftShoulder == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerLeftShoulderBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerLeftShoulderBtnDown(PlayerIndex CurIndex)
        { return ControllerLeftShoulderBtnDown(CurIndex, true); }
        public static bool ControllerLeftShoulderBtnDown()
        { return ControllerLeftShoulderBtnDown(PlayerIndex.One, false); }
        public static bool WasControllerLeftShoulderBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].Buttons.LeftShoulder == ButtonState.Pressed);
        }

        public static bool ControllerRightShoulderBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the right shoulder button on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].Buttons.RightShoulder == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerRightShoulderBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerRightShoulderBtnDown(PlayerIndex CurIndex)
        { return ControllerRightShoulderBtnDown(CurIndex, true); }
        public static bool ControllerRightShoulderBtnDown()
        { return ControllerRightShoulderBtnDown(PlayerIndex.One, false); }
        public static bool WasControllerRightShoulderBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].Buttons.RightShoulder == ButtonState.Pressed);
        }

        public static bool ControllerLeftStickBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the left stick button on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].Buttons.LeftStick == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerLeftStickBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerLeftStickBtnDown(PlayerIndex CurIndex)
        { return ControllerLeftStickBtnDown(CurIndex, true); }
        public static bool WasControllerLeftStickBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].Buttons.LeftStick == ButtonState.Pressed);
        }

        public static bool ControllerRightStickBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the right stick button on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].Buttons.RightStick == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerRightStickBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerRightStickBtnDown(PlayerIndex CurIndex)
        { return ControllerRightStickBtnDown(CurIndex, true); }
        public static bool WasControllerRightStickBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].Buttons.RightStick == ButtonState.Pressed);
        }

        /// <summary>
        /// D-pad buttons follow the same Repeat rule as the face buttons.
        /// </summary>
        public static bool ControllerLeftBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the left button on the d-pad on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].DPad.Left == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerLeftBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerLeftBtnDown(PlayerIndex CurIndex)
        { return ControllerLeftBtnDown(CurIndex, true); }
        public static bool WasControllerLeftBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].DPad.Left == ButtonState.Pressed);
        }

        public static bool ControllerRightBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the right button on the d-pad on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].DPad.Right == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerRightBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerRightBtnDown(PlayerIndex CurIndex)
        { return ControllerRightBtnDown(CurIndex, true); }
        public static bool WasControllerRightBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].DPad.Right == ButtonState.Pressed);
        }

        public static bool ControllerUpBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the up button on the d-pad on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].DPad.Up == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerUpBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerUpBtnDown(PlayerIndex CurIndex)
        { return ControllerUpBtnDown(CurIndex, true); }
        public static bool WasControllerUpBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].DPad.Up == ButtonState.Pressed);
        }

        public static bool ControllerDownBtnDown(PlayerIndex CurIndex, bool Repeat) //determines if the down button on the d-pad on the controller on the given index is down in this frame and wasn't down last frame
        {
            bool RetVal = (CurrentGamePadState[(int)CurIndex].DPad.Down == ButtonState.Pressed);
            if (RetVal && !Repeat)
                return !WasControllerDownBtnDown(CurIndex);
            else
                return RetVal;
        }
        public static bool ControllerDownBtnDown(PlayerIndex CurIndex)
        { return ControllerDownBtnDown(CurIndex, true); }
        public static bool WasControllerDownBtnDown(PlayerIndex CurIndex)
        {
            return (LastGamePadState[(int)CurIndex].DPad.Down == ButtonState.Pressed);
        }

        /// <summary>
        /// Each axis ranges from -1 to 1. Y is positive when the stick is pushed up, which is the
        /// opposite of screen coordinates.
        /// </summary>
        public static Vector2 ControllerLeftStick(PlayerIndex CurIndex) //returns the position of the left stick on the controller on the given index
        {
            return (CurrentGamePadState[(int)CurIndex].ThumbSticks.Left);
        }
        public static Vector2 ControllerLeftStick()
        { return ControllerLeftStick(PlayerIndex.One); }
        public static Vector2 ControllerRightStick(PlayerIndex CurIndex) //returns the position of the right stick on the controller on the given index
        {
            return (CurrentGamePadState[(int)CurIndex].ThumbSticks.Right);
        }
        /// <summary>
        /// Change between the last two Updates. X at 0.25 then 0.75 gives 0.5, so each axis of the
        /// result ranges from -2 to 2.
        /// </summary>
        public static Vector2 ControllerLeftStickRelative(PlayerIndex CurIndex) //returns the position of the left stick on the controller on the given index relative to the last frame
        {
            return (CurrentGamePadState[(int)CurIndex].ThumbSticks.Left - LastGamePadState[(int)CurIndex].ThumbSticks.Left);
        }
        public static Vector2 ControllerRightStickRelative(PlayerIndex CurIndex) //returns the position of the right stick on the controller on the given index relative to the last frame
        {
            return (CurrentGamePadState[(int)CurIndex].ThumbSticks.Right - LastGamePadState[(int)CurIndex].ThumbSticks.Right);
        }

        /// <summary>
        /// Ranges from 0 when released to 1 when fully pressed.
        /// </summary>
        public static float ControllerLeftTrigger(PlayerIndex CurIndex)
        {
            return (CurrentGamePadState[(int)CurIndex].Triggers.Left);
        }
        public static float ControllerRightTrigger(PlayerIndex CurIndex)
        {
            return (CurrentGamePadState[(int)CurIndex].Triggers.Right);
        }
        /// <summary>
        /// Ranges from -1 to 1 and is positive while the trigger is being pressed further.
        /// </summary>
        public static float ControllerLeftTriggerRelative(PlayerIndex CurIndex)
        {
            return (CurrentGamePadState[(int)CurIndex].Triggers.Left - LastGamePadState[(int)CurIndex].Triggers.Left);
        }
        public static float ControllerRightTriggerRelative(PlayerIndex CurIndex)
        {
            return (CurrentGamePadState[(int)CurIndex].Triggers.Right - LastGamePadState[(int)CurIndex].Triggers.Right);
        }

        /// <summary>
        /// Takes effect at once, not at the next Update. The motors keep running at these speeds,
        /// each from 0 to 1, until set again.
        /// </summary>
        public static void ControllerSetVibration(PlayerIndex CurIndex, float LeftMotor, float RightMotor)
        {
            GamePad.SetVibration(CurIndex, LeftMotor, RightMotor);
        }
    }
}
