/*
 * Owns the four character-select slots and the rules for changing them. Awake loads the saved Data
 * and copies it into playerData. Each change method edits one slot and then calls
 * changedPlayerData, which writes the slots back into DataContainer.data and refreshes every
 * SelectAPlayer. startGame saves and loads the game scene only when at least two slots are
 * playing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuControl : MonoBehaviour {

    public const int defaultDifficulty = 50;

    public SelectAPlayerData[] playerData;

    [SerializeField] public SelectAPlayer[] ButtonSets;

    [SerializeField] public Sprite[] characterSprites;

    /// <summary>
    /// Below 50 is easy, 50 to 79 is medium, 80 to 99 is hard, and 100 or more is insane.
    /// </summary>
    public static string GetDifficultyString(int diff) {
        if (diff < defaultDifficulty) return "easy";
        if (diff < 80) return "medium";
        if (diff < 100) return "hard";
        return "insane";
    }

    /// <summary>
    /// Cycles through the presets 50, 80, 100 and 0. For example, 65 becomes 80, and 100 wraps to
    /// 0, which GetDifficultyString reads as easy.
    /// </summary>
    public static int GetNextDifficulty(int diff) {
        if (diff < defaultDifficulty) return 50;
        if (diff < 80) return 80;
        if (diff < 100) return 100;
        return 0;
    }

    public int numberPlaying() {
        int num = 0;
        for (int i = 0; i < playerData.Length; i++) {
            if (playerData[i].isPlaying == IsPlaying.yes) num++;
        }
        return num;
    }

    /// <summary>
    /// Counts the playing slots up to and including slotNum, which gives a 1-based player number.
    /// For example, if slots 0 and 2 are playing, slot 2 gets 2. A slot that is not playing gets
    /// the count of the playing slots before it.
    /// </summary>
    public int getMyPlayerNum(int slotNum) {
        int num = 0;
        for (int i = 0; i <= slotNum; i++) {
            if (playerData[i].isPlaying == IsPlaying.yes) num++;
        }
        return num;
    }

    /// <summary>
    /// Only playing slots claim a character, so the leftover choice of a slot that is not playing
    /// never blocks anyone.
    /// </summary>
    public bool isCharacterTaken(CharacterChoices character) {
        for (int i = 0; i < playerData.Length; i++) {
            if (playerData[i].isPlaying == IsPlaying.yes) {
                if (playerData[i].character == character) return true;
            }
        }
        return false;
    }

    /// <summary>
    /// With includingThis, it keeps startingCharacter if that one is free, otherwise it scans
    /// upward from Mario (0 to 4). Without it, it steps forward from the next character and wraps
    /// modulo 5. For example, starting at Mario with Luigi and Peach taken, it checks 1 and 2, then
    /// returns Toad (3).
    /// </summary>
    public CharacterChoices getNextAvailableCharacter(CharacterChoices startingCharacter, bool includingThis) {
        int c = (int)startingCharacter;
        int startingValue = c;
        if (includingThis) {
            if (!isCharacterTaken(startingCharacter)) return startingCharacter;
            startingCharacter = CharacterChoices.Mario;
            c = (int)startingCharacter; startingValue = c;
        }
        
        while (true) {
            if (!includingThis) c = (c + 1)%5;
            CharacterChoices ch = (CharacterChoices)c;
            if (!isCharacterTaken(ch)) {
                break;
            }
            // Coming back round to the start means every other character is taken, so the slot
            // keeps the character it already has.
            if (!includingThis && c == startingValue) {
                return ch;
            }
            if (includingThis) c = (c + 1)%5;
        }
        return (CharacterChoices)c;
    }

    public void changedPlayerData() {
        //copy playerData into Data:
        DataContainer.data.setPlayerOptions(this);
        foreach (SelectAPlayer s in ButtonSets) {
            s.UpdateButtons();
        }
    }

    /// <summary>
    /// Rebuilds all four slots from DataContainer.data and casts each stored int back to its enum;
    /// each array needs at least four entries.
    /// </summary>
    public void setThisToData() {
        for (int i = 0; i < 4; i++) {
            playerData[i] = new SelectAPlayerData((IsPlaying)(DataContainer.data.isPlaying[i]),
            (CharacterChoices)(DataContainer.data.characterChoices[i]),
            (HumanOrCPU)(DataContainer.data.humanOrCPU[i]),
            DataContainer.data.difficulty[i]);
        }
        
    }

    /// <summary>
    /// The order matters here. playerData must exist before setThisToData fills it, and LoadGame
    /// must set DataContainer.data first. The UI refresh waits until Start, which runs after every
    /// Awake in the scene.
    /// </summary>
    void Awake() {
        playerData = new SelectAPlayerData[]{new SelectAPlayerData(), new SelectAPlayerData(), new SelectAPlayerData(), new SelectAPlayerData()};
        SaveSystem.LoadGame();
        setThisToData();
    }

    // Start is called before the first frame update
    void Start() {
        changedPlayerData();
    }

    public void changeIsPlaying(int playerNum) {
        // A joining slot keeps its current character if free, otherwise it takes the first free
        // one counting from Mario.
        if (playerData[playerNum].isPlaying == IsPlaying.no) {
            playerData[playerNum].character = getNextAvailableCharacter(playerData[playerNum].character, true);
            playerData[playerNum].isPlaying = IsPlaying.yes;
        } else {
            playerData[playerNum].isPlaying = IsPlaying.no;
        }
        
        changedPlayerData();
    }
    public void changeCharacter(int playerNum) {
        // Moves to the next free character; the slot keeps its own when all the others are taken.
        playerData[playerNum].character = getNextAvailableCharacter(playerData[playerNum].character, false);
        
        changedPlayerData();
    }
    public void changeHumanOrCPU(int playerNum) {
        if (playerData[playerNum].humanOrCPU == HumanOrCPU.human) {
            playerData[playerNum].humanOrCPU = HumanOrCPU.CPU;
        } else {
            playerData[playerNum].humanOrCPU = HumanOrCPU.human;
        }
        
        changedPlayerData();
    }
    public void changeDifficulty(int playerNum, int newDiff) {
        playerData[playerNum].difficulty = newDiff;
        
        changedPlayerData();
    }

    /// <summary>
    /// Slots that are not playing are reset to Mario, CPU and the default difficulty, so the saved
    /// Data holds fixed values for empty seats.
    /// </summary>
    public void startGame() {
        if (numberPlaying() >= 2) {
            for (int i = 0; i < 4; i++) {
                if (playerData[i].isPlaying == IsPlaying.no) {
                    playerData[i].character = CharacterChoices.Mario;
                    playerData[i].humanOrCPU = HumanOrCPU.CPU;
                    playerData[i].difficulty = defaultDifficulty;
                }
            }
            // This call must come before SaveGame, because it copies playerData into the Data
            // object that SaveGame writes.
            changedPlayerData();
            
            SaveSystem.SaveGame();
            SceneManager.LoadScene("InGame");
        }
    }

    public void Instructions() {
        SceneManager.LoadScene("Instructions");
    }

    public void Credits() {
        SceneManager.LoadScene("Credits");
    }
}
