/*
 * A melee attack that, once its Attack step fires, pulls the player, pickups and active pooled
 * bombs toward a point near the owner on every physics step. OnStart caches the player and creates
 * the two rigidbody lists. Each OnFixedUpdate then rescans the player's current room and the pool
 * so that newly spawned items join in, and applies the pull. Pickups are moved directly with
 * MovePosition, while the player and bombs are pushed with forces. OnEnd and OnConditionalAbort
 * clear the start flag, and OnEnd also ends the loop animation and clears the player's attraction
 * flag.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Framework;
using NEON.Game;
using NEON.Game.GameModes;
using NEON.Game.Launchers;
using UnityEngine;
using UnityEngine.Serialization;


namespace NEON.Behaviors
{
    public class BlackholeAttack : MeleeAttack
    {
        /// <summary>
        /// Pickups move this many units per second. Bombs receive addBombattractiveforce as a force.
        /// </summary>
        public float attractiveItemRate = 5f;
        /// <summary>
        /// Force applied to the player on each physics step while the player is on the ground; the
        /// two fields below replace it when the player is airborne or flying.
        /// </summary>
        public float attractivePlayerforce =150f;
        public float attractivePlayerforceOnAir = 15f;
        public float attractiveFlyPlayerforce = 60f;
        public float addBombattractiveforce = 100f;

        /// <summary>
        /// Copied to the player in OnStart as its speed reduction while it is being pulled.
        /// </summary>
        public float LimitPlayerSpeedInAttack;

        /// <summary>
        /// Set by Attack and checked in OnFixedUpdate, so nothing is pulled before the attack step
        /// has run.
        /// </summary>
        public bool isBlackHoleStart;
        
        /// <summary>
        /// Added to the owner's position to give the point that everything is pulled toward.
        /// </summary>
        public Vector2 BlockHoleCenterOffset =  Vector2.zero;
           
        private PlayerActor _player;
        private Pickup[] CoinList;
        private List<Bomb> BombList;

        private List<Rigidbody2D> attractiveItemRigidbodyList;
        private List<Rigidbody2D> addBombRigidbodyList;
        
        /// <summary>
        /// Player state read by name; any value above zero selects the fly force.
        /// </summary>
        PlayerStateInt isPlayerFly = "isFly";
        

        /// <summary>
        /// Optional task that Attack starts with this task's Owner, so its loot comes out at the
        /// moment the pull begins.
        /// </summary>
        public Task BossBoxLoot;

        protected override void Attack(int i = 0)
        {
            isBlackHoleStart = true;
            if (BossBoxLoot != null)
            {
                BossBoxLoot.Owner = Owner;
                BossBoxLoot.OnStart();
            }
        }

        /// <summary>
        /// Adds the rigidbodies of pickups in the room and of active pooled bombs, skipping any
        /// already listed, so repeated calls never add duplicates. Entries are never removed, so
        /// destroyed items remain as null slots that attractive checks for.
        /// </summary>
        void RefreshattractiveItemRigidbodyList()
        {
            var room = _player.CurrentRoom;

            CoinList = room.GetComponentsInChildren<Pickup>();
            if (CoinList != null && CoinList.Length != 0)
            {
                foreach (var t in CoinList)
                {
                    if (!attractiveItemRigidbodyList.Contains(t.GetComponent<Rigidbody2D>()))
                    {
                        attractiveItemRigidbodyList.Add(t.GetComponent<Rigidbody2D>());
                    }
                }
            }
            var bombs = Global.GetService<PoolsManager>().GetComponentsInChildren<Bomb>();
            for (var i = 0; i < bombs.Length; i++)
            {
                
                // Inactive pooled bombs are left out, and so is any bomb already present in either
                // list.
                if (bombs[i].gameObject.activeSelf && !attractiveItemRigidbodyList.Contains(bombs[i].GetComponent<Rigidbody2D>())&& !addBombRigidbodyList.Contains(bombs[i].GetComponent<Rigidbody2D>()))
                {
                    addBombRigidbodyList.Add(bombs[i].GetComponent<Rigidbody2D>());
                }
            }
           
        }

        
        public override void OnStart()
        {
            base.OnStart();
            // Caches the player here; OnFixedUpdate and OnEnd use it, so OnStart must run before
            // them.
            _player = ((BattleMode) Global.GameMode).Player;
            var room = _player.CurrentRoom;

            _player.SpeedDownWhenBlackHoleAttractive = LimitPlayerSpeedInAttack;
            CoinList = room.GetComponentsInChildren<Pickup>();
            // The lists are rebuilt on every start, so items from an earlier run are dropped.
            attractiveItemRigidbodyList = new List<Rigidbody2D>();
            addBombRigidbodyList= new List<Rigidbody2D>();
            RefreshattractiveItemRigidbodyList();

        }

        public override void OnFixedUpdate()
        {
            if (isBlackHoleStart)
            {
                RefreshattractiveItemRigidbodyList();
                attractive();

                // Set again on every pulling step; OnEnd resets it.
                _player.isBlackHoleAttractive = true;
            }
        }

        public override TaskStatus OnUpdate()
        {
            return status;
        }

        public override void OnEnd()
        {
            Debug.Log("StopBlackHole");
            isBlackHoleStart = false;
            anim.SetTrigger("_loopOver");
            _player.isBlackHoleAttractive = false;
            base.OnEnd();
            
        }

        public override void OnConditionalAbort()
        {
            isBlackHoleStart = false;
            base.OnConditionalAbort();
            
        }

        private void attractive()
        {
            // All pull directions are normalized toward this point. At the center itself the
            // direction is zero, so nothing is pushed.
            var centerpos = (Vector2) Owner.transform.position + BlockHoleCenterOffset;

            var playerMoveDir = (centerpos - (Vector2) _player.transform.position).normalized;
            
            Vector2 playerMoveTargetPos = (Vector2) _player.transform.position +
                                          playerMoveDir * Time.fixedDeltaTime * attractivePlayerforce;

            // The flying state takes priority over the ground check.
            if (isPlayerFly > 0)
            {
                _player.GetOrAddComponent<Rigidbody2D>().AddForce(playerMoveDir *attractiveFlyPlayerforce);
            }
            else
            {
                // With the defaults, a grounded player gets a force of 150 toward the center and
                // an airborne player gets 15.
                _player.GetOrAddComponent<Rigidbody2D>().AddForce(playerMoveDir *
                                                                  (_player.isOnGround
                                                                      ? attractivePlayerforce
                                                                      : attractivePlayerforceOnAir));
            }
            

            // When neither a pickup nor a bomb is listed, this step returns.
            if (attractiveItemRigidbodyList.Count <= 0 && addBombRigidbodyList.Count <= 0)
            {
                return;
            }

            // Pickups move a fixed distance per step that does not depend on range. With
            // attractiveItemRate 5 and a fixed step of 0.02 s, each moves 0.1 units toward the
            // center.
            for (var i = 0; i < attractiveItemRigidbodyList.Count; i++)
            {
                if (attractiveItemRigidbodyList[i] != null)
                {
                    var relativePos = centerpos - (Vector2) attractiveItemRigidbodyList[i].transform.position;
                    var moveDir = relativePos.normalized;

                    var moveTargetPos = (Vector2) attractiveItemRigidbodyList[i].transform.position +
                                        moveDir * Time.fixedDeltaTime * attractiveItemRate;

            
                    attractiveItemRigidbodyList[i].MovePosition(moveTargetPos);
                }
            }

            if (addBombRigidbodyList.Count > 0)
            {
                for (var i = 0; i < addBombRigidbodyList.Count; i++)
                {
                    // Unity's bool conversion skips bombs that have been destroyed since they were
                    // listed.
                    if (addBombRigidbodyList[i])
                    {
                        var relativePos =centerpos - (Vector2)addBombRigidbodyList[i].transform.position;
                        
                        var moveDir = relativePos.normalized;

                        // A constant force of addBombattractiveforce along the direction to the
                        // center, not scaled by distance.
                        addBombRigidbodyList[i].AddForce(moveDir * addBombattractiveforce);
                    }
                }
            }
            
        }
    }
}
