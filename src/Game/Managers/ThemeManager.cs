namespace NEON.Game.Managers
{
    /// <summary>
    /// Holds the current visual theme of the level.
    /// </summary>
    public class ThemeManager
    {
        public enum VisualTheme
        {
            Theme0,
            Theme1,
            Theme2,
            Theme3,
            Theme4,
            Theme5,
            Theme6,
            Theme7,
            Theme8,
            Theme9
        }

        public VisualTheme Theme { get; set; }
    }
}
