/*
 * Checks that game events reach both Unity Analytics and the Kochava tracker. The test boots the
 * battle scene and runs one frame, which sends a game-start event. It then sends three named
 * events and checks how each sink recorded them, and that each sink logged the game start.
 */
using UnityEngine.Analytics;
using Xunit;

namespace NEON.Tests
{
    /// <summary>
    /// Job A9: analytics events, sent to Unity Analytics and then to Kochava.
    /// </summary>
    public class TrackingTests : GameTest
    {
        [Fact]
        public void Events_go_to_analytics_then_kochava()
        {
            UnityEngine.Engine.Start("BootBattle");
            UnityEngine.Engine.Step();
            Tracking.SendEvent("Level Start", "2");
            Tracking.SendEvent("Player Hurt", "2");
            Tracking.SendEvent("Player Dead", "3");

            // "Level Start" becomes LevelStart and "Player Dead" becomes LevelFail, while "Player
            // Hurt" has no match and is sent as a Custom event carrying its data.
            Assert.Equal(new[] { "GameStart", "LevelStart 2", "Custom Player Hurt data=2", "LevelFail 3" }, AnalyticsEvent.Sent);
            Assert.Equal(new[] { "Game Start", "Level Start data=2", "Player Hurt data=2", "Player Dead data=3" }, Kochava.Tracker.Sent);
            AssertLogged("Analytics GameStart", "Kochava Game Start");
        }
    }
}
