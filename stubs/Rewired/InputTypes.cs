// Stand-in for Rewired (input plug-in): event data and the enums the game names.
namespace Rewired
{
    public struct InputActionEventData
    {
        internal InputActionEventData(string actionName)
        {
            this.actionName = actionName;
        }

        public string actionName { get; }
    }

    public enum InputActionEventType
    {
        ButtonJustPressed,
        ButtonPressed,
        ButtonJustSinglePressed,
    }

    public enum UpdateLoopType
    {
        Update,
    }

    public enum ControllerType
    {
        Keyboard,
        Mouse,
        Joystick,
        Custom,
    }
}
