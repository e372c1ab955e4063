using UnityEngine;

public class MinionsManager : MonoBehaviour
{
	public NEON.Game.PlayerActor MyPlayer
	{
		get
		{
			return (NEON.Framework.Global.GameMode as NEON.Game.GameModes.BattleMode)?.Player;
		}
	}

	// Start is called before the first frame update
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// Outside battle mode the cast yields null, so nothing happens until a player exists.
		if (!MyPlayer)
		{
			return;
		}

		for (var node = MyPlayer.FollowingMinions.First; node != null; node = node.Next)
		{
			node.Value.DealFollow();
			node.Value.DealSpacing();
		}
	}
}
