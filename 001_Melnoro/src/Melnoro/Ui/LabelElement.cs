/*
 * Works out once where a GUI label lands on screen, so it can be drawn and hit-tested later. Setup
 * maps a local point through a matrix, sizes the rect from the style's unwrapped text width and
 * height, and shifts it by the centering flags or the style's alignment. Draw then only issues
 * GUI.Label with the stored values.
 */
using UnityEngine;

namespace Melnoro.Ui
{
    public struct LabelElement
    {
        public GUIContent textContent;
        public Rect rect;
        public Rect hitRect;
        public GUIStyle textStyle;

        public void Setup(Matrix4x4 m,
            float x,
            float y,
            GUIContent textContent,
            GUIStyle textStyle,
            bool xCentered = false,
            bool yCentered = false,
            Rect offset = default(Rect))
        {
            this.textContent = textContent;
            this.textStyle = textStyle;

            var minWidth = 0f;
            var maxWidth = 0f;
            // Height is measured at the widest, unwrapped width, so the rect holds the whole text
            // without wrapping; only the point goes through m, not this size.
            textStyle.CalcMinMaxWidth(textContent, out minWidth, out maxWidth);
            var height = textStyle.CalcHeight(textContent, maxWidth);
            var point = m.MultiplyPoint(new Vector3(x, y));

            if (xCentered)
            {
                // Example: point.x 100 with text 80 wide gives x 60 when centered, or 20 for a
                // right-aligned style.
                point.x = point.x - (maxWidth / 2f);
            }
            else if ((textStyle.alignment == TextAnchor.LowerRight) ||
                     (textStyle.alignment == TextAnchor.MiddleRight) ||
                     (textStyle.alignment == TextAnchor.UpperRight))
            {
                point.x -= maxWidth;
            }

            if (yCentered)
            {
                point.y = point.y - (height / 2f);
            }
            else if ((textStyle.alignment == TextAnchor.LowerLeft) ||
                     (textStyle.alignment == TextAnchor.LowerCenter) ||
                     (textStyle.alignment == TextAnchor.LowerRight))
            {
                point.y -= height;
            }

            rect = new Rect(point.x, point.y, maxWidth, height);
            // hitRect is rect grown by offset: x and y move it left and up, width and height add
            // size, so offset (5,5,10,10) pads 5 px on every side.
            hitRect = rect;
            hitRect.x -= offset.x;
            hitRect.y -= offset.y;
            hitRect.width += offset.width;
            hitRect.height += offset.height;
        }

        public void Draw()
        {
            GUI.Label(rect, textContent, textStyle);
        }
    }
}
