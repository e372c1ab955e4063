/*
 * Shows the prompt for non-dialogue interactables near the player, with a key or gamepad button
 * graphic, placed above the interactable. Start waits for the player state and hides the prompt.
 * It then subscribes so that each OnInteractable carrying non-dialogue data reactivates the prompt
 * with that data's text, offset and button flag. Update picks the button image from the last used
 * controller type, and hides the prompt when nothing overlaps.
 */
using System.Collections;
using NEON.Game.Managers;
using NEON.Game.ScriptableAssets;
using NEON.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace NEON.UI
{
    public class InteractionPrompt : MonoBehaviour
    {
        public Image Button;
        public TMP_Text itemDesc;

        private Vector2 offset = Vector2.zero;

        private NEONPlayerState ps;
        private Vector2 screensize;

        private InputManager inputman;

        public I2.Loc.Localize ButtonLocalizer;

        private KeyNameGraphics KeyNameGraphics;
        private IEnumerator Start()
        {
            while (Global.PlayerState == null)
                yield return null;
            // The prompt stays hidden until an interactable with non-dialogue data reports through
            // OnInteractable.
            gameObject.SetActive(false);

            ps = (NEONPlayerState)Global.PlayerState;
            ps.OnInteractable += p =>
            {
                var ds = p.GetInteractionData();
                if (!ds.isDialogue)
                {
                    gameObject.SetActive(true);
                    itemDesc.text = ds.prompt;
                    offset = ds.Offset;
                    Button.enabled = ds.showButton;
                }
            };
            screensize = new Vector2(Screen.width, Screen.height);


            inputman = Global.GetService<InputManager>();
            KeyNameGraphics = Global.GetDataAsset<KeyNameGraphics>("KeyName");
        }



        private void Update()
        {
            // Update does nothing until Start has cached the player state.
            if (ps == null) return;
            var interactable = ps.CurrentOverlappingInteractable as Component;
            if (interactable != null)
            {
                if (inputman.lastInputControllerType == Rewired.ControllerType.Keyboard)
                {
                    ButtonLocalizer.enabled = false;
                    // For keyboard, the sprite comes from the KeyName data asset, indexed by the
                    // key code of the first keyboard mapping of Interact, with the localizer
                    // switched off.
                    Button.sprite = KeyNameGraphics.keyboardKeys[Rewired.ReInput.players.GetPlayer(0).controllers.maps.GetFirstElementMapWithAction(Rewired.ControllerType.Keyboard, "Interact", false).keyCode];
                    Button.SetNativeSize();
                }
                else if (inputman.lastInputControllerType == Rewired.ControllerType.Joystick)
                {
                    ButtonLocalizer.enabled = true;
                    // For joystick, the localized term is "Joystick/" followed by the element name
                    // of the first joystick mapping of Interact, so a button named A would give
                    // "Joystick/A".
                    ButtonLocalizer.SetTerm("Joystick/"+Rewired.ReInput.players.GetPlayer(0).controllers.maps.GetFirstElementMapWithAction(Rewired.ControllerType.Joystick, "Interact", false).elementIdentifierName);
                    Button.SetNativeSize();
                }

                var rect = (RectTransform) transform;
                // The offset is added in world space before projecting, and the same
                // viewport-to-anchor scaling as the dialogue bubble is then applied.
                rect.anchoredPosition = (Vector2) Camera.main.WorldToViewportPoint((Vector2) interactable.transform.position + offset) /
                                        rect.lossyScale.x * screensize;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
