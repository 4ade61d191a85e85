/*
 * One answer button for a color card's multiple-choice question. ColorCard instantiates it and
 * must call Initialize first, because every other member uses the references Initialize caches. A
 * click is forwarded to Control as "option" plus the option index. After the answer,
 * highlightAnswerMark tints the buttons that were not chosen, and showCheckOrX reveals the result
 * mark on the chosen one.
 */
using UnityEngine;
using UnityEngine.UI;


public class CardOption : MonoBehaviour, Wiggle
{
    [SerializeField] public Sprite[] cardBacks;

    [SerializeField] public Sprite check;
    [SerializeField] public Sprite x;

    private Image image;
    private GameObject CheckOrX;

    private Image CheckOrXImage;

    private Button button;

    private int optionNum;

    private static Color pressedTint = new Color(0.85f, 0.85f, 0.85f, 1f);

    private Control control;

    public void Initialize(string text, int optionNum, string myColor) {
        GetComponentInChildren<Text>().text = text;
        image = GetComponent<Image>();
        this.optionNum = optionNum;
        GetComponent<Button>().onClick.AddListener(onClicked);
        control = FindObjectOfType<Control>();
        button = GetComponent<Button>();
        // Requires a child named CheckOrX; it is centred on the button and stays hidden until
        // showCheckOrX.
        CheckOrX = this.transform.Find("CheckOrX").gameObject;
        CheckOrX.transform.position = this.transform.position;
        CheckOrXImage = CheckOrX.GetComponent<Image>();
        CheckOrXImage.enabled = false;
        // A color not listed here keeps the prefab's sprite; the listed colors index cardBacks,
        // which therefore needs at least six entries.
        switch (myColor)
        {
            case "blue":
                image.sprite = cardBacks[0];
                break;
            case "green":
                image.sprite = cardBacks[1];
                break;
            case "orange":
                image.sprite = cardBacks[2];
                break;
            case "pink":
                image.sprite = cardBacks[3];
                break;
            case "yellow":
                image.sprite = cardBacks[4];
                break;
            case "board":
                image.sprite = cardBacks[5];
                break;
        }

        // Buttons shrink with the camera below an orthographic size of 17: at 8.5 the ratio is 0.5
        // and the scale 0.025, while any size of 17 or more gives 0.05.
        float ratio = Mathf.Min(control.camera.orthographicSize, 17.0f) / (17.0f);
        this.GetComponent<RectTransform>().localScale = new Vector3(0.05f * ratio, 0.05f * ratio, 0.05f * ratio);
    }


    public void highlightAnswerMark() {
        ColorBlock colors = button.colors;
        colors.normalColor = pressedTint;
        colors.highlightedColor = pressedTint;
        colors.pressedColor = pressedTint;
        button.colors = colors;
    }

    public void showCheckOrX() {
        // Index 0 is the right answer, because ColorCard shuffles only the on-screen slots, so it
        // shows a check and every other index shows an X.
        if (optionNum == 0) {
            CheckOrXImage.sprite = check;
        } else {
            CheckOrXImage.sprite = x;
        }
        CheckOrXImage.enabled = true;
    }

    private void onClicked() {
        if (InputAllowed.inputAllowed()) {
            control.click("option" + optionNum.ToString());
        }
    }
    public void wiggle() {
        
    }
}
