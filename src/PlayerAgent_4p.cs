/*
 * Represents one seat as a learning agent. Its own features go into the vector observation, and
 * those of every other playing seat go into a buffer sensor. Its single discrete action is passed
 * to the input handler and costs 3 reward. Actions are masked so that only options currently
 * offered can be chosen.
 */
using System.Collections.Generic;
using Unity.MLAgents;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Policies;
using Unity.MLAgents.Sensors;
using UnityEngine;

//An agent to represnet one player in a four player board game
public class PlayerAgent_4p : Agent
{
    /// <summary>
    /// Set by AgentManager.shuffleAgents to the seat this agent plays in the current game.
    /// </summary>
    public int myCurrentPlayerNum;
    Control control;
    BufferSensorComponent bufferSensor;
    BehaviorParameters behaviorParameters;
    AgentManager agentManager;
    public int actionCount;

    public int teamId() => behaviorParameters.TeamId;
    void Start()
    {
        control = FindObjectOfType<Control>();
        behaviorParameters = GetComponent<BehaviorParameters>();
        agentManager = FindObjectOfType<AgentManager>();
        bufferSensor = GetComponent<BufferSensorComponent>();
    }

    public override void CollectObservations(VectorSensor sensor)
    {
        sensor.AddObservation((int)control.requestInputHandler.globalInputType);
        sensor.AddObservation(control.numOfPlayersPlaying);
        foreach (PlayerData player in control.playerData) {
            if (player.isPlaying) {
                float[] playerData = getPlayerData(player.playerNum);
                for (int i = 0; i < playerData.Length; i++) {
                    // Every feature is shifted up by one, so a false flag becomes 1 and a true
                    // flag becomes 2.
                    playerData[i] += 1;
                }
                //only add our data using add observation (so the model will pick up on thus being our data), and buffer the rest
                if (player.playerNum == myCurrentPlayerNum) {
                    for (int i = 0; i < playerData.Length; i++) {
                        sensor.AddObservation(playerData[i]);
                    }
                } else {
                    // Each other playing seat adds one entry, so a four-player game adds three.
                    bufferSensor.AppendObservation(playerData);
                }
            }
        }
    }

    /// <summary>
    /// Returns 13 values per seat: seven player fields, then six card-pile values.
    /// </summary>
    public float[] getPlayerData(int num) {
        List<float> observations = new List<float>();
        PlayerData pd = control.playerData[num];
        PlayerAgent_4p agent = agentManager.GetAgent(num);
        observations.Add(pd.playerNum);
        observations.Add(pd.boardPosition);
        observations.Add(pd.hasShine ? 1 : 0);
        observations.Add(pd.reachedEnd ? 1 : 0);
        observations.Add(pd.difficulty);
        observations.Add(pd.hasFireflowerPower ? 1 : 0);
        observations.Add(pd.nextDiceMultiplier);
        // Pile keys are the seat number followed by the card name, for example "2redmushroom" for
        // seat 2.
        observations.Add(control.cardPiles.peekACard(num + "redmushroom"));
        observations.Add(control.cardPiles.peekACard(num + "bluemushroom"));
        observations.Add(control.cardPiles.peekACard(num + "fireflower"));
        observations.Add(control.cardPiles.peekACard(num + "star"));
        observations.Add(control.cardPiles.peekACard(num + "blooper"));
        observations.Add(control.cardPiles.peekACard(num + "coin"));
        return observations.ToArray();
    }

    public override void OnActionReceived(ActionBuffers actions)
    {
        control.requestInputHandler.TakeAgentInput(actions.DiscreteActions[0]);
        // A fixed cost on each decision; actionCount feeds the per-game totals that AgentManager
        // logs.
        AddReward(-3);
        actionCount += 1;
    }

    public override void WriteDiscreteActionMask(IDiscreteActionMask actionMask)
    {
        List<int> inputEnumList = new List<int>();
        foreach (string inputOption in control.requestInputHandler.inputOptionList) {
            inputEnumList.Add((int)RequestInputHandler.StringToEnum<InputOptions_4p>(inputOption));
        }
        // Branch 0 has 39 actions. Index i is enabled only when some offered option string
        // converts to enum value i, so a duplicate option has no extra effect.
        bool[] actions = new bool[39];
        for (int i = 0; i < 39; i++) {
            actions[i] = inputEnumList.Contains(i);
        }
        for (int i = 0; i < 39; i++) {
            actionMask.SetActionEnabled(0, i, actions[i]);
        }
    }    
}
