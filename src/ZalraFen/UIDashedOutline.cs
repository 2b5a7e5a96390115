/*
 * A UI Graphic that draws a dashed outline as a ring of quads placed along a rounded rectangle
 * fitted to the RectTransform, optionally spinning. OnPopulateMesh computes the corners relative
 * to the pivot, builds the RoundedRect and keeps the VertexHelper, and BuildDots fills it with one
 * textured quad per dot aligned with the path. Rebuild reruns BuildDots into that stored helper
 * and uploads it into one reused mesh, so the rotation advanced by ShiftRotation shows on each
 * queued rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalraFen
{
    [ExecuteInEditMode]
    public class UIDashedOutline : Graphic
    {
        public Sprite sprite;
        public RoundedRect roundedRect { get; private set; }
        public VertexHelper vertHelper { get; private set; }

        [Header("Rect")]
        public float cornersRoundness = 0;
        public float rotationSpeed = 0;
        public float rotationShift { get; private set; }
        public bool rotationInCircumference;
        public bool useDotSpacing;

        [Header("Dot")]
        [Tooltip("X: width, Y: length")]
        public Vector2 dotSize = new Vector2(10, 20);
        [ConditionalVisibility("useDotSpacing", true), Tooltip("Spacing relative to dot length")]
        public float dotSpacing = 0.5f;
        [ConditionalVisibility("useDotSpacing", false)]
        public int dotCount = 20;

        private Mesh mesh;

        protected override void OnPopulateMesh(VertexHelper vh)
        {

            // Corners relative to the pivot: pivot (0.5,0.5) and a 200×100 rect give bl (-100,-50)
            // and ur (100,50).
            Vector2 bl = Vector2.zero - rectTransform.pivot;
            Vector2 ur = Vector2.one - rectTransform.pivot;

            bl.x *= rectTransform.rect.width;
            bl.y *= rectTransform.rect.height;
            ur.x *= rectTransform.rect.width;
            ur.y *= rectTransform.rect.height;

            this.vertHelper = vh;

            roundedRect = new RoundedRect(bl, ur, cornersRoundness);

            BuildDots();
        }

        private void BuildDots()
        {
            if (roundedRect == null)
            {
                return;
            }

            vertHelper.Clear();
            var texRect = sprite != null ? sprite.LocalTextureRect() : new Rect(0, 0, 1, 1);

            // Either the fixed dotCount or as many dots as fit the circumference at length plus
            // spacing: circumference 600, length 20 and spacing 0.5 give floor(600/30) = 20.
            int count = dotCount;
            if (useDotSpacing)
            {
                float maxDim = dotSize.y * (1.0f + dotSpacing);
                count = Mathf.FloorToInt(roundedRect.circumference / maxDim);
            }

            for (int i = 0; i < count; i++)
            {
                // Dots are evenly spread over the 0–1 path parameter, offset by the accumulated
                // rotation, which is passed on without wrapping.
                float t = (float)i / count + rotationShift;
                var pd = roundedRect.GetPoint(t, true);
                // off spans half the dot length along the path and perp half the width across it,
                // giving a quad centred on the path point.
                var off = pd.direction * (dotSize.y * 0.5f);
                var perp = (Vector2)(Quaternion.Euler(0, 0, 90) * pd.direction * (dotSize.x * 0.5f));

                UIVertex vert1 = UIVertex.simpleVert;
                vert1.color = color;
                vert1.position = pd.point - perp - off;
                // UVs span the sprite's rect within its texture, or the whole texture when there
                // is no sprite.
                vert1.uv0 = new Vector2(texRect.xMin, texRect.yMin);
                UIVertex vert2 = UIVertex.simpleVert;
                vert2.color = color;
                vert2.position = pd.point - perp + off;
                vert2.uv0 = new Vector2(texRect.xMin, texRect.yMax);
                UIVertex vert3 = UIVertex.simpleVert;
                vert3.color = color;
                vert3.position = pd.point + perp + off;
                vert3.uv0 = new Vector2(texRect.xMax, texRect.yMax);
                UIVertex vert4 = UIVertex.simpleVert;
                vert4.color = color;
                vert4.position = pd.point + perp - off;
                vert4.uv0 = new Vector2(texRect.xMax, texRect.yMin);

                vertHelper.AddUIVertexQuad(new UIVertex[] { vert1, vert2, vert3, vert4 });
            }
        }

        public override void Rebuild(CanvasUpdate update)
        {
            base.Rebuild(update);

            // The sprite's texture is rebound on every rebuild, and cleared when there is no
            // sprite.
            canvasRenderer.SetTexture(sprite != null ? sprite.texture : null);

            // vertHelper exists only after a first OnPopulateMesh.
            if (vertHelper != null)
            {
                BuildDots();
                // One mesh is kept and refilled, so rebuilds don't leak meshes.
                if (mesh == null) mesh = new Mesh();
                vertHelper.FillMesh(mesh);
                canvasRenderer.SetMesh(mesh);
            }
        }

        private void Update()
        {
            if (rotationSpeed != 0.0f)
            {
                ShiftRotation(Time.deltaTime, true);
            }
        }

        public void ShiftRotation(float deltaTime, bool andRequireRebuild)
        {
            float shift = deltaTime * rotationSpeed;
            // With rotationInCircumference, rotationSpeed is path length per second converted to a
            // fraction of the loop; otherwise it is loop fractions per second.
            if (rotationInCircumference && roundedRect != null) shift /= roundedRect.circumference;

            rotationShift += shift;

            if(andRequireRebuild)
            {
                // Queues a graphic rebuild so the next canvas update calls Rebuild with the new
                // shift.
                CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
            }
        }
    }
}
