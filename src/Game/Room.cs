using System;
using System.Collections.Generic;
using UnityEngine;

namespace NEON.Game
{
	[Serializable]
	public class Room
	{
		public List<Vector2Int> GridLocation = new List<Vector2Int>();
		public int Distance;
		[SerializeField]
		public GameObject RoomObject;

		public NEON.Framework.GamePlay.Tag RoomTag;
		public RoomTypes RoomType;

		/// <summary>
		/// RoomType is set before SetGridLocation because the number of cells depends on it.
		/// </summary>
		public Room(RoomTypes roomType, Vector2Int gridLocation, int distance)
		{
			RoomType = roomType;
			SetGridLocation(gridLocation);
			Distance = distance;
		}

		public bool isAt(Vector2Int gridLocation) => GridLocation.Contains(gridLocation);

		public void SetGridLocation(Vector2Int gridLocation)
		{
			GridLocation.Clear();
			GridLocation.Add(gridLocation);
			// A Normal2x1 room takes two cells, the given one and the one above. For example, (2,3) also
			// takes (2,4).
			if (RoomType == RoomTypes.Normal2x1)
			{
				GridLocation.Add(gridLocation + Vector2Int.up);
			}
		}
	}
}
