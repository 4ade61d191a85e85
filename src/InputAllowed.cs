/*
 * Holds global input flags; inputAllowed is true only while requestingInput is set and
 * extendingCard and CPUTurn are both clear.
 */
using UnityEngine;

public static class InputAllowed {
    public static bool requestingInput = false;
    public static bool extendingCard = false;
    public static bool CPUTurn = false;

    public static bool inputAllowed() {
        return requestingInput && !extendingCard && !CPUTurn;
    }
}
