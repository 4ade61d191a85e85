/*
 * Slides this object between two fixed points whenever the card piles report a change. A non-empty
 * hand at absolute index 3 sends it to the far point, otherwise it goes to the near one. Each
 * change restarts one coroutine, so two moves never run at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveCardset : MonoBehaviour {
    Control control;
    Vector3 nearPosition;
    Vector3 farPosition;
    bool isMoving = false;
    IEnumerator changingCards;

    // Start is called before the first frame update
    void Start() {
        control = ((Control)FindObjectOfType(typeof(Control)));

        nearPosition = new Vector3(27.36f, 4.11f, 0f);
        farPosition = new Vector3(30.28f, 4.11f, 0f);
        // This first direct call places the object for the current hand before any change event
        // arrives.
        ChangeCardsEvent();
        control.cardPiles.changedAbsoluteCards.AddListener(ChangeCardsEvent);
    }

    void ChangeCardsEvent() {
        if (changingCards != null) {
            StopCoroutine(changingCards);
        }
        changingCards = ChangeCards();
        StartCoroutine(changingCards);
    }

    IEnumerator ChangeCards() {
        Vector3 positionToGoTo;
        if (control.cardPiles.hasAnythingInHandAbsolute(3)) {
            positionToGoTo = farPosition;
        } else {
            positionToGoTo = nearPosition;
        }

        while (transform.position != positionToGoTo) {
            // Steps 0.5 units per unit of control.deltaWithScale. MoveTowards lands exactly on the
            // target, which lets the != check end the loop.
            transform.position = Vector3.MoveTowards(transform.position, positionToGoTo, 0.5f*control.deltaWithScale);
            yield return null;
        }
    }
}
