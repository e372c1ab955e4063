/*
 * A service that holds delegate fields. Game code subscribes to these fields and invokes them to
 * announce state changes such as rooms, encounters, bomb selection, shooting and item pickup. It
 * stores the delegates and nothing else. Each field stays null until a handler is added, so
 * invoking one directly with no subscribers throws.
 */
using NEON.Game;
using NEON.Game.Level;
using NEON.Game.Managers;
using NEON.Game.ScriptableAssets;
using UnityEngine;
using UnityEngine.Events;
namespace NEON.Framework {
    /// <summary>
    /// Message bus between services, handles to CHANGES IN STATE of the game
    ///
    /// Bad practice to have updates in here. Only storage
    /// </summary>
    public class  EventHub: Service
    {
        public UnityAction<RoomMB> ForceRoomUIRefresh;
        /// <summary>
        /// Passes the boss encounter's monster actors together with its BossInfo.
        /// </summary>
        public UnityAction<MonsterActor[], BossInfo> OnEncounterBoss;
        public UnityAction OnEncounterEnemy;
        public UnityAction<Level> OnLevelFinishGeneration;
        public UnityAction<MinionActor> OnMinionLevelUp;
        public UnityAction OnMinionUpgradeFinished;
        public UnityAction<RoomMB> OnPlayerEntersBattleArea;
        public UnityAction<RoomMB> OnPlayerEntersRoom;
        public UnityAction<RoomMB> OnPlayerExitsRoom;
        public UnityAction OnRoomCleared;
        public UnityAction OnOpenShop;
        public UnityAction OnPortalActivated;
        public UnityAction<RoomMB> OnRoomRevealed;
        public UnityAction<GamePlay.Tag> OnSelectBomb;
        public UnityAction<bool> OnToggleMap;
        public UnityAction OpenBombSelect;
        public UnityAction<GamePlay.Tag> DealSelectBombUI;
        public UnityAction OnTransitionReLife;
        public UnityAction OnPlayerShooting;
        public UnityAction OnPlayerStopShooting;
        public UnityAction<Vector2> OnPlayerAiming;
        public UnityAction<Component> OnItemPickedUp;

    }
}
