/// <summary>
/// Holds one menu slot's choices. The parameterless constructor gives a human Mario slot that is
/// not playing, at the default difficulty; the other constructor sets all four fields.
/// </summary>
public class SelectAPlayerData {
    public IsPlaying isPlaying;
    public CharacterChoices character;
    public HumanOrCPU humanOrCPU;
    public int difficulty;

    public SelectAPlayerData() {
        isPlaying = IsPlaying.no;
        character = CharacterChoices.Mario;
        humanOrCPU = HumanOrCPU.human;
        difficulty = MenuControl.defaultDifficulty;
    }

    public SelectAPlayerData(IsPlaying i, CharacterChoices c, HumanOrCPU h, int d) {
        isPlaying = i;
        character = c;
        humanOrCPU = h;
        difficulty = d;
    }
}
