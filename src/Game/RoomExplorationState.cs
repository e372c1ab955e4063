/*
 * A room's exploration state; rooms start Hidden, becoming Explored once left.
 */
namespace NEON.Game
{
    public enum RoomExplorationState
    {
        Hidden,
        Revealed,
        Explored,
        Active,
        Selected,
        ShowIconOnly,
        ShowBgOnly
    }
}
