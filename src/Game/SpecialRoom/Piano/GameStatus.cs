/*
 * Result of a piano room step: none, correct, incorrect or finished.
 */
namespace NEON.Game.SpecialRoom.Piano {
    public enum GameStatus {
        None,
        Correct,
        Incorrect,
        Finish
    }
}
