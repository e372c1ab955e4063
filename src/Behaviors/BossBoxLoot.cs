/*
 * Spawns LootCount items, each of which becomes either loot from the LootManager or a shot from
 * the owner's first Launcher. Each item is flung with a random force whose horizontal sign
 * alternates from one item to the next. Without isSpawnInOrder, all items spawn inside OnStart and
 * the task succeeds at once. With it, a coroutine spawns one item per InOrderSpawnDelay and
 * reports Success after the last. The immediate path spawns loot at this task's transform, while
 * the delayed path spawns it at the player's position.
 */
using System.Collections;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.LootSystem;
using UnityEngine;

namespace NEON.Behaviors
{
   

    public class BossBoxLoot: Action
    {
        
       
        
        #region Member Variable(成员变量)
        
        /// <summary>
        /// Each item rolls Random.Range(0,10), giving 0 to 9. Rolls above this value spawn loot and
        /// the rest fire the launcher, so the default 5 gives loot on 6 to 9, four times in ten.
        /// </summary>
        public int AttackProbability =5;
        public float SpawnForceXmin = 300;
        public int SpawnForceXmax = 800;
        public float SpawnForceYmin = 500;
        public float SpawnForceYmax = 1500;
        public Loot Content;

      
        /// <summary>
        /// Number of items spawned each time the task starts; zero spawns nothing and still
        /// succeeds.
        /// </summary>
        public int LootCount = 3;
        public bool isSpawnInOrder;
        public float InOrderSpawnDelay = 0.1f;
        public bool RandomIndex = true;
        
        private TaskStatus status = TaskStatus.Running;

        private WaitForSeconds _InOrderSpawnDelay;
        private bool AllBombBefore = true;
        private bool AllCoinBefore = true;
        
        private int DirNum = 1;
        #endregion
   public override void OnStart() { 
       status = TaskStatus.Running;
       // The WaitForSeconds is built once per start and reused for every wait in the coroutine.
       if(isSpawnInOrder) _InOrderSpawnDelay = new WaitForSeconds(InOrderSpawnDelay);    
       
       // The starting side is random, and every item after the first flips it. Starting at 1,
       // three items get the signs +, -, +.
       DirNum = UnityEngine.Random.Range(0f, 1f) > 0.5f ? -1 : 1;
       
       if (!isSpawnInOrder)
       {
           for (var i = 0; i < LootCount; i++)
           {
              
               _SpawnALoot(i);
           }
           status = TaskStatus.Success;
       }
       else
       {
           StartCoroutine(_DelaySpawnALoot());
       }
       
        
    }

   public override TaskStatus OnUpdate()
   {
       return status;
   }

   private void _SpawnALoot(int SpawnIndex)
   {
       var player = ((BattleMode) Global.GameMode).Player;
       var LootOrBomb = UnityEngine.Random.Range(0,10);
       if (SpawnIndex>0)
       {
           // DirNum is a field, so the flip carries over from the previous item in this run.
           DirNum *= -1;
       }
       
        
       var forceDir = new Vector2(DirNum*UnityEngine.Random.Range(SpawnForceXmin,SpawnForceXmax),UnityEngine.Random.Range(SpawnForceYmin,SpawnForceYmax));
       
       // A loot item launched at Owner's parent with a short 0.05 s delay.
       if (LootOrBomb > AttackProbability)
       {
           Global.GetService<LootManager>().SpawnLoot((Content), transform.position, delay: 0.05f, parent: Owner.transform.parent,
               force: forceDir);

           AllCoinBefore = false;
       }
       else
       {
           var launchers = Owner.GetComponentsInChildren<Game.Launchers.Launcher>();
           // Only the first Launcher found under the owner is used; without one, the bomb roll
           // spawns nothing.
           var launcher = launchers.Length > 0 ? launchers[0] : null;
           if (launcher != null)
           {
               launcher.Attack(forceDir);
           }
           AllBombBefore = false;
       }
    }
   
   private IEnumerator _DelaySpawnALoot()
   {
       var player = ((BattleMode) Global.GameMode).Player;
       
       for (var i = 0; i < LootCount; i++)
       {
         
           var LootOrBomb = UnityEngine.Random.Range(0,10);

           if (i>0)
           {
               DirNum *= -1;
           }
       
          
           var forceDir = new Vector2(DirNum*UnityEngine.Random.Range(SpawnForceXmin,SpawnForceXmax),UnityEngine.Random.Range(SpawnForceYmin,SpawnForceYmax));
       
           if (LootOrBomb > AttackProbability)
           {
               Global.GetService<LootManager>().SpawnLoot((Content), player.transform.position, delay: 0.05f, parent: Owner.transform.parent,
                   force: forceDir);

               AllCoinBefore = false;
               
           }
           else
           {    
                
               var launchers = Owner.GetComponentsInChildren<Game.Launchers.Launcher>();
               var launcher = launchers.Length > 0 ? launchers[0] : null;
               if (launcher != null)
               {
                   launcher.Attack(forceDir);
               }
               else
               {
                   Debug.Log("这个ACTOR上不存在Launcher组件,无法发射!!");
               }

               AllBombBefore = false;
           }
           
           // The wait also follows the last item, so Success comes one delay after the final
           // spawn.
           yield return _InOrderSpawnDelay;
       }

       status = TaskStatus.Success;
       
    }
   
   
    
   
    }
}
