using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//checks who needs to keep up next if someone is moving
public class Binds : IComparer<int>
{
    public List<List<int>> bindList;
    public Control control;
    public Binds() {
        bindList = new List<List<int>>();
    }
    public void AddBind(List<int> newBind) {
        // The list is copied, so later changes to the caller's list don't change the bind.
        bindList.Add(new List<int>(newBind));
    }
    public void RemovePlayer(int playerNum) {
        for (int i = bindList.Count - 1; i >= 0; i--) {
            bindList[i].Remove(playerNum); 
            // A bind with one or no players left orders nothing, so it is dropped.
            if (bindList[i].Count <= 1) {
                bindList.RemoveAt(i);
            }
        }
    }
    public void EnforceBind(List<int> occupencyList) {
        // Players who have stopped moving are released from binds before sorting.
        foreach (PlayerData player in control.playerData) {
            if (player.isPlaying && !player.isMoving) {
                RemovePlayer(player.playerNum);
            }
        }
        occupencyList.Sort(this);
    }
    /// <summary>
    /// Within the first bind holding both players, whichever one appears earlier sorts first.
    /// Returns 0 for the same player, or when no bind holds both.
    /// </summary>
    public int Compare(int p1, int p2) {
        if (p1 == p2) {
            return 0;
        }
        foreach (List<int> bind in bindList) {
            for (int i = 0; i < bind.Count; i++) {
                if (bind[i] == p1 && bind.Contains(p2)) {
                    return -1;
                } else if (bind[i] == p2 && bind.Contains(p1)) {
                    return 1;
                }
            }
        }
        return 0;
    }
}
