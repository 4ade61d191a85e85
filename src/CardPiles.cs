/*
 * Tracks card counts in string-keyed dictionaries: player piles "0redmushroom" to "3coin", shop
 * piles prefixed with s, and the "coin" bank. cardPiles holds live counts, moved by getACard and
 * addACard, which also update the owning player's recency stack. absoluteCardPiles starts as a
 * copy and changes only through addAbsolute and removeAbsolute, which feed the hand queries. Color
 * decks are shuffled lists of card numbers drawn in rotation. The constructor looks up Control, so
 * it needs one in the scene.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;

public class CardPiles {
    /// <summary>
    /// Carries the key of a pile that has just gone from zero to one card.
    /// </summary>
    public class FromZeroToOneNewCard: UnityEvent<string> {
    }
    private Dictionary<string, int> cardPiles = new Dictionary<string, int>();
    private Dictionary<string, int> absoluteCardPiles = new Dictionary<string, int>();
    private Dictionary<string, List<int>> colorCards = new Dictionary<string, List<int>>();
    private Control control;
    public UnityEvent changedAbsoluteCards;
    public UnityEvent changedAbsoluteCardsNoFromZero;
    public UnityEvent changedCards;
    public FromZeroToOneNewCard fromZeroToOneNewCard;
    public CardPiles() {
        control = (Control)UnityEngine.Object.FindObjectOfType(typeof(Control));
        for (int i = 0; i < 4; i++) {
            cardPiles[i.ToString() + "redmushroom"] = 0;
            cardPiles[i.ToString() + "bluemushroom"] = 0;
            cardPiles[i.ToString() + "fireflower"] = 0;
            cardPiles[i.ToString() + "star"] = 0;
            cardPiles[i.ToString() + "blooper"] = 0;
            cardPiles[i.ToString() + "coin"] = 0;
        }
        cardPiles["sredmushroom"] = 4;
        cardPiles["sbluemushroom"] = 4;
        cardPiles["sfireflower"] = 4;
        cardPiles["sstar"] = 4;
        cardPiles["sblooper"] = 4;
        cardPiles["coin"] = 60;
        shuffleColorCards();
        // The copy is made after the live counts are filled, so both start equal and then change
        // independently.
        absoluteCardPiles = new Dictionary<string, int>(cardPiles);

        changedAbsoluteCards = new UnityEvent();
        changedAbsoluteCardsNoFromZero = new UnityEvent();
        changedCards = new UnityEvent();
        fromZeroToOneNewCard = new FromZeroToOneNewCard();
    }

    /// <summary>
    /// Each color deck gets a fresh random order of card numbers 0 to size-1; blue, with 17, holds
    /// 0 to 16.
    /// </summary>
    public void shuffleColorCards() {

        colorCards["blue"] = getRandomList(17);
        colorCards["green"] = getRandomList(18);
        colorCards["orange"] = getRandomList(17);
        colorCards["pink"] = getRandomList(18);
        colorCards["yellow"] = getRandomList(18);
    }

    public bool handHasOnlyCoin(int playerNum) {
        return absoluteCardPiles[playerNum.ToString() + "redmushroom"] == 0 && absoluteCardPiles[playerNum.ToString() + "bluemushroom"] == 0 && absoluteCardPiles[playerNum.ToString() + "fireflower"] == 0 && absoluteCardPiles[playerNum.ToString() + "star"] == 0 && absoluteCardPiles[playerNum.ToString() + "blooper"] == 0 && absoluteCardPiles[playerNum.ToString() + "coin"] > 0;
    }

    public bool hasAnythingInHandAbsolute(int playerNum) {
        return absoluteCardPiles[playerNum.ToString() + "redmushroom"] > 0 || absoluteCardPiles[playerNum.ToString() + "bluemushroom"] > 0 || absoluteCardPiles[playerNum.ToString() + "fireflower"] > 0 || absoluteCardPiles[playerNum.ToString() + "star"] > 0 || absoluteCardPiles[playerNum.ToString() + "blooper"] > 0 || absoluteCardPiles[playerNum.ToString() + "coin"] > 0;
    }

    public bool hasUsablePowerup(int playerNum) {
        return absoluteCardPiles[playerNum.ToString() + "redmushroom"] > 0 || absoluteCardPiles[playerNum.ToString() + "bluemushroom"] > 0 || (absoluteCardPiles[playerNum.ToString() + "fireflower"] > 0 && !control.playerData[playerNum].hasFireflowerPower) || (absoluteCardPiles[playerNum.ToString() + "star"] > 0 && control.starUsable(control.playerData[playerNum].boardPosition)) || absoluteCardPiles[playerNum.ToString() + "blooper"] > 0;
    }

    /// <summary>
    /// Checks the shop piles in a fixed order (star, red mushroom, blue mushroom, fire flower,
    /// blooper). It returns the number paired with the first pile that still has stock, or -1 when
    /// every shop pile is empty.
    /// </summary>
    public int getLowestPriceItem() {
        if (getAbsolute("sstar") > 0) {
            return 2;
        } else if (getAbsolute("sredmushroom") > 0) {
            return 3;
        } else if (getAbsolute("sbluemushroom") > 0) {
            return 5;
        } else if (getAbsolute("sfireflower") > 0) {
            return 6;
        } else if (getAbsolute("sblooper") > 0) {
            return 7;
        } else {
            return -1;
        }
    }

    public void addAbsolute(string key) {
        absoluteCardPiles[key]++;
        changedAbsoluteCards.Invoke();
        // A count that has just become 1 fires fromZeroToOneNewCard with the key instead of
        // changedAbsoluteCardsNoFromZero; changedAbsoluteCards fires in both cases. A key missing
        // from the dictionary throws KeyNotFoundException.
        if (absoluteCardPiles[key] == 1) {
            fromZeroToOneNewCard.Invoke(key);
        } else {
            changedAbsoluteCardsNoFromZero.Invoke();
        }
    }

    public void removeAbsolute(string key) {
        absoluteCardPiles[key]--;
        changedAbsoluteCards.Invoke();
        changedAbsoluteCardsNoFromZero.Invoke();
    }

    public int getAbsolute(string key) {
        return absoluteCardPiles[key];
    }

    public int getACard(string type)
    {
        if (cardPiles.ContainsKey(type))
        {
            if (cardPiles[type] > 0)
            {
                // Returns the count before taking one, so a shop pile of 4 returns 4 and leaves 3;
                // an empty pile or unknown key returns 0 and fires nothing.
                int ret = cardPiles[type];
                cardPiles[type]--;
                UpdateRecencyStacks(type);
                changedCards.Invoke();
                return ret;
            }
            else
            {
                return 0;
            }
        } else if (colorCards.ContainsKey(type)) {
            // Color decks never run out: the front card is returned and moved to the back, so a
            // card repeats only after the whole deck has been drawn.
            int ret = colorCards[type][0];
            colorCards[type].RemoveAt(0);
            colorCards[type].Add(ret);
            changedCards.Invoke();
            return ret;
        } else {
            return 0;
        }
    }

    /// <summary>
    /// Gives the same result getACard would, without changing any pile or firing events.
    /// </summary>
    public int peekACard(string type) {
        if (cardPiles.ContainsKey(type)) {
            if (cardPiles[type] > 0) {
                return cardPiles[type];
            } else {
                return 0;
            }
        } else if (colorCards.ContainsKey(type)) {
            return colorCards[type][0];
        } else {
            return 0;
        }
    }

    public void emptyPileSoundEffect() {}

    public void addACard(string type)
    {
        if (cardPiles.ContainsKey(type))
        {
            cardPiles[type]++;
            UpdateRecencyStacks(type);
            changedCards.Invoke();
        }
    }

    private void UpdateRecencyStacks(string type) {
        // The first character names the owner: "2coin" gives 2, while "sstar" or "coin" give -1
        // and skip the recency update.
        int playerNum = (int) Char.GetNumericValue(type[0]);
        if (playerNum != -1) {
            control.dynamicPlayerHands[playerNum].UpdateRecencyStack(type);
        }
    }


    public int getPlayerCoins(int playerNum)
    {
        // Reads the live pile, not the absolute one used by the hand queries.
        return cardPiles[playerNum.ToString() + "coin"];
    }

    private List<int> getRandomList(int size) {
        List<int> shuffleMe = new List<int>();
        for (int i = 0; i < size; i++) {
            shuffleMe.Add(i);
        }

        // Fisher-Yates: slot b swaps with a random slot from b to the end (the int Range excludes
        // its upper bound), so every ordering is equally likely. For size 3, b=0 picks among 3
        // slots, b=1 among 2, and b=2 only itself.
        for (int b = 0; b < shuffleMe.Count; b++) {
            int tmp = shuffleMe[b];
            int r = UnityEngine.Random.Range(b, shuffleMe.Count);
            shuffleMe[b] = shuffleMe[r];
            shuffleMe[r] = tmp;
        }
        return shuffleMe;
    }
}
