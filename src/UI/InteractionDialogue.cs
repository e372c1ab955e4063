/*
 * Shows a dialogue bubble for one god and keeps it above that god on screen. Setup fills it from
 * the first interaction data. After that, LateUpdate refreshes it each frame from the god's own
 * data, and player-state OnInteractable events refresh it too. Text changes only for dialogue data
 * that differs from the cached data. The bubble destroys itself once the player is out of the
 * god's range or an interaction is under way.
 */
using NEON.Game;
using NEON.Game.Managers;
using NEON.Framework;
using NEON.UnityExtensions;
using TMPro;
using UnityEngine;

namespace NEON.UI
{
    public class InteractionDialogue : MonoBehaviour
    {
        public GameObject Button;
        public TMP_Text itemDesc;
        [EditorReadOnly] public Vector2 Offset;
        [EditorReadOnly] public GodActor god;

        private InteractionData intDataCache;

        private NEONPlayerState ps;
        private Vector2 screensize;

        private void Start()
        {
            ps = (NEONPlayerState) Global.PlayerState;
            ps.OnInteractable += updateUI;
            // Screen size is read once here, and LateUpdate scales positions by this stored value.
            screensize = new Vector2(Screen.width, Screen.height);
        }

        private void updateUI(IInteractable Data)
        {
            var ds = Data.GetInteractionData();
            // Data equal to the cache is skipped, and non-dialogue data leaves the bubble
            // unchanged.
            if (ds != intDataCache)
            {
                if (ds.isDialogue)
                {
                    itemDesc.text = ds.prompt;
                    Offset = ds.Offset;

                    Button.SetActive(ds.showButton);
                    intDataCache = ds;
                }
            }
        }


        private void OnDestroy()
        {
            // The player state is fetched again rather than reusing the one cached in Start.
            ps = Global.GetPlayerState<NEONPlayerState>();
            if (ps)
                if (ps.OnInteractable != null)
                    ps.OnInteractable -= updateUI;
        }

        public void Setup(InteractionData data)
        {
            Offset = data.Offset;
            itemDesc.text = data.prompt;

            Button.SetActive(data.showButton);
            intDataCache = data;
        }

        private void LateUpdate()
        {
            if (god.isPlayerInRange && !god.interacting)
            {
                updateUI(god);

                var rect = (RectTransform) transform;
                // Viewport coordinates (0 to 1) are divided by the canvas scale and multiplied by
                // the stored screen size; for example, viewport x 0.5 on a 1920-wide screen at
                // scale 1 gives 960.
                rect.anchoredPosition =
                    (Vector2) Camera.main.WorldToViewportPoint(god.transform.position + (Vector3) Offset) /
                    rect.lossyScale.x * screensize;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
