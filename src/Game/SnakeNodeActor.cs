namespace NEON.Game
{
    /// <summary>
    /// A node of a snake: PrevNode leads to the head, NextNode to the tail (null at the ends). The
    /// head is the node marked as head, or the one with nothing before it. isInRoom says whether
    /// the node is inside its room; isInRoomSign stays set once it has been inside.
    /// </summary>
    public class SnakeNodeActor : MonsterActor
    {
        public bool isInRoom;
        public bool isInRoomSign;
        public bool TeleportSign;
        public SnakeNodeActor NextNode;
        public SnakeNodeActor PrevNode;

        private bool headSign;
        private RoomMB room;

        protected override void Awake()
        {
            base.Awake();
            room = GetComponentInParent<RoomMB>();
        }

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            isInRoom = room && room.RoomEdge && room.RoomEdge.OverlapPoint(transform.position);
            if (isInRoom)
                isInRoomSign = true;
        }

        public bool isHeadNode()
        {
            return headSign || !PrevNode;
        }

        public bool isTailNode()
        {
            return !NextNode;
        }

        public bool isSingleDog()
        {
            return !PrevNode && !NextNode;
        }

        /// <summary>
        /// Whether a node of the body comes before this one.
        /// </summary>
        public bool isSnakeBodyBefore()
        {
            return PrevNode;
        }

        public void SetHeadSign(bool isHead)
        {
            headSign = isHead;
        }

        /// <summary>
        /// The node is put outside the room: it counts as not having been inside yet.
        /// </summary>
        public void SetOutOfRoom()
        {
            isInRoom = false;
            isInRoomSign = false;
        }
    }
}
