// Stand-in for Unity ML-Agents: agents, decisions, action masks, sensors and behaviour parameters. No trained
// model is part of this repository, so a decision draws one action at random among the enabled ones.
using System;
using System.Collections.Generic;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;
using UnityEngine;

namespace Unity.MLAgents
{
    public class Agent : MonoBehaviour
    {
        [NonSerialized] float cumulativeReward;
        [NonSerialized] int requestedAtFrame = -1;

        public virtual void CollectObservations(VectorSensor sensor) { }
        public virtual void OnActionReceived(ActionBuffers actions) { }
        public virtual void WriteDiscreteActionMask(IDiscreteActionMask actionMask) { }

        public void AddReward(float increment) { cumulativeReward += increment; }
        public float GetCumulativeReward() { return cumulativeReward; }
        public void EndEpisode() { cumulativeReward = 0f; }
        public void RequestDecision() { requestedAtFrame = Host.frameCount; }

        // The decision is taken at the agent's next step, the next frame while its object is active.
        void Update()
        {
            if (requestedAtFrame < 0 || Host.frameCount <= requestedAtFrame) return;
            requestedAtFrame = -1;
            CollectObservations(new VectorSensor());
            DiscreteActionMask mask = new DiscreteActionMask();
            WriteDiscreteActionMask(mask);
            BufferSensorComponent buffer = GetComponent<BufferSensorComponent>();
            if (buffer != null) buffer.observations.Clear();
            // With no action enabled, no action is received at all.
            if (mask.enabled.Count == 0) return;
            int action = mask.enabled[UnityEngine.Random.Range(0, mask.enabled.Count)];
            OnActionReceived(new ActionBuffers(new[] { action }));
        }

        class DiscreteActionMask : IDiscreteActionMask
        {
            internal List<int> enabled = new List<int>();

            /// <summary>
            /// Only actions set enabled here become candidates, and branches other than 0 are
            /// ignored. In ML-Agents every action starts enabled and the mask only disables.
            /// </summary>
            public void SetActionEnabled(int branch, int actionIndex, bool isEnabled)
            {
                if (branch != 0) return;
                enabled.Remove(actionIndex);
                if (isEnabled) enabled.Add(actionIndex);
            }
        }
    }
}

namespace Unity.MLAgents.Actuators
{
    public interface IDiscreteActionMask
    {
        void SetActionEnabled(int branch, int actionIndex, bool isEnabled);
    }

    public readonly struct ActionBuffers
    {
        public ActionBuffers(int[] discreteActions) { DiscreteActions = discreteActions; }
        public int[] DiscreteActions { get; }
    }
}

namespace Unity.MLAgents.Policies
{
    public class BehaviorParameters : MonoBehaviour
    {
        public int TeamId;
    }
}

namespace Unity.MLAgents.Sensors
{
    public class VectorSensor
    {
        readonly List<float> observations = new List<float>();

        public void AddObservation(float observation) { observations.Add(observation); }
    }

    public class BufferSensorComponent : MonoBehaviour
    {
        // Kept for the next decision.
        [NonSerialized] internal List<float[]> observations = new List<float[]>();

        public void AppendObservation(float[] obs) { observations.Add(obs); }
    }
}
