/*
 * Names gamepad inputs as bindable keys. Each thumbstick axis is split into a minimum entry and a
 * maximum entry, so each direction acts as its own key.
 */
namespace DordeRa
{
    public enum GamePadKeys
    {
        Start,
        Back,
        A,
        B,
        X,
        Y,
        Up,
        Down,
        Left,
        Right,
        LeftTrigger,
        RightTrigger,
        LeftShoulder,
        RightShoulder,
        ThumbstickLeftXMin,
        ThumbstickLeftXMax,
        ThumbstickLeftYMin,
        ThumbstickLeftYMax,
        ThumbstickRightXMin,
        ThumbstickRightXMax,
        ThumbstickRightYMin,
        ThumbstickRightYMax
    }

}
