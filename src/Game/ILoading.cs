/*
 * Contract for anything that reports whether its loading has finished.
 */
namespace NEON.Game {
    public interface ILoading {
        bool isDone { get; set; }
    }
}
