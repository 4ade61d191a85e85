/// <summary>
/// A place a moving card can fly from or to.
/// </summary>
public interface MoveCardWaypoint {
    PosAndRot GetWaypoint();
}
