/*
 * Orders active players relative to a current player p0. GetSortedPlayerData stores p0, collects
 * every playing slot that has not reached the end, sorts them with Compare, and returns their
 * player numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class OtherPlayerDataComparer : MonoBehaviour, IComparer<PlayerData> {
    Control control;
    /// <summary>
    /// GetSortedPlayerData sets this field, and Compare reads it, so sorting is only valid inside
    /// that call.
    /// </summary>
    PlayerData p0 = null;

    // Start is called before the first frame update
    void Start() {
        control = FindObjectOfType<Control>();
    }
    
    public int Compare(PlayerData p1, PlayerData p2) {
        // which ever square is closer first
        int d1_0 = control.getDistanceToGoal(p1.boardPosition, p0.hasShine);
        int d2_0 = control.getDistanceToGoal(p2.boardPosition, p0.hasShine);

        if (d1_0 < d2_0) {
            return -1;
        }
        else if (d1_0 > d2_0) {
            return 1;
        }

        // same number of squares away

        // which square might be the problem (optimistic)
        int d1 = control.getDistanceToGoal(p1.boardPosition, p1.hasShine);
        // c is how many more squares p0 has to go than this player, both measured with this
        // player's shine state. A larger c sorts earlier; for example, c1 = 3 and c2 = 1 returns
        // -1.
        int c1 = control.getDistanceToGoal(p0.boardPosition, p1.hasShine) - d1;
        
        int d2 = control.getDistanceToGoal(p2.boardPosition, p2.hasShine);
        int c2 = control.getDistanceToGoal(p0.boardPosition, p2.hasShine) - d2;
        
        if (c1 < c2) {
            return 1;
        } else if (c1 > c2) {
            return -1;
        }

        // one is after the other
        if (c1 >= 0) {
            return control.Compare(p1, p2);
        } else {
            return -control.Compare(p1, p2);
        }
    }

    public List<int> GetSortedPlayerData(PlayerData currentPlayer) {
        p0 = currentPlayer;
        List<PlayerData> others = new List<PlayerData>();
        for (int i = 0; i < 4; i++) {
            if (control.playerData[i].isPlaying && !control.playerData[i].reachedEnd) {
                others.Add(control.playerData[i]);
            }
        }
        others.Sort(this);
        
        List<int> playerNums = new List<int>();
        foreach (PlayerData pd in others) {
            playerNums.Add(pd.playerNum);
        }
        return playerNums;
    }
}
