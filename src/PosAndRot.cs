/*
 * A position with its rotation, as MoveCardWaypoint.GetWaypoint returns them.
 */
using UnityEngine;

public struct PosAndRot {
    public Vector3 pos;
    public Quaternion rot;
}
