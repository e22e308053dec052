/*
 * A full-screen UI overlay that covers its rect with four quads around a rectangular hole, leaving
 * the hole unpainted and letting raycasts pass through it. Update calls DoUpdate, which copies the
 * arrow's anchored position and size into center and size and marks the graphic dirty.
 * OnPopulateMesh then rebuilds the quads from those two values.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI层的mask脚本，可以将角色画作画布遮挡，露出下层的效果
/// 露出的部分由用户自己定义
/// 用raycast检测碰撞
/// </summary>
public class UIMaskFullScreen : MaskableGraphic, ICanvasRaycastFilter
{
    public enum ColorType
    { 
        All_dark = 0,
        Round_dark = 1,
    }

    public RectTransform arrow;
    public ColorType colortype = ColorType.Round_dark;
    public Vector2 center = Vector2.zero;
    public Vector2 size = new Vector2(100, 100);

    /// <summary>
    /// Returning false inside the arrow rect lets clicks pass through the hole to whatever is
    /// below; everywhere else, and everywhere while no arrow is set, this graphic takes the raycast.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return !arrow || !RectTransformUtility.RectangleContainsScreenPoint(arrow, sp, eventCamera);
    }

    public void DoUpdate()
    {
        // Comparing first means a mesh rebuild happens only on frames where the arrow has moved or
        // resized.
        if (arrow && (center != arrow.anchoredPosition || size != arrow.sizeDelta))
        {
            center = arrow.anchoredPosition;
            size = arrow.sizeDelta;
            SetAllDirty();
        }
    }

    protected override void OnPopulateMesh(VertexHelper vbo)
    {
        // basedrect holds this rect's left, bottom, right and top in local space, with the pivot
        // as origin; a 1920×1080 rect with pivot (0.5,0.5) gives (-960,-540,960,540).
        Vector4 basedrect = new Vector4(
            -rectTransform.pivot.x * rectTransform.rect.width,
            -rectTransform.pivot.y * rectTransform.rect.height,
            (1 - rectTransform.pivot.x) * rectTransform.rect.width,
            (1 - rectTransform.pivot.y) * rectTransform.rect.height);
        // focus is the hole as left, bottom, right and top around center; a size of 100×100 at
        // (0,0) gives (-50,-50,50,50).
        Vector4 focus = new Vector4(
            center.x - size.x / 2,
            center.y - size.y / 2,
            center.x + size.x * 0.5f,
            center.y + size.y * 0.5f);

        vbo.Clear();
        UIVertex vert = UIVertex.simpleVert;

        Color c = color;
        // In Round_dark the outer vertices of the left and right bands get zero alpha, so those
        // bands fade from the full colour beside the hole to clear at the rect edges; All_dark
        // keeps every vertex at the graphic colour.
        if (colortype == ColorType.Round_dark)
        {
            c.a = 0;
        }

        //左
        vert.position = new Vector2(basedrect.x, basedrect.y);
        // The left band covers the full height, with c on its outer edge and the full colour at
        // the hole's left edge, focus.x.
        vert.color = c;
        vbo.AddVert(vert);

        vert.position = new Vector2(basedrect.x, basedrect.w);
        vert.color = c;
        vbo.AddVert(vert);


        vert.position = new Vector2(focus.x, basedrect.w);
        vert.color = color;
        vbo.AddVert(vert);


        vert.position = new Vector2(focus.x, basedrect.y);
        vert.color = color;
        vbo.AddVert(vert);

        // Each band is two triangles over its four vertices, and indices advance by four per band,
        // so vertices must be added in exactly this order.
        vbo.AddTriangle(0, 1, 2);
        vbo.AddTriangle(2, 3, 0);


        //中上
        vert.position = new Vector2(focus.x, focus.w);
        // The top band spans only the hole's width, from the hole's top edge to the rect top, all
        // in the full colour.
        vert.color = color;
        vbo.AddVert(vert);

        vert.position = new Vector2(focus.x, basedrect.w);
        vert.color = color;
        vbo.AddVert(vert);

        vert.position = new Vector2(focus.z, basedrect.w);
        vert.color = color;
        vbo.AddVert(vert);

        vert.position = new Vector2(focus.z, focus.w);
        vert.color = color;
        vbo.AddVert(vert);

        vbo.AddTriangle(4, 5, 6);
        vbo.AddTriangle(6, 7, 4);



        //右
        vert.position = new Vector2(focus.z, basedrect.y);
        // The right band mirrors the left, with the full colour at the hole's right edge and c at
        // the rect's right edge.
        vert.color = color;
        vbo.AddVert(vert);

        vert.position = new Vector2(focus.z, basedrect.w);
        vert.color = color;
        vbo.AddVert(vert);

        vert.position = new Vector2(basedrect.z, basedrect.w);
        vert.color = c;
        vbo.AddVert(vert);

        vert.position = new Vector2(basedrect.z, basedrect.y);
        vert.color = c;
        vbo.AddVert(vert);
        vbo.AddTriangle(8, 9, 10);
        vbo.AddTriangle(10, 11, 8);

        //中下
        vert.position = new Vector2(focus.x, basedrect.y);
        // The bottom band fills the area under the hole from the rect bottom up to focus.y, which
        // completes the four bands and leaves only the focus rectangle empty.
        vert.color = color;
        vbo.AddVert(vert);

        vert.position = new Vector2(focus.x, focus.y);
        vert.color = color;
        vbo.AddVert(vert);


        vert.position = new Vector2(focus.z, focus.y);
        vert.color = color;
        vbo.AddVert(vert);


        vert.position = new Vector2(focus.z, basedrect.y);
        vert.color = color;
        vbo.AddVert(vert);
        vbo.AddTriangle(12, 13, 14);
        vbo.AddTriangle(14, 15, 12);
    }

    // Update is called once per frame
    private void Update ()
    {
        // Polling every frame keeps the hole in step with the arrow without needing any callback
        // from it.
        DoUpdate();
    }
}
