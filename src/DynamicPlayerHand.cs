/*
 * Lays out one player's six card piles in a row along the object's right axis, centred on the
 * object, and slides them into place frame by frame. Start gathers the pile objects by
 * player-prefixed name and subscribes to pile-count events on the shared Control. Each event
 * recomputes targets in UpdatePositionsToGo, stops any running move coroutine and starts MoveCards
 * again. The order of childCards sets left-to-right placement, and index 5 is handled as the coin
 * pile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using System.Linq;

public class DynamicPlayerHand : MonoBehaviour
{
    [SerializeField]
    public int playerNum;

    public List<GameObject> childCards;
    public List<string> recencyStack;

    Vector3[] positionsToGo;

    Control control;
    /// <summary>
    /// Widths and gaps are world units along transform.right; SPACING_INSIDE_PILES fans out the
    /// extra cards of one pile.
    /// </summary>
    public const float REGULAR_CARD_WIDTH = 3.795f, COIN_WIDTH = 3.5f, PADDING_BETWEEN_PILES = 0.08f, SPACING_INSIDE_PILES = 0.65f;

    // Start is called before the first frame update
    void Start()
    {
        control = (Control)FindObjectOfType(typeof(Control));

        childCards = new List<GameObject>();
        // Names are the player number followed by the card type, so player 2's star is "2star";
        // the order here is the initial layout, with coin last at index 5.
        childCards.Add(GameObject.Find(playerNum.ToString() + "bluemushroom"));
        childCards.Add(GameObject.Find(playerNum.ToString() + "redmushroom"));
        childCards.Add(GameObject.Find(playerNum.ToString() + "star"));
        childCards.Add(GameObject.Find(playerNum.ToString() + "fireflower"));
        childCards.Add(GameObject.Find(playerNum.ToString() + "blooper"));
        childCards.Add(GameObject.Find(playerNum.ToString() + "coin"));
        recencyStack = new List<string>();
        recencyStack.Add("bluemushroom");
        recencyStack.Add("redmushroom");
        recencyStack.Add("star");
        recencyStack.Add("fireflower");
        recencyStack.Add("blooper");
        recencyStack.Add("coin");
        // Lays out the hand once right away, before any pile-count event arrives.
        ChangedCardsEvent();

        control.cardPiles.changedAbsoluteCardsNoFromZero.AddListener(ChangedCardsEvent);
        control.cardPiles.fromZeroToOneNewCard.AddListener(OneNewCardBack);
    }

    public void UpdateRecencyStack(string name) //Put new card at top
    {
        // Drops the single leading player digit, so "1star" becomes "star"; removing before
        // inserting keeps each type listed once.
        string newCardType = name.Substring(1);
        recencyStack.Remove(newCardType);
        recencyStack.Insert(0, newCardType);
    }

    void OneNewCardBack(string newCard) //Only for flipping this card
    {
        // The first character of the card name is read as the player number.
        if (char.GetNumericValue(newCard[0]) == playerNum) //If theirs
        {
            if (newCard.Substring(1) != "coin") //Special case coins
            {
                //Move just flipped card to top of 4 card piles front
                GameObject newCardGameObject = childCards.SingleOrDefault(childCard => childCard.name == newCard);
                childCards.Remove(newCardGameObject);
                // Removing and then inserting at 4 places the card just before the coin, so the
                // coin stays at index 5.
                childCards.Insert(4, newCardGameObject); //0 1 2 3 4 5, already 4 in front. Insert here would put at 4
            }
            UpdatePositionsToGo();
            // The flipped card snaps straight to its slot while the other cards slide.
            childCards.Where(childCard => childCard.name == newCard).FirstOrDefault().transform.position = positionsToGo[childCards.IndexOf(childCards.Where(childCard => childCard.name == newCard).FirstOrDefault())];
            StopAllCoroutines();
            StartCoroutine(MoveCards());
        }
    }

    void UpdatePositionsToGo()
    {
        positionsToGo = new Vector3[6];
        Vector3 startPosition;

        for (int i = 0; i < 6; i++) //First set to own positions (goes back at 0)
        {
            positionsToGo[i] = transform.position;
        }

        // The first pile sits one card width plus padding right of the anchor; after the loop,
        // startPosition is one slot past the last pile and is used for centring.
        startPosition = transform.position + transform.right * (REGULAR_CARD_WIDTH + PADDING_BETWEEN_PILES);
        for (int i = 0; i < 6; i++)
        {
            if (control.cardPiles.getAbsolute(childCards[i].name) > 0)
            {
                positionsToGo[i] = startPosition;
                startPosition += transform.right * (REGULAR_CARD_WIDTH + PADDING_BETWEEN_PILES);

                // Shrinks the measured row by (3.795 - 3.5) / 2 = 0.1475 when piles other than the
                // coin are shown.
                if (i == 5 && !control.cardPiles.handHasOnlyCoin(playerNum))
                {
                    startPosition -= transform.right * (REGULAR_CARD_WIDTH - COIN_WIDTH)/2; //From coin width to regular card
                }

                // A pile of n cards adds (n - 1) × 0.65, capped at 3 extra cards; 5 cards add
                // 1.95.
                Vector3 offset = Mathf.Min(control.cardPiles.getAbsolute(childCards[i].name) - 1,3) * transform.right * SPACING_INSIDE_PILES;
                startPosition += offset;
            }
        }

        // With one single-card pile, the slot and startPosition are 3.875 and 7.75 right of the
        // anchor, so halfD is 3.875 and the pile lands on the anchor.
        float halfD = Vector3.Distance(transform.position, startPosition) / 2;
        for (int i = 0; i < 6; i++)
        {
            if (control.cardPiles.getAbsolute(childCards[i].name) > 0)
            {
                positionsToGo[i] -= transform.right * halfD; //Central align the hand
            }
        }
        // The coin offset is applied even for an empty coin pile; the next loop overwrites it in
        // that case.
        positionsToGo[5] += transform.up * 0.9f; //Special case coins a little higher

        //Make non-existant cards appear in place
        for (int i = 0; i < 6; i++)
        {
            if (control.cardPiles.getAbsolute(childCards[i].name) == 0)
            {
                // Empty piles keep their current position, so MoveCards leaves them still.
                positionsToGo[i] = childCards[i].transform.position;
            }
        }
    }

    void ChangedCardsEvent()
    {
        UpdatePositionsToGo();
        StopAllCoroutines();
        StartCoroutine(MoveCards());
    }

    IEnumerator MoveCards()
    {
        // Each frame every card steps 0.065 × control.deltaWithScale toward its target;
        // MoveTowards lands on the target once it is within a step, so the loop ends.
        while (!areCardsInPositions())
        {
            for (int i = 0; i < 6; i++)
            {
                childCards[i].transform.position = Vector3.MoveTowards(childCards[i].transform.position, positionsToGo[i], 0.065f * control.deltaWithScale);
            }
            yield return null;
        }
    }

    bool areCardsInPositions()
    {
        for (int i = 0; i < 6; i++)
        {
            if (childCards[i].transform.position != positionsToGo[i])
            {
                return false;
            }
        }
        return true;
    }
}
