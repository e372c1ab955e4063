/*
 * Shows a key count through the base syncer, but writes "99" into the text whenever SpecialCaseKey
 * is nonzero, before the base update runs.
 */
using NEON.Framework;

namespace NEON.UI
{
    public class KeyCountSyncer : PlayerStateValueSyncer
    {
        public PlayerStateInt SpecialCaseKey;
        
        protected override void Update()
        {
            if ((int) SpecialCaseKey != 0 && !txt.text.Equals("99"))
                txt.text = "99";
            
            base.Update();
        }
    }
}
