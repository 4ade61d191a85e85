using UnityEngine;
using UnityEngine.UI;

public class TextBlink : MonoBehaviour
{
    private Text blink;

    // Start is called before the first frame update
    void Start()
    {
        blink = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        Color c = blink.color;
        // Alpha follows abs(sin), a full fade cycle every π/1.5 ≈ 2.1 seconds. fixedTime only
        // advances in fixed steps.
        c.a = Mathf.Abs(Mathf.Sin(Time.fixedTime*1.5f));
        blink.color = c;
    }
}
