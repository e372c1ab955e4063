/*
 * Which kind of input is active: none, character control or UI.
 */
namespace NEON.Game.Managers {
    public enum InputModes {
        None,
        Character,
        UI
    }
}
