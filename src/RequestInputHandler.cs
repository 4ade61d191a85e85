/*
 * Drives the prompt side of each player decision: RequestInput writes a guidance sentence, builds
 * the list of scene object names the player may pick for the given Input type, looks up a Wiggle
 * on each so they wiggle in turn as a hint, raises inputOpen, and for a CPU turn hands the choice
 * to the agent manager or answers a color card itself. The agent's answer returns through
 * TakeAgentInput, which maps an enum index to a name and turns it into a click on Control.
 * CloseInput clears the InputAllowed flags, stops the wiggling and restores the turn text, while
 * Update animates the guidance line letter by letter toward the text given to SetGuidanceText.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class RequestInputHandler : MonoBehaviour
{
    /// <summary>
    /// Raised at the end of RequestInput and in CloseInput; Awake gives each an empty event if none
    /// was assigned, so the Invoke calls always have a target.
    /// </summary>
    [SerializeField]
    public UnityEvent inputOpen;
    [SerializeField]
    public UnityEvent inputClosed;


    Text guidanceText;
    Text guidanceTextShadow;
    /// <summary>
    /// Text the guidance label is animating toward; SetGuidanceText replaces it.
    /// </summary>
    string goalText = "";

    Control control;

    /// <summary>
    /// While true, Update removes characters until the label is a prefix of goalText.
    /// </summary>
    bool isShrinking = false;

    /// <summary>
    /// Control must sit on the same GameObject; the two labels are found by the scene names
    /// "Guidance" and "GuidanceShadow".
    /// </summary>
    private void Awake()
    {
        control = (Control)GetComponent(typeof(Control));
        guidanceText = GameObject.Find("Guidance").GetComponent<Text>();
        guidanceTextShadow = GameObject.Find("GuidanceShadow").GetComponent<Text>();
        inputClosed ??= new UnityEvent();
        inputOpen ??= new UnityEvent();
    }

    /// <summary>
    /// Edits at most one character per frame. Going from "Mario's turn" to "Mario, roll the dice",
    /// seven frames trim back to the shared prefix "Mario", then one character is appended per
    /// frame until the label matches the goal.
    /// </summary>
    private void Update()
    {
        bool shrunk = false;
        // The body runs once per frame: it either trims one character and breaks, or finds the
        // label is already a prefix (or empty) and ends shrinking.
        while (isShrinking)
        {
            if(guidanceText.text.Length > 0 && guidanceText.text != goalText.Substring(0, Mathf.Min(guidanceText.text.Length, goalText.Length)))
            {
                guidanceText.text = guidanceText.text.Substring(0, guidanceText.text.Length - 1);
                shrunk = true;
                break;
            }
            isShrinking = false;
        }
        // Appends only on a frame with no trim, including the frame shrinking ends; after
        // shrinking the label is a prefix of goalText, so the next longer substring extends it.
        if(!shrunk && guidanceText.text.Length < goalText.Length)
        {
            guidanceText.text = goalText.Substring(0,guidanceText.text.Length+1);
        }
        guidanceTextShadow.text = guidanceText.text;
    }

    /// <summary>
    /// Builds the ending of the turn prompt from the player's coins, the cheapest shop price and
    /// whether any held powerup is usable; order matters, since the first matching branch wins.
    /// </summary>
    public string GetTurnStartGuidance(int playerTurn)
    {
        int coinNum = control.cardPiles.getAbsolute(playerTurn.ToString() + "coin");
        int lowestPriceItem = control.cardPiles.getLowestPriceItem();

        bool hasUsablePowerup = control.cardPiles.hasUsablePowerup(playerTurn);

        // A price of -1 means no shop item; otherwise an item counts only when its price does not
        // exceed the player's coins.
        bool hasShopItem = lowestPriceItem != -1 && !(lowestPriceItem > coinNum);

        // Mentions only buying when every affordable shop item is a star or fireflower the player
        // could not use now and nothing held is usable.
        if (canOnlyAffordNotUsable(playerTurn) && hasShopItem && !hasUsablePowerup)
        {
            return ", buy powerups, then roll the dice";
        }
        else if (hasShopItem)
        {
            return ", buy and use powerups, then roll the dice";
        }
        else if (hasUsablePowerup)
        {
            // Buying is mentioned only when the number returned for the player's first matching
            // held powerup does not exceed their coins.
            int cheapestPowerup = cheapestUsablePowerup(playerTurn);
            if(cheapestPowerup != -1 && cheapestPowerup <= coinNum)
            {
                return ", use and buy powerups, then roll the dice";
            }
            return ", use powerups, then roll the dice";
        }
        else
        {
            return ", roll the dice";
        }
    }

    /// <summary>
    /// Checks held powerups in a fixed order and returns the number tied to the first match, or -1
    /// when none match. Because the values rise in that order, the first match is also the
    /// smallest; 2 and 6 are the same thresholds canOnlyAffordNotUsable applies to the shop star
    /// and fireflower.
    /// </summary>
    int cheapestUsablePowerup(int playerTurn)
    {
        if(control.cardPiles.getAbsolute(playerTurn.ToString() + "star") > 0 && control.starUsableLookFuture(playerTurn))
        {
            return 2;
        }
        if (control.cardPiles.getAbsolute(playerTurn.ToString() + "redmushroom") > 0)
        {
            return 3;
        }
        if (control.cardPiles.getAbsolute(playerTurn.ToString() + "bluemushroom") > 0)
        {
            return 5;
        }
        if (control.cardPiles.getAbsolute(playerTurn.ToString() + "fireflower") > 0 && !control.playerData[playerTurn].hasFireflowerPower)
        {
            return 6;
        }
        if (control.cardPiles.getAbsolute(playerTurn.ToString() + "blooper") > 0)
        {
            return 7;
        }
        return -1;
    }

    /// <summary>
    /// True when no stocked, affordable shop card other than the star or fireflower exists, and any
    /// affordable star or fireflower would be unusable (star not usable ahead, or fireflower power
    /// already held). Also true when nothing is affordable at all.
    /// </summary>
    public bool canOnlyAffordNotUsable(int playerTurn)
    {
        int coinNum = control.cardPiles.getAbsolute(playerTurn.ToString() + "coin");

        foreach(string card in BoardData.shopCards)
        {
            if (control.cardPiles.getAbsolute(card) > 0 && coinNum >= BoardData.getPrice(card))// and we can afford it
            {
                // The star and fireflower are judged by the usability checks after the loop
                // instead.
                if(card != "sstar" && card != "sfireflower")
                { // ignore the star and flower calculation
                    return false;
                }
            }
        }

        if (control.cardPiles.getAbsolute("sstar") > 0 && coinNum >= 2 && control.starUsableLookFuture(playerTurn))
        {
            return false;
        }
        if (control.cardPiles.getAbsolute("sfireflower") > 0 && coinNum >= 6 && !control.playerData[playerTurn].hasFireflowerPower)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Offers buying while any stocked card is affordable; otherwise tells the player to exit,
    /// naming an empty shop or the remaining coins with singular "coin" for exactly one.
    /// </summary>
    public string GetShopStartGuidance(int playerTurn)
    {
        int coinNum = control.cardPiles.getAbsolute(playerTurn.ToString() + "coin");

        foreach(string card in BoardData.shopCards)
        {
            if (control.cardPiles.getAbsolute(card) > 0 && coinNum >= BoardData.getPrice(card))
            {
                return ", choose what to buy (" + coinNum.ToString() + " coins left)";
            }
        }
        if (control.cardPiles.getLowestPriceItem() == -1)
        {
            return ", exit the shop (shop empty)";
        }
        if (coinNum == 1)
        {
            return ", exit the shop (" + coinNum.ToString() + " coin left)";
        }
        return ", exit the shop (" + coinNum.ToString() + " coins left)";
    }

    /// <summary>
    /// Human players may always enter. A CPU is refused straight after leaving the shop, when the
    /// shop is empty, or when the cheapest item costs more than its coins.
    /// </summary>
    public bool AllowedToEnterShop(int playerTurn)
    {
        if (control.currentlyAITurn())
        {
            if (control.wasJustInShop)
            {
                return false;
            }
            int lowestPrice = control.cardPiles.getLowestPriceItem();
            if (lowestPrice == -1 || lowestPrice > control.cardPiles.getAbsolute(playerTurn.ToString() + "coin"))
            {
                return false;
            }
        }
        return true;
    }
    
    /// <summary>
    /// Fills inputOptionList with names of scene objects that act as choices, in the order the
    /// agent and the wiggle hint see them, then wires up wiggling, the inputOpen event and CPU
    /// handling.
    /// </summary>
    public void RequestInput(Input type, int playerTurn)
    {
        switch (type)
        {
            case Input.TurnStart:
                SetGuidanceText(GetCurrentPlayerName() + GetTurnStartGuidance(playerTurn));
                break;
            case Input.TurnStartNoShop:
                SetGuidanceText(GetCurrentPlayerName() + GetTurnStartGuidance(playerTurn));
                break;
            case Input.StarShortcutOption:
                SetGuidanceText(GetCurrentPlayerName() + ", choose which shortcut to take");
                break;
            case Input.ShopStart:
                SetGuidanceText(GetCurrentPlayerName() + GetShopStartGuidance(playerTurn));
                break;
            case Input.ChoosePlayerForBlooper:
                SetGuidanceText(GetCurrentPlayerName() + ", choose who to knock back 9 spaces");
                break;
            case Input.ChoosePlayerSwitchWithOpponent:
                SetGuidanceText(GetCurrentPlayerName() + ", choose who to swap places with");
                break;
            case Input.ChoosePlayerGoBack4Spaces:
                SetGuidanceText(GetCurrentPlayerName() + ", choose who should go back 4 spaces");
                break;
            case Input.ChooseNearestPlayer:
                SetGuidanceText(GetCurrentPlayerName() + ", choose which nearest player to swap places with");
                break;
            case Input.StealCoin:
                SetGuidanceText(GetCurrentPlayerName() + ", choose who's coin to steal");
                break;
            case Input.ChooseNearestColor:
                SetGuidanceText(GetCurrentPlayerName() + ", choose which space to move to");
                break;
            case Input.StealPowerup:
                SetGuidanceText(GetCurrentPlayerName() + ", choose which powerup to steal");
                break;
            case Input.UseAPowerup:
                SetGuidanceText(GetCurrentPlayerName() + ", use one of your powerups");
                break;
            case Input.Choose4CoinsOrBlueMushroom:
                SetGuidanceText(GetCurrentPlayerName() + ", choose which one to claim");
                break;
            case Input.ColorCardOption:
                SetGuidanceText(GetCurrentPlayerName() + ", answer the question");
                break;
        }

        // Both lists are rebuilt on every request and stay index-aligned: wiggleList[i] belongs to
        // inputOptionList[i].
        inputOptionList = new List<string>();

        wiggleList = new List<Wiggle>();

        switch (type)

        {
            case Input.TurnStart:
                for(int i = 0; i < control.dynamicPlayerHands[playerTurn].childCards.Count; i++)
                {
                    // Hand card names carry a one-character prefix before the powerup name, which
                    // Substring(1) drops before the name checks; the full name is what gets
                    // offered.
                    string powerupName = control.dynamicPlayerHands[playerTurn].childCards[i].name.Substring(1);
                    if(powerupName == "star" && !control.starUsable(control.playerData[playerTurn].boardPosition))
                    {
                        continue;
                    }
                    if (powerupName == "fireflower" && control.playerData[playerTurn].hasFireflowerPower)
                    {
                        continue;
                    }
                    // Only cards still present in the card piles are offered.
                    if (control.cardPiles.peekACard(control.dynamicPlayerHands[playerTurn].childCards[i].name) > 0)
                    {
                        inputOptionList.Add(control.dynamicPlayerHands[playerTurn].childCards[i].name);
                    }
                }
                // Rolling the dice is always offered, and always last.
                inputOptionList.Add("dice");
                break;
            case Input.TurnStartNoShop:
                for (int i = 0; i < control.dynamicPlayerHands[playerTurn].childCards.Count; i++)
                {
                    string powerupName = control.dynamicPlayerHands[playerTurn].childCards[i].name.Substring(1);
                    // Unlike TurnStart, coin cards are not offered here.
                    if(powerupName == "coin")
                    {
                        continue;
                    }
                    if (powerupName == "star" && !control.starUsable(control.playerData[playerTurn].boardPosition))
                    {
                        continue;
                    }
                    if (powerupName == "fireflower" && control.playerData[playerTurn].hasFireflowerPower)
                    {
                        continue;
                    }
                    if (control.cardPiles.peekACard(control.dynamicPlayerHands[playerTurn].childCards[i].name) > 0)
                    {
                        inputOptionList.Add(control.dynamicPlayerHands[playerTurn].childCards[i].name);
                    }
                }
                inputOptionList.Add("dice");
                break;
            case Input.StarShortcutOption:
                inputOptionList.Add("BoardArrow2");
                inputOptionList.Add("BoardArrow1");
                break;
            case Input.ShopStart:
                foreach (string shopCard in BoardData.shopCards)
                {
                    if (control.cardPiles.peekACard(shopCard) <= 0)
                    {
                        continue;
                    }
                    if (control.cardPiles.peekACard(playerTurn.ToString() + "coin") < BoardData.getPrice(shopCard))
                    {
                        continue;
                    }
                    inputOptionList.Add(shopCard);
                }
                // A CPU may leave only after buying something; AllowedToEnterShop lets a CPU in
                // only when the cheapest item is affordable, which pairs with this rule.
                if(boughtAnything || !control.currentlyAITurn())
                {
                    inputOptionList.Add("sreturn");
                }
                break;
            case Input.ChoosePlayerForBlooper:
                // Choices follow Control's sorted player order with the current player left out;
                // each is the name of a piece's position object.
                foreach(int player in control.GetSortedPlayerData())
                {
                    if(player != playerTurn)
                    {
                        inputOptionList.Add(player.ToString() + "piece_position");
                    }
                }
                break;
            case Input.ChoosePlayerSwitchWithOpponent:
                foreach (int player in control.otherPlayerDataComparer.GetSortedPlayerData(control.playerData[playerTurn]))
                {
                    if (player != playerTurn)
                    {
                        inputOptionList.Add(player.ToString() + "piece_position");
                    }
                }
                break;
            case Input.ChoosePlayerGoBack4Spaces:
                foreach (int player in control.GetSortedPlayerData())
                {
                    if (player != playerTurn)
                    {
                        inputOptionList.Add(player.ToString() + "piece_position");
                    }
                }
                break;
            case Input.ChooseNearestPlayer:
                // Only players in control.getNearestPlayers are offered, in the order sorted
                // relative to the current player.
                List<int> nearestPlayers = control.getNearestPlayers(playerTurn);

                foreach (int player in control.otherPlayerDataComparer.GetSortedPlayerData(control.playerData[playerTurn]))
                {
                    if (player != playerTurn && nearestPlayers.Contains(player))
                    {
                        inputOptionList.Add(player.ToString() + "piece_position");
                    }
                }
                break;
            case Input.StealCoin:
                // Walks the turn order starting at the current player, whom the p != playerTurn
                // test skips, and offers the coin card of each active, unfinished opponent who
                // still has coins.
                int p = playerTurn;
                int numPlayers = control.numberOfPlayersStillPlaying();
                for (int i = 0; i < numPlayers; i++)
                {
                    if (control.playerData[p].isPlaying && !control.playerData[p].reachedEnd && p != playerTurn && control.cardPiles.peekACard(p.ToString() + "coin") > 0)
                    {
                        inputOptionList.Add(p.ToString() + "coin");
                    }
                    p = control.getNextPlayerTurn(p, true);
                }
                break;
            case Input.ChooseNearestColor:
                BoardArrow arr1 = GameObject.Find("BoardArrow1").GetComponent<BoardArrow>();
                BoardArrow arr2 = GameObject.Find("BoardArrow2").GetComponent<BoardArrow>();
                // The arrow whose space is closer to the goal is listed first; on a tie
                // BoardArrow2 comes first.
                if (control.getDistanceToGoal(arr1.myBoardSpace, control.playerData[playerTurn].hasShine) < control.getDistanceToGoal(arr2.myBoardSpace, control.playerData[playerTurn].hasShine))
                {
                    inputOptionList.Add(arr1.name);
                    inputOptionList.Add(arr2.name);
                }
                else
                {
                    inputOptionList.Add(arr2.name);
                    inputOptionList.Add(arr1.name);
                }
                break;
            case Input.StealPowerup:
                int p2 = playerTurn;
                int numPlayers2 = control.numberOfPlayersStillPlaying();
                for (int i = 0; i < numPlayers2; i++)
                {
                    if (control.playerData[p2].isPlaying && !control.playerData[p2].reachedEnd && p2 != playerTurn)
                    {
                        // Each opponent's non-coin cards are offered from the last hand card to
                        // the first.
                        for (int j = control.dynamicPlayerHands[p2].childCards.Count - 1; j >= 0; j--)
                        {
                            if (control.dynamicPlayerHands[p2].childCards[j].name.Substring(1) != "coin" && control.cardPiles.peekACard(control.dynamicPlayerHands[p2].childCards[j].name) > 0) 
                            {
                                inputOptionList.Add(control.dynamicPlayerHands[p2].childCards[j].name);
                            }
                        }
                    }
                    p2 = control.getNextPlayerTurn(p2, true);
                }
                break;
            case Input.UseAPowerup:
                for(int i = 0; i < control.dynamicPlayerHands[playerTurn].childCards.Count; i++)
                {
                    string powerupName = control.dynamicPlayerHands[playerTurn].childCards[i].name.Substring(1);
                    if (powerupName == "coin")
                    {
                        continue;
                    }
                    // Stars are never offered here, unlike at turn start.
                    if (powerupName == "star")
                    {
                        continue;
                    }
                    if (powerupName == "fireflower" && control.playerData[playerTurn].hasFireflowerPower)
                    {
                        continue;
                    }
                    if (control.cardPiles.peekACard(control.dynamicPlayerHands[playerTurn].childCards[i].name) > 0)
                    {
                        inputOptionList.Add(control.dynamicPlayerHands[playerTurn].childCards[i].name);
                    }
                }
                break;
            case Input.Choose4CoinsOrBlueMushroom:
                inputOptionList.Add("MushOption");
                inputOptionList.Add("CoinOption");
                break;
            // No objects are offered; a CPU answer is chosen below from the card's options
            // instead.
            case Input.ColorCardOption:

                break;
        }

        foreach (string optionName in inputOptionList)
        {
            // Each option object must carry a Wiggle component to be hinted.
            wiggleList.Add(GameObject.Find(optionName).GetComponent(typeof(Wiggle)) as Wiggle);
        }

        globalInputType = type;

        InputAllowed.requestingInput = true;

        inputOpen.Invoke();
        
        // The agent is asked only when at least one option exists.
        if(control.currentlyAITurn())
        {
            if (inputOptionList.Count > 0)
            {
                control.agentManager.RequestAgentDecision(playerTurn);
            }

            if (type == Input.ColorCardOption)
            {
                int pickIndex = 0;
                int cardsNum = FindObjectOfType<ColorCard>().cardOptions.Length;
                // With probability getChance the first option is chosen; otherwise a uniform pick
                // over all options, which can also land on 0. With chance 0.7 and three options,
                // option 0 is picked 0.7 + 0.3/3 = 80% of the time.
                if (UnityEngine.Random.Range(0f,1f) < control.playerData[playerTurn].getChance())
                {
                    pickIndex = 0;
                }
                else
                {
                    pickIndex = UnityEngine.Random.Range(0, cardsNum);
                }
                control.click("option" + pickIndex.ToString());
            }
            
        }

        // Stops the previous request's wiggle loop before starting the one for the new list.
        StopAllCoroutines();
        StartCoroutine(WiggleEverything());
    }

    /// <summary>
    /// Repeats until stopped: waits 2.5 s, then wiggles each option 0.2 s apart, so a cycle with
    /// four options takes 3.3 s.
    /// </summary>
    IEnumerator WiggleEverything()
    {
        while (true)
        {
            yield return new WaitForSeconds(2.5f);
            foreach (Wiggle wiggle in wiggleList)
            {
                wiggle.wiggle();
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    /// <summary>
    /// Stops the wiggle loop and restores the "'s turn" guidance.
    /// </summary>
    public void CloseInput()
    {
        InputAllowed.requestingInput = false;
        InputAllowed.extendingCard = false;
        inputClosed.Invoke();
        StopAllCoroutines();
        ResetGuidanceText();
    }

    /// <summary>
    /// Uses Control's current turn, not the playerTurn passed to RequestInput, and prefixes "CPU "
    /// for computer players.
    /// </summary>
    public string GetCurrentPlayerName()
    {
        string name = control.playerData[control.currentPlayerTurn].character.ToString();
        if (control.playerData[control.currentPlayerTurn].humanOrCPU == HumanOrCPU.CPU)
        {
            name = "CPU " + name;
        }
        return name;
    }

    /// <summary>
    /// Enum member names carry a leading underscore so names starting with a digit, such as
    /// "_0piece_position", are valid identifiers; this strips it and StringToEnum adds it back, so
    /// the two round-trip.
    /// </summary>
    public static string EnumToString<E>(E en)
    {

        return en.ToString().Substring(1);
    }

    public static E StringToEnum<E>(string s)
    {
        return (E)Enum.Parse(typeof(E), "_" + s);
    }

    /// <summary>
    /// Converts the agent's integer choice into the option name, then into a click: piece positions
    /// click the piece itself, arrows and claim options map to Control's click names, extendable
    /// powerups are clicked through their StackableCards, and any other name is clicked as is.
    /// </summary>
    public void TakeAgentInput(int choice)
    {
        string choiceString = EnumToString((InputOptions_4p)choice);

        switch (choiceString)
        {
            case "0piece_position":
                control.click("0piece");
                return;
            case "1piece_position":
                control.click("1piece");
                return;
            case "2piece_position":
                control.click("2piece");
                return;
            case "3piece_position":
                control.click("3piece");
                return;
            // The arrow indices shift by one: BoardArrow1 clicks "boardarrow0" and BoardArrow2
            // clicks "boardarrow1".
            case "BoardArrow1":
                control.click("boardarrow0");
                return;
            case "BoardArrow2":
                control.click("boardarrow1");
                return;
            case "MushOption":
                control.click("option0");
                return;
            case "CoinOption":
                control.click("option1");
                return;
        }

        if (StackableCards.IsExtendablePowerup(choiceString))
        {
            GameObject.Find(choiceString).GetComponent<StackableCards>().InitiateClick();
            return;
        }

        control.click(choiceString);
    }

    /// <summary>
    /// Read when building ShopStart options to decide whether a CPU may exit the shop.
    /// </summary>
    public bool boughtAnything = false;

    public List<string> inputOptionList;
    public List<Wiggle> wiggleList;
    public Input globalInputType;

    public void ResetGuidanceText()
    {
        SetGuidanceText(GetCurrentPlayerName() + "'s turn");
    }

    /// <summary>
    /// Only stores the goal and starts shrinking; Update performs the visible change over the
    /// following frames.
    /// </summary>
    public void SetGuidanceText(string t)
    {
        goalText = t;
        isShrinking = true;
    }
}
