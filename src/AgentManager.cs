/*
 * Runs the four learning agents across games. BeginEpisodes shuffles which agent object plays
 * which seat and switches on the agents for seats in play. During a game, SaveRewardState takes a
 * snapshot before a move and ApplyRewardState afterwards turns the change in distance-to-goal into
 * a reward for the mover. EndEpisodes logs the game, ends the episodes and switches all four
 * agents off; GiveRewards adds placement rewards. Everything reads game state from the Control
 * component fetched in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//This class controls how agents are managed
public class AgentManager : MonoBehaviour
{
    Control control;
    [SerializeField]
    public PlayerAgent_4p[] agents_4p;
    int episodeCount;
    int totalActionCount;
    public Dictionary<int, int> oldRewardState;

    public PlayerAgent_4p GetAgent(int playerNum) => agents_4p[playerNum];

    public void GiveRewards() {
        foreach (PlayerData player in control.playerData) {
            if (player.isPlaying) {
                // Rewards spread linearly from +50 for first place to -50 for last; with four
                // players, places 1 to 4 get 50, 16.7, -16.7 and -50.
                float reward = 50f - (100f / (control.numOfPlayersPlaying - 1)) * (player.place - 1);
                GetAgent(player.playerNum).AddReward(reward);
            }
       }
    }

    void logTraining() {
        episodeCount += 1;
        print("Completed game " + episodeCount);
        foreach (PlayerData player in control.playerData) {
            if (player.isPlaying) {
                print("Player " + player.playerNum + " difficulty: " + player.difficulty + ", steps: " + GetAgent(player.playerNum).actionCount + ", place: " + player.place + ", rewards: " + GetAgent(player.playerNum).GetCumulativeReward());
            }
       }
        // Adds every agent's count to the running total and resets it, so actionCount covers one
        // game only.
        foreach (PlayerAgent_4p agent in agents_4p) {
            totalActionCount += agent.actionCount;
            agent.actionCount = 0;
        }
        print("Total action count: " + totalActionCount);
    }

    public void EndEpisodes() {
        logTraining();
        foreach (PlayerData player in control.playerData) {
            if (player.isPlaying) {
                GetAgent(player.playerNum).EndEpisode();
            }
        }
        // All four agents are switched off, including those whose seats were not playing.
        for (int i = 0; i < 4; i++) {
            GetAgent(i).gameObject.SetActive(false);
        }
    }

    public void BeginEpisodes() {
        // Shuffling comes before activation so each seat gets its newly assigned agent.
        shuffleAgents();
        for (int i = 0; i < 4; i++) {
            if (control.playerData[i].isPlaying) {
                GetAgent(control.playerData[i].playerNum).gameObject.SetActive(true);
            }
        }
    }

    //used to request agent input at the beginning of a turn if we didn't request one at the end of the turn already
    public void RequestAgentDecision(int playerTurn) {
        GetAgent(playerTurn).RequestDecision();
    }

    void Awake()
    {
        control = GetComponent<Control>();
    }

    void Update()
    {
 
    }

    public void shuffleAgents() {
        shuffleAgentsArray(agents_4p);
        for (int i = 0; i < 4; i ++) {
            GetAgent(i).myCurrentPlayerNum = i;
        }
    }

    private void shuffleAgentsArray(PlayerAgent_4p[] agents) {
        for (int i = 0; i < agents.Length; i++) {
       var temp = agents[i];
       // Random.Range with ints excludes the upper bound, so each slot swaps with itself or a
       // later one, which gives a uniform shuffle.
       var randomIndex = UnityEngine.Random.Range(i, agents.Length);
       agents[i] = agents[randomIndex];
       agents[randomIndex] = temp;
     }
    }


    private Dictionary<int, int> GetRewardState() {
        Dictionary<int, int> rewards = new Dictionary<int, int>();
        for (int i = 0; i < 4; i++) {
            if (control.playerData[i].isPlaying) {
                rewards[control.playerData[i].playerNum] = control.getDistanceToGoal(control.playerData[i].boardPosition, control.playerData[i].hasShine);
            }
        }
        return rewards;
    }

    public void SaveRewardState() {
        oldRewardState = GetRewardState();
    }

    public void ApplyRewardState() {
        // No snapshot has been saved yet, so there is nothing to compare against.
        if (oldRewardState == null) return;
        Dictionary<int, int> newRewardState = GetRewardState();
        float rewardAmount = 0;

        for (int i = 0; i < 4; i++) {
            if (control.playerData[i].isPlaying) {
                int playerNum = control.playerData[i].playerNum;
                // A positive value means the player got closer to the goal. An opponent's gain is
                // negated and split by the number of opponents. With four players, the mover
                // gaining 4 and an opponent gaining 3 totals 4 - 1 = 3.
                float playerRewardAmount = oldRewardState[playerNum] - newRewardState[playerNum];
                if (control.currentPlayerTurn != playerNum) {
                    playerRewardAmount *= -1; //switch sign
                    playerRewardAmount /= (control.numOfPlayersPlaying - 1); //get a fraction of reward since our total reward will be numOfPlayersPlaying - 1
                }
                rewardAmount += playerRewardAmount;
            }
        }
        // Keeps the sign and raises the magnitude to the power 1.2, so 3 becomes about 3.74 and
        // 0.5 shrinks to about 0.44.
        float transformedValue = Mathf.Sign(rewardAmount) * Mathf.Pow(Mathf.Abs(rewardAmount), 1.2f);
        GetAgent(control.currentPlayerTurn).AddReward(transformedValue);
    }
}
