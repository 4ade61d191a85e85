/*
 * Drives one slot's row of menu controls. Awake finds the MenuControl and the buttons, texts and
 * slider under the four assigned objects, then wires each one to a MenuControl change method for
 * slotNum. MenuControl calls UpdateButtons after every change. That call redraws the texts and
 * shows or hides the rows. When the slot joins or changes character, it drops the character sprite
 * to a low start height, and Update then slides it up to rest.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelectAPlayer : MonoBehaviour {
    public MenuControl menuControl;
    [SerializeField] public int slotNum;
    [SerializeField] public GameObject IsPlayingObject;
    [SerializeField] public GameObject WhichCharacterObject;
    [SerializeField] public GameObject HumanOrCPUObject;
    [SerializeField] public GameObject DifficultyObject;

    private Text IsPlaying_Text;
    private Text WhichCharacter_Text;
    private Text HumanOrCPU_Text;
    private Text DifficultyPercentage_Text;
    private Text DifficultyName_Text;
    private Button IsPlaying_Button;
    private Button WhichCharacter_Button;
    private Button HumanOrCPU_Button;
    private Slider Difficulty_Slider;
    private Button Difficulty_Button;

    GameObject sprite;
    /// <summary>
    /// Update eases the sprite toward this local position. Start sets it, and UpdateButtons resets
    /// it on a join or a character change.
    /// </summary>
    Vector3 targetPosition;
    /// <summary>
    /// -1 means UpdateButtons has not run yet, so the first refresh records state without starting
    /// a slide.
    /// </summary>
    public IsPlaying isPlayingBefore = (IsPlaying)(-1);
    public CharacterChoices characterBefore = (CharacterChoices)(-1);

    void Awake() {
        // Requires a scene object named exactly MenuControl that carries that component.
        menuControl = GameObject.Find("MenuControl").GetComponent<MenuControl>();

        IsPlaying_Button = IsPlayingObject.GetComponentInChildren<Button>();
        WhichCharacter_Button = WhichCharacterObject.GetComponentInChildren<Button>();
        HumanOrCPU_Button = HumanOrCPUObject.GetComponentInChildren<Button>();
        Difficulty_Slider = DifficultyObject.GetComponentInChildren<Slider>();
        Difficulty_Button = DifficultyObject.GetComponentInChildren<Button>();

        IsPlaying_Text = IsPlaying_Button.GetComponentInChildren<Text>();
        WhichCharacter_Text = WhichCharacter_Button.GetComponentInChildren<Text>();
        HumanOrCPU_Text = HumanOrCPU_Button.GetComponentInChildren<Text>();
        DifficultyPercentage_Text = Difficulty_Slider.GetComponentInChildren<Text>();
        // Takes the first Text found under DifficultyObject in hierarchy order, so the name label
        // must come before the slider's percentage text.
        DifficultyName_Text = DifficultyObject.GetComponentInChildren<Text>();

        
        IsPlaying_Button.onClick.AddListener(changeIsPlaying);
        WhichCharacter_Button.onClick.AddListener(changeWhichCharacter);
        HumanOrCPU_Button.onClick.AddListener(changeHumanOrCPU);
        Difficulty_Slider.onValueChanged.AddListener(changeDifficulty);
        Difficulty_Button.onClick.AddListener(changeDifficultyButton);

        // Expects the path Mask/Sprite under WhichCharacterObject; UpdateButtons swaps this image
        // and Update moves it.
        sprite = WhichCharacterObject.transform.Find("Mask").transform.Find("Sprite").gameObject;
    }

    /// <summary>
    /// A slot that is not playing shows "+" and hides its character, type and difficulty rows; a
    /// playing slot shows "-" and shows them.
    /// </summary>
    public void UpdateButtons() {
        if (menuControl.playerData[slotNum].isPlaying == IsPlaying.yes) {
            IsPlaying_Text.text = "-";
            WhichCharacterObject.SetActive(true);
            HumanOrCPUObject.SetActive(true);
            DifficultyObject.SetActive(true);
        } else {
            IsPlaying_Text.text = "+";
            WhichCharacterObject.SetActive(false);
            HumanOrCPUObject.SetActive(false);
            DifficultyObject.SetActive(false);
        }

        // characterSprites is indexed by the character's enum value, so its order must follow
        // CharacterChoices.
        sprite.GetComponent<Image>().sprite = menuControl.characterSprites[(int)menuControl.playerData[slotNum].character];
        // For example, if slots 0 and 2 are playing, slot 2 shows "P2: " followed by the enum
        // name.
        WhichCharacter_Text.text = "P" + menuControl.getMyPlayerNum(slotNum) + ": " +
        menuControl.playerData[slotNum].character;
        HumanOrCPU_Text.text = menuControl.playerData[slotNum].humanOrCPU.ToString();
        
        // Only a playing CPU slot shows the difficulty row; a slot that is not playing keeps it
        // hidden from the branch above.
        if (menuControl.playerData[slotNum].isPlaying == IsPlaying.yes) {
            if (menuControl.playerData[slotNum].humanOrCPU == HumanOrCPU.human) {
                DifficultyObject.SetActive(false);
            } else {
                DifficultyObject.SetActive(true);
            }
        }
        DifficultyPercentage_Text.text = menuControl.playerData[slotNum].difficulty + "%";
        DifficultyName_Text.text = MenuControl.GetDifficultyString(menuControl.playerData[slotNum].difficulty);
        // Assigning Slider.value fires onValueChanged when the value differs, which re-enters
        // changeDifficulty with the same number. The nested refresh then finds an equal value and
        // goes no further.
        Difficulty_Slider.value = menuControl.playerData[slotNum].difficulty;

        // A slide happens only after an earlier refresh and only when the slot just joined or
        // switched character. The sprite jumps to its low start height, and Update raises it to
        // rest.
        if (menuControl.playerData[slotNum].isPlaying == IsPlaying.yes &&
            isPlayingBefore != (IsPlaying)(-1) && characterBefore != (CharacterChoices)(-1)) {
            if (isPlayingBefore != menuControl.playerData[slotNum].isPlaying ||
                characterBefore != menuControl.playerData[slotNum].character) {
                sprite.transform.localPosition = new Vector3(0f, getHeight(true), 0f);
                targetPosition = new Vector3(0f, getHeight(false), 0f);
            }
        }
        isPlayingBefore = menuControl.playerData[slotNum].isPlaying;
        characterBefore = menuControl.playerData[slotNum].character;
    }

    /// <summary>
    /// true returns the low start height for each character and false returns the resting height. A
    /// value outside the five cases returns 0 either way.
    /// </summary>
    float getHeight(bool starting) {
        if (starting) {
            switch (menuControl.playerData[slotNum].character) {
                case CharacterChoices.Mario:
                    return -97.325f;
                case CharacterChoices.Luigi:
                    return -96.4925f;
                case CharacterChoices.Peach:
                    return -95.53549f;
                case CharacterChoices.Toad:
                    return -96.176f;
                case CharacterChoices.Scat:
                    return -95.885f;
            }
        }
        switch (menuControl.playerData[slotNum].character) {
                case CharacterChoices.Mario:
                    return -20.786499f;
                case CharacterChoices.Luigi:
                    return -21.25f;
                case CharacterChoices.Peach:
                    return -21.55f;
                case CharacterChoices.Toad:
                    return -20.35f;
                case CharacterChoices.Scat:
                    return -21.055f;
            }
        return 0;
    }

    // Start is called before the first frame update
    void Start() {
        // Places the sprite at rest, with no slide on the first frame.
        targetPosition = new Vector3(0f, getHeight(false), 0f);
        sprite.transform.localPosition = new Vector3(0f, getHeight(false), 0f);
    }

    // Update is called once per frame
    void Update() {
        // Moves at 515 units per second. Mario's rise from -97.325 to about -20.786 covers about
        // 76.5 units, which takes about 0.15 s.
        sprite.transform.localPosition = Vector3.MoveTowards(sprite.transform.localPosition, targetPosition,
        (94f+421f)*Time.deltaTime);
    }

    void changeIsPlaying() {
        menuControl.changeIsPlaying(slotNum);
    }
    void changeWhichCharacter() {
        menuControl.changeCharacter(slotNum);
    }
    void changeHumanOrCPU() {
        menuControl.changeHumanOrCPU(slotNum);
    }
    void changeDifficulty(float newDiff) {
        // The slider reports a float, which is truncated here; for example, 72.9 becomes 72.
        menuControl.changeDifficulty(slotNum, (int)newDiff);
    }
    void changeDifficultyButton() {
        // Steps through the presets; for example, 50 becomes 80 and 100 becomes 0.
        menuControl.changeDifficulty(slotNum, MenuControl.GetNextDifficulty(menuControl.playerData[slotNum].difficulty));
    }
}
