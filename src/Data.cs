/*
 * Holds one serializable snapshot of the four menu slots as parallel int arrays indexed by slot,
 * in a form JsonUtility can save. setPlayerOptions fills it from a MenuControl by casting each
 * slot's enum fields to their int values.
 */
using System;

[Serializable]
public class Data {
    public int[] isPlaying;             // 0 = yes, 1 = no
    public int[] characterChoices;      // 0 = Mario, 1 = Luigi, 2 = Peach, 3 = Toad, 4 = Scat
    public int[] humanOrCPU;            // 0 = Human, 1 = CPU
    public int[] difficulty;
    public int numberOfPlayers;

    public Data() {
        // Defaults to slots 0 to 2 with one isPlaying value and slot 3 with the other; slot 0 is
        // human and the rest are CPU.
        isPlaying = new int[]{0,0,0,1};
        characterChoices = new int[]{0,1,2,3};
        humanOrCPU = new int[]{0,1,1,1};            // 0 = Human, 1 = CPU
        // Each slot starts at 50, the same value as MenuControl.defaultDifficulty; numberOfPlayers
        // stays 0 until setPlayerOptions runs.
        difficulty = new int[]{50,50,50,50};
    }

    /// <summary>
    /// Reads indices 0 to 3 of menu.playerData, so that array needs at least four entries. Each
    /// array is replaced with a new one rather than refilled.
    /// </summary>
    public void setPlayerOptions(MenuControl menu) {
        isPlaying = new int[4];
        for (int i = 0; i < 4; i++) {
            isPlaying[i] = (int)menu.playerData[i].isPlaying;
        }
        characterChoices = new int[4];
        for (int i = 0; i < 4; i++) {
            characterChoices[i] = (int)menu.playerData[i].character;
        }
        humanOrCPU = new int[4];
        for (int i = 0; i < 4; i++) {
            humanOrCPU[i] = (int)menu.playerData[i].humanOrCPU;
        }
        difficulty = new int[4];
        for (int i = 0; i < 4; i++) {
            difficulty[i] = menu.playerData[i].difficulty;
        }
        numberOfPlayers = menu.numberPlaying();
    }
}
