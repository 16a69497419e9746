/*
 * Turns one player's gamepad and keyboard into game input, frame by frame. Update stores fresh pad
 * and keyboard snapshots plus the game object and re-arms per-control release flags. During the
 * Play level state it also calls UpdateEvents, which turns a D-pad press or a stick flick into
 * either a ball-launch callback or an envmod callback carrying the held color buttons. The
 * ...Pressed properties report each push only once, using the release flags, while the color
 * methods and thumbstick properties report what is held right now. Update must run before anything
 * else is read, since game and both snapshots are set only there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DordeRa
{
    /// <summary>
    /// One instance serves one PlayerIndex. Pad and keyboard keep separate release flags, so each
    /// device needs its own release before a new press of it counts.
    /// </summary>
    public class GamePadHelper
    {
        /// <summary>
        /// The pad this helper polls. It also picks which player's settings the constructor copies
        /// and which block of Update re-arms the keyboard flags.
        /// </summary>
        private PlayerIndex player;
        /// <summary>
        /// Keyboard snapshot handed in by the latest Update. Every key query in this class reads
        /// this snapshot, not the live keyboard.
        /// </summary>
        private KeyboardState keyState;
        /// <summary>
        /// Maps each GamePadKeys control to a keyboard key. The constructor fills it once from this
        /// player's settings, so later changes to the settings do not reach the lookups made
        /// through it.
        /// </summary>
        private Keymap keyMapping = new Keymap();
        /// <summary>
        /// Set only by Update. Its IsActive gates the thumbstick properties and checkPressed, so
        /// while the game is inactive the sticks read 0 and no press is reported.
        /// </summary>
        private Microsoft.Xna.Framework.Game game;

        /// <summary>
        /// Private multicast delegates. AddEnvmodEventHandler and AddBallLaunchEventHandler chain
        /// onto them, UnloadEventHandlers clears both, and UpdateEvents is the only place that
        /// invokes them.
        /// </summary>
        private event EnvmodEventHandler envmodHandler;
        private event BallLaunchEventHandler ballLaunchHandler;

        /// <summary>
        /// Pad release flags. Update sets one to true when the pad is connected and that control is
        /// up (a trigger at exactly 0), and checkPressed clears it when it reports a press. They
        /// start false, so a control already held when the helper is created is ignored until it is
        /// let go once.
        /// </summary>
        private bool AWasReleased;
        private bool BWasReleased;
        private bool YWasReleased;
        private bool XWasReleased;
        private bool StartWasReleased;
        private bool BackWasReleased;
        private bool UpWasReleased;
        private bool DownWasReleased;
        private bool LeftWasReleased;
        private bool RightWasReleased;
        private bool LeftTriggerWasReleased;
        private bool RightTriggerWasReleased;
        /// <summary>
        /// Keyboard twins of the pad flags. Update re-arms them from the settings keys whether or
        /// not a pad is connected, which lets a key and a pad button each report their own press.
        /// </summary>
        private bool kbAWasReleased;
        private bool kbBWasReleased;
        private bool kbYWasReleased;
        private bool kbXWasReleased;
        private bool kbStartWasReleased;
        private bool kbBackWasReleased;
        private bool kbUpWasReleased;
        private bool kbDownWasReleased;
        private bool kbLeftWasReleased;
        private bool kbRightWasReleased;
        private bool kbLeftTriggerWasReleased;
        private bool kbRightTriggerWasReleased;
        /// <summary>
        /// The snapped, normalized left-stick direction from the previous checkStick call. Each new
        /// direction is compared with it to spot a change. It starts at zero.
        /// </summary>
        private Vector2 lastStick;
        /// <summary>
        /// Each pad's own stick; the constructor starts it as true.
        /// </summary>
        private bool wasStickCentered;
        /// <summary>
        /// Snapshot from GamePad.GetState taken in Update. It holds the default value until the
        /// first Update.
        /// </summary>
        private GamePadState state;

        /// <summary>
        /// Copies this player's keys from DordeRaGame.Settings into keyMapping. Each PlayerIndex
        /// value from One to Four has its own block and only the matching block runs. The stick
        /// state set at the end lets the very first push after creation count as a flick in
        /// checkStick.
        /// </summary>
        public GamePadHelper(PlayerIndex player)
        {
            this.player = player;
            if (player == PlayerIndex.One)
            {
                keyMapping.Add(GamePadKeys.Start, DordeRaGame.Settings.Player1Start);
                keyMapping.Add(GamePadKeys.Back, DordeRaGame.Settings.Player1Back);
                keyMapping.Add(GamePadKeys.A, DordeRaGame.Settings.Player1A);
                keyMapping.Add(GamePadKeys.B, DordeRaGame.Settings.Player1B);
                keyMapping.Add(GamePadKeys.X, DordeRaGame.Settings.Player1X);
                keyMapping.Add(GamePadKeys.Y, DordeRaGame.Settings.Player1Y);
                keyMapping.Add(GamePadKeys.Up, DordeRaGame.Settings.Player1Up);
                keyMapping.Add(GamePadKeys.Down, DordeRaGame.Settings.Player1Down);
                keyMapping.Add(GamePadKeys.Left, DordeRaGame.Settings.Player1Left);
                keyMapping.Add(GamePadKeys.Right, DordeRaGame.Settings.Player1Right);
                keyMapping.Add(GamePadKeys.LeftTrigger, DordeRaGame.Settings.Player1LeftTrigger);
                keyMapping.Add(GamePadKeys.RightTrigger, DordeRaGame.Settings.Player1RightTrigger);
                keyMapping.Add(GamePadKeys.LeftShoulder, DordeRaGame.Settings.Player1LeftShoulder);
                keyMapping.Add(GamePadKeys.RightShoulder, DordeRaGame.Settings.Player1RightShoulder);
                keyMapping.Add(GamePadKeys.ThumbstickLeftXMin, DordeRaGame.Settings.Player1ThumbstickLeftXmin);
                keyMapping.Add(GamePadKeys.ThumbstickLeftXMax, DordeRaGame.Settings.Player1ThumbstickLeftXmax);
                keyMapping.Add(GamePadKeys.ThumbstickLeftYMin, DordeRaGame.Settings.Player1ThumbstickLeftYmin);
                keyMapping.Add(GamePadKeys.ThumbstickLeftYMax, DordeRaGame.Settings.Player1ThumbstickLeftYmax);
            }
            if (player == PlayerIndex.Two)
            {
                keyMapping.Add(GamePadKeys.Start, DordeRaGame.Settings.Player2Start);
                keyMapping.Add(GamePadKeys.Back, DordeRaGame.Settings.Player2Back);
                keyMapping.Add(GamePadKeys.A, DordeRaGame.Settings.Player2A);
                keyMapping.Add(GamePadKeys.B, DordeRaGame.Settings.Player2B);
                keyMapping.Add(GamePadKeys.X, DordeRaGame.Settings.Player2X);
                keyMapping.Add(GamePadKeys.Y, DordeRaGame.Settings.Player2Y);
                keyMapping.Add(GamePadKeys.Up, DordeRaGame.Settings.Player2Up);
                keyMapping.Add(GamePadKeys.Down, DordeRaGame.Settings.Player2Down);
                keyMapping.Add(GamePadKeys.Left, DordeRaGame.Settings.Player2Left);
                keyMapping.Add(GamePadKeys.Right, DordeRaGame.Settings.Player2Right);
                keyMapping.Add(GamePadKeys.LeftTrigger, DordeRaGame.Settings.Player2LeftTrigger);
                keyMapping.Add(GamePadKeys.RightTrigger, DordeRaGame.Settings.Player2RightTrigger);
                keyMapping.Add(GamePadKeys.LeftShoulder, DordeRaGame.Settings.Player2LeftShoulder);
                keyMapping.Add(GamePadKeys.RightShoulder, DordeRaGame.Settings.Player2RightShoulder);
                keyMapping.Add(GamePadKeys.ThumbstickLeftXMin, DordeRaGame.Settings.Player2ThumbstickLeftXmin);
                keyMapping.Add(GamePadKeys.ThumbstickLeftXMax, DordeRaGame.Settings.Player2ThumbstickLeftXmax);
                keyMapping.Add(GamePadKeys.ThumbstickLeftYMin, DordeRaGame.Settings.Player2ThumbstickLeftYmin);
                keyMapping.Add(GamePadKeys.ThumbstickLeftYMax, DordeRaGame.Settings.Player2ThumbstickLeftYmax);
            }
            if (player == PlayerIndex.Three)
            {
                keyMapping.Add(GamePadKeys.Start, DordeRaGame.Settings.Player3Start);
                keyMapping.Add(GamePadKeys.Back, DordeRaGame.Settings.Player3Back);
                keyMapping.Add(GamePadKeys.A, DordeRaGame.Settings.Player3A);
                keyMapping.Add(GamePadKeys.B, DordeRaGame.Settings.Player3B);
                keyMapping.Add(GamePadKeys.X, DordeRaGame.Settings.Player3X);
                keyMapping.Add(GamePadKeys.Y, DordeRaGame.Settings.Player3Y);
                keyMapping.Add(GamePadKeys.Up, DordeRaGame.Settings.Player3Up);
                keyMapping.Add(GamePadKeys.Down, DordeRaGame.Settings.Player3Down);
                keyMapping.Add(GamePadKeys.Left, DordeRaGame.Settings.Player3Left);
                keyMapping.Add(GamePadKeys.Right, DordeRaGame.Settings.Player3Right);
                keyMapping.Add(GamePadKeys.LeftTrigger, DordeRaGame.Settings.Player3LeftTrigger);
                keyMapping.Add(GamePadKeys.RightTrigger, DordeRaGame.Settings.Player3RightTrigger);
                keyMapping.Add(GamePadKeys.LeftShoulder, DordeRaGame.Settings.Player3LeftShoulder);
                keyMapping.Add(GamePadKeys.RightShoulder, DordeRaGame.Settings.Player3RightShoulder);
                keyMapping.Add(GamePadKeys.ThumbstickLeftXMin, DordeRaGame.Settings.Player3ThumbstickLeftXmin);
                keyMapping.Add(GamePadKeys.ThumbstickLeftXMax, DordeRaGame.Settings.Player3ThumbstickLeftXmax);
                keyMapping.Add(GamePadKeys.ThumbstickLeftYMin, DordeRaGame.Settings.Player3ThumbstickLeftYmin);
                keyMapping.Add(GamePadKeys.ThumbstickLeftYMax, DordeRaGame.Settings.Player3ThumbstickLeftYmax);
            }
            if (player == PlayerIndex.Four)
            {
                keyMapping.Add(GamePadKeys.Start, DordeRaGame.Settings.Player4Start);
                keyMapping.Add(GamePadKeys.Back, DordeRaGame.Settings.Player4Back);
                keyMapping.Add(GamePadKeys.A, DordeRaGame.Settings.Player4A);
                keyMapping.Add(GamePadKeys.B, DordeRaGame.Settings.Player4B);
                keyMapping.Add(GamePadKeys.X, DordeRaGame.Settings.Player4X);
                keyMapping.Add(GamePadKeys.Y, DordeRaGame.Settings.Player4Y);
                keyMapping.Add(GamePadKeys.Up, DordeRaGame.Settings.Player4Up);
                keyMapping.Add(GamePadKeys.Down, DordeRaGame.Settings.Player4Down);
                keyMapping.Add(GamePadKeys.Left, DordeRaGame.Settings.Player4Left);
                keyMapping.Add(GamePadKeys.Right, DordeRaGame.Settings.Player4Right);
                keyMapping.Add(GamePadKeys.LeftTrigger, DordeRaGame.Settings.Player4LeftTrigger);
                keyMapping.Add(GamePadKeys.RightTrigger, DordeRaGame.Settings.Player4RightTrigger);
                keyMapping.Add(GamePadKeys.LeftShoulder, DordeRaGame.Settings.Player4LeftShoulder);
                keyMapping.Add(GamePadKeys.RightShoulder, DordeRaGame.Settings.Player4RightShoulder);
                keyMapping.Add(GamePadKeys.ThumbstickLeftXMin, DordeRaGame.Settings.Player4ThumbstickLeftXmin);
                keyMapping.Add(GamePadKeys.ThumbstickLeftXMax, DordeRaGame.Settings.Player4ThumbstickLeftXmax);
                keyMapping.Add(GamePadKeys.ThumbstickLeftYMin, DordeRaGame.Settings.Player4ThumbstickLeftYmin);
                keyMapping.Add(GamePadKeys.ThumbstickLeftYMax, DordeRaGame.Settings.Player4ThumbstickLeftYmax);
            }

            lastStick = new Vector2(0f, 0f);
            wasStickCentered = true;
        }

        /// <summary>
        /// Raw pad snapshot from the last Update, with no keyboard merging and no press tracking.
        /// </summary>
        public GamePadState State
        {
            get
            {
                return state;
            }
        }

        /// <summary>
        /// Left stick X, returning 0 while the game is inactive. Otherwise the pad value is used
        /// when the pad is connected. A held min key then overrides it with -1 and a held max key
        /// with 1. Max is checked last, so holding both keys gives 1.
        /// </summary>
        public float ThumbStickLeftX
        {
            get
            {
                float value = 0f;
                if (game.IsActive)
                {
                    if (state.IsConnected == true)
                    {
                        value = state.ThumbSticks.Left.X;
                    }
                    if (keyState.IsKeyDown(keyMapping.Get(GamePadKeys.ThumbstickLeftXMin)))
                    {
                        value = -1f;
                    }
                    if (keyState.IsKeyDown(keyMapping.Get(GamePadKeys.ThumbstickLeftXMax)))
                    {
                        value = 1f;
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Same rule on the Y axis. checkStickCont and checkStick read this property, so the
        /// keyboard Y min and max keys also steer ball launching.
        /// </summary>
        public float ThumbStickLeftY
        {
            get
            {
                float value = 0f;
                if (game.IsActive)
                {
                    if (state.IsConnected == true)
                    {
                        value = state.ThumbSticks.Left.Y;
                    }
                    if (keyState.IsKeyDown(keyMapping.Get(GamePadKeys.ThumbstickLeftYMin)))
                    {
                        value = -1f;
                    }
                    if (keyState.IsKeyDown(keyMapping.Get(GamePadKeys.ThumbstickLeftYMax)))
                    {
                        value = 1f;
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Right stick X, built the same way from the pad value and the right-stick min and max
        /// keys.
        /// </summary>
        public float ThumbStickRightX
        {
            get
            {
                float value = 0f;
                if (game.IsActive)
                {
                    if (state.IsConnected == true)
                    {
                        value = state.ThumbSticks.Right.X;
                    }
                    if (keyState.IsKeyDown(keyMapping.Get(GamePadKeys.ThumbstickRightXMin)))
                    {
                        value = -1f;
                    }
                    if (keyState.IsKeyDown(keyMapping.Get(GamePadKeys.ThumbstickRightXMax)))
                    {
                        value = 1f;
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Right stick Y. The checks run in the same order: inactive gives 0, then the pad value,
        /// then the min key, then the max key last.
        /// </summary>
        public float ThumbStickRightY
        {
            get
            {
                float value = 0f;
                if (game.IsActive)
                {
                    if (state.IsConnected == true)
                    {
                        value = state.ThumbSticks.Right.Y;
                    }
                    if (keyState.IsKeyDown(keyMapping.Get(GamePadKeys.ThumbstickRightYMin)))
                    {
                        value = -1f;
                    }
                    if (keyState.IsKeyDown(keyMapping.Get(GamePadKeys.ThumbstickRightYMax)))
                    {
                        value = 1f;
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Any trigger value above 0 counts as pressed, and the trigger is re-armed only when
        /// Update sees it at exactly 0. The pad side is tested first; because || short-circuits, a
        /// pad press leaves the keyboard side unchecked and its flag unchanged.
        /// </summary>
        public bool LeftTriggerPressed
        {
            get
            {
                if (checkPressed(state.Triggers.Left, ref LeftTriggerWasReleased)
                    || checkPressed(keyState.IsKeyDown(keyMapping.Get(GamePadKeys.LeftTrigger)), ref kbLeftTriggerWasReleased))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Right-trigger counterpart of LeftTriggerPressed, with the same above-0 threshold and the
        /// same re-arm at exactly 0.
        /// </summary>
        public bool RightTriggerPressed
        {
            get
            {
                if (checkPressed(state.Triggers.Right, ref RightTriggerWasReleased)
                    || checkPressed(keyState.IsKeyDown(keyMapping.Get(GamePadKeys.RightTrigger)), ref kbRightTriggerWasReleased))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Reports a new press of A from pad or keyboard, then stays false until A is released.
        /// Example: Update sees A up and sets AWasReleased to true; next frame A is down, so
        /// APressed returns true and clears the flag. A second read in that frame, or any read
        /// while A stays down, returns false. Reading the property consumes the press, so only one
        /// caller per frame can see it.
        /// </summary>
        public bool APressed
        {
            get
            {
                if (checkPressed(state.Buttons.A, ref AWasReleased)
                    || checkPressed(keyState.IsKeyDown(keyMapping.Get(GamePadKeys.A)), ref kbAWasReleased))
                {
                    return true;
                }
                return false;
            }
        }

        public bool BPressed
        {
            get
            {
                if (checkPressed(state.Buttons.B, ref BWasReleased)
                    || checkPressed(keyState.IsKeyDown(keyMapping.Get(GamePadKeys.B)), ref kbBWasReleased))
                {
                    return true;
                }
                return false;
            }
        }

        public bool YPressed
        {
            get
            {
                if (checkPressed(state.Buttons.Y, ref YWasReleased)
                    || checkPressed(keyState.IsKeyDown(keyMapping.Get(GamePadKeys.Y)), ref kbYWasReleased))
                {
                    return true;
                }
                return false;
            }
        }

        public bool XPressed
        {
            get
            {
                if (checkPressed(state.Buttons.X, ref XWasReleased)
                    || checkPressed(keyState.IsKeyDown(keyMapping.Get(GamePadKeys.X)), ref kbXWasReleased))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Edge-detected like APressed. The pad flag is re-armed only while the pad is connected;
        /// the keyboard flag is re-armed on every Update.
        /// </summary>
        public bool StartPressed
        {
            get
            {
                if (checkPressed(state.Buttons.Start, ref StartWasReleased)
                    || checkPressed(keyState.IsKeyDown(keyMapping.Get(GamePadKeys.Start)), ref kbStartWasReleased))
                {
                    return true;
                }
                return false;
            }
        }

        public bool BackPressed
        {
            get
            {
                if (checkPressed(state.Buttons.Back, ref BackWasReleased)
                    || checkPressed(keyState.IsKeyDown(keyMapping.Get(GamePadKeys.Back)), ref kbBackWasReleased))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// During the Play state, UpdateEvents reads this inside Update. Code reading UpPressed
        /// after Update in that same frame therefore gets false for that press.
        /// </summary>
        public bool UpPressed
        {
            get
            {
                if (checkPressed(state.DPad.Up, ref UpWasReleased)
                    || checkPressed(keyState.IsKeyDown(keyMapping.Get(GamePadKeys.Up)), ref kbUpWasReleased))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Consumed by UpdateEvents during Play in the same way as UpPressed.
        /// </summary>
        public bool DownPressed
        {
            get
            {
                if (checkPressed(state.DPad.Down, ref DownWasReleased)
                    || checkPressed(keyState.IsKeyDown(keyMapping.Get(GamePadKeys.Down)), ref kbDownWasReleased))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// UpdateEvents reads neither Left nor Right, so their presses are left for other callers.
        /// </summary>
        public bool LeftPressed
        {
            get
            {
                if (checkPressed(state.DPad.Left, ref LeftWasReleased)
                    || checkPressed(keyState.IsKeyDown(keyMapping.Get(GamePadKeys.Left)), ref kbLeftWasReleased))
                {
                    return true;
                }
                return false;
            }
        }

        public bool RightPressed
        {
            get
            {
                if (checkPressed(state.DPad.Right, ref RightWasReleased)
                    || checkPressed(keyState.IsKeyDown(keyMapping.Get(GamePadKeys.Right)), ref kbRightWasReleased))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Button overload: only Pressed counts as down.
        /// </summary>
        private bool checkPressed(ButtonState buttonState, ref bool controlWasReleased)
        {
            return checkPressed(buttonState == ButtonState.Pressed, ref controlWasReleased);
        }

        /// <summary>
        /// Trigger overload: any pull above 0 counts as down, so a light touch registers.
        /// orangePressed uses a 0.5 threshold instead.
        /// </summary>
        private bool checkPressed(float triggerState, ref bool controlWasReleased)
        {
            return checkPressed(triggerState > 0f, ref controlWasReleased);
        }

        /// <summary>
        /// Core edge test. It returns true only when the control is down and its flag shows a
        /// release was seen. While the game is inactive it returns false without touching the flag,
        /// so a control still held when focus returns is reported then. The flag is passed by ref,
        /// so the caller's field itself changes.
        /// </summary>
        private bool checkPressed(bool pressed, ref bool controlWasReleased)
        {
            // A false flag masks a held control, so holding it down cannot repeat the press.
            bool value = controlWasReleased ? pressed : false;
            if (game.IsActive)
            {
                // Clearing the flag here, not in Update, ties consumption of the press to the
                // read.
                if (value)
                    controlWasReleased = false;
            }
            else
            {
                return false;
            }
            return value;
        }

        /// <summary>
        /// Level-triggered: true for as long as the input is held, with no release flag and no
        /// IsActive check. For Standard and Guitar controllers the pad A button counts; for any
        /// other type only the key mapped to A does. That key is then OR-ed in for every type.
        /// </summary>
        public bool greenPressed()
        {
            bool green = false;
            switch (DordeRaGame.Settings.controllerType)
            {
                case (DordeRa.Settings.ControllerType.Standard):
                    green = state.Buttons.A == ButtonState.Pressed;
                    break;
                case (DordeRa.Settings.ControllerType.Guitar):
                    green = state.Buttons.A == ButtonState.Pressed;
                    break;
                default:
                    green = keyState.IsKeyDown(keyMapping.Get(GamePadKeys.A));
                    break;
            }
            green = green || keyState.IsKeyDown(keyMapping.Get(GamePadKeys.A));
            return green;
        }

        /// <summary>
        /// Same scheme as greenPressed, using the B button and the key mapped to B.
        /// </summary>
        public bool redPressed()
        {
            bool red = false;
            switch (DordeRaGame.Settings.controllerType)
            {
                case (DordeRa.Settings.ControllerType.Standard):
                    red = state.Buttons.B == ButtonState.Pressed;
                    break;
                case (DordeRa.Settings.ControllerType.Guitar):
                    red = state.Buttons.B == ButtonState.Pressed;
                    break;
                default:
                    red = keyState.IsKeyDown(keyMapping.Get(GamePadKeys.B));
                    break;
            }
            red = red || keyState.IsKeyDown(keyMapping.Get(GamePadKeys.B));
            return red;
        }

        /// <summary>
        /// Same scheme, using the Y button and the key mapped to Y.
        /// </summary>
        public bool yellowPressed()
        {
            bool yellow = false;
            switch (DordeRaGame.Settings.controllerType)
            {
                case (DordeRa.Settings.ControllerType.Standard):
                    yellow = state.Buttons.Y == ButtonState.Pressed;
                    break;
                case (DordeRa.Settings.ControllerType.Guitar):
                    yellow = state.Buttons.Y == ButtonState.Pressed;
                    break;
                default:
                    yellow = keyState.IsKeyDown(keyMapping.Get(GamePadKeys.Y));
                    break;
            }
            yellow = yellow || keyState.IsKeyDown(keyMapping.Get(GamePadKeys.Y));
            return yellow;
        }

        /// <summary>
        /// Blue reads the X button and the key mapped to X, held rather than edge-detected.
        /// </summary>
        public bool bluePressed()
        {
            bool blue = false;
            switch (DordeRaGame.Settings.controllerType)
            {
                case (DordeRa.Settings.ControllerType.Standard):
                    blue = state.Buttons.X == ButtonState.Pressed;
                    break;
                case (DordeRa.Settings.ControllerType.Guitar):
                    blue = state.Buttons.X == ButtonState.Pressed;
                    break;
                default:
                    blue = keyState.IsKeyDown(keyMapping.Get(GamePadKeys.X));
                    break;
            }
            blue = blue || keyState.IsKeyDown(keyMapping.Get(GamePadKeys.X));
            return blue;
        }

        /// <summary>
        /// Orange depends most on the controller type. Standard counts either trigger pulled past
        /// 0.5; Guitar counts the left shoulder button; any other type counts only the key mapped
        /// to LeftShoulder, which is also OR-ed in for all types. State returns the same snapshot
        /// as the state field.
        /// </summary>
        public bool orangePressed()
        {
            bool orange = false;
            switch (DordeRaGame.Settings.controllerType)
            {
                case (DordeRa.Settings.ControllerType.Standard):
                    orange = State.Triggers.Left > 0.5f || State.Triggers.Right > 0.5f;
                    break;
                case (DordeRa.Settings.ControllerType.Guitar):
                    orange = state.Buttons.LeftShoulder == ButtonState.Pressed;
                    break;
                default:
                    orange = keyState.IsKeyDown(keyMapping.Get(GamePadKeys.LeftShoulder));
                    break;
            }
            orange = orange || keyState.IsKeyDown(keyMapping.Get(GamePadKeys.LeftShoulder));
            return orange;
        }

        /// <summary>
        /// Held up/down reading of the left stick Y, with element 0 for up and element 1 for down.
        /// Both stay false when |Y| is 0.15 or less, so small drift is ignored. Examples: Y = 0.4
        /// gives [true, false] and Y = -0.1 gives [false, false]. The keyboard Y keys give ±1, so
        /// they pass while the game is active.
        /// </summary>
        public bool[] checkStickCont()
        {
            // A new bool array starts all false, which is the result when the dead zone is not
            // passed.
            bool[] toRet = new bool[2];
            if (Math.Abs(ThumbStickLeftY) > 0.15)
            {
                if (Math.Sign(ThumbStickLeftY) == 1)
                {
                    toRet[0] = true;
                    toRet[1] = false;
                }
                else if (Math.Sign(ThumbStickLeftY) == -1)
                {
                    toRet[0] = false;
                    toRet[1] = true;
                }
                else
                {
                    toRet[0] = false;
                    toRet[1] = false;
                }
            }
            return toRet;
        }

        /// <summary>
        /// Flick detector for the left stick, used by UpdateEvents. It returns [true, false] for a
        /// push up or right, [false, true] for down or left, and [false, false] otherwise. It fires
        /// once per push and re-arms only after the stick sits in the dead zone on two calls in a
        /// row. Each call updates lastStick, so it should be called once per frame.
        /// </summary>
        public bool[] checkStick()
        {
            // true == flip balls   false == just dump all balls
            bool[] toRet = new bool[2];
            // Each axis snaps to -1, 0 or 1 as sign times floor(|v| + 0.35), so only |v| of 0.65
            // or more counts. Examples: 0.7 gives floor(1.05) = 1, 0.6 gives floor(0.95) = 0, and
            // -0.9 gives -1.
            Vector2 stick = new Vector2((float)(Math.Sign(ThumbStickLeftX) * Math.Floor(Math.Abs(ThumbStickLeftX) + 0.35)), (float)(Math.Sign(ThumbStickLeftY) * Math.Floor(Math.Abs(ThumbStickLeftY) + 0.35)));
            // The length check avoids normalizing a zero vector. A diagonal (1, 1) becomes about
            // (0.707, 0.707).
            if (stick.Length() != 0)
                stick.Normalize();
            // Fires only when the snapped direction has changed and the stick was centered.
            // Sliding straight from one direction to another without passing through center does
            // not fire again.
            if (!Vector2.Subtract(stick, lastStick).Equals(Vector2.Zero) && wasStickCentered == true)
            {
                // A positive value on either axis is tested first, so a right-and-down diagonal of
                // (0.707, -0.707) reports [true, false].
                if (Math.Sign(stick.Y) == 1 || Math.Sign(stick.X) == 1)
                {
                    toRet[0] = true;
                    toRet[1] = false;
                }
                else if (Math.Sign(stick.Y) == -1 || Math.Sign(stick.X) == -1)
                {
                    toRet[0] = false;
                    toRet[1] = true;
                }
                else
                {
                    toRet[0] = false;
                    toRet[1] = false;
                }
                // Disarms the detector until the stick is seen centered again.
                wasStickCentered = false;
            }
            else if (stick == Vector2.Zero && lastStick == Vector2.Zero)
            {
                // Re-arming needs both the current and the previous snapped stick at zero. After a
                // flick, the first centered call only sets lastStick to zero and the second sets
                // this flag. Trace: (0,1) fires, (0,0) does nothing, (0,0) re-arms, and (0,1)
                // fires again.
                wasStickCentered = true;
            }
            Console.WriteLine();
            // Stores this frame's snapped direction for the next change test.
            lastStick = stick;
            return toRet;
        }

        /// <summary>
        /// Per-frame entry point, and the order of its steps matters. The pad snapshot, keyboard
        /// snapshot and game are stored first because everything after reads them. Keyboard flags
        /// are re-armed next, so UpdateEvents sees this frame's key releases. Pad flags are
        /// re-armed last, after UpdateEvents has run. Only the block for this helper's player runs.
        /// </summary>
        public void Update(Microsoft.Xna.Framework.Game game, KeyboardState keyState, Level.LevelState lvlState)
        {
            state = GamePad.GetState(player);
            this.keyState = keyState;
            this.game = game;
            // Keyboard flags are re-armed from the settings keys read now, while the Pressed
            // properties use keyMapping from the constructor. The two agree while the settings are
            // unchanged since construction.
            if (player == PlayerIndex.One)
            {
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player1A))
                {
                    kbAWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player1B))
                {
                    kbBWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player1Y))
                {
                    kbYWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player1X))
                {
                    kbXWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player1Start))
                {
                    kbStartWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player1Back))
                {
                    kbBackWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player1Up))
                {
                    kbUpWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player1Down))
                {
                    kbDownWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player1Left))
                {
                    kbLeftWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player1Right))
                {
                    kbRightWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player1LeftTrigger))
                {
                    kbLeftTriggerWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player1RightTrigger))
                {
                    kbRightTriggerWasReleased = true;
                }
                // Launch and envmod events fire only in Level.LevelState.Play. In other states Up,
                // Down and the stick are not consumed here.
                if (lvlState == Level.LevelState.Play)
                    UpdateEvents();
            }
            if (player == PlayerIndex.Two)
            {
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player2A))
                {
                    kbAWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player2B))
                {
                    kbBWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player2Y))
                {
                    kbYWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player2X))
                {
                    kbXWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player2Start))
                {
                    kbStartWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player2Back))
                {
                    kbBackWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player2Up))
                {
                    kbUpWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player2Down))
                {
                    kbDownWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player2Left))
                {
                    kbLeftWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player2Right))
                {
                    kbRightWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player2LeftTrigger))
                {
                    kbLeftTriggerWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player2RightTrigger))
                {
                    kbRightTriggerWasReleased = true;
                }
                if (lvlState == Level.LevelState.Play)
                    UpdateEvents();
            }
            if (player == PlayerIndex.Three)
            {
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player3A))
                {
                    kbAWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player3B))
                {
                    kbBWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player3Y))
                {
                    kbYWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player3X))
                {
                    kbXWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player3Start))
                {
                    kbStartWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player3Back))
                {
                    kbBackWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player3Up))
                {
                    kbUpWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player3Down))
                {
                    kbDownWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player3Left))
                {
                    kbLeftWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player3Right))
                {
                    kbRightWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player3LeftTrigger))
                {
                    kbLeftTriggerWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player3RightTrigger))
                {
                    kbRightTriggerWasReleased = true;
                }
                if (lvlState == Level.LevelState.Play)
                    UpdateEvents();
            }
            if (player == PlayerIndex.Four)
            {
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player4A))
                {
                    kbAWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player4B))
                {
                    kbBWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player4Y))
                {
                    kbYWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player4X))
                {
                    kbXWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player4Start))
                {
                    kbStartWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player4Back))
                {
                    kbBackWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player4Up))
                {
                    kbUpWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player4Down))
                {
                    kbDownWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player4Left))
                {
                    kbLeftWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player4Right))
                {
                    kbRightWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player4LeftTrigger))
                {
                    kbLeftTriggerWasReleased = true;
                }
                if (keyState.IsKeyUp(DordeRaGame.Settings.Player4RightTrigger))
                {
                    kbRightTriggerWasReleased = true;
                }
                if (lvlState == Level.LevelState.Play)
                    UpdateEvents();
            }

            // Pad flags are left unchanged while the pad is disconnected. Triggers re-arm only at
            // exactly 0, even though any value above 0 counts as a press.
            if (state.IsConnected == true)
            {
                if (state.Buttons.A == ButtonState.Released)
                {
                    AWasReleased = true;
                }
                if (state.Buttons.B == ButtonState.Released)
                {
                    BWasReleased = true;
                }
                if (state.Buttons.Y == ButtonState.Released)
                {
                    YWasReleased = true;
                }
                if (state.Buttons.X == ButtonState.Released)
                {
                    XWasReleased = true;
                }
                if (state.Buttons.Start == ButtonState.Released)
                {
                    StartWasReleased = true;
                }
                if (state.Buttons.Back == ButtonState.Released)
                {
                    BackWasReleased = true;
                }
                if (state.DPad.Up == ButtonState.Released)
                {
                    UpWasReleased = true;
                }
                if (state.DPad.Down == ButtonState.Released)
                {
                    DownWasReleased = true;
                }
                if (state.DPad.Left == ButtonState.Released)
                {
                    LeftWasReleased = true;
                }
                if (state.DPad.Right == ButtonState.Released)
                {
                    RightWasReleased = true;
                }
                if (state.Triggers.Left == 0f)
                {
                    LeftTriggerWasReleased = true;
                }
                if (state.Triggers.Right == 0f)
                {
                    RightTriggerWasReleased = true;
                }
            }
        }

        /// <summary>
        /// Turns the D-pad, the Up and Down keys and the left stick into at most one callback per
        /// call. UpPressed, DownPressed and checkStick are read every time, even with no handler
        /// attached, so their presses are consumed and lastStick keeps tracking. When a ball-launch
        /// handler exists and any of them fired, the held color buttons choose between the two
        /// callbacks.
        /// </summary>
        private void UpdateEvents()
        {
            bool[] udPressed = new bool[2] { UpPressed, DownPressed };
            bool[] stickStatus = checkStick();
            // The envmod handler is reached only through this check, so with no ball-launch
            // handler attached it is never called.
            if (ballLaunchHandler != null)
            {
                if (udPressed[0] || udPressed[1] || stickStatus[0] || stickStatus[1])
                {
                    bool envmodPressed = false;
                    // Colors are added in a fixed order: Green, Red, Yellow, Blue, Orange. Holding
                    // several sends all of them in one array.
                    List<Enviromod.EnvModColor> colors = new List<Enviromod.EnvModColor>();
                    if (greenPressed())
                    {
                        colors.Add(Enviromod.EnvModColor.Green);
                        envmodPressed = true;
                    }
                    if (redPressed())
                    {
                        colors.Add(Enviromod.EnvModColor.Red);
                        envmodPressed = true;
                    }
                    if (yellowPressed())
                    {
                        colors.Add(Enviromod.EnvModColor.Yellow);
                        envmodPressed = true;
                    }
                    if (bluePressed())
                    {
                        colors.Add(Enviromod.EnvModColor.Blue);
                        envmodPressed = true;
                    }
                    if (orangePressed())
                    {
                        colors.Add(Enviromod.EnvModColor.Orange);
                        envmodPressed = true;
                    }
                    // The argument is true for an upward move: Up on the D-pad or keyboard, or a
                    // stick flick up or right. Pressing Up and Down in the same frame gives true.
                    // Example: a down flick with no color held calls the handler with false.
                    if (!envmodPressed)
                        ballLaunchHandler(udPressed[0] || stickStatus[0]);
                    else if (envmodHandler != null)
                        envmodHandler(colors.ToArray());
                }
            }
        }

        /// <summary>
        /// Adds with +=, so a handler added twice is called twice per event.
        /// </summary>
        public void AddEnvmodEventHandler(EnvmodEventHandler handler)
        {
            envmodHandler += handler;
        }

        /// <summary>
        /// Ball-launch handlers are chained the same way. UpdateEvents fires neither event until at
        /// least one is added.
        /// </summary>
        public void AddBallLaunchEventHandler(BallLaunchEventHandler handler)
        {
            ballLaunchHandler += handler;
        }

        /// <summary>
        /// Drops every subscriber of both events at once rather than removing a single handler.
        /// </summary>
        public void UnloadEventHandlers()
        {
            envmodHandler = null;
            ballLaunchHandler = null;
        }
    }
}
