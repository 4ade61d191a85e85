/// <summary>
/// Anything offered as an input option wiggles to draw the player's eye.
/// </summary>
public interface Wiggle {
    void wiggle();
}
