/*
 * Passes global EventHub notifications on to UnityEvents set up in the inspector, for the room
 * that contains this object. Each boolean flag decides whether the matching hub event is
 * subscribed in OnEnable and removed in OnDisable. ShowIf hides the UnityEvent field of any
 * unchecked flag. Events that carry a RoomMB fire only when it is this object's room, while the
 * rest fire for any room. Start finds the room in the parent hierarchy.
 */
using System;
using NEON.Framework;
using NEON.Game;
using NEON.Game.Managers;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class RoomEvents : MonoBehaviour
{
	/// <summary>
	/// A concrete subclass lets Unity serialize and show a UnityEvent that takes a RoomMB argument.
	/// </summary>
	[Serializable]
	public class EventRoomMB : UnityEvent<RoomMB> { }

	[Serializable]
	public class EventComponent : UnityEvent<Component> { }

	/// <summary>
	/// The flags are read when the component is enabled and disabled. Change a flag only while
	/// disabled, or OnDisable will remove a different set of handlers than OnEnable added.
	/// </summary>
	[TabGroup("Events")]
	public bool EncounterEnemy;
	[TabGroup("Events")]
	public bool PlayerEntersBattleArea;
	[TabGroup("Events")]
	public bool PlayerEntersRoom;
	[TabGroup("Events")]
	public bool PlayerExitsRoom;
	[TabGroup("Events")]
	public bool RoomCleared;
	[TabGroup("Events")]
	public bool PortalActivated;
	[TabGroup("Events")]
	public bool PlayerShooting;
	[TabGroup("Events")]
	public bool PlayerStopShooting;

	[TabGroup("Events")]
	public bool ItemPickedUp;

	[TabGroup("EventsConfig")]
	[ShowIf("EncounterEnemy")] public UnityEvent OnEncounterEnemy = new UnityEvent();
	[TabGroup("EventsConfig")]
	[ShowIf("PlayerEntersBattleArea")] [SerializeField] public EventRoomMB OnPlayerEntersBattleArea = new EventRoomMB();
	[TabGroup("EventsConfig")]
	[ShowIf("PlayerEntersRoom")] [SerializeField] public EventRoomMB OnPlayerEntersRoom = new EventRoomMB();
	[TabGroup("EventsConfig")]
	[ShowIf("PlayerExitsRoom")] [SerializeField] public EventRoomMB OnPlayerExitsRoom = new EventRoomMB();
	[TabGroup("EventsConfig")]
	[ShowIf("RoomCleared")] public  UnityEvent OnRoomCleared = new UnityEvent();
	[TabGroup("EventsConfig")]
	[ShowIf("PortalActivated")] public UnityEvent OnPortalActivated = new UnityEvent();
	[TabGroup("EventsConfig")]
	[ShowIf("PlayerShooting")] public  UnityEvent OnPlayerShooting = new UnityEvent();
	[TabGroup("EventsConfig")]
	[ShowIf("PlayerStopShooting")] public  UnityEvent OnPlayerStopShooting = new UnityEvent();
	[TabGroup("EventsConfig")]
	[ShowIf("ItemPickedUp")] [SerializeField] public EventComponent OnItemPickedUp = new EventComponent();

	/// <summary>
	/// Filled in Start, which Unity runs after OnEnable. Until then it is null, so room-filtered
	/// handlers ignore any non-null room.
	/// </summary>
	protected RoomMB RoomMB;

	void OnEncounterEnemyEvent()
	{
		OnEncounterEnemy.Invoke();
	}

	void OnPlayerEntersBattleAreaEvent(RoomMB r)
	{
		// Events for other rooms are dropped here.
		if (r == this.RoomMB)
			OnPlayerEntersBattleArea.Invoke(r);
	}

	void OnPlayerEntersRoomEvent(RoomMB r)
	{
		if (r == this.RoomMB)
			OnPlayerEntersRoom.Invoke(r);
	}

	void OnPlayerExitsRoomEvent(RoomMB r)
	{
		if (r == this.RoomMB)
			OnPlayerExitsRoom.Invoke(r);
	}

	void OnRoomClearedEvent()
	{
		OnRoomCleared.Invoke();
	}

	void OnPortalActivatedEvent()
	{
		OnPortalActivated.Invoke();
	}

	void OnPlayerShootingEvent()
	{
		OnPlayerShooting.Invoke();
	}

	void OnPlayerStopShootingEvent()
	{
		OnPlayerStopShooting.Invoke();
	}

	void OnItemPickedUpEvent(Component com)
	{
		OnItemPickedUp.Invoke(com);
	}

	void Start()
	{
		RoomMB = GetComponentInParent<RoomMB>();
		// Without a room, the component still subscribes, but room-filtered events never match a
		// non-null room.
		if (!RoomMB)
		{
			Debug.LogError($"需要把 RoomEvent 放置在房间内！");
		}
	}

	void OnEnable()
	{
		// Handlers are added once per enable. Pairing them with the removals in OnDisable keeps
		// each subscription single across disable and enable cycles.
		var eventHub = Global.GetService<EventHub>();

		if (EncounterEnemy)
		{
			eventHub.OnEncounterEnemy += OnEncounterEnemyEvent;
		}

		if (PlayerEntersBattleArea)
		{
			eventHub.OnPlayerEntersBattleArea += OnPlayerEntersBattleAreaEvent;
		}
		if (PlayerEntersRoom)
		{
			eventHub.OnPlayerEntersRoom += OnPlayerEntersRoomEvent;
		}
		if (PlayerExitsRoom)
		{
			eventHub.OnPlayerExitsRoom += OnPlayerExitsRoomEvent;
		}
		if (RoomCleared)
		{
			eventHub.OnRoomCleared += OnRoomClearedEvent;
		}
		if (PortalActivated)
		{
			eventHub.OnPortalActivated += OnPortalActivatedEvent;
		}
		if (PlayerShooting)
		{
			eventHub.OnPlayerShooting += OnPlayerShootingEvent;
		}
		if (PlayerStopShooting)
		{
			eventHub.OnPlayerStopShooting += OnPlayerStopShootingEvent;
		}
		if (ItemPickedUp)
		{
			eventHub.OnItemPickedUp += OnItemPickedUpEvent;
		}
	}

	void OnDisable()
	{
		// Mirrors OnEnable flag by flag. Removing a handler that was never added leaves the
		// delegate unchanged.
		var eventHub = Global.GetService<EventHub>();
		if (EncounterEnemy)
		{
			eventHub.OnEncounterEnemy -= OnEncounterEnemyEvent;
		}

		if (PlayerEntersBattleArea)
		{
			eventHub.OnPlayerEntersBattleArea -= OnPlayerEntersBattleAreaEvent;
		}
		if (PlayerEntersRoom)
		{
			eventHub.OnPlayerEntersRoom -= OnPlayerEntersRoomEvent;

		}
		if (PlayerExitsRoom)
		{
			eventHub.OnPlayerExitsRoom -= OnPlayerExitsRoomEvent;
		}
		if (RoomCleared)
		{
			eventHub.OnRoomCleared -= OnRoomClearedEvent;
		}
		if (PortalActivated)
		{
			eventHub.OnPortalActivated -= OnPortalActivatedEvent;
		}
		if (PlayerShooting)
		{
			eventHub.OnPlayerShooting -= OnPlayerShootingEvent;
		}
		if (PlayerStopShooting)
		{
			eventHub.OnPlayerStopShooting -= OnPlayerStopShootingEvent;
		}
		if (ItemPickedUp)
		{
			eventHub.OnItemPickedUp -= OnItemPickedUpEvent;
		}
	}

	void OnDrawGizmos()
	{
		// Draws the "event.png" gizmo icon at this object so it can be found in the scene view.
		Gizmos.DrawIcon(transform.position, "event.png");
	}
}
