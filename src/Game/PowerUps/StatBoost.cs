/*
 * Power-up asset whose pickup writes a table of named float values into NEONPlayerState and
 * registers itself there. It also swaps player appearance parts: gun sprites by key, sprite sets
 * for head pieces, and spawned prefabs for the bag and two auras. Dropping it revokes the same
 * values and the registration, then lets the base power-up spawn the pickup. When StatBoostIsBomb
 * is set, each pickup object shown carries a pooled TimingBomb that is despawned on pickup.
 */
using System;
using Sirenix.OdinInspector;
using NEON.Framework;
using NEON.Game.GameModes;
using NEON.Game.Managers;
using NEON.Game.ScriptableAssets;
using UnityEngine;
using UnityEngine.Serialization;

namespace NEON.Game.PowerUps
{
    /// <summary>
    /// Concrete serializable string-to-float map; it is the table that ApplyAttrs and RevokeAttrs
    /// receive.
    /// </summary>
    [Serializable]
    public class PlayerStateStringFloat : Dict<string, float>
    {
        public PlayerStateStringFloat()
        {
            
        }
    }
    [CreateAssetMenu(menuName = "Talrilix/PowerUp/属性增强 StatBoost")]
    public class StatBoost : PowerUp
    {
        #region 改变外观
        /// <summary>
        /// Pool id used to spawn the bomb on pickups; being static, one value serves every
        /// StatBoost.
        /// </summary>
        [PooledPrefabID] public static int InvisibleBombID = 71;
        // 枪的外观
        [FoldoutGroup("改变外观")] public GunpartsSpriteMesh ChangeGunGraphics;

        // 皇冠
        [FoldoutGroup("改变外观")] public SpriteSet ChangeCrowns;

        // 角
        [FoldoutGroup("改变外观")] public SpriteSet ChangeHorns;

        // 眼镜外观
        [FoldoutGroup("改变外观")] public SpriteSet ChangeGogglesGraphics;

        // 头的外观
        [FoldoutGroup("改变外观")] [FormerlySerializedAs("ChangeHatGraphics")]
        public SpriteSet ChangeHatHairHelmetGraphics;

        // 大胡子
        [FoldoutGroup("改变外观")]
        public SpriteSet ChangeBeardsGraphics;

        // 脸的外观
        [FoldoutGroup("改变外观")] [FormerlySerializedAs("ChangeHeadGraphics")]
        public SpriteSet ChangeMaskGraphics;

        // 头发特效
        [FoldoutGroup("改变外观")] public GameObject ChangeHeadAura;

        // 身上特效
        [FoldoutGroup("改变外观")] public GameObject ChangeBodyAura;

        // 头盔
        [HideInInspector] public SpriteSet ChangeBagHelmetGraphics;

        // 头盔上的袋子
        [HideInInspector] public GameObject ChangeBagPrefab;
        #endregion

        #region 改变属性
        /// <summary>
        /// Applied as one table on pickup and revoked as one table on drop.
        /// </summary>
        [FoldoutGroup("改变属性")] public PlayerStateStringFloat values;
        #endregion
        /// <summary>
        /// Both casts throw if the global game mode or player state is not of the cast type.
        /// </summary>
        protected PoolsManager Pool => ((BattleMode)Global.GameMode).PoolsManager;
        protected NEONPlayerState ps => (NEONPlayerState)Global.PlayerState;
        
        public override bool CanInteract()
        {
            return true;
        }

        public override bool ManualInteraction()
        {
            return false;
        }

        public void ApplyGunGraphics()
        {
            var gameState = Global.PlayerState;
            // Each entry maps a gun part key to a sprite. A null sprite leaves that part as it is,
            // and each part given a sprite is also switched on.
            foreach (var item in ChangeGunGraphics)
                if (item.Value)
                {
                    var renderer = ((BattleMode) Global.GameMode).Player.Gun.WeaponSprites[item.Key];
                    renderer.sprite = item.Value;
                    renderer.gameObject.SetActive(true);
                }
        }

        public override GameObject GetPowerUpObject(Pickup pickup)
        {
            if (ps.StatBoostIsBomb)
            {
                // The bomb sits at the pickup's origin as its child, which is how PickItUp finds
                // it later with GetComponentInChildren.
                var td = Pool.Spawn<TimingBomb>(InvisibleBombID, 0,0,true);
                td.transform.parent = pickup.transform;
                td.transform.localPosition = Vector3.zero;
            }
            return base.GetPowerUpObject(pickup);
        }

        public override void PickItUp(Pickup p, Actor actor)
        {
            // Removes the attached bomb before the pickup logic runs; the null-conditional call
            // skips pickups without one.
            if (ps.StatBoostIsBomb)
                p.GetComponentInChildren<TimingBomb>()?.Despawn();
            // call base function, pickup needs to know its up
            base.PickItUp(p, actor);

            // change graphics
            ApplyGunGraphics();

            // set player state values
            ps.ApplyAttrs(values);
            // Registered right after the values are applied, and RevokePickup reverses both.
            ps.AddPowerUp(this);

            // Every sprite-set slot follows the same steps: enable the part, assign the data,
            // force a refresh. An unassigned slot keeps the player's current look.
            if (ChangeMaskGraphics)
            {
                player.MaskSpriteSet.gameObject.SetActive(true);
                player.MaskSpriteSet.data = ChangeMaskGraphics;
                player.MaskSpriteSet.ForceRefresh();
            }

            if (ChangeGogglesGraphics)
            {
                player.GoggleSpriteSet.gameObject.SetActive(true);
                player.GoggleSpriteSet.data = ChangeGogglesGraphics;
                player.GoggleSpriteSet.ForceRefresh();
            }

            if (ChangeHatHairHelmetGraphics)
            {
                player.HatHairHelmetSpriteSet.gameObject.SetActive(true);
                player.HatHairHelmetSpriteSet.data = ChangeHatHairHelmetGraphics;
                player.HatHairHelmetSpriteSet.ForceRefresh();
            }

            if (ChangeBeardsGraphics)
            {
                player.BeardSpriteSet.gameObject.SetActive(true);
                player.BeardSpriteSet.data = ChangeBeardsGraphics;
                player.BeardSpriteSet.ForceRefresh();
            }

            if (ChangeHorns)
            {
                player.HornSpriteSet.gameObject.SetActive(true);
                player.HornSpriteSet.data = ChangeHorns;
                player.HornSpriteSet.ForceRefresh();
            }

            if (ChangeCrowns)
            {
                player.CrownSpriteSet.gameObject.SetActive(true);
                player.CrownSpriteSet.data = ChangeCrowns;
                player.CrownSpriteSet.ForceRefresh();
            }

            if (ChangeBagHelmetGraphics)
            {
                player.BagHelmetSpriteSet.gameObject.SetActive(true);
                player.BagHelmetSpriteSet.data = ChangeBagHelmetGraphics;
                player.BagHelmetSpriteSet.ForceRefresh();
            }

            if (ChangeBagPrefab)
            {
                // A bag spawned earlier is destroyed first so only one stays attached; Destroy
                // takes effect at the end of the frame.
                if (player.BagPrefabSet != null)
                {
                    GameObject.Destroy(player.BagPrefabSet);
                    player.BagPrefabSet = null;
                }

                player.BagHelmetSpriteSet.gameObject.SetActive(true);
                player.BagPrefabSet = GameObject.Instantiate(ChangeBagPrefab,
                    player.BagHelmetSpriteSet.transform.position,
                    player.BagHelmetSpriteSet.transform.rotation);
                player.BagPrefabSet.transform.SetParent(player.BagHelmetSpriteSet.transform);
                // SetParent keeps the world scale by default, so local scale is reset to one
                // afterwards.
                player.BagPrefabSet.transform.localScale = Vector3.one;
            }

            if (ChangeHeadAura)
            {
                // The head and body auras use the same replace-then-spawn steps as the bag.
                if (player.HeadAuraSet != null)
                {
                    GameObject.Destroy(player.HeadAuraSet);
                    player.HeadAuraSet = null;
                }

                player.HeadAuraPart.SetActive(true);
                player.HeadAuraSet = GameObject.Instantiate(ChangeHeadAura, player.HeadAuraPart.transform.position,
                    player.HeadAuraPart.transform.rotation);
                player.HeadAuraSet.transform.SetParent(player.HeadAuraPart.transform);
                player.HeadAuraSet.transform.localScale = Vector3.one;
            }

            if (ChangeBodyAura)
            {
                if (player.BodyAuraSet != null)
                {
                    GameObject.Destroy(player.BodyAuraSet);
                    player.BodyAuraSet = null;
                }

                player.BodyAuraPart.SetActive(true);
                player.BodyAuraSet = GameObject.Instantiate(ChangeBodyAura, player.BodyAuraPart.transform.position,
                    player.BodyAuraPart.transform.rotation);
                player.BodyAuraSet.transform.SetParent(player.BodyAuraPart.transform);
                player.BodyAuraSet.transform.localScale = Vector3.one;
            }
        }

        public override Pickup RevokePickup(Vector3 pos, Transform parent)
        {
            var gameState = Global.PlayerState as NEONPlayerState;

            // Values and registration are undone before the base spawns the dropped pickup.
            gameState.RevokeAttrs(values);
            gameState.RemovePowerUp(this);

            // let the base spawns the dropped pickups
            return base.RevokePickup(pos, parent);
        }
    }
}
