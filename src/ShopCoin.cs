/*
 * Supplies the coin's current world position and rotation as a waypoint.
 */
using UnityEngine;

public class ShopCoin : MonoBehaviour, MoveCardWaypoint
{
    public PosAndRot GetWaypoint()
    {
        return new PosAndRot { pos = transform.position, rot = transform.rotation };
    }
}
