/*
 * Moves the card toward the scene object named "flipWaypoint" while in TravelBack, then pins it
 * there in GotBack; Free leaves the position alone.
 */
using UnityEngine;

public class Flip : MonoBehaviour //Per-card script
{
    public enum TravelState { Free, TravelBack, GotBack }
    
    public GameObject flipWaypoint;
    public Control control;

    public TravelState travelState;

    void Start()
    {
        control = (Control)FindObjectOfType(typeof(Control));
        flipWaypoint = GameObject.Find("flipWaypoint");
        // A card starts pinned to the waypoint.
        travelState = TravelState.GotBack;
    }

    void LateUpdate ()
    {
        switch (travelState)
        {
            case TravelState.TravelBack:
                // Moves 0.2 × control.deltaWithScale per frame.
                transform.position = Vector3.MoveTowards(transform.position, flipWaypoint.transform.position, 0.2f * control.deltaWithScale);
                if (transform.position == flipWaypoint.transform.position)
                {
                    travelState = TravelState.GotBack;
                }
                break;
            case TravelState.GotBack:
                // Running in LateUpdate, this overrides positions set earlier in the frame.
                transform.position = flipWaypoint.transform.position;
                break;
            default:
                break;
        }
    }
}
