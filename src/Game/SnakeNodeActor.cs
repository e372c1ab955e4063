namespace NEON.Game
{
    public class SnakeNodeActor : MonsterActor
    {
        public bool isInRoom;
        public bool isInRoomSign;
        public bool TeleportSign;
        public SnakeNodeActor NextNode;
        public SnakeNodeActor PrevNode;

        public bool isHeadNode()
        {
            throw new System.NotImplementedException("area E");
        }

        public bool isTailNode()
        {
            throw new System.NotImplementedException("area E");
        }

        public bool isSingleDog()
        {
            throw new System.NotImplementedException("area E");
        }

        public bool isSnakeBodyBefore()
        {
            throw new System.NotImplementedException("area E");
        }

        public void SetHeadSign(bool isHead)
        {
            throw new System.NotImplementedException("area E");
        }

        public void SetOutOfRoom()
        {
            throw new System.NotImplementedException("area E");
        }
    }
}
