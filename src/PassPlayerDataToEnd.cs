/// <summary>
/// Static holder for a PlayerData array that stays alive across scene loads.
/// </summary>
public class PassPlayerDataToEnd {
    public static PlayerData[] playerData;
}
