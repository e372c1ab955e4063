/*
 * Action that drops loot from the owner into the player's current room. The type of Content picks
 * the path: power-ups and power-up lists go through LootManager.SpawnLoot, and chest loot goes
 * through SpawnChest with its chest types. Both paths first fire "_atk" on a child Animator if one
 * exists. Any other content spawns nothing, yet the task still succeeds.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game.LootSystem;
using NEON.Game.PowerUps;
using Random = UnityEngine.Random;
using NEON.Game;
using NEON.Game.GameModes;

namespace NEON.Behaviors
{
    [TaskCategory("NEON/Spawn")]
    public class SpawnLoot : Action
    {
        public Loot Content;


        protected TaskStatus status = TaskStatus.Running;

        
        protected Actor mon;

        public override void OnAwake()
        {
            base.OnAwake();

            mon = Owner.GetComponent<Actor>();
        }


        public override void OnStart()
        {
            PlayerActor player = (Global.GameMode as BattleMode).Player;

            // The horizontal push is 400 to 799 (the int Range excludes its top) in a random
            // direction, and the upward push is a fixed 1000. For example, a flip of 0.7 and a
            // roll of 600 give (-600, 1000).
            Vector2 force = new Vector2((Random.Range(0f,1f)>0.5f?-1:1)*Random.Range(400, 800), 1000);



            // Loot is parented to the player's room rather than to the owner.
            RoomMB room = player.CurrentRoom;
            switch (Content)
            {
                case PowerUpList _:
                case PowerUp _:
                    var animatorPU = transform.GetComponentInChildren<Animator>();
                    if (animatorPU)
                    {
                        animatorPU.SetTrigger("_atk");

                    }
                    Global.GetService<LootManager>().SpawnLoot(Content, transform.position, 0.05f, room.transform, force);
                    break;
                case ChestLoot chest:

                    var animatorCL = transform.GetComponentInChildren<Animator>();
                    if (animatorCL)
                    {
                        animatorCL.SetTrigger("_atk");

                    }
                    Global.GetService<LootManager>().SpawnChest(transform.position, chest.ChestTypes, room.transform, force);
                    break;

            }
            status = TaskStatus.Success;
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }
    }
}
