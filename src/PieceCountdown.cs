/*
 * Shows an integer on this object's TextMesh, drawn on the Cards sorting layer at order -100, and
 * hides it while the count is zero.
 */
using UnityEngine;

public class PieceCountdown : MonoBehaviour
{
    private TextMesh textMesh;
    private MeshRenderer meshRenderer;

    // Start is called before the first frame update
    void Start()
    {
        textMesh = GetComponent<TextMesh>();
        meshRenderer = GetComponent<MeshRenderer>();
        meshRenderer.sortingLayerName = "Cards";
        meshRenderer.sortingOrder = -100;
        // Starts hidden with a count of 0.
        SetCount(0);
    }

    public void SetCount(int count) {
        meshRenderer.enabled = count != 0;
        textMesh.text = count.ToString();
    }
}
