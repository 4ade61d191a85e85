using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the dice wiggle and keeps its multiplier text positioned over it.
/// </summary>
public class Dice : MonoBehaviour, Wiggle
{
    private Transform diceWiggle;
    private Transform diceTextRot;

    void Start()
    {
        diceWiggle = transform.parent;
        diceTextRot = GameObject.Find("diceTextRot").transform;
    }

    // We use LateUpdate() to guarantee that we update the diceText rotation AFTER dice changes everything
    // Otherwise would have a odd flashing for a frame
    void LateUpdate()
    {
        diceTextRot.position = transform.position;
    }

    public void wiggle()
    {
        StartCoroutine(wiggleDice());
    }

    /// <summary>
    /// A damped sine: 5 half-cycles over 1 second, with amplitude shrinking linearly from 15
    /// degrees to 0.
    /// </summary>
    private IEnumerator wiggleDice()
    {
        // Initial values
        float totalDuration = 1f; // Total time before it stops
        float maxAngle = 15f; // Up to 15 degress most
        float wiggleSpeed = 5f; // How many times it goes back and forth
        float elapsedTime = 0f;

        while (elapsedTime < totalDuration)
        {
            // How far we are in terms of the total time
            float progress = elapsedTime / totalDuration;

            // sin wave fin times the maximum angle
            float angle = Mathf.Sin(progress * Mathf.PI * wiggleSpeed) * maxAngle * (1f - progress); // gradually reduce

            // update rotation
            diceWiggle.transform.localEulerAngles = new Vector3(0f, 0f, angle);

            elapsedTime += Time.deltaTime;  // Increment time
            yield return null;  // Wait for the next frame
        }

        // reset rotation
        diceWiggle.transform.localEulerAngles = Vector3.zero;
    }
}
