/*
 * Shows a floating text label that grows and fades in, then out, over twice its lifetime. An owner
 * must call Initialize first, then call update each frame and destroy the object once it returns
 * true.
 */
using UnityEngine;

public class BoardText : MonoBehaviour
{
    private TextMesh textMesh;
    private float lifetime;
    private float time;
    public void Initialize(string text, Vector3 pos)
    {
        textMesh = GetComponent<TextMesh>();
        textMesh.text = text;
        transform.position = pos;
        GetComponent<MeshRenderer>().sortingLayerName = "Cards";
        lifetime = text.Length / 50f;
        time = 0;
    }
    private float getSize(float t)
    {
        return t / (t + lifetime*10) + .4f;
    }
    private float getFade(float t)
    {
        // A parabola in time: alpha is 0 at t=0, peaks at 1 when t equals lifetime, and is back to
        // 0 at twice lifetime.
        return (-(t - lifetime) * (t - lifetime) / lifetime + lifetime) / lifetime;
    }
    public bool update() //returns destroy
    {
        time += Time.deltaTime;
        textMesh.characterSize = getSize(time);
        textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, getFade(time));
        if (time >= lifetime*2)
        {
            return true;
        }
        return false;
    }
    public void OnDestroy()
    {
        Destroy(GetComponent<TextMesh>());
        Destroy(GetComponent<MeshRenderer>());
    }
}
