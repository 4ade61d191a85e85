/*
 * Shows a count such as "  x3" for the card named by its parent object, reading it from Control's
 * card piles and refreshing whenever those piles raise changedCards. The text is hidden at zero.
 * An object named "shuffle" skips all this setup and is driven only through SetCount.
 */
using UnityEngine;

public class DisplayCount : MonoBehaviour
{
    private Control control;
    private TextMesh textMesh;
    private MeshRenderer meshRenderer;
    
    void Start()
    {
        if (gameObject.name != "shuffle")
        {
            control = FindObjectOfType<Control>();
            textMesh = GetComponent<TextMesh>();
            meshRenderer = GetComponent<MeshRenderer>();

            // Draws on the parent sprite's sorting layer, 10 orders above it, so the text stays in
            // front of the card.
            meshRenderer.sortingLayerName = transform.parent.gameObject.GetComponent<SpriteRenderer>().sortingLayerName;
            meshRenderer.sortingOrder = transform.parent.gameObject.GetComponent<SpriteRenderer>().sortingOrder + 10;

            UpdateCount();
            control.cardPiles.changedCards.AddListener(UpdateCount);
        }
    }

    private void UpdateCount()
    {
        var count = control.cardPiles.peekACard(transform.parent.gameObject.name);
        meshRenderer.enabled = count != 0;
        textMesh.text = "  x"+count;
    }

    public void SetCount(int count){
        GetComponent<MeshRenderer>().enabled = count == 0 ? false: true;
        GetComponent<TextMesh>().text = "  x"+count;
    }
}
