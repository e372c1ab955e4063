/*
 * Melee attack variant whose own Attack does nothing; its effect is making the player drop coins.
 * OnStart subscribes PlayerLostCoin to the player's Hearts damage event, and OnEnd removes it, so
 * coins are lost only while the task is active. Each melee hit from a damage volume belonging to
 * this monster takes a random number of coins, capped by the player's balance. It spawns one loot
 * per coin at the player and lowers the stored Coin value.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using NEON.Game;
using NEON.Game.Elements;
using NEON.Framework;
using NEON.Game.LootSystem;
using NEON.Game.GameModes;

namespace NEON.Behaviors
{
    [TaskCategory("NEON/Attack")]
    public class StealAttack : MeleeAttack
    {
        public Loot Content;

        public float SpawnForceXmin = 300f;
        public int SpawnForceXmax = 800;
        public float SpawnForceYmin = 500f;
        public int SpawnForceYmax = 1500;
        public int LostCountMax = 3;
        public int LostCountMin = 1;

        private PlayerStateFloat PlayCoin = "Coin";

        private int LostDirNum = 1;

        private PlayerActor _player;
        private Hearts _PlayerHearts;

        protected override void Attack(int i = 0)
        {
        }

        public override void OnStart()
        {
            _player = (Global.GameMode as BattleMode).Player;
            _PlayerHearts = _player.GetComponent<Hearts>();
            _PlayerHearts.OnDamageEvent.AddListener(PlayerLostCoin);
            base.OnStart();
        }

        public override void OnEnd()
        {
            _PlayerHearts.OnDamageEvent.RemoveListener(PlayerLostCoin);
            base.OnEnd();
        }


        protected void PlayerLostCoin(float damage, Component instigator)
        {
            DamageVolume volume = instigator.GetComponent<DamageVolume>();
            if (volume == null)
            {
                return;
            }

            // monster comes from the base attack, so hits from other monsters' volumes are
            // ignored.
            if (instigator.GetComponentInParent<MonsterActor>() != monster)
            {
                return;
            }

            if (volume.damageType != DamageType.Melee)
            {
                return;
            }

            // The int Range excludes its top, hence the +1: with min 1 and max 3, the count is 1,
            // 2 or 3. A player holding 2 coins who rolls 3 loses 2, and a balance of 1.7 caps the
            // count at 1, leaving 0.7.
            int LostCount = Random.Range(LostCountMin, LostCountMax + 1);
            float NewPlayerCoin = PlayCoin;
            if (NewPlayerCoin < LostCount)
            {
                LostCount = (int)NewPlayerCoin;
            }
            NewPlayerCoin -= LostCount;

            //生成loot
            for (int i = 0; i < LostCount; i++)
            {
                _SpawnLostCoin(i);
            }

            PlayCoin.Set(NewPlayerCoin);
        }

        /// <summary>
        /// The first coin keeps the current sign and each later coin flips it. The sign carries
        /// over between hits, so three coins go +, -, + and the next hit starts at +.
        /// </summary>
        private void _SpawnLostCoin(int SpawnIndex)
        {
            if (SpawnIndex > 0)
            {
                LostDirNum *= -1;
            }

            // The float Range includes both ends, so by default x is 300 to 800 in magnitude and y
            // is 500 to 1500.
            Vector2 force = new Vector2(LostDirNum * Random.Range(SpawnForceXmin, SpawnForceXmax), Random.Range(SpawnForceYmin, SpawnForceYmax));
            Global.GetService<LootManager>().SpawnLoot(Content, _player.transform.position, 0.05f, transform.parent, force);
        }
    }
}
