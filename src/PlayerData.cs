/*
 * Keeps one player's match state: board position, power-up flags, finish state, and the menu
 * choices copied in at construction.
 */
using UnityEngine;

public class PlayerData {

    public int playerNum;
    public int boardPosition;
    public bool hasShine;
    public bool isPlaying;
    public bool hasFireflowerPower;
    public bool vulnerableToFireflower;
    public bool currentlyFirePowered;
    public bool hitByFireYet;
    public int nextDiceMultiplier;

    public bool reachedEnd;
    public int place;
    public bool isMoving;

    public CharacterChoices character;
    public HumanOrCPU humanOrCPU;
    public int difficulty;

    /// <summary>
    /// A new player starts at position 0 with no shine, a dice multiplier of 1 and place -1.
    /// currentlyFirePowered and hitByFireYet keep their default false.
    /// </summary>
    public PlayerData(int playerNum, bool isPlaying, CharacterChoices character, HumanOrCPU humanOrCPU, int difficulty) {
        this.playerNum = playerNum;
        boardPosition = 0;
        hasShine = false;
        this.isPlaying = isPlaying;
        hasFireflowerPower = false;
        vulnerableToFireflower = true;
        nextDiceMultiplier = 1;

        reachedEnd = false;
        place = -1;
        isMoving = false;

        this.character = character;
        this.humanOrCPU = humanOrCPU;
        this.difficulty = difficulty;
    }

    // Start is called before the first frame update
    void Start() {}

    // Update is called once per frame
    void Update() {}

    /// <summary>
    /// Maps difficulty to a fraction; for example, 80 gives 0.8 and 100 gives 1.0.
    /// </summary>
    public float getChance() {
        return difficulty/100f;
    }
}
