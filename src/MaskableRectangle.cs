/*
 * Draws one green quad from four stored corner points as a mask-aware UI graphic. Initialize
 * stores the corners, and OnPopulateMesh rebuilds the mesh from them whenever the graphic redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskableRectangle : MaskableGraphic {
    public Vector3 corner1;
    public Vector3 corner2;
    public Vector3 corner3;
    public Vector3 corner4 = new Vector3(0f, 0f);

    public void Initialize(Vector3 corner1, Vector3 corner2, Vector3 corner3, Vector3 corner4) {
        this.corner1 = corner1;
        this.corner2 = corner2;
        this.corner3 = corner3;
        this.corner4 = corner4;
    }

    protected override void OnPopulateMesh(VertexHelper vh) {
        vh.Clear();
        // The vertices go in the order 1, 2, 4, 3, so the outline runs corner1, corner2, corner4,
        // corner3, and corner4 is the corner opposite corner1.
        vh.AddUIVertexQuad(new[]{
            new UIVertex{position = corner1, color = Color.green},
            new UIVertex{position = corner2, color = Color.green},
            new UIVertex{position = corner4, color = Color.green},
            new UIVertex{position = corner3, color = Color.green}
        });
    }
}
