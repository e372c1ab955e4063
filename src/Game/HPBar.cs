using UnityEngine;

namespace NEON.Game
{
    public class HPBar : MonoBehaviour
    {
        public HitPoints HP;

        // Update is called once per frame
        void Update()
        {
            // Height runs from 0 to 6 with the HP fraction. Example: 250/500 gives 3.
            transform.localScale = new Vector3(1.5f, 6 * HP.CurrentHp / HP.MaxHp, 0f);
        }
    }
}
