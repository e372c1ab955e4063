/*
 * Sizes and colours a single room box with optional left and right connectors, and recomputes all
 * of it whenever the inspector values change. The box is 128 by 128 inside, with a 6-unit outline
 * plus a further 7 units on each side. DisplayDimensions scales the connector size from grid units
 * to pixels, and the colours are chosen by the exploration state field.
 */
using NEON.Game;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace NEON.UI
{
    /// <summary>
    /// Converts a size measured in WidthUnit and HeightUnit steps into pixels, with RawWidth and
    /// RawHeight pixels for each such block of steps.
    /// </summary>
    public struct DisplayDimensions
    {
        public float RawHeight;
        public float RawWidth;
        public float HeightUnit;
        public float WidthUnit;


        /// <summary>
        /// Example with the connector settings: (24,6) becomes (24/4*10, 6/6*20) = (60,20).
        /// </summary>
        public Vector2 CalculateSize(Vector2 InputSize)
        {
            return new Vector2(InputSize.x / WidthUnit * RawWidth, InputSize.y / HeightUnit * RawHeight);
        }
    }

    [SelectionBase]
    public class MapRoomDisplay : MonoBehaviour
    {
        private readonly DisplayDimensions connectorDisplayDimensions = new DisplayDimensions
        { RawHeight = 20, RawWidth = 10, HeightUnit = 6, WidthUnit = 4 };

        private readonly Vector2 ConnectorSize = new Vector2(24, 6);

        private readonly float InnerBorderSize = 6;

        private readonly Vector2 InnerSize = new Vector2(128, 128);

        public bool LeftConnector;
        public Image LeftConnectorImage;

        public bool RightConnector;
        public Image RightConnectorImage;

        public Image RoomBox;
        public RoomExplorationState state = RoomExplorationState.Hidden;

        /// <summary>
        /// Inner size plus both borders on each side: 128 + 6*2 + 7*2 = 154 on each axis.
        /// </summary>
        public Vector2 OuterSize => InnerSize + new Vector2(InnerBorderSize * 2 + 7 * 2, InnerBorderSize * 2 + 7 * 2);

        /// <summary>
        /// Looked up on each access, so it always uses the first Outline found under this object at
        /// that moment.
        /// </summary>
        private Outline boxOutline => GetComponentInChildren<Outline>();

        public float test;

        /// <summary>
        /// Insets the outlined child by 13 (6 + 7) on each side of the 154-square box, which leaves
        /// 128 for it, and sets the outline thickness to 6.
        /// </summary>
        private void ResetSize()
        {
            boxOutline.effectDistance = new Vector2(InnerBorderSize, InnerBorderSize);
            var outlintTrans = boxOutline.transform as RectTransform;
            var offset = InnerBorderSize + 7;
            Vector2 halfSize = new Vector2(offset, offset);
            outlintTrans.offsetMin = halfSize;
            outlintTrans.offsetMax = -halfSize;


            (transform as RectTransform).sizeDelta = OuterSize;

            LeftConnectorImage?.gameObject.SetActive(LeftConnector);
            RightConnectorImage?.gameObject.SetActive(RightConnector);

            var connectorDisplayActualSize = connectorDisplayDimensions.CalculateSize(ConnectorSize);
            if (LeftConnectorImage) LeftConnectorImage.rectTransform.sizeDelta = connectorDisplayActualSize;
            if (RightConnectorImage) RightConnectorImage.rectTransform.sizeDelta = connectorDisplayActualSize;

            // Hidden leaves the colours unchanged. Any state other than the five listed throws,
            // and because OnValidate calls this method, so does choosing such a state in the
            // inspector.
            switch (state)
            {
                case RoomExplorationState.Hidden:
                    break;
                case RoomExplorationState.Active:
                case RoomExplorationState.Selected:
                    RoomBox.color = new Color(.8f, .8f, .8f, 1);
                    boxOutline.effectColor = Color.white;
                    break;
                case RoomExplorationState.Explored:
                    RoomBox.color = new Color(.2f, .2f, .2f, 1);
                    boxOutline.effectColor = new Color(.6f, .6f, .6f, 1);
                    break;
                case RoomExplorationState.Revealed:
                    RoomBox.color = new Color(.08f, .08f, .08f, 1);
                    boxOutline.effectColor = new Color(.24f, .24f, .24f, 1);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Unity calls this in the editor when serialized values change or load, so the layout is
        /// recomputed there without entering play mode.
        /// </summary>
        private void OnValidate()
        {
            ResetSize();
        }

        private void Awake()
        {
        }
    }
}
