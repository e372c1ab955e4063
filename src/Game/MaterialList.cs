/*
 * Editor-created asset that groups the colour-keyed prefabs, particles and rings for blue, green,
 * pink, yellow and purple. It also holds the sprite materials and the curve used for pickup
 * movement, so other code can read them all from one shared reference.
 */
using UnityEngine;

namespace NEON.Game
{
    [CreateAssetMenu(menuName = "Talrilix/Configs/MaterialList")]
    public class MaterialList : ScriptableObject
    {
        public GameObject BluePrefab;

        public Material defaultSprite;

        public GameObject GreenParticle;

        public GameObject GreenPrefab;
        public GameObject GreenRing;

        public AnimationCurve PickupMovement;

        public GameObject PinkParticle;

        public GameObject PinkPrefab;
        public GameObject PinkRing;

        public Material PixelSnapedBloomSprite;

        public Material SpriteAdditive;

        public GameObject YellowParticle;

        public GameObject YellowPrefab;

        public GameObject YellowRing;

        public GameObject PurplePrefab;
        public GameObject PurpleParticle;

        public GameObject PurpleRing;
    }
}
