using UnityEngine;

public class Clickable : MonoBehaviour
{
    private Control control;

    // Start is called before the first frame update
    void Start()
    {
        control = GameObject.Find("Control").GetComponent<Control>();
    }

    private void OnMouseUpAsButton()
    {
        // The object's name is the click identifier sent to Control.
        if (InputAllowed.inputAllowed())
        {
            control.click(this.name);
        }
    }
}
