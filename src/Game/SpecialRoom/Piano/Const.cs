/*
 * Sound event path for piano keys and the name of that event's parameter.
 */
namespace NEON.Game.SpecialRoom.Piano {
    public static class Const {
        public const string EVENT_STR = "event:/SFX/SpecialRoom/Piano/PianoKey";
        public const string EVENT_PARAM = "PianoKey";
    }
}
