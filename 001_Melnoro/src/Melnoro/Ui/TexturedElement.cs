/*
 * Holds a texture and a screen rect that one of three Setup overloads works out once, each
 * building a local rect and mapping it through the matrix with PosUI.MultiplyRect, so Draw only
 * calls GUI.DrawTexture.
 */
using UnityEngine;

namespace Melnoro.Ui
{
    public struct TexturedElement
    {
        public Texture tex;
        public Rect rect;

        public void Setup(Matrix4x4 m, Rect r, Texture tex)
        {
            rect = PosUI.MultiplyRect(m, r);
            this.tex = tex;
        }

        public void Setup(Matrix4x4 m, Vector2 center, Texture tex)
        {
            // Centered at the texture's own size: a 64x32 texture at (100,100) starts as
            // (68,84,64,32) before mapping.
            var r = new Rect(center.x - (tex.width / 2f), center.y - (tex.height / 2f), tex.width, tex.height);
            rect = PosUI.MultiplyRect(m, r);
            this.tex = tex;
        }

        public void Setup(Matrix4x4 m, Vector2 center, Vector2 size, Texture tex)
        {
            var r = new Rect(center.x - (size.x / 2f), center.y - (size.y / 2f), size.x, size.y);
            rect = PosUI.MultiplyRect(m, r);
            this.tex = tex;
        }

        public void Draw()
        {
            GUI.DrawTexture(rect, tex);
        }
    }
}
