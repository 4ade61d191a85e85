/*
 * Holds the animation fragments that run a turn-based board game, each a coroutine taking an int[]
 * of parameters and run in sequence by control's animationFragmentHandler. A fragment brackets its
 * work with startingCoroutine and endingCoroutine and calls StartNext to let the next queued
 * fragment begin: early when the two may overlap, late when later steps depend on its result.
 * Compound effects are built by pushing smaller fragments with EnqueueFragmentFront in reverse of
 * their running order, so the last one pushed runs first. A roll pushes BoardEvent, DrawColorCard,
 * WaitUntilDone, MovePlayer and RollDice, which then run RollDice first. Fragments share state
 * through Control, chiefly lastChosenPlayer, lastChosenSpace, the dice, the coin flip, card pile
 * counts and spaceOccupancy, which a later fragment reads when it runs rather than when it was
 * pushed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fragments : MonoBehaviour
{
    /// <summary>
    /// Seconds of elapsed time a MoveCard in mode 1 animates before it starts the next fragment, so
    /// a run of coin moves cascades about 0.06 s apart. MovePlayer also uses this value as its
    /// per-frame speed factor, moving a piece 0.06 × deltaWithScale units each frame.
    /// </summary>
    private const float cardEarlyTime = 0.06f;

    /// <summary>
    /// Names of the deck objects that ShufflePile finds with GameObject.Find, indexed by its first
    /// parameter. IntroAnimation shuffles all eight, and index 6 is the only one that gets a live
    /// count display.
    /// </summary>
    public string[] toShuffle = new string[] { "blue", "green", "orange", "pink", "yellow", "flip", "coin", "sredmushroom" };
    /// <summary>
    /// Per-deck drawing priority, parallel to toShuffle. ShufflePile computes sorting order as −20
    /// × y + 100 × priority, so each deck's flying cards sort in their own band. For index 0
    /// (priority 5), a card at y = −3 gets order 60 + 500 = 560.
    /// </summary>
    public int[] sortingPriority = new int[] { 5, 2, 7, 3, 8, 4, 6, 1 };

    #region SceneReferences
    /// <summary>
    /// Public so it can be assigned in the scene, but Awake replaces it with the first Control
    /// found, so every fragment below talks to that one object.
    /// </summary>
    public Control control;

    /// <summary>
    /// Every fragment dereferences control, so this lookup has to have run before the first
    /// fragment is started.
    /// </summary>
    private void Awake()
    {
        control = FindObjectOfType<Control>();
    }
    #endregion
    #region EventTemplates
    /// <summary> This is a void template, designed for an event that doesn't use parameters. </summary>
    public IEnumerator FragmentTemplate(int[] parms)
    {
        // Minimal fragment shape: register as running, wait one frame, hand over to the next
        // queued fragment, then deregister. parms is not read.
        control.animationFragmentHandler.startingCoroutine();

        yield return null;

        control.animationFragmentHandler.StartNext();

        control.animationFragmentHandler.endingCoroutine();
    }

    public IEnumerator ActivateAgentsAfterIntro(int[] parms)
    {
        // In training the agent manager begins its episodes. Otherwise only the agent object of
        // each seat that is playing and set to CPU is switched on, so human players and empty
        // seats get no active agent.
        control.animationFragmentHandler.startingCoroutine();

        // start episodes, after giving enough time for intro
        if (control.isTraining)
        {
            control.agentManager.BeginEpisodes();
        }
        else
        {
            foreach (PlayerData p in control.playerData)
            {
                if (p.isPlaying && p.humanOrCPU == HumanOrCPU.CPU)
                {
                    control.agentManager.GetAgent(p.playerNum).gameObject.SetActive(true);
                }
            }
        }

        yield return null;

        control.animationFragmentHandler.StartNext();

        control.animationFragmentHandler.endingCoroutine();
    }

    /// <summary> This is a void template I wrote for the game intro. </summary>
    public IEnumerator IntroAnimation(int[] parms)
    {
        // Builds the intro purely by pushing fragments, which run in the reverse of this listing.
        // The order is the eight deck shuffles, a WaitUntilDone, ResetPiles, player 0's jump, the
        // players' moves onto the start space, and last the WaitUntilDone pushed here first.
        control.animationFragmentHandler.startingCoroutine();

        // go back at the end
        control.animationFragmentHandler.EnqueueFragmentFront(WaitUntilDone, new int[] { });

        // The loop runs numOfPlayersPlaying times, starting at turn 0 and taking each next seat
        // from getNextPlayerTurn with false.
        int currentTurn = 0;

        // bring players to the start
        for (int i = 0; i < control.numOfPlayersPlaying; i++)
        {
            // Each player is parked on space 30 in both the data and the occupancy list before the
            // move is queued. MovePlayer then starts from 30 and removes them from that list when
            // they reach space 0.
            control.playerData[currentTurn].boardPosition = 30;
            control.spaceOccupancy[30].Add(currentTurn);

            // This is a custom-target move to space 0 in mode 1, which starts the next fragment at
            // once, so all players' moves overlap. The count 1 is overridden because a target is
            // given: movesLeftCount becomes |30 − 0| = 30, and custom movement then forces it to 1
            // and goes straight to space 0.
            control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 1, currentTurn, 1, 1, 0, 0, -1, 0, -1, 0 });

            currentTurn = control.getNextPlayerTurn(currentTurn, false);
        }
        // Space 0 starts empty so the arriving moves fill its list fresh. This line, like the
        // waypoint shift below, takes effect now, long before the queued moves execute. With 4
        // players the start waypoint shifts left by 2 + 0.525 × 4 = 4.1 units.
        control.spaceOccupancy[0] = new List<int>();

        // move the start spot into place
        control.waypoints[0].transform.position -= new Vector3(2f + 0.525f*control.numOfPlayersPlaying, 0f, 0f);

        // bring the players up as the animation ends
        control.animationFragmentHandler.EnqueueFragmentFront(Jump, new int[] { 0, 0 });

        // cleanup
        control.animationFragmentHandler.EnqueueFragmentFront(ResetPiles, new int[] { });
        // Each shuffle calls StartNext immediately, so this WaitUntilDone starts almost at once.
        // It then holds the queue until stillActive reports nothing running, and only then does
        // ResetPiles delete the shuffle cards.
        control.animationFragmentHandler.EnqueueFragmentFront(WaitUntilDone, new int[] { });

        // cards
        control.animationFragmentHandler.EnqueueFragmentFront(ShufflePile, new int[] { 0, 17 }); //Card Decks
        // The second value is how many card sprites fly into that deck. Deck 6 gets 60, which
        // drives its count display from 59 down to 0.
        control.animationFragmentHandler.EnqueueFragmentFront(ShufflePile, new int[] { 1, 18 });
        control.animationFragmentHandler.EnqueueFragmentFront(ShufflePile, new int[] { 2, 17 });
        control.animationFragmentHandler.EnqueueFragmentFront(ShufflePile, new int[] { 3, 18 });
        control.animationFragmentHandler.EnqueueFragmentFront(ShufflePile, new int[] { 4, 18 });
        // Deck 5 animates a single card. Its release spacing is then larger than the whole path,
        // but with one card no release is needed, so it simply travels alone.
        control.animationFragmentHandler.EnqueueFragmentFront(ShufflePile, new int[] { 5, 1 });
        control.animationFragmentHandler.EnqueueFragmentFront(ShufflePile, new int[] { 6, 60 });
        control.animationFragmentHandler.EnqueueFragmentFront(ShufflePile, new int[] { 7, 20 });

        yield return null;

        control.animationFragmentHandler.StartNext();

        control.animationFragmentHandler.endingCoroutine();
    }

    /// <summary> This is a void template I wrote for the card shuffling animation in the UI. </summary>
    public IEnumerator ShufflePile(int[] parms)
    {
        // Cards fly from a point below and to the right of the deck up to the deck, each released
        // once the newest moving card has travelled a set distance. All cards except the first
        // hide on arrival, leaving one card showing as the deck.
        control.animationFragmentHandler.startingCoroutine();

        // The next fragment starts before any animation, so the intro's eight shuffles run side by
        // side.
        control.animationFragmentHandler.StartNext();

        // turn on card parent
        GameObject.Find("Cardset").transform.Find("CardWaypoints").gameObject.SetActive(true);
        GameObject.Find("Cardset").transform.Find("Shop").gameObject.SetActive(true);

        // The deck lookup and sprite read must happen while both Cardset children are active,
        // because GameObject.Find skips inactive objects. They are switched off again right after.
        GameObject location = GameObject.Find(toShuffle[parms[0]]);
        Transform deckTrans = location.transform;
        // The start point is a fixed offset of (10, −13, 0) from the deck, about 16.4 units away,
        // whatever the deck.
        Vector3 startLoc = location.transform.position + new Vector3(10, -13, 0);
        Sprite deckSprite; //Sprite from our original input card
        // This stays null unless the deck index is 6, and the loop below only dereferences it
        // under that same check.
        GameObject displayCount = null;

        //Get sprite after turning the card parent back on
        deckSprite = location.GetComponent<SpriteRenderer>().sprite;

        // Turn off card parent
        GameObject.Find("Cardset").transform.Find("CardWaypoints").gameObject.SetActive(false);
        GameObject.Find("Cardset").transform.Find("Shop").gameObject.SetActive(false);

        // Only deck 6 gets a count display. It is spawned at the start point, turned −90° about z,
        // and parented under control so ResetPiles removes it along with the cards.
        if (parms[0] == 6)
        {
            displayCount = Instantiate(control.displayCountGameObject, startLoc, Quaternion.Euler(0f, 0f, -90f));
            displayCount.transform.SetParent(control.gameObject.transform);

            displayCount.name = "shuffle";
            displayCount.GetComponent<MeshRenderer>().sortingLayerName = "Cards";
            // Adding 10 to the same formula the cards use keeps the count drawn above a card at
            // the start point.
            displayCount.GetComponent<MeshRenderer>().sortingOrder = Mathf.RoundToInt(-startLoc.y * 20 + 100 * sortingPriority[parms[0]]) + 10;
        }

        // One clone of emptyGameObject per card to fly, each copying the deck's rotation, scale
        // and sprite. parms[1] sets how many.
        GameObject[] cards = new GameObject[parms[1]]; // Make an array of objects that are the cards we're shuffling
        for (int i = 0; i < cards.Length; i++)
        {
            cards[i] = Instantiate(control.emptyGameObject, startLoc, deckTrans.rotation);
            cards[i].transform.SetParent(control.gameObject.transform);
            cards[i].transform.localScale = deckTrans.localScale;
            cards[i].GetComponent<SpriteRenderer>().sprite = deckSprite;                   //Give them appropriate sprites
            cards[i].GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt(-cards[i].transform.position.y * 20 + 100 * sortingPriority[parms[0]]); //Set sorting priority
        }

        //DistanceBeforeMoving is how far a card moves before the next one starts. Additionally sets the distance for how spread out the shuffled cards are.
        float distanceBeforeMoving = Vector3.Distance(deckTrans.position, startLoc) / parms[1] * 1.5f;
        // Release spacing for deck 6: 16.4 / 60 × 1.5 ≈ 0.41 units. current is the index of the
        // newest released card; cards above it wait at the start point.
        int current = 0;
        // The loop ends only when the last card arrives. Each card moves 0.1 × deltaWithScale per
        // frame.
        while (cards[cards.Length - 1].transform.position != deckTrans.position)
        {
            for (int i = 0; i <= current; i++)  //Move all active cards
            {
                cards[i].transform.position = Vector3.MoveTowards(cards[i].transform.position, deckTrans.position, 0.1f * control.deltaWithScale);
                // The order is recomputed every frame because y changes as the card climbs. A
                // rising card gets a lower order and falls behind cards still below it.
                cards[i].GetComponent<SpriteRenderer>().sortingOrder = Mathf.RoundToInt(-cards[i].transform.position.y * 20 + 100 * sortingPriority[parms[0]]); //Set sorting priority

                // Card 0 stays visible on the deck as the finished stack, and every later card is
                // hidden as it lands on top of it.
                if (i != 0 && cards[i].transform.position == deckTrans.position) //Disable cards that are finished that aren't the finished deck
                    cards[i].GetComponent<SpriteRenderer>().enabled = false;
            }

            // current never passes the last index. With one card it stays 0, so only that card
            // ever moves.
            if (current < cards.Length - 1 && Vector3.Distance(cards[current].transform.position, startLoc) >= distanceBeforeMoving) //Start next card
                current++;

            // For 60 cards, current runs from 0 to 59, so the display counts down from 59 to 0 as
            // cards are released.
            if (parms[0] == 6)
                displayCount.GetComponent<DisplayCount>().SetCount(59-current);

            yield return null;
        }
        // There is no StartNext here because it was already called at the top. The card objects
        // stay in the scene until ResetPiles runs.
        control.animationFragmentHandler.endingCoroutine();
    }

    public IEnumerator ResetPiles(int[] parms)
    {
        // Undoes ShufflePile's side effects. It re-enables the two Cardset children that
        // ShufflePile left switched off and destroys every child of control's transform, including
        // the shuffle cards and the count display. Destroy takes effect at the end of the frame,
        // so the loop can still walk the children safely.
        control.animationFragmentHandler.startingCoroutine();

        // turn on cardset parent
        GameObject.Find("Cardset").transform.Find("CardWaypoints").gameObject.SetActive(true);
        GameObject.Find("Cardset").transform.Find("Shop").gameObject.SetActive(true);

        // delete all animation cards
        foreach (Transform t in control.transform)
        {
            Destroy(t.gameObject);
        }

        yield return null;

        control.animationFragmentHandler.StartNext();

        control.animationFragmentHandler.endingCoroutine();
    }
    #endregion
    #region Board Triggers

    /// <summary> The visual of a character jumping back up during an intro or endgame. </summary>
    public IEnumerator Jump(int[] parms)
    {
        // parms[0] is the piece index and parms[1] decides when the queue moves on. With 1 the
        // next fragment starts together with the jump; with 0 it waits until both the jump and the
        // hop have finished.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        if(parms[1] == 1) //If this is an intro jump, start the next fragment
        {
            control.animationFragmentHandler.StartNext();
        }

        // The two waits below poll once per frame, first for jumpLock to clear and then for the
        // hop object's local y to be exactly 0.
        control.piecePositions[parms[0]].doJumpType(JumpType.fullHeight);

        //Wait for the full jump to end
        while (control.piecePositions[parms[0]].jumpLock == true)
            yield return null;

        //Wait for the hop to end
        while (control.piecePositions[parms[0]].hop.transform.localPosition.y != 0f)
            yield return null;

        if(parms[1] == 0) //If this is an EndJump, start the next fragment at the end
        {
            control.animationFragmentHandler.StartNext();
        }

        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Prepares the game at the start of a turn </summary>
    public IEnumerator PrePlayerTurnStart(int[] parms)
    {
        // Runs between turns, and the order matters. The previous action's reward is applied
        // first, then the per-turn flags and turn owner are updated, and only then is the new
        // reward baseline saved. This way the next action is measured from the state at the start
        // of this turn.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        control.agentManager.ApplyRewardState();          // Apply last action's reward, after board events

        control.ResetHitByFireYet();                      // Allow players to be hit by fire next turn
        control.currentPlayerTurn = parms[0];             // Establish whose turn it is now

        // Update InputAllowed, tracking whether input is allowed for a training agent
        InputAllowed.CPUTurn = control.playerData[control.currentPlayerTurn].humanOrCPU == HumanOrCPU.CPU;

        control.requestInputHandler.ResetGuidanceText(); // Update instruction panel
        control.agentManager.SaveRewardState();          // Save current reward state for next action, after board events
        yield return null;

        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Starts the player's turn (shows input options and waits for the player to roll, shop or play a card) </summary>
    public IEnumerator PlayerTurnStart(int[] parms)
    {
        // Waits for the turn owner's choice and queues its consequences. Input is closed and
        // StartNext called only after an accepted answer has been queued.
        control.animationFragmentHandler.startingCoroutine();                   //Boilerplate
        // Discarding the last click keeps a click from before this turn from being taken as the
        // answer.
        control.getLastClicked(); //Clear last click

        // not yet bought anything
        control.requestInputHandler.boughtAnything = false;

        // get input for entering shop
        Input req = control.requestInputHandler.AllowedToEnterShop(parms[0]) ? Input.TurnStart : Input.TurnStartNoShop;

        control.requestInputHandler.RequestInput(req, parms[0]);

        //Get input and go from there
        string answer = null;
        string answerStr = null;
        bool ready = false;
        // Polls one click per frame. Clicks that match no branch, such as a card the player cannot
        // use, are dropped and the loop waits for another.
        while (!ready)
        {
            yield return null;
            answer = control.getLastClicked();
            if (answer != null)
            {
                // answerStr is the click with its first character removed: for "2star" it is
                // "star", and the leading digit is the owning player's number.
                answerStr = answer.Substring(1);
                // A dice click queues the whole roll, which runs in this order. RollDice comes
                // first. Next a normal MovePlayer by the dice count (parms[2] −1, read with
                // getDice(player)) that clears fire power at the end (parms[7] 1). Then
                // WaitUntilDone, then DrawColorCard for the landing space, then BoardEvent.
                if (answer == "dice") //Start of success loop
                {
                    ready = true;
                    control.animationFragmentHandler.EnqueueFragmentFront(BoardEvent, new int[] { parms[0] });
                    control.animationFragmentHandler.EnqueueFragmentFront(DrawColorCard, new int[] { parms[0] });
                    control.animationFragmentHandler.EnqueueFragmentFront(WaitUntilDone, new int[] { });
                    control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], -1, 0, 1, -1, parms[0], 1, -1, 0 });
                    control.animationFragmentHandler.EnqueueFragmentFront(RollDice, new int[] { });
                    control.wasJustInShop = false;
                }
                // Card clicks are accepted only for the turn owner's own pile holding at least one
                // card. For "dice" the first character has no numeric value (−1), so it can never
                // match a player here.
                if (Char.GetNumericValue(answer[0]) == parms[0] && control.cardPiles.peekACard(answer) > 0) //Start of success loop
                {
                    // Two more refusals: a fireflower while fire power is already active, and a
                    // star while starUsable is false for the player's space. A refused click
                    // leaves ready false.
                    if (!(answerStr == "fireflower" && control.playerData[parms[0]].hasFireflowerPower) && !(answerStr == "star" && !control.starUsable(control.playerData[parms[0]].boardPosition)))
                    {
                        ready = true;
                        // Pushed first, so it runs after the chosen action and brings the player
                        // back to this same choice.
                        control.animationFragmentHandler.EnqueueFragmentFront(PlayerTurnStart, new int[] { parms[0] }); //Come back after the action
                        // A coin click opens the shop, running SetupShop, then WaitUntilDone, then
                        // ShopStart. If the shop is still animating, only a sound plays. ready is
                        // already true in that case, so the turn simply restarts through the
                        // PlayerTurnStart pushed above.
                        if(answerStr == "coin")
                        {
                            if (!control.changingShop)
                            {
                                control.animationFragmentHandler.EnqueueFragmentFront(ShopStart, new int[] { parms[0] });
                                control.animationFragmentHandler.EnqueueFragmentFront(WaitUntilDone, new int[] { });
                                control.animationFragmentHandler.EnqueueFragmentFront(SetupShop, new int[] { parms[0] });
                            }
                            else
                                control.cardPiles.emptyPileSoundEffect();
                        }
                        else
                        { //Start using input action
                            switch (answerStr)
                            {
                                case "redmushroom":
                                    // At space 16, when the player holds a star and the shop has
                                    // no red mushroom left, an extra WaitUntilDone is slotted to
                                    // run right after RedMushroom. It holds the returning
                                    // PlayerTurnStart until the running fragments finish.
                                    if (control.playerData[parms[0]].boardPosition == 16 && control.cardPiles.peekACard(parms[0] + "star") > 0 && control.cardPiles.peekACard("sredmushroom") == 0)
                                    {
                                        control.animationFragmentHandler.EnqueueFragmentFront(WaitUntilDone, new int[] { });
                                    }
                                    control.animationFragmentHandler.EnqueueFragmentFront(RedMushroom, new int[] { parms[0] });
                                    break;
                                case "bluemushroom":
                                    control.animationFragmentHandler.EnqueueFragmentFront(BlueMushroom, new int[] { parms[0] });
                                    break;
                                case "fireflower":
                                    control.animationFragmentHandler.EnqueueFragmentFront(Fireflower, new int[] { parms[0] });
                                    break;
                                case "star":
                                    control.animationFragmentHandler.EnqueueFragmentFront(Star, new int[] { parms[0] });
                                    break;
                                case "blooper":
                                    control.animationFragmentHandler.EnqueueFragmentFront(Blooper, new int[] { parms[0] });
                                    break;
                            }
                            // Pushed last so it runs first. The used card goes back to its "s"
                            // shop pile in mode 2, which starts the next fragment at once, so the
                            // effect plays while the card is still flying.
                            control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(answer), BoardData.getCardByString("s" + answerStr), 2 });
                            control.wasJustInShop = false;
                        }
                    }
                } //End of success loop
            }
        }
        // Reached only after an accepted answer has set ready and queued its fragments.
        control.requestInputHandler.CloseInput();
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Raises the player's next dice multiplier. </summary>
    public IEnumerator RedMushroom(int[] parms)
    {
        // The multiplier is raised immediately, and the dice text enlarged to 1.5 is the only
        // visual cue.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        control.playerData[parms[0]].nextDiceMultiplier++;
        //Everything past this is just visual
        control.diceTextText.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Moves the player 3 spaces. </summary>
    public IEnumerator BlueMushroom(int[] parms)
    {
        // Pushes a three-step normal move with flag 1 for the same player, which starts the next
        // fragment only when it ends (mode 0). parms[7] is 0, so fire power survives this move.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 3, 0, 1, -1, parms[0], 0, -1, 0 });
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }
    
    /// <summary> Uses a shortcut from the player's current space. </summary>
    public IEnumerator Star(int[] parms)
    {
        // BoardData.shortcuts maps the current space to a result. −2 gives a red mushroom from the
        // shop, −3 offers a choice between spaces 4 and 9, and −1 plays the empty-pile sound. Any
        // other value is the target space.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        int shortcutResult = BoardData.shortcuts(control.playerData[parms[0]].boardPosition);
        if(shortcutResult == -2)//purple shortcut
        {
            control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString("sredmushroom"), BoardData.getCardByString(parms[0] + "redmushroom"), 0 });
        }
        else if (shortcutResult == -3) //two possible destinations
        {
            // Two arrows are spawned for spaces 4 and 9 with ids 0 and 1. The loop below accepts
            // only clicks 11 characters long starting with "boardarrow" and takes the last
            // character as the arrow id.
            BoardArrow option1 = Instantiate<BoardArrow>(control.boardArrowObject);
            option1.Initialize(4, 0);
            option1.name = "BoardArrow1";
            BoardArrow option2 = Instantiate<BoardArrow>(control.boardArrowObject);
            option2.Initialize(9, 1);
            option2.name = "BoardArrow2";

            // Input is requested only once either arrow reports readyToBeClicked. The click read
            // right after is discarded so earlier clicks cannot count.
            while (!(option1.readyToBeClicked || option2.readyToBeClicked))
            {
                yield return null;
            }

            control.getLastClicked();

            // request input
            control.requestInputHandler.RequestInput(Input.StarShortcutOption, parms[0]);

            string answer = null;
            while (true)
            {
                yield return null;
                
                answer = control.getLastClicked();
                // Any other click, including a malformed arrow name, is ignored and the loop keeps
                // polling.
                if (answer != null && answer.Length == 11 && answer.Substring(0,10) == "boardarrow")
                {
                    if (answer[10] == '0')
                    {
                        // The step count 10 is overridden: with a target given, movesLeftCount
                        // becomes the distance to space 4, and custom movement (parms[3] 1) then
                        // goes there in a single step.
                        control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 10, 1, 0, 4, parms[0], 0, -1, 0 });
                        // The arrow not chosen is darkened. Both are destroyed once input closes.
                        option2.darken();
                        break;
                    } 
                    else if (answer[10] == '1')
                    {
                        control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 10, 1, 0, 9, parms[0], 0, -1, 0 });
                        option1.darken();
                        break;
                    }
                }
            }

            control.requestInputHandler.CloseInput();
            option1.destroy();
            option2.destroy();
        }
        else if (shortcutResult != -1) //if success
            control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 10, 1, 0, shortcutResult, parms[0], 0, -1, 0 });
        else                                                       //if out of bounds
            control.cardPiles.emptyPileSoundEffect();

        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }
    
    /// <summary> Gives the player fire power. </summary>
    public IEnumerator Fireflower(int[] parms)
    {
        // hasFireflowerPower stays set until a MovePlayer with parms[7] 1 ends, as the dice move
        // does, or until the piece passes space 11 holding the shine. DoFirePower reads it during
        // this player's own moves.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        control.playerData[parms[0]].hasFireflowerPower = true;
        control.piecePositions[parms[0]].createHalo();
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }
    
    /// <summary> Lets the player choose an opponent who gets sent back. </summary>
    public IEnumerator Blooper(int[] parms)
    {
        // These run as follows. ChoosePlayer asks for a target using the ChoosePlayerForBlooper
        // prompt, and BlooperExplode removes that target's halo. Then MovePlayer sends
        // lastChosenPlayer (parms[1] −1) nine steps with flag 0 and a full-height jump (parms[9]
        // 1).
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        //Piece movement
        control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, -1, 9, 0, 0, -1, parms[0], 0, -1, 1 });
        control.animationFragmentHandler.EnqueueFragmentFront(BlooperExplode, new int[] { });
        control.animationFragmentHandler.EnqueueFragmentFront(ChoosePlayer, new int[] { parms[0], (int)Input.ChoosePlayerForBlooper });

        yield return null;

        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }
    public IEnumerator BlooperExplode(int[] parms)
    {
        // Runs after ChoosePlayer has set lastChosenPlayer, so the halo cleared is the chosen
        // opponent's. This passes true to destroyHalo, whereas DoFirePower passes false.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate

        // remove halos
        control.piecePositions[control.lastChosenPlayer].destroyHalo(true);

        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }
    #endregion
    #region Shop Triggers

    /// <summary> This function brings the cardholders with cards from the middle of the board to each end and rotates them in place and face up. </summary>
    public IEnumerator SetupShop(int[] parms)
    {
        // Moves the five shop cards in two phases while changingShop is true; during that time
        // clicks on the coin or return card only play a sound. First all cards gather at shop
        // waypoint 0, then each takes its face sprite and travels to its own waypoint. A pile with
        // no cards is snapped to its target every frame instead of animating.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        control.changingShop = true;
        // The next fragment starts at once, so it is the WaitUntilDone queued behind this one that
        // holds ShopStart back until the cards settle.
        control.animationFragmentHandler.StartNext();
        // Records which cards already had stacking enabled, so setStackingEnabled(true) is called
        // once per card.
        bool[] activatedStacking = new bool[5] { false, false, false, false, false };

        //The cards first gather at waypoint 0, then change sprites, then spread out to their own waypoints

        while (!control.areAllShopCardsAtWaypointZero()) //Go back all the way
        {
            for (int i = 0; i < 5; i++)
            {
                // getAbsolute is the count that MoveCard changes at departure, before a card
                // lands, so a pile emptied by a card still in flight is already treated as empty
                // here.
                if(control.cardPiles.getAbsolute(control.shopCards[i].name) == 0) //Stay still
                {
                    control.shopCards[i].transform.position = control.shopCardWaypoints[0].transform.position;
                    control.shopCards[i].transform.rotation = control.shopCardWaypoints[0].transform.rotation;
                }
                else
                {
                    //Do movement normally
                    control.shopCards[i].transform.position = Vector3.MoveTowards(control.shopCards[i].transform.position, control.shopCardWaypoints[0].transform.position, 0.5f * control.deltaWithScale);
                    // Speeds are 0.5 units and 5 degrees times deltaWithScale per frame. The phase
                    // ends only once areAllShopCardsAtWaypointZero holds.
                    control.shopCards[i].transform.rotation = Quaternion.RotateTowards(control.shopCards[i].transform.rotation, control.shopCardWaypoints[0].transform.rotation, 5f * control.deltaWithScale);
                }
            }
            yield return null;
        }

        //Change Sprites
        for(int i = 0; i < 5; i++)
        {
            // Sprites are swapped while all five cards sit together at waypoint 0, and each card's
            // updateSprite is called after its renderer changes.
            control.shopCardsSpriteRenderers[i].sprite = control.shopSprites[i];
            control.shopCards[i].updateSprite();
        }

        while (!control.areAllShopCardsAtWaypoints()) //Move them all to the proper waypoints
        {
            for (int i = 0; i < 5; i++)
            {

                if (control.cardPiles.getAbsolute(control.shopCards[i].name) == 0) //Stay still
                {
                    control.shopCards[i].transform.position = control.shopCardWaypoints[i].transform.position;
                    control.shopCards[i].transform.rotation = control.shopCardWaypoints[i].transform.rotation;
                }
                else
                {
                    control.shopCards[i].transform.position = Vector3.MoveTowards(control.shopCards[i].transform.position, control.shopCardWaypoints[i].transform.position, 0.5f * control.deltaWithScale);
                    control.shopCards[i].transform.rotation = Quaternion.RotateTowards(control.shopCards[i].transform.rotation, control.shopCardWaypoints[i].transform.rotation, 5f * control.deltaWithScale);
                }

                // Stacking turns on only at an exact match of position and rotation. MoveTowards
                // and RotateTowards land exactly on the target once within one step of it, so the
                // match is reached.
                if (activatedStacking[i] == false && control.shopCards[i].transform.position == control.shopCardWaypoints[i].transform.position && control.shopCards[i].transform.rotation == control.shopCardWaypoints[i].transform.rotation)
                {
                    //Activate card stacking as the card reaches its final position
                    control.shopCards[i].setStackingEnabled(true);
                    activatedStacking[i] = true;
                }
            }
            yield return null;
        }
        // The return arrow is re-enabled only here, after every card has settled. CloseShop
        // disables it as its first step.
        control.shopReturnArrow.enabled = true;
        control.changingShop = false;
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> This function brings the cardholders with cards off of the ends of the board and right back to the center. </summary>
    public IEnumerator CloseShop(int[] parms)
    {
        // Reverse of SetupShop. With changingShop set and the return arrow off, the cards are
        // packed right to left onto card 0. The code then waits until each card reports
        // doneAnimating, flips all to the card back, and moves them to the shop waypoint.
        control.animationFragmentHandler.startingCoroutine();
        control.changingShop = true;
        control.shopReturnArrow.enabled = false;
        control.animationFragmentHandler.StartNext();

        //Find the last shop card that still has cards, and gather the cards after it onto it
        int lastNonEmptyCard = 0;
        for(int i = 4; i >= 0; i--)
        {
            if(control.cardPiles.getAbsolute(control.shopCards[i].name) > 0)
            {
                lastNonEmptyCard = i;
                break;
            }
        }
        //Start at the card right after it and move it over
        for (int i = lastNonEmptyCard+1; i < 5; i++)
        {
            // Empty cards after the last full one jump straight onto it and ride along in the
            // packing below.
            control.shopCards[i].transform.position = control.shopCards[lastNonEmptyCard].transform.position;
            control.shopCards[i].setStackingEnabled(false);
        }

        // Packs from lastNonEmptyCard downward: card i and every card after it step toward their
        // left neighbour until card i reaches card i−1. With lastNonEmptyCard 2, cards 3 and 4
        // snap onto 2, then 2–4 move until 2 reaches 1, then 1–4 until 1 reaches 0. For i = 0,
        // Mathf.Max makes card 0 its own target, so the while loop is skipped and index −1 is
        // never read.
        for(int i = lastNonEmptyCard; i >= 0; i--) //Now go through the list and bring the cards together
        {
            control.shopCards[i].setStackingEnabled(false);
            while(control.shopCards[i].transform.position != control.shopCards[Mathf.Max(0, i-1)].transform.position)
            {
                for(int j = i; j < 5; j++) //Move everything
                    control.shopCards[j].transform.position = Vector3.MoveTowards(control.shopCards[j].transform.position, control.shopCards[j-1].transform.position, 0.5f * control.deltaWithScale);
                yield return null;
            }
        }

        //Wait for all the cards to be done animating before starting to return
        bool ready = false;
        // Rechecks all five cards once per frame and leaves only when none is still animating.
        while (!ready)
        {
            ready = true;
            for (int i = 0; i < 5; i++)
            {
                if (!control.shopCards[i].doneAnimating())
                {
                    ready = false;
                }
            }
            yield return null;
        }

        //Change Sprites
        for (int i = 0; i < 5; i++)
        {
            // Every card shows the shared card back for the trip home.
            control.shopCardsSpriteRenderers[i].sprite = control.shopCardBack;
            control.shopCards[i].updateSprite();
        }

        while (!control.areAllShopCardsAtShop()) //Move them all back to the shop waypoint
        {
            for (int i = 0; i < 5; i++)
            {
                if (control.cardPiles.getAbsolute(control.shopCards[i].name) == 0) //Stay still
                {
                    control.shopCards[i].transform.position = control.shopWaypoint.transform.position;
                    control.shopCards[i].transform.rotation = control.shopWaypoint.transform.rotation;
                }
                else
                {
                    control.shopCards[i].transform.position = Vector3.MoveTowards(control.shopCards[i].transform.position, control.shopWaypoint.transform.position, 0.5f * control.deltaWithScale);
                    control.shopCards[i].transform.rotation = Quaternion.RotateTowards(control.shopCards[i].transform.rotation, control.shopWaypoint.transform.rotation, 5f * control.deltaWithScale);
                }
            }

            yield return null;
        }

        // changingShop clears only after all cards reach the shop waypoint, so PlayerTurnStart
        // cannot reopen the shop mid-animation.
        control.changingShop = false;
        control.animationFragmentHandler.endingCoroutine();
    }

    /// <summary> Lets the player buy a powerup or leave the shop. </summary>
    public IEnumerator ShopStart(int[] parms)
    {
        // Handles one purchase per pass. A valid buy re-queues ShopStart so the player is asked
        // again, "sreturn" closes the shop, and any other click is ignored. wasJustInShop is set
        // here and cleared by PlayerTurnStart when the player rolls or uses a card.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        control.wasJustInShop = true;
        control.getLastClicked(); //Clear last click

        //Get input and go from there
        control.requestInputHandler.RequestInput(Input.ShopStart, parms[0]);

        string answer = null;
        string answerStr = null;
        bool ready = false;

        while (!ready)
        {
            yield return null;
            answer = control.getLastClicked();
            //Check for prices too
            if ((answer == "sredmushroom" && control.cardPiles.getPlayerCoins(parms[0]) >= 3 && control.cardPiles.peekACard("sredmushroom") > 0) ||
                (answer == "sbluemushroom" && control.cardPiles.getPlayerCoins(parms[0]) >= 5 && control.cardPiles.peekACard("sbluemushroom") > 0) ||
                (answer == "sfireflower" && control.cardPiles.getPlayerCoins(parms[0]) >= 6 && control.cardPiles.peekACard("sfireflower") > 0) ||
                (answer == "sstar" && control.cardPiles.getPlayerCoins(parms[0]) >= 2 && control.cardPiles.peekACard("sstar") > 0) ||
                (answer == "sblooper" && control.cardPiles.getPlayerCoins(parms[0]) >= 7 && control.cardPiles.peekACard("sblooper") > 0))
            {
                // A click counts as a buy only when the player holds at least the coins listed for
                // that item (3, 5, 6, 2, 7 for the five shop piles in order) and the shop pile is
                // not empty. The coin moves queued below take their count from BoardData.getPrice.
                control.requestInputHandler.boughtAnything = true;
                // Pushed first so it runs after the card and coin moves.
                control.animationFragmentHandler.EnqueueFragmentFront(ShopStart, new int[] { parms[0] }); //Come back after the purchase
                answerStr = answer.Substring(1);
                //Coin movement
                control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString("s" + answerStr), BoardData.getCardByString(parms[0].ToString() + answerStr), 1 });
                int price = BoardData.getPrice(answer);
                for (int i = 0; i < price; i++)
                    control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(parms[0] + "coin"), BoardData.getCardByString("coin"), 1 });
                ready = true;
            }
            else if (answer == "sreturn")
            {
                if (!control.changingShop)
                {
                    // These run CloseShop first, then the WaitUntilDone, which holds the
                    // PlayerTurnStart queued earlier until the cards are home. The click is
                    // accepted only when the shop is idle; otherwise it plays a sound and the loop
                    // keeps waiting.
                    control.animationFragmentHandler.EnqueueFragmentFront(WaitUntilDone, new int[] { });
                    control.animationFragmentHandler.EnqueueFragmentFront(CloseShop, new int[] { parms[0] });
                    ready = true;
                }
                else
                    control.cardPiles.emptyPileSoundEffect();
            }

        }
        
        control.requestInputHandler.CloseInput();
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    #endregion
    #region Input Triggers

    /// <summary> The player must pick an opponent. </summary>
    public IEnumerator ChoosePlayer(int[] parms)
    {
        // Sets lastChosenPlayer for whichever fragment was queued after it. parms[0] is the
        // chooser and parms[1] is an Input value cast back to select the prompt.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate

        // if theres only 1 player other than the person choosing, go directly to them
        if(control.numberOfPlayersStillPlaying() == 2)
        {
            // With exactly two players still in, the other one is picked without asking, through
            // getNextPlayerTurn from the current turn with true. This path never yields, so the
            // fragment completes in the frame it starts.
            control.lastChosenPlayer = control.getNextPlayerTurn(control.currentPlayerTurn, true);
        }
        else
        {
            control.getLastClicked(); //Clear last click

            //Ask for input
            control.requestInputHandler.RequestInput((Input)parms[1], parms[0]);

            //Get input and go from there
            string answer = null;
            // Accepts only a "<n>piece" click for a seat other than the chooser that is playing
            // and has not reached the end. Each valid case sets lastChosenPlayer and breaks out;
            // any other click keeps the loop polling.
            do
            {
                yield return null;
                answer = control.getLastClicked();
                //Check if player even exists first
                if (answer == "0piece" && parms[0] != 0 && control.playerData[0].isPlaying && !control.playerData[0].reachedEnd)
                {
                    control.lastChosenPlayer = 0;
                    break;
                }
                if (answer == "1piece" && parms[0] != 1 && control.playerData[1].isPlaying && !control.playerData[1].reachedEnd)
                {
                    control.lastChosenPlayer = 1;
                    break;
                }
                if (answer == "2piece" && parms[0] != 2 && control.playerData[2].isPlaying && !control.playerData[2].reachedEnd)
                {
                    control.lastChosenPlayer = 2;
                    break;
                }
                if (answer == "3piece" && parms[0] != 3 && control.playerData[3].isPlaying && !control.playerData[3].reachedEnd)
                {
                    control.lastChosenPlayer = 3;
                    break;
                }
            } while (true);
            
            control.requestInputHandler.CloseInput();
        }

        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> The player must pick one of the nearest opponents. </summary>
    public IEnumerator ChooseNearestPlayer(int[] parms)
    {
        // Takes the candidate list from getNearestPlayers. A single candidate is chosen directly;
        // otherwise the player must click a piece whose number is in the list.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate

        List<int> playerList = control.getNearestPlayers(parms[0]);
        if (playerList.Count == 1)
            control.lastChosenPlayer = playerList[0];
        else
        {
            control.getLastClicked(); //Clear last click

            //Get input and go from there
            control.requestInputHandler.RequestInput(Input.ChooseNearestPlayer, parms[0]);
            
            string answer = null;
            int answerInt;
            while (true)
            {
                yield return null;
                answer = control.getLastClicked();
                // A "<n>piece" click is parsed by its first character and kept only if that number
                // is a candidate. The loop exits only through that break, so answerInt is always
                // assigned before it is read below.
                if (answer != null && answer.Substring(1) == "piece")
                {
                    answerInt = (int)Char.GetNumericValue(answer[0]);
                    if (playerList.Contains(answerInt))
                        break;
                }
            }
            
            control.lastChosenPlayer = answerInt;

            control.requestInputHandler.CloseInput();
        }

        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Allows the player to steal a coin from someone </summary>
    public IEnumerator StealCoin(int[] parms)
    {
        // Counts opponents who are playing and hold at least one coin. With none, a sound plays
        // and nothing moves. With one, that opponent's coin moves to the player without asking.
        // With several, the player clicks an opponent's coin pile.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate

        // ready starts true, meaning there is nothing to wait for. It is cleared only when at
        // least one target exists.
        bool ready = true;

        // check if there is any targets at all = if its even possible for this action to take place
        int targetCount = 0;
        // targetCount counts players who can be robbed: each qualifying player adds 1.
        for (int i = 0; i < 4; i++)
        {
            if(control.playerData[i].isPlaying && control.cardPiles.peekACard(i+"coin") > 0 && parms[0] != i)
            {
                targetCount++;
            }
        }
        
        if(targetCount > 0)
        {
            ready = false;
        }
        else
        {
            control.cardPiles.emptyPileSoundEffect();
        }

        if (!ready)
        {
            if (targetCount == 1) //only one target available?
            {
                // Re-scans with the same test to find the single target, and the break stops at
                // the first match.
                for (int i = 0; i < 4; i++)
                {
                    if (control.playerData[i].isPlaying && control.cardPiles.peekACard(i + "coin") > 0 && parms[0] != i)
                    {
                        control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(i + "coin"), BoardData.getCardByString(parms[0] + "coin"), 0 });
                        ready = true;
                        break;
                    }
                }
            }
            else
            {
                control.getLastClicked(); //Clear last click

                //Get input and go from there
                control.requestInputHandler.RequestInput(Input.StealCoin, parms[0]);
                while (!ready)
                {
                    yield return null;
                    string answer = control.getLastClicked();
                    //Check if the player even has the card and it's valid
                    if (answer != null)
                    {
                        string answerStr = answer.Substring(1);
                        int answerInt = (int)Char.GetNumericValue(answer[0]);

                        // A valid click names the coin pile ("<n>coin") of another seat that is
                        // playing and has a coin. The bank's "coin" pile becomes "oin" after its
                        // first character and is rejected.
                        if (answerStr == "coin" && answerInt != parms[0] && control.cardPiles.peekACard(answer) > 0 && control.playerData[answerInt].isPlaying)
                        {
                            control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(answer), BoardData.getCardByString(parms[0] + "coin"), 0 });
                            ready = true;
                        }
                    }
                }

                control.requestInputHandler.CloseInput();
            }
        }

        control.animationFragmentHandler.StartNext();

        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Picks a player by rolling the dice, or by flipping a coin with two players left. </summary>
    public IEnumerator ChoosePlayerWithCoin(int[] parms)
    {
        // Picks a player by chance. With more than two players still in, RollDice runs and
        // FinishChoosePlayerWithCoin then maps the roll to a seat; with two, FlipCoin runs
        // instead.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate

        control.animationFragmentHandler.EnqueueFragmentFront(FinishChoosePlayerWithCoin, new int[] { parms[0] });
        if (control.numberOfPlayersStillPlaying() > 2)
            control.animationFragmentHandler.EnqueueFragmentFront(RollDice, new int[] { });
        else
            control.animationFragmentHandler.EnqueueFragmentFront(FlipCoin, new int[] { });

        yield return null;


        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Sets the chosen player from the dice roll or coin flip. </summary>
    public IEnumerator FinishChoosePlayerWithCoin(int[] parms)
    {
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate

        //If it's 2 players, we don't need to do a die roll. Instead if the flip is heads, you choose the opponent, otherwise yourself.
        if (control.numberOfPlayersStillPlaying() > 2)
        {
            // The die is read with getDice(−1), and a roll of n maps to turn index n−1. It counts
            // only if n is no larger than numOfPlayersPlaying and that slot's player has not
            // finished. With 3 playing, a 2 picks turnNumToPlayerNum(1), while a 5 re-queues
            // ChoosePlayerWithCoin for another roll. The chooser's own slot is accepted too.
            if (control.getDice(-1) <= control.numOfPlayersPlaying && !control.playerData[control.turnNumToPlayerNum(control.getDice(-1) - 1)].reachedEnd)
                control.lastChosenPlayer = control.turnNumToPlayerNum(control.getDice(-1) - 1);
            else
                control.animationFragmentHandler.EnqueueFragmentFront(ChoosePlayerWithCoin, new int[] { parms[0] });
        }
        else
        {
            // With two players left, heads picks the opponent from getNextPlayerTurn(parms[0],
            // true) and tails picks parms[0] itself.
            if (control.getFlip())
                control.lastChosenPlayer = control.getNextPlayerTurn(parms[0], true);
            else
                control.lastChosenPlayer = parms[0];
        }
        yield return null;

        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }
    #endregion
    #region Board-to-board fragments
    /// <summary>
    /// Moves a card from one place to another, after creating a visual representation of it.
    /// Can be used for coin transfers or shop buys.
    /// </summary>
    public IEnumerator MoveCard(int[] parms)
    {
        // Moves one card between piles given by BoardData ids: parms[0] is the source, parms[1]
        // the destination, and parms[2] says when to start the next fragment. Mode 2 starts it at
        // once, mode 1 after cardEarlyTime seconds, and anything else at the end. When the source
        // pile has no card, nothing animates and the next fragment just starts, so extra moves
        // from an emptied pile do nothing.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        bool alreadyStartedNext = false;
        //If instant, start next immediately
        if (parms[2] == 2)
        {
            control.animationFragmentHandler.StartNext();
            alreadyStartedNext = true;
        }
        if (control.cardPiles.peekACard(BoardData.getCardByInt(parms[0])) > 0)
        {
            string cardStartString = BoardData.getCardByInt(parms[0]);
            string cardEndString = BoardData.getCardByInt(parms[1]);
            var startingCard = GameObject.Find(cardStartString);
            var endingCard = GameObject.Find(cardEndString);
            var startingCardScript = startingCard.GetComponent<MoveCardWaypoint>();
            var cardEndWaypoint = endingCard.GetComponent<MoveCardWaypoint>();
            var startingPosAndRot = startingCardScript.GetWaypoint();
            var movingCard = Instantiate(control.emptyGameObject, startingPosAndRot.pos, startingPosAndRot.rot);
            Sprite startingSprite; // Sprite from startingCard
            SpriteRenderer endingCardRenderer;
            SpriteRenderer movingCardRenderer;

            endingCardRenderer = endingCard.GetComponent<SpriteRenderer>();
            startingSprite = startingCard.GetComponent<SpriteRenderer>().sprite;
            movingCardRenderer = movingCard.GetComponent<SpriteRenderer>();

            // Bookkeeping is split around the animation. The source is debited with getACard and
            // removeAbsolute, and the destination's absolute count is raised now. addACard for the
            // destination waits until the card lands.
            control.cardPiles.getACard(BoardData.getCardByInt(parms[0]));
            control.cardPiles.removeAbsolute(BoardData.getCardByInt(parms[0]));
            control.cardPiles.addAbsolute(BoardData.getCardByInt(parms[1]));

            movingCardRenderer.sprite = startingSprite;

            //Sorting layers must be set
            if (cardStartString[0] == 's' || cardStartString == "coin" || cardStartString.Substring(1) == "coin")
                movingCardRenderer.sortingLayerName = "CardsetCards";
            else
                movingCardRenderer.sortingLayerName = "Cards";

            // The sorting checks here override one another in order and end up as follows. Bank
            // "coin": layer CardsetCards, order 5. A player's coin: layer Cards, order 5. A
            // player's other card (leading digit): CardsetCards, order −1. A shop "s" pile:
            // CardsetCards, order −1. Anything else stays on Cards with the default order.
            if (cardStartString == "coin")
            {
                movingCardRenderer.sortingOrder = 5;
            }
            if (cardStartString.Substring(1) == "coin")
            {
                movingCardRenderer.sortingOrder = 5;
            }
            if (Char.GetNumericValue(cardStartString[0]) != -1 && cardStartString.Substring(1) != "coin")
            {
                movingCardRenderer.sortingOrder = -1;
                movingCardRenderer.sortingLayerName = "CardsetCards";
            }
            bool fromShop = false;
            if (cardStartString[0] == 's')
            {
                fromShop = true;
                movingCardRenderer.sortingOrder = -1;
            }
            if (cardStartString.Substring(1) == "coin")
                movingCardRenderer.sortingLayerName = "Cards";

            // flippedYet makes the swap to the destination sprite happen once. time only advances
            // in mode 1 and stops growing once it passes cardEarlyTime.
            bool flippedYet = false;
            float time = 0;
            while (true)
            {
                // The destination waypoint is read again every frame, so the card follows a target
                // that changes while it is flying.
                var movingToPosAndRot = cardEndWaypoint.GetWaypoint();
                movingCard.transform.position = Vector3.MoveTowards(movingCard.transform.position, movingToPosAndRot.pos, 0.5f * control.deltaWithScale);
                movingCard.transform.rotation = Quaternion.RotateTowards(movingCard.transform.rotation, movingToPosAndRot.rot, 5f * control.deltaWithScale);

                // Mode 1 example at 60 frames per second: time grows by about 0.0167 per frame and
                // passes 0.06 after four frames, so the next fragment starts on the fifth. A batch
                // of coin moves therefore leaves in a stream.
                if (parms[2] == 1)
                {
                    // "Early time" to start the next animation fragment
                    if (time >= cardEarlyTime)
                    {
                        if(!alreadyStartedNext)
                        {
                            control.animationFragmentHandler.StartNext();
                            alreadyStartedNext = true;
                        }
                    }
                    else
                        time += Time.deltaTime;
                }

                // Cards from a shop pile, and a player's coin going to a non-coin pile, switch
                // sprite once they are more than 6.5 units from the start or past the halfway
                // point. On a 10-unit trip that happens just past 5 units; on a 20-unit trip, at
                // 6.5. All other cards switch once within 6.5 units of the target, which on a
                // short trip is immediately.
                if (!flippedYet)
                {
                    //Flip around partway, depending on where the card comes from
                    if (fromShop || (cardStartString.Substring(1) == "coin" && cardEndString.Substring(1) != "coin"))
                    {
                        if (Vector3.Distance(movingCard.transform.position, startingPosAndRot.pos) > 6.5f || Vector3.Distance(movingCard.transform.position, movingToPosAndRot.pos) < (Vector3.Distance(startingPosAndRot.pos, movingToPosAndRot.pos) / 2))
                        {
                            movingCardRenderer.sprite = endingCardRenderer.sprite;
                            if (cardStartString.Substring(1) == "coin" && cardEndString.Substring(1) != "coin")
                                movingCardRenderer.sortingLayerName = "CardsetCards";
                            if (cardStartString == "coin")
                                movingCardRenderer.sortingLayerName = "Cards";
                            flippedYet = true;
                        }
                    }
                    else if (Vector3.Distance(movingCard.transform.position, movingToPosAndRot.pos) < 6.5f)
                    {
                        movingCardRenderer.sprite = endingCardRenderer.sprite;
                        if (cardStartString.Substring(1) == "coin" && cardEndString.Substring(1) != "coin")
                            movingCardRenderer.sortingLayerName = "CardsetCards";
                        if (cardStartString == "coin")
                            movingCardRenderer.sortingLayerName = "Cards";
                        flippedYet = true;
                    }
                }

                // Coin cards drop to order 4 on arrival, one below the 5 they flew at.
                if(cardStartString.Substring(1) == "coin" || cardStartString == "coin")
                {
                    if(movingCard.transform.position == movingToPosAndRot.pos)
                    {
                        movingCardRenderer.sortingOrder = 4;
                    }
                }
                //Once complete, end.
                if (movingCard.transform.position == movingToPosAndRot.pos && movingCard.transform.rotation == movingToPosAndRot.rot)
                {
                    break;
                }
                yield return null;
            }
            // The destination is credited only now, after arrival, and then the flying copy is
            // removed.
            control.cardPiles.addACard(BoardData.getCardByInt(parms[1]));
            Destroy(movingCard);
        }
        // This covers mode 0, an empty source pile, and a mode 1 trip that ended before
        // cardEarlyTime passed. Each of these reaches here without having started the next
        // fragment.
        if (!alreadyStartedNext)
        {
            control.animationFragmentHandler.StartNext();
            alreadyStartedNext = true;
        }

        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> The animation for rolling dice. </summary>
    public IEnumerator RollDice(int[] parms)
    {
        // Moves the die and its text to the Cards layer for the hop and runs HopAndSpinDice to
        // completion inside this coroutine. It then restores the Dice layer and pauses 0.4 s
        // before the next fragment reads the result.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate

        control.diceRenderer.sortingLayerName = "Cards";
        control.diceTextMeshRenderer.sortingLayerName = "Cards";

        // start the wiggling
        yield return HopAndSpinDice();

        control.diceRenderer.sortingLayerName = "Dice";
        control.diceTextMeshRenderer.sortingLayerName = "Dice";

        // Wait a moment
        yield return new WaitForSeconds(0.4f);

        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    private IEnumerator HopAndSpinDice()
    {
        // The animation lasts half a second, with progress = elapsed / 0.5. The first half lifts
        // the die 3 units along the camera's up axis and the second half brings it back, while the
        // inner die turns from 0 to −180° about z. changeDice is called each time 0.1 s
        // accumulate, about five times in all. At 0.375 s progress is 0.75, so the lerp value is
        // (0.75 − 0.5) × 2 = 0.5, halfway down.
        float elapsedTime = 0f;
        float changeTimer = 0;
        Vector3 startPosition = control.diceWiggle.transform.position;
        Vector3 peakPosition = startPosition + control.camera.transform.up * 3f;
        Quaternion startRotation = Quaternion.Euler(0, 0, 0);
        Quaternion endRotation = Quaternion.Euler(0, 0, -180);
        while (elapsedTime < 0.5f)
        {
            float progress = elapsedTime / 0.5f;

            // hopping
            if (progress < 0.5f)
            {
                control.diceWiggle.transform.position = Vector3.Lerp(startPosition, peakPosition, progress * 2);
            }
            else
            {
                control.diceWiggle.transform.position = Vector3.Lerp(peakPosition, startPosition, (progress - 0.5f) * 2);
            }

            // wobble
            control.dice.transform.localRotation = Quaternion.Slerp(startRotation, endRotation, progress);

            // dice change
            changeTimer += Time.deltaTime;
            if (changeTimer >= 0.1f)
            {
                control.changeDice();
                changeTimer = 0;
            }

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Ends with the die in its original position
        control.diceWiggle.transform.position = startPosition;
        // The snap back is needed because the last frame stops short of progress 1, which would
        // leave the die neither exactly home nor upright.
        control.dice.transform.localRotation = startRotation;
    }

    /// <summary> The animation for flipping a coin. </summary>
    public IEnumerator FlipCoin(int[] parms)
    {
        // Throws the flip object toward the current player and back. A 50% chance toggles the face
        // before the throw, and changeFlip toggles it again every 0.3 s in flight, so the face
        // that getFlip later reads depends on both.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        if (UnityEngine.Random.Range(0, 2) == 0) //Randomize the flip before the throw
        {
            control.changeFlip();
        }
        control.flipScript.travelState = Flip.TravelState.Free;
        control.flipRenderer.sortingOrder = 105; //In front of everything

        float time = 0;
        // The throw lands 2 units from the current player's piece, on the side toward where the
        // coin started.
        Vector3 startingPoint = control.flip.transform.position; // where flip starts

        // Get a destination, based on where the current player is
        Vector3 destinationUnclamped = Vector3.MoveTowards(control.actualPieces[control.currentPlayerTurn].transform.position, control.flip.transform.position, 2f);

        float progress = 0f;

        do
        {
            // progresses from 0 to 1 over the course of 1.5 seconds
            progress = Mathf.MoveTowards(progress, 1f, Time.deltaTime / 1.5f);
            // Scale rises from 1.5 at the start to 9 at the midpoint and back to 1.5, following
            // 7.5 × sin(π × progress) + 1.5. Meanwhile the position moves linearly to the landing
            // point over 1.5 s.
            float scaleFactor = 7.5f * Mathf.Sin(progress * Mathf.PI) + 1.5f;
            Vector3 tempPosition = Vector3.Lerp(startingPoint, destinationUnclamped, progress);
            // Spins 1.5° × deltaWithScale about z each frame, on top of the current rotation.
            control.flip.transform.localRotation *= Quaternion.Euler(Vector3.forward * 1.5f * control.deltaWithScale);
            control.flip.transform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            control.flip.transform.position = tempPosition;
            time += Time.deltaTime;
            if (time > 0.3f)
            {
                control.changeFlip();
                time = 0;
            }

            yield return null;
        } while (progress < 1f);
        // The coin rests for half a second, then is sent back with TravelBack at order 95 before
        // the next fragment reads the flip.
        yield return new WaitForSeconds(0.5f);
        control.flipScript.travelState = Flip.TravelState.TravelBack;
        control.flipRenderer.sortingOrder = 95;
        control.animationFragmentHandler.StartNext();

        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> This handles the movement of player pieces around the board! The parameters dictate where you go and how. </summary>
    public IEnumerator MovePlayer(int[] parms)
    {
        // Parameters: [0] when to start the next fragment (1 at once, 0 at the end, −1 never, for
        // moves whose caller starts them); [1] player, or −1 for lastChosenPlayer; [2] steps, or
        // −1 for the dice; [3] 0 step by step, or 1 straight to the target; [4] flag for
        // getNextBoardPosition; [5] target space or −1; [6] getDice argument; [7] 1 clears fire
        // power at the end; [8] slot in the space's occupancy list, or −1; [9] 1 or 2 for a
        // full-height jump.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        // This and the dice line below overwrite the caller's array in place. lastChosenPlayer is
        // read when the move starts, after any choosing fragment queued ahead of it has run.
        if (parms[1] == -1)
            parms[1] = control.lastChosenPlayer;

        bool startedNext = false;
        if (parms[0] == -1)
        {
            startedNext = true;
        }

        control.piecePositions[parms[1]].shouldAllowFaceDirection = true;

        // The moving piece is flagged as moving and counted in numberOfPlayersMoving, and it
        // cannot be hit by fire while it moves.
        control.piecePositions[parms[1]].setMoving(true);
        control.playerData[parms[1]].isMoving = true;
        control.numberOfPlayersMoving++;
        control.playerData[parms[1]].vulnerableToFireflower = false;
        // Spaces 0 and 39 count as ends. A piece that starts on either and is stopped at once by
        // getNextBoardPosition does a small jump instead of none.
        bool startedAtEnd = control.playerData[parms[1]].boardPosition == 0 || control.playerData[parms[1]].boardPosition == 39;


        // start fire powered movement properly
        if (control.currentPlayerTurn == parms[1] && control.playerData[parms[1]].hasFireflowerPower)
        {
            control.playerData[parms[1]].currentlyFirePowered = true;
        }

        if (parms[0] == 1 && !startedNext) //If visible, start next fragment
        {
            control.animationFragmentHandler.StartNext();
            startedNext = true;
        }
        
        if (parms[2] == -1) //Use current dice count
            parms[2] = control.getDice(parms[6]);

        int movesLeftCount = parms[2];
        // A target replaces the step count with the distance to it. From space 12 with target 37
        // that is 25 steps in normal mode; in custom mode the loop below goes there in one step
        // anyway.
        if(parms[5] != -1)
        {
            movesLeftCount = Mathf.Abs(control.playerData[parms[1]].boardPosition - parms[5]);
        }

        // The countdown over the piece appears only for normal step-by-step movement.
        if (parms[3] == 0)
        {
            control.piecePositions[parms[1]].pieceCountdown.SetCount(movesLeftCount);
        }
            
        int currentBoardPos = control.playerData[parms[1]].boardPosition;


        // Fire check at the starting space, before any step, repeated after each step below. Only
        // the turn owner's own moves can burn, and only while firePowerEnabled is set; BoardEvent
        // switches it off.
        DoFirePower((control.currentPlayerTurn == parms[1]) && control.firePowerEnabled, parms[1]);

        //Prepare leap-up animation
        if (parms[9] == 1)
        {
            control.piecePositions[parms[1]].doJumpType(JumpType.fullHeight);
        }
        if (parms[9] == 2)
        {
            control.piecePositions[parms[1]].doJumpType(JumpType.fullHeight);
        }

        // A zero-length move. With a slot given, the piece is only reordered inside its own
        // space's list; otherwise it does a small jump unless a full jump was already requested.
        if (movesLeftCount == 0)
        {
            if(parms[8] != -1)
            {
                int startBoardPosition = control.playerData[parms[1]].boardPosition;
                control.spaceOccupancy[startBoardPosition].Remove(parms[1]);
                control.spaceOccupancy[startBoardPosition].Insert(parms[8], parms[1]);
                control.binds.EnforceBind(control.spaceOccupancy[startBoardPosition]);
                control.piecePositions[parms[1]].isDynamMoving = true;
            }
            else
            {
                if(parms[9] != 1 && parms[9] != 2)
                {
                    control.piecePositions[parms[1]].doJumpType(JumpType.halfHearted);
                }
            }
        }

        bool goingToEnd = false;

        while (movesLeftCount > 0)
        {
            currentBoardPos = control.playerData[parms[1]].boardPosition;
            int nextBoardPos;
            if (parms[3] == 0)
            {
                //Normal board movement
                nextBoardPos = control.getNextBoardPosition(currentBoardPos, parms[4] == 1, control.playerData[parms[1]].hasShine, parms[5]);
            }
            else
            {
                //Custom target movement
                nextBoardPos = parms[5];
                // Custom movement reaches the target in one step: movesLeftCount is forced to 1 so
                // the decrement below ends the loop.
                movesLeftCount = 1;
            }
            // Occupancy changes before the piece moves: the piece is added to the next space's
            // list and then removed from the current one. Without a slot, a piece to the right of
            // the next waypoint is appended and one to its left is inserted at the front, and a
            // frame passes before binds are enforced.
            if (currentBoardPos != nextBoardPos)
            {
                if (parms[8] == -1) { //No target sort
                    if (control.actualPieces[parms[1]].transform.position.x > control.waypoints[nextBoardPos].position.x)
                        control.spaceOccupancy[nextBoardPos].Add(parms[1]);
                    else
                        control.spaceOccupancy[nextBoardPos].Insert(0, parms[1]);
                    yield return null;
                }
                else
                    control.spaceOccupancy[nextBoardPos].Insert(parms[8], parms[1]);
                control.binds.EnforceBind(control.spaceOccupancy[nextBoardPos]);

                // The goal list on space 40 is kept in turn order, and PlayerReachedEnd takes its
                // Count as the finishing place.
                if (nextBoardPos == 40)
                {
                    control.spaceOccupancy[40].Sort((a, b) => control.playerNumToTurnNum(a).CompareTo(control.playerNumToTurnNum(b))); //Order based on turn order
                }
                control.spaceOccupancy[currentBoardPos].Remove(parms[1]);
            }
            // When getNextBoardPosition returns the current space, the move stops early, with a
            // small jump for a piece that started on space 0 or 39.
            if (currentBoardPos == nextBoardPos) //No need for more logic if we're in position
            {
                if (startedAtEnd && parms[9] != 1 && parms[9] != 2)
                {
                    control.piecePositions[parms[1]].doJumpType(JumpType.halfHearted);
                }
                break;
            }
            currentBoardPos = nextBoardPos;
            control.playerData[parms[1]].boardPosition = currentBoardPos;

            //MoveToward new position
            Vector3 nextWaypoint = control.waypoints[nextBoardPos].position;
            // The piece walks to the waypoint at 0.06 × deltaWithScale per frame. Its data and
            // occupancy already name the new space during the walk.
            while(control.piecePositions[parms[1]].transform.position != nextWaypoint) //Wait for the animation to complete actual movement
            {
                control.piecePositions[parms[1]].transform.position = Vector3.MoveTowards(control.piecePositions[parms[1]].transform.position, nextWaypoint, cardEarlyTime * control.deltaWithScale);
                yield return null;
            }
            DoFirePower((control.currentPlayerTurn == parms[1]) && control.firePowerEnabled, parms[1]);

            
            // The shine is handed out once, on reaching space 39 without it. In training the
            // character choice is set and sprite index 1 shown with no animation. Otherwise the
            // shine grows from the piece to 1.65 units above it as time climbs 0.02 ×
            // deltaWithScale per frame, then starts rotating in front of the piece. setMoving is
            // false for the duration of the pickup.
            if (currentBoardPos == 39 && !control.playerData[parms[1]].hasShine)
            { //Shine pickup at end
                int playerSortOrder = control.piecePositions[parms[1]].getSortingOrder();
                control.piecePositions[parms[1]].setMoving(false);
                if (control.isTraining)
                {
                    // apply character, but don't show it
                    control.playerData[parms[1]].character = CharacterChoices.Luigi;
                    control.piecePositions[parms[1]].mainSpriteRenderer.sprite = control.characterSprites[1];
                }
                else
                {
                    //Set everything up so it's visible
                    control.piecePositions[parms[1]].shineRenderer.sortingOrder = playerSortOrder - 2;
                    control.piecePositions[parms[1]].shineRenderer.enabled = true;
                    float time = 0;
                    while (time < 1)
                    {
                        time = Mathf.MoveTowards(time, 1f, 0.02f * control.deltaWithScale);
                        control.piecePositions[parms[1]].shinePos.localPosition = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(0, 1.65f, 0), time);
                        control.piecePositions[parms[1]].shinePos.localScale = Vector3.Lerp(new Vector3(.1f, 0.1f, 1f), new Vector3(1, 1, 1), time);
                        yield return null;
                    }
                    control.piecePositions[parms[1]].rotateShine = true;
                    control.piecePositions[parms[1]].shineRenderer.sortingOrder = playerSortOrder + 2;
                }
                control.playerData[parms[1]].hasShine = true; //Set this for game logic
                control.piecePositions[parms[1]].setMoving(true);
            }
            else if (currentBoardPos == 11 && control.playerData[parms[1]].hasShine) //If you're passing or landing on space 11 AND have shine
            {
                // Passing or landing on space 11 with the shine ends the run. Fire power is
                // cleared, and clearFromEndFragment runs for the turn owner or when only two
                // players remain. A custom move to space 40 is pushed to the front and
                // PlayerReachedEnd to the back of the queue.
                control.playerData[parms[1]].hasFireflowerPower = false;
                if (control.currentPlayerTurn == parms[1] || control.numberOfPlayersStillPlaying() == 2)
                {
                    control.animationFragmentHandler.clearFromEndFragment();
                }
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[1], -1, 1, 1, 40, parms[1], 0, 0, 0 });
                control.animationFragmentHandler.EnqueueFragmentBack(PlayerReachedEnd, new int[] { parms[1] });

                // goingToEnd skips the final wait on done(), since the move to space 40 is already
                // queued to follow.
                goingToEnd = true;
            }
            movesLeftCount--;

            if (parms[3] == 0)
            {
                control.piecePositions[parms[1]].pieceCountdown.SetCount(movesLeftCount);
            }
            
        }
        // Teardown mirrors the setup: moving flags off, the counter down, and the player dropped
        // from binds.
        control.piecePositions[parms[1]].setMoving(false);
        control.playerData[parms[1]].isMoving = false;
        control.numberOfPlayersMoving--;
        control.binds.RemovePlayer(parms[1]);

        // Vulnerability to fire returns for everyone only when no piece is moving any more.
        if (control.numberOfPlayersMoving == 0)
        {
            control.ResetVulnerableToFireflower();
        }

        // The fire-powered state belongs to the turn owner's current move and ends with it.
        if (control.currentPlayerTurn == parms[1] && control.playerData[parms[1]].hasFireflowerPower)
        {
            control.playerData[parms[1]].currentlyFirePowered = false;
        }
        if(parms[7] == 1)
        {
            control.playerData[parms[1]].hasFireflowerPower = false;
        }


        //wait for end jumps to finish
        if(goingToEnd == false)
        {
            // Waits for the piece's done() before the next fragment, unless the piece is heading
            // to the goal.
            while (control.piecePositions[parms[1]].done() == false) //Make sure the move ends before calling next
                yield return null;
        }
        control.piecePositions[parms[1]].pieceCountdown.SetCount(0);
        control.piecePositions[parms[1]].shouldAllowFaceDirection = false;

        // Mode 0 moves start the next fragment only here, after the piece has fully settled.
        if (parms[0] == 0 && !startedNext) //if not visible, start next fragment at end
        {
            control.animationFragmentHandler.StartNext();
            startedNext = true;
        }

        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary>
    /// Knocks back opponents who share the mover's space. A victim must be playing, vulnerable and
    /// not yet hit (hitByFireYet, reset by ResetHitByFireYet at turn start). Victims are counted
    /// first so one WaitUntilDone and one bind cover the whole group. Each victim then gets a
    /// nine-step MovePlayer with flag 0 and jump type 2, started at once.
    /// </summary>
    private void DoFirePower(bool shouldDo, int playerNum)
    {
        if (shouldDo)
        {
            if (control.playerData[playerNum].hasFireflowerPower)
            {
                int totalCount = 0;
                for (int i = 0; i < 4; i++)
                {
                    if (control.playerData[i].isPlaying && i != playerNum)
                    {
                        if (control.playerData[playerNum].boardPosition == control.playerData[i].boardPosition) //if at same space as someone
                        {
                            if (control.playerData[i].vulnerableToFireflower && control.playerData[i].hitByFireYet == false)
                                totalCount++;
                        }
                    }
                }
                if(totalCount > 0)
                {
                    // Pushed before the victims' moves, so it runs after them and holds the queue
                    // until they finish.
                    control.animationFragmentHandler.EnqueueFragmentFront(WaitUntilDone, new int[] { });
                    control.binds.AddBind(control.spaceOccupancy[control.playerData[playerNum].boardPosition]);
                }
                for (int i = 0; i < 4; i++)
                {
                    if (control.playerData[i].isPlaying && i != playerNum)
                    {
                        if (control.playerData[playerNum].boardPosition == control.playerData[i].boardPosition) //if at same space as someone
                        {
                            if (control.playerData[i].vulnerableToFireflower && control.playerData[i].hitByFireYet == false)  //So you don't constantly get hit
                            {
                                control.playerData[i].hitByFireYet = true;
                                // Mode −1: this line starts the move itself right after pushing
                                // it, so it runs alongside the attacker's move and never starts
                                // another fragment on its own.
                                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { -1, i, 9, 0, 0, -1, -1, 0, -1, 2 });
                                control.animationFragmentHandler.StartNext();

                            }
                        }
                    }
                }
                if (totalCount > 0)
                {
                    //Hide the halo after it causes a fall
                    control.piecePositions[playerNum].destroyHalo(false);
                }
            }
        }
    }

    /// <summary> Something happens whenever you reach the end. </summary>
    public IEnumerator PlayerReachedEnd(int[] parms)
    {
        // Marks the finisher and queues the end sequence, which runs WaitUntilDone, the shine's
        // flight to the goal (not in training), an end jump, card returns, and then
        // EndPlayerTurnEarlyAndPossiblyEndGame. place is taken from the size of space 40's list.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        control.playerData[parms[0]].reachedEnd = true;
        // set place
        control.playerData[parms[0]].place = control.spaceOccupancy[40].Count;
        // The game is ending when only one player is still playing after this finish.
        bool gameEnding = control.numberOfPlayersStillPlaying() == 1;
        control.animationFragmentHandler.EnqueueFragmentFront(EndPlayerTurnEarlyAndPossiblyEndGame, new int[] { parms[0] });
        
        // coins are lost when game ends in training
        if (gameEnding&&control.isTraining)
        {
            // the last player might still have coins and/or powerups
            int lastPlayer = control.playerData[control.getNextPlayerTurn(parms[0], true)].playerNum;
            // In training at game end, the last remaining player, found with getNextPlayerTurn,
            // also returns all powerups and coins.
            control.animationFragmentHandler.EnqueueFragmentFront(LoseAllPowerups, new int[] { lastPlayer, 1 });
        }

        // NOT if game ending and not training, though
        if (!gameEnding || (gameEnding && control.isTraining))
        {
            control.animationFragmentHandler.EnqueueFragmentFront(LoseAllPowerups, new int[] { parms[0], 1 });
        }

        control.animationFragmentHandler.EnqueueFragmentFront(Jump, new int[] { parms[0], 0 });
        if (!control.isTraining)
            control.animationFragmentHandler.EnqueueFragmentFront(EndShine, new int[] { parms[0], 0 });
        control.animationFragmentHandler.EnqueueFragmentFront(WaitUntilDone, new int[] { });
        // StartNext and endingCoroutine come before the only yield, so this fragment finishes its
        // work in the frame it starts.
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine();

        yield return null;
    }

    /// <summary> A shine has hit the goal! </summary>
    public IEnumerator EndShine(int[] parms)
    {
        // Detaches the shine from the piece and flies it to shineEnd at 0.1 × deltaWithScale per
        // frame. Alpha falls with remaining over initial distance, so halfway there it is 0.5. If
        // the shine already sits at shineEnd, the loop never runs and the zero distance is never
        // divided by.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        control.piecePositions[parms[0]].rotateShine = false;
        control.piecePositions[parms[0]].shinePos.SetParent(null);
        float totalDistance = Vector3.Distance(control.piecePositions[parms[0]].shinePos.transform.position, control.shineEnd.position);
        while (control.piecePositions[parms[0]].shinePos.transform.position != control.shineEnd.position)
        {
            control.piecePositions[parms[0]].shinePos.position = Vector3.MoveTowards(control.piecePositions[parms[0]].shinePos.transform.position, control.shineEnd.position, 0.1f * control.deltaWithScale);
            float dist = Vector3.Distance(control.piecePositions[parms[0]].shinePos.transform.position, control.shineEnd.position);
            control.piecePositions[parms[0]].shineRenderer.color = new Color(1, 1, 1, dist / totalDistance);
            yield return null;
        }

        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Ends the finished player's turn early, and ends the game when only one player is left </summary>
    public IEnumerator EndPlayerTurnEarlyAndPossiblyEndGame(int[] parms)
    {
        // Counts players who are playing and have finished. When all but one have finished, such
        // as 4 playing and 3 finished, the game ends. Otherwise the turn passes on if the finisher
        // was the turn owner, else the queue simply continues.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate

        // check if all players have finished
        int reachedEndCount = 0;
        for (int i = 0; i < 4; i++)
        {
            if (control.playerData[i].reachedEnd && control.playerData[i].isPlaying)
            {
                reachedEndCount++;
            }
        }
        if (control.numOfPlayersPlaying == reachedEndCount + 1) // only one player left
        {
            // The one remaining player takes the place after everyone already on space 40.
            control.playerData[control.getNextPlayerTurn(parms[0], true)].place = control.spaceOccupancy[40].Count + 1;
            
            control.agentManager.ApplyRewardState();// Apply rewards, even when game ends

            if (control.isTraining)
            {
                // state reward depends on all player end states
                control.agentManager.GiveRewards();

                control.agentManager.EndEpisodes();

                // reset
                control.animationFragmentHandler.EnqueueFragmentFront(SoftReset, new int[] { });
                control.animationFragmentHandler.EnqueueFragmentFront(WaitUntilDone, new int[] { });

                // Pushed last, so these run first. Every seat's piece gets a custom move to space
                // 0 in mode 1, each starting the next at once. WaitUntilDone then waits for all of
                // them, and SoftReset sets up a new game.
                for(int i = 0; i < 4; i++)
                {
                    control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 1, i, 0, 1, 0, 0, i, 0, -1, 0 });
                }

                control.animationFragmentHandler.StartNext();
            }
            else
            {
                // Outside training there is a one-second pause, the player data is handed on
                // through a static field, and the end scene loads. StartNext is not called on this
                // path.
                yield return new WaitForSeconds(1);
                PassPlayerDataToEnd.playerData = control.playerData;
                control.LoadEndScene();

            }

        }
        // skip to the next player's turn
        else if (control.currentPlayerTurn == parms[0])
        {
            // startNextPlayerTurn takes over from StartNext when the finisher was the turn owner.
            control.startNextPlayerTurn();
        }
        else
        {
            control.animationFragmentHandler.StartNext();
        }

        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
        yield return null;
    }

    public IEnumerator SoftReset(int[] parms)
    {
        // Sets up the next training game with one player fewer than now. Seats not playing get one
        // character choice with sprite index 2, and playing seats another with sprite index 0. The
        // reward baseline is cleared, episodes begin, and startPlayerTurn(0) starts play in place
        // of StartNext.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate

        control.cardPiles.shuffleColorCards();
        int players = control.numOfPlayersPlaying - 1;
        // One player would be too few, so the count wraps back to 4: 4 → 3 → 2 → 4.
        if (players == 1)
        {
            players = 4;
        }
        control.loadPlayerDataHelper(players, true);

        for(int i = 0; i < 4; i++)
        {
            if (!control.playerData[i].isPlaying)
            {
                control.playerData[i].character = CharacterChoices.Peach;
                control.piecePositions[i].mainSpriteRenderer.sprite = control.characterSprites[2];
            }
            else
            {
                control.playerData[i].character = CharacterChoices.Mario;
                control.piecePositions[i].mainSpriteRenderer.sprite = control.characterSprites[0];
            }
        }

        control.agentManager.oldRewardState = null;
        control.agentManager.BeginEpisodes();

        control.startPlayerTurn(0);

        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
        yield return null;
    }
    #endregion
    #region ColorCard Animations

    /// <summary> This function takes the current position and a color and moves the player to the nearest space of that color </summary>
    public IEnumerator MoveToNearestColor(int[] parms)
    {
        // ChooseNearestColor runs first and sets lastChosenSpace, then MoveToLastChosenSpace moves
        // there. The same parms array, [player, color], is passed on to the chooser.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        control.animationFragmentHandler.EnqueueFragmentFront(MoveToLastChosenSpace, new int[] { parms[0] });
        control.animationFragmentHandler.EnqueueFragmentFront(ChooseNearestColor, parms);
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> This function takes the current position and a color and picks the nearest space of that color </summary>
    public IEnumerator ChooseNearestColor(int[] parms)
    {
        // getNearestColorSpaces gives the closest spaces of the requested color from the player's
        // space. One result is taken directly; otherwise the first two become board arrows 0 and
        // 1, and any further results are never offered.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        List<int> possibleSpaces = control.getNearestColorSpaces(control.playerData[parms[0]].boardPosition, (Colors)parms[1]);
        if (possibleSpaces.Count == 1)
        {
            control.lastChosenSpace = possibleSpaces[0];
        }
        else
        {
            BoardArrow option1 = Instantiate(control.boardArrowObject);
            option1.Initialize(possibleSpaces[0], 0);
            option1.name = "BoardArrow1";
            BoardArrow option2 = Instantiate(control.boardArrowObject);
            option2.Initialize(possibleSpaces[1], 1);
            option2.name = "BoardArrow2";

            while (!(option1.readyToBeClicked || option2.readyToBeClicked))
            {
                yield return null;
            }

            control.getLastClicked();

            // request input
            control.requestInputHandler.RequestInput(Input.ChooseNearestColor, parms[0]);

            string answer = null;
            while (true)
            {
                yield return null;

                answer = control.getLastClicked();
                // Same click check as Star: exactly 11 characters beginning with "boardarrow",
                // with the last character as the arrow id.
                if (answer != null && answer.Length == 11 && answer.Substring(0, 10) == "boardarrow")
                {
                    if (answer[10] == '0')
                    {
                        control.lastChosenSpace = possibleSpaces[0];
                        option2.darken();
                        break;
                    }
                    else if (answer[10] == '1')
                    {
                        control.lastChosenSpace = possibleSpaces[1];
                        option1.darken();
                        break;
                    }
                }
            }

            control.requestInputHandler.CloseInput();
            option1.destroy();
            option2.destroy();

        }
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> This function takes the input of lastChosenSpace and moves the player to it! </summary>
    public IEnumerator MoveToLastChosenSpace(int[] parms)
    {
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        // lastChosenSpace is read when this runs, after ChooseNearestColor has set it, not when
        // this fragment was pushed. The step count 0 is replaced by the distance to the target,
        // which custom movement covers in one step.
        control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 0, 1, 0, control.lastChosenSpace, parms[0], 0, -1, 0 });
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> This function gets the nearest opponent and then swaps the current player with them </summary>
    public IEnumerator SwitchPlacesWithNearestOpponent(int[] parms)
    {
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        // ChooseNearestPlayer runs first and sets lastChosenPlayer, and the swap reads it
        // afterward.
        control.animationFragmentHandler.EnqueueFragmentFront(SwapCurrentPlayerWithLastChosen, new int[] { parms[0] });
        control.animationFragmentHandler.EnqueueFragmentFront(ChooseNearestPlayer, new int[] { parms[0] });
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> This function determines what you get for drawing a color card! I.E what movement outcomes there are depending on the color </summary>
    public IEnumerator DrawColorCard(int[] parms)
    {
        // Draws from the color pile of the player's current space, shows the card with
        // colorCardObject, and waits for control.correct to be set. A true answer queues the
        // card's coin reward, pushed first so it pays after the card's effect. The effect is
        // picked by color name plus card number, as in "blue3"; numbers with no case give only the
        // reward.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        Colors color = BoardData.boardColors[control.playerData[parms[0]].boardPosition];
        int cardNum = control.cardPiles.getACard(Enum.GetName(typeof(Colors), color));
        Instantiate(control.colorCardObject).Initialize(System.Enum.GetName(typeof(Colors), color), cardNum);

        // control.correct is a nullable answer set by the card UI and polled once per frame. It is
        // reset to null below so the next draw waits again.
        while (control.correct == null)
        {
            yield return null;
        }

        if (control.correct.Value)
        {
            control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], BoardData.getCardReward(System.Enum.GetName(typeof(Colors), color), cardNum) });
        }
        control.correct = null;

        string parsedString = System.Enum.GetName(typeof(Colors), color) + cardNum;
        switch (parsedString)
        {
            //Blue cards
            case "blue1":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 2, 0, 0, -1, parms[0], 0, -1, 0 });
                break;
            case "blue2":
                // A dice move: RollDice runs first, then the player moves by the roll with flag 0.
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], -1, 0, 0, -1, parms[0], 0, -1, 0 });
                control.animationFragmentHandler.EnqueueFragmentFront(RollDice, new int[] { });
                break;
            case "blue3":
                control.animationFragmentHandler.EnqueueFragmentFront(MoveToNearestColor, new int[] { parms[0], 4 });
                break;
            case "blue8":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 1, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case "blue10":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 2, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case "blue13":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 1, 0, 0, -1, parms[0], 0, -1, 0 });
                break;
            case "blue16":
                // RollDice first, then GetDiceAmountOfCoins pays coins equal to the roll.
                control.animationFragmentHandler.EnqueueFragmentFront(GetDiceAmountOfCoins, new int[] { parms[0] });
                control.animationFragmentHandler.EnqueueFragmentFront(RollDice, new int[] { });
                break;

            //Green cards
            case "green1":
                // ChoosePlayerWithCoin picks a player by roll or flip first. That player (parms[1]
                // −1, lastChosenPlayer) then moves five steps with flag 0.
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, -1, 5, 0, 0, -1, parms[0], 0, -1, 0 });
                control.animationFragmentHandler.EnqueueFragmentFront(ChoosePlayerWithCoin, new int[] { parms[0] });
                break;
            case "green3":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 1, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case "green5":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 2, 0, 0, -1, parms[0], 0, -1, 0 });
                break;
            case "green7":
                control.animationFragmentHandler.EnqueueFragmentFront(MoveToNearestColor, new int[] { parms[0], 0 });
                break;
            case "green8":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 1, 0, 0, -1, parms[0], 0, -1, 0 });
                break;
            case "green9":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 2, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case "green13":
                control.animationFragmentHandler.EnqueueFragmentFront(DrawColorCard, new int[] { parms[0] }); //they get another draw at the color they're already on
                break;


            //Orange cards
            case "orange1":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 2, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case "orange3":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 1, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case "orange5":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 2, 0, 0, -1, parms[0], 0, -1, 0 });
                break;
            case "orange7":
                control.animationFragmentHandler.EnqueueFragmentFront(MoveToNearestColor, new int[] { parms[0], 1 });
                break;
            case "orange11":
                // Chance picks a player first, and LastChosenLoses5Coins reads that choice only
                // when it runs.
                control.animationFragmentHandler.EnqueueFragmentFront(LastChosenLoses5Coins, new int[] { });
                control.animationFragmentHandler.EnqueueFragmentFront(ChoosePlayerWithCoin, new int[] { parms[0] });
                break;
            case "orange16":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 1, 0, 0, -1, parms[0], 0, -1, 0 });
                break;

            //Pink cards
            case "pink0":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 1, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case "pink2":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 2, 0, 0, -1, parms[0], 0, -1, 0 });
                break;
            case "pink4":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 2, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case "pink7":
                control.animationFragmentHandler.EnqueueFragmentFront(MoveToNearestColor, new int[] { parms[0], 4 });
                break;
            case "pink11":
                control.animationFragmentHandler.EnqueueFragmentFront(MoveToNearestColor, new int[] { parms[0], 2 });
                break;
            case "pink12":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 1, 0, 0, -1, parms[0], 0, -1, 0 });
                break;
            case "pink14":
                // RollDice first, then the player loses coins equal to the roll.
                control.animationFragmentHandler.EnqueueFragmentFront(LoseDiceAmountOfCoins, new int[] { parms[0] });
                control.animationFragmentHandler.EnqueueFragmentFront(RollDice, new int[] { });
                break;
            case "pink16":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], -1, 0, 1, -1, parms[0], 0, -1, 0 });
                control.animationFragmentHandler.EnqueueFragmentFront(RollDice, new int[] { });
                break;

            //Yellow cards
            case "yellow1":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 1, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case "yellow2":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 1, 0, 0, -1, parms[0], 0, -1, 0 });
                break;
            case "yellow7":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 2, 0, 0, -1, parms[0], 0, -1, 0 });
                break;
            case "yellow8":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 2, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case "yellow9":
                control.animationFragmentHandler.EnqueueFragmentFront(MoveToNearestColor, new int[] { parms[0], 3 });
                break;
            case "yellow13":
                control.animationFragmentHandler.EnqueueFragmentFront(MoveToNearestColor, new int[] { parms[0], 3 });
                break;
            case "yellow15":
                // ChoosePlayer with the switch prompt runs first, then the drawer swaps places
                // with the chosen player.
                control.animationFragmentHandler.EnqueueFragmentFront(SwapCurrentPlayerWithLastChosen, new int[] { parms[0] });
                control.animationFragmentHandler.EnqueueFragmentFront(ChoosePlayer, new int[] { parms[0], (int)Input.ChoosePlayerSwitchWithOpponent });
                break;
            case "yellow16":
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 0, 1, 0, 0, parms[0], 0, -1, 0 });
                break;
            case "yellow17":
                // parms[1] 0 returns every powerup but keeps the coins.
                control.animationFragmentHandler.EnqueueFragmentFront(LoseAllPowerups, new int[] { parms[0], 0, 0 });
                break;
        }
        // StartNext runs right after the effect's fragments are pushed, so the effect begins next.
        // With no matching case, the queue moves straight on.
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }
    #endregion
    #region Board Fragments
    /// <summary> Does an event based on the board position. </summary>
    public IEnumerator BoardEvent(int[] parms)
    {
        // Shows the landing space's text at its waypoint until BoardText.update reports done, then
        // queues that space's effect. firePowerEnabled is switched off first, so moves caused by
        // the event do not trigger DoFirePower. Spaces with no case only show their text.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        control.firePowerEnabled = false;

        // The space is read when this runs, which on a dice turn is after the color card's own
        // movement has finished.
        Vector3 currentPos = control.waypoints[control.playerData[parms[0]].boardPosition].position;
        string message = BoardData.boardStrings[control.playerData[parms[0]].boardPosition];

        BoardText boardText = Instantiate(control.boardTextObject, currentPos, Quaternion.identity);
        boardText.Initialize(message, currentPos);
        while (!boardText.update())
        {
            yield return null;
        }

        Destroy(boardText.gameObject);

        switch (control.playerData[parms[0]].boardPosition)
        {
            case 1:
                control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], 1 });
                break;
            case 2:
                // FlipCoin runs first; on tails the player goes straight to space 0.
                control.animationFragmentHandler.EnqueueFragmentFront(ReturnToSomewhereIfTails, new int[] { parms[0], 0 });
                control.animationFragmentHandler.EnqueueFragmentFront(FlipCoin, new int[] { });
                break;
            case 3:
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 1, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case 4:
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 0, 1, 0, 0, parms[0], 0, -1, 0 });
                break;
            case 5:
                control.animationFragmentHandler.EnqueueFragmentFront(GetRedMushroomIfHeads, new int[] { parms[0] });
                control.animationFragmentHandler.EnqueueFragmentFront(FlipCoin, new int[] { });
                break;
            case 6:
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], -1, 0, 1, -1, parms[0], 0, -1, 0 });
                control.animationFragmentHandler.EnqueueFragmentFront(RollDice, new int[] { });
                break;
            case 7:
                control.animationFragmentHandler.EnqueueFragmentFront(SwitchPlacesWithNearestOpponent, new int[] { parms[0] });
                break;
            case 8:
                control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], -1 });
                break;
            case 9:
                control.animationFragmentHandler.EnqueueFragmentFront(ReturnToSomewhereIfTails, new int[] { parms[0], 0 });
                control.animationFragmentHandler.EnqueueFragmentFront(FlipCoin, new int[] { });
                break;
            case 10:
                // Heads gains 1 coin, tails loses 1.
                control.animationFragmentHandler.EnqueueFragmentFront(GainCoinsIfHeadsLoseIfTails, new int[] { parms[0], 1, -1 });
                control.animationFragmentHandler.EnqueueFragmentFront(FlipCoin, new int[] { });
                break;
            case 11:
                control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], 2 });
                break;
            case 12:
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 4, 0, 0, -1, parms[0], 0, -1, 0 });
                break;
            case 13:
                control.animationFragmentHandler.EnqueueFragmentFront(Choose4CoinsOrBlueMushroom, new int[] { parms[0] });
                break;
            case 14:
                control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString("sstar"), BoardData.getCardByString(parms[0] + "star"), 0 });
                break;
            case 15:
                // Heads gains 4 coins, tails gains 1.
                control.animationFragmentHandler.EnqueueFragmentFront(GainCoinsIfHeadsLoseIfTails, new int[] { parms[0], 4, 1 });
                control.animationFragmentHandler.EnqueueFragmentFront(FlipCoin, new int[] { });
                break;
            case 16:
                // ChoosePlayer runs first, and the chosen opponent then moves four steps with flag
                // 0.
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, -1, 4, 0, 0, -1, parms[0], 0, -1, 0 });
                control.animationFragmentHandler.EnqueueFragmentFront(ChoosePlayer, new int[] { parms[0], (int)Input.ChoosePlayerGoBack4Spaces });
                break;
            case 17:
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 2, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case 18:
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], -1, 0, 0, -1, parms[0], 0, -1, 0 });
                control.animationFragmentHandler.EnqueueFragmentFront(RollDice, new int[] { });
                break;
            case 19:
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 0, 1, 0, 12, parms[0], 0, -1, 0 });
                break;
            case 20:
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 4, 0, 0, -1, parms[0], 0, -1, 0 });
                break;
            case 21:
                control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], 1 });
                break;
            case 22:
                control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], 2 });
                break;
            case 23:
                control.animationFragmentHandler.EnqueueFragmentFront(GoBackThroughEnterPipeIfTails, new int[] { parms[0] });
                control.animationFragmentHandler.EnqueueFragmentFront(FlipCoin, new int[] { });
                break;
            case 24:
                // Heads gives nothing, since a ChangeCoins of 0 queues only a WaitUntilDone; tails
                // loses 2.
                control.animationFragmentHandler.EnqueueFragmentFront(GainCoinsIfHeadsLoseIfTails, new int[] { parms[0], 0, -2 });
                control.animationFragmentHandler.EnqueueFragmentFront(FlipCoin, new int[] { });
                break;
            case 25:
                control.animationFragmentHandler.EnqueueFragmentFront(GetDiceAmountOfCoins, new int[] { parms[0] });
                control.animationFragmentHandler.EnqueueFragmentFront(RollDice, new int[] { });
                break;
            case 26:
                control.animationFragmentHandler.EnqueueFragmentFront(StealCoin, new int[] { parms[0] });
                break;
            case 27:
                control.animationFragmentHandler.EnqueueFragmentFront(UseAPowerupOrGain1CoinIfDontHaveAny, new int[] { parms[0] });
                break;
            case 28:
                control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], -1 });
                break;
            case 29:
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 2, 0, 0, -1, parms[0], 0, -1, 0 });
                break;
            case 30:
                control.animationFragmentHandler.EnqueueFragmentFront(StealPowerup, new int[] { parms[0] });
                break;
            case 31:
                // Spaces 31 and 37 send the player to each other with custom moves, so each trip
                // is a single step whatever the distance.
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 0, 1, 0, 37, parms[0], 0, -1, 0 });
                break;
            case 32:
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 3, 0, 1, -1, parms[0], 0, -1, 0 });
                break;
            case 33:
                control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], 1 });
                break;
            case 34:
                control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], 3 });
                break;
            case 35:
                control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], 1 });
                break;
            case 36:
                control.animationFragmentHandler.EnqueueFragmentFront(LoseAllPowerupsIfTails, new int[] { parms[0] });
                control.animationFragmentHandler.EnqueueFragmentFront(FlipCoin, new int[] { });
                break;
            case 37:
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 0, 1, 0, 31, parms[0], 0, -1, 0 });
                break;
            case 38:
                control.animationFragmentHandler.EnqueueFragmentFront(IfTailsLose3CoinsOrGoBack11Spaces, new int[] { parms[0] });
                control.animationFragmentHandler.EnqueueFragmentFront(FlipCoin, new int[] { });
                break;
            case 39:
                // Custom move from space 39 straight to space 29.
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 0, 1, 0, 29, parms[0], 0, -1, 0 });
                break;
        }

        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> On tails, pays 3 coins if possible, otherwise goes back 11 spaces. </summary>
    public IEnumerator IfTailsLose3CoinsOrGoBack11Spaces(int[] parms)
    {
        // Only tails has an effect: 3 coins are paid if the pile holds at least 3, otherwise the
        // player makes an 11-step move with flag 0. A player with 2 coins therefore moves instead
        // of paying.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        if (!control.getFlip())
        {
            if (control.cardPiles.peekACard(parms[0] + "coin") >= 3)
            {
                control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], -3 }); //Pay the toll
            }
            else
            {
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 11, 0, 0, -1, parms[0], 0, -1, 0 });
            }
        }

        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Lets the player steal a powerup from an opponent. </summary>
    public IEnumerator StealPowerup(int[] parms)
    {
        // Counts, across playing opponents, how many of the five powerup piles are non-empty. It
        // counts piles, not cards, so an opponent holding two red mushrooms adds 1. With none,
        // only a sound plays; with one, that card moves to the player; with more, the player
        // clicks one.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        //Check available options
        int actualCount = 0;
        for (int i = 0; i < 4; i++)
        {
            if (i != parms[0] && control.playerData[i].isPlaying == true)
            {
                if (control.cardPiles.peekACard(i + "redmushroom") > 0)
                    actualCount++;
                if (control.cardPiles.peekACard(i + "bluemushroom") > 0)
                    actualCount++;
                if (control.cardPiles.peekACard(i + "fireflower") > 0)
                    actualCount++;
                if (control.cardPiles.peekACard(i + "star") > 0)
                    actualCount++;
                if (control.cardPiles.peekACard(i + "blooper") > 0)
                    actualCount++;
            }
        }
        if (actualCount == 0)
        {
            control.cardPiles.emptyPileSoundEffect();
        }
        else if (actualCount == 1)
        {
            //Find the only card and move it over
            for (int i = 0; i < 4; i++)
            {
                // The break leaves the whole seat loop at the first non-empty pile, so only one
                // card is moved.
                if (i != parms[0] && control.playerData[i].isPlaying == true)
                {
                    if (control.cardPiles.peekACard(i + "redmushroom") > 0)
                    {
                        control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(i + "redmushroom"), BoardData.getCardByString(parms[0] + "redmushroom"), 0 });
                        break;
                    }
                    if (control.cardPiles.peekACard(i + "bluemushroom") > 0)
                    {
                        control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(i + "bluemushroom"), BoardData.getCardByString(parms[0] + "bluemushroom"), 0 });
                        break;
                    }
                    if (control.cardPiles.peekACard(i + "fireflower") > 0)
                    {
                        control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(i + "fireflower"), BoardData.getCardByString(parms[0] + "fireflower"), 0 });
                        break;
                    }
                    if (control.cardPiles.peekACard(i + "star") > 0)
                    {
                        control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(i + "star"), BoardData.getCardByString(parms[0] + "star"), 0 });
                        break;
                    }
                    if (control.cardPiles.peekACard(i + "blooper") > 0)
                    {
                        control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(i + "blooper"), BoardData.getCardByString(parms[0] + "blooper"), 0 });
                        break;
                    }
                }
            }
        }
        else if (actualCount > 1)
        {
            bool ready = false;
            if (!ready)
            {
                control.getLastClicked(); //Clear last click

                //Get input and go from there
                control.requestInputHandler.RequestInput(Input.StealPowerup, parms[0]);
                while (!ready)
                {
                    yield return null;
                    string answer = control.getLastClicked();
                    //Check if the player even has the card and it's valid
                    if (answer != null)
                    {
                        // A click is parsed as seat digit plus pile name. A non-digit first
                        // character gives −1, which is rejected before any seat lookup, and only
                        // the five powerup names pass, so coins cannot be taken here.
                        int answerInt = (int)Char.GetNumericValue(answer[0]);
                        string answerStr = answer.Substring(1);
                        if (answerInt != -1 && answerInt != parms[0] && control.playerData[answerInt].isPlaying && answerStr != null && control.cardPiles.peekACard(answer) > 0)
                        {
                            //Check for actual powerups
                            if (answerStr == "redmushroom" ||
                                answerStr == "bluemushroom" ||
                                answerStr == "fireflower" ||
                                answerStr == "star" ||
                                answerStr == "blooper")
                            {
                                control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(answer), BoardData.getCardByString(parms[0] + answerStr), 0 });
                                ready = true;
                            }
                        }
                    }
                }

                control.requestInputHandler.CloseInput();
            }
        }

        // go back to turn
        control.animationFragmentHandler.StartNext();

        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Lets the player use a powerup, or gives them a coin if they have none. </summary>
    public IEnumerator UseAPowerupOrGain1CoinIfDontHaveAny(int[] parms)
    {
        // Counts the player's usable powerups: red, blue and blooper, plus fireflower only while
        // fire power is off. Stars are not counted. With none, a sound plays and one coin is paid;
        // with one, it is used at once; with more, the player clicks one of their own.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        //Check available options
        int actualCount = 0;
        if (control.cardPiles.peekACard(parms[0] + "redmushroom") > 0)
            actualCount++;
        if (control.cardPiles.peekACard(parms[0] + "bluemushroom") > 0)
            actualCount++;
        if (control.cardPiles.peekACard(parms[0] + "fireflower") > 0 && !control.playerData[parms[0]].hasFireflowerPower)
            actualCount++;
        if (control.cardPiles.peekACard(parms[0] + "blooper") > 0)
            actualCount++;

        if (actualCount == 0)
        {
            control.cardPiles.emptyPileSoundEffect();
            control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], 1 });
        }
        else if (actualCount == 1)
        {
            // Exactly one pile was counted, so only one of these blocks runs. Its return MoveCard
            // (mode 2) is pushed after the effect, runs first, and starts the effect at once.
            if (control.cardPiles.peekACard(parms[0] + "redmushroom") > 0)
            {
                control.animationFragmentHandler.EnqueueFragmentFront(RedMushroom, new int[] { parms[0] });
                control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(parms[0] + "redmushroom"), BoardData.getCardByString("s" + "redmushroom"), 2 });
            }
            if (control.cardPiles.peekACard(parms[0] + "bluemushroom") > 0)
            {
                control.animationFragmentHandler.EnqueueFragmentFront(BlueMushroom, new int[] { parms[0] });
                control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(parms[0] + "bluemushroom"), BoardData.getCardByString("s" + "bluemushroom"), 2 });
            }
            if (control.cardPiles.peekACard(parms[0] + "fireflower") > 0 && !control.playerData[parms[0]].hasFireflowerPower)
            {
                control.animationFragmentHandler.EnqueueFragmentFront(Fireflower, new int[] { parms[0] });
                control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(parms[0] + "fireflower"), BoardData.getCardByString("s" + "fireflower"), 2 });
            }
            if (control.cardPiles.peekACard(parms[0] + "blooper") > 0)
            {
                control.animationFragmentHandler.EnqueueFragmentFront(Blooper, new int[] { parms[0] });
                control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(parms[0] + "blooper"), BoardData.getCardByString("s" + "blooper"), 2 });
            }
        }
        else if (actualCount > 1)
        {
            bool ready = false;
            control.getLastClicked(); //Clear last click

            //Get input and go from there
            control.requestInputHandler.RequestInput(Input.UseAPowerup, parms[0]);

            while (!ready)
            {
                yield return null;
                string answer = control.getLastClicked();
                //Check if the card is the player's own and it's valid
                if (answer != null && (Char.GetNumericValue(answer[0]) == parms[0]) && control.cardPiles.peekACard(answer) > 0)
                {
                    // Same eligibility as the count above, so a star click or an active-power
                    // fireflower click keeps the loop waiting.
                    if ((answer.Substring(1) == "redmushroom") || (answer.Substring(1) == "bluemushroom") || ((answer.Substring(1) == "fireflower") && !control.playerData[parms[0]].hasFireflowerPower) || (answer.Substring(1) == "blooper"))
                    {
                        switch (answer.Substring(1))
                        {
                            case "redmushroom":
                                control.animationFragmentHandler.EnqueueFragmentFront(RedMushroom, new int[] { parms[0] });
                                ready = true;
                                break;
                            case "bluemushroom":
                                control.animationFragmentHandler.EnqueueFragmentFront(BlueMushroom, new int[] { parms[0] });
                                ready = true;
                                break;
                            case "fireflower":
                                control.animationFragmentHandler.EnqueueFragmentFront(Fireflower, new int[] { parms[0] });
                                ready = true;
                                break;
                            case "star":
                                control.animationFragmentHandler.EnqueueFragmentFront(Star, new int[] { parms[0] });
                                ready = true;
                                break;
                            case "blooper":
                                control.animationFragmentHandler.EnqueueFragmentFront(Blooper, new int[] { parms[0] });
                                ready = true;
                                break;
                        }
                        control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(answer), BoardData.getCardByString("s" + answer.Substring(1)), 2 });
                    }
                }
            }

            control.requestInputHandler.CloseInput();
        }
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Returns all of a player's powerups (and optionally coins). </summary>
    public IEnumerator LoseAllPowerups(int[] parms)
    {
        // Collects pile names from the player's hand objects with the first character dropped,
        // skipping coins unless parms[1] is 1. It then queues one MoveCard in mode 1 per card
        // counted now: coins go to the bank and other cards to their "s" shop pile. Three coins
        // with parms[1] set to 1 queue three coin moves.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate

        List<string> powerupsAvailable = new List<string>();
        foreach (GameObject go in control.dynamicPlayerHands[parms[0]].childCards)
        {
            string temp = go.name.Substring(1);
            if (temp != "coin" || parms[1] == 1)
                powerupsAvailable.Add(temp);
        }

        foreach (string s in powerupsAvailable)
        {
            // The count is taken at queue time, before any of these moves has run.
            int current = control.cardPiles.peekACard(parms[0] + s);
            for (int i = 0; i < current; i++)
                control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(parms[0] + s), BoardData.getCardByString((s == "coin" ? s : "s" + s)), 1 });
        }

        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Loses the player's powerups if the flip is tails. </summary>
    public IEnumerator LoseAllPowerupsIfTails(int[] parms)
    {
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        if (!control.getFlip()) //If Tails
        {
            control.animationFragmentHandler.EnqueueFragmentFront(LoseAllPowerups, new int[] { parms[0], 0, 0 });
        }
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Swaps the positions of the current player and the last chosen player. </summary>
    public IEnumerator SwapCurrentPlayerWithLastChosen(int[] parms)
    {
        // Records each player's slot in their own space's list, then queues two custom moves that
        // trade spaces and slots. The chosen player moves first, the current one next (mode 1 lets
        // it start with the first), and WaitUntilDone waits for both. Both spaces are read now.
        // For two players on one space as [current, chosen], the chosen one goes to slot 0 giving
        // [chosen, current], then current goes to slot 1, leaving [chosen, current].
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        int currentSort = control.spaceOccupancy[control.playerData[parms[0]].boardPosition].IndexOf(parms[0]);
        int nextSort = control.spaceOccupancy[control.playerData[control.lastChosenPlayer].boardPosition].IndexOf(control.lastChosenPlayer);
        control.animationFragmentHandler.EnqueueFragmentFront(WaitUntilDone, new int[] { });
        control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 1, parms[0], 0, 1, 0, control.playerData[control.lastChosenPlayer].boardPosition, -1, 0, nextSort, 0 });
        control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 1, control.lastChosenPlayer, 0, 1, 0, control.playerData[parms[0]].boardPosition, -1, 0, currentSort, 0 });
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> The last chosen player loses 5 coins. </summary>
    public IEnumerator LastChosenLoses5Coins(int[] parms)
    {
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        // lastChosenPlayer is read when this runs, after the chance pick queued ahead of it.
        control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { control.lastChosenPlayer, -5 });
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Lets the player choose between 4 coins and a blue mushroom. </summary>
    public IEnumerator Choose4CoinsOrBlueMushroom(int[] parms)
    {
        // Spawns two option cards on the canvas, above and below the board at ±2 × uxAspect, where
        // uxAspect = canvas x scale × camera orthographic size / 17. The labels note when the shop
        // has no blue mushroom or the bank has fewer than four coins. Once a pick is made, the
        // other option's highlightAnswerMark is called and input closes. After 0.6 s the choice is
        // queued and both cards are destroyed.
        control.animationFragmentHandler.startingCoroutine();

        Vector3 boardPos = GameObject.Find("Board").transform.position;
        float uxAspect = control.canvas.GetComponent<RectTransform>().localScale.x * control.camera.orthographicSize / 17;
        string cardsLeft = "";
        if (control.cardPiles.peekACard("sbluemushroom") == 0)
            cardsLeft = " (none available in shop)";
        CardOption mushOption = Instantiate(control.cardOptionObject, new Vector3(0, 2 * uxAspect, 0) + boardPos, Quaternion.identity);
        mushOption.Initialize("Blue Mushroom" + cardsLeft, 0, "board");
        mushOption.transform.SetParent(GameObject.Find("Canvas").transform, true);
        mushOption.name = "MushOption";

        cardsLeft = "";
        if (control.cardPiles.peekACard("coin") == 0)
            cardsLeft = " (0 available in bank)";
        else if (control.cardPiles.peekACard("coin") < 4)
            cardsLeft = " (only " + control.cardPiles.peekACard("coin") + " available in shop)";
        CardOption coinOption = Instantiate(control.cardOptionObject, new Vector3(0, -2 * uxAspect, 0) + boardPos, Quaternion.identity);
        coinOption.Initialize("4 Coins" + cardsLeft, 1, "board");
        coinOption.transform.SetParent(GameObject.Find("Canvas").transform, true);
        coinOption.name = "CoinOption";

        control.getLastClicked(); //Clear last click

        //Ask for input
        control.requestInputHandler.RequestInput(Input.Choose4CoinsOrBlueMushroom, parms[0]);

        // Both flags are set in the same branch before the loop can exit, so choseMush's starting
        // value is never used.
        bool ready = false, choseMush = true;
        while (!ready)
        {
            yield return null;

            string answer = control.getLastClicked();
            if (answer == "option0")
            {
                choseMush = true;
                ready = true;

                coinOption.highlightAnswerMark();
            }

            if (answer == "option1")
            {
                choseMush = false;
                ready = true;

                mushOption.highlightAnswerMark();
            }
        }

        control.requestInputHandler.CloseInput();

        // wait a moment to think
        yield return new WaitForSeconds(0.6f);
        
        if (choseMush)
        {
            control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString("sbluemushroom"), BoardData.getCardByString(parms[0] + "bluemushroom"), 0 });
        }
        else
        {
            // ChangeCoins still queues four moves when the bank holds fewer coins. Each MoveCard
            // from an emptied bank pile does nothing, so the player gets only what remains.
            control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], 4 });
        }

        Destroy(mushOption.gameObject);
        Destroy(coinOption.gameObject);

        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine();
    }

    /// <summary> Gains coins equal to the dice. </summary>
    public IEnumerator GetDiceAmountOfCoins(int[] parms)
    {
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        // getDice is read when this runs, after RollDice, so a roll of 4 queues ChangeCoins with
        // +4.
        control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], control.getDice(parms[0]) });
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Loses coins equal to the dice. </summary>
    public IEnumerator LoseDiceAmountOfCoins(int[] parms)
    {
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        // MoveCard skips any move once the player's coin pile is empty, so the loss stops at zero
        // coins.
        control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], -control.getDice(parms[0]) });
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Changes coins by one amount on heads and another on tails. </summary>
    public IEnumerator GainCoinsIfHeadsLoseIfTails(int[] parms)
    {
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        // parms[1] is the heads amount and parms[2] the tails amount; either may be negative or
        // zero.
        if (control.getFlip())
        {
            control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], parms[1] });
        }
        else
        {
            control.animationFragmentHandler.EnqueueFragmentFront(ChangeCoins, new int[] { parms[0], parms[2] });
        }
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }


    /// <summary> Moves coins between the bank and a player. </summary>
    public IEnumerator ChangeCoins(int[] parms)
    {
        // Moves |amount| coins one MoveCard at a time in mode 1: from bank to player when the
        // amount is positive, from player to bank when it is negative. Each move starts the next
        // after cardEarlyTime, so the coins stream out, and the WaitUntilDone pushed first runs
        // after all of them. An amount of 0 queues only the WaitUntilDone.
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        int absAmount = Mathf.Abs(parms[1]);
        control.animationFragmentHandler.EnqueueFragmentFront(WaitUntilDone, new int[] { });
        if (parms[1] > 0)
        {
            for (int i = 0; i < absAmount; i++)
                control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString("coin"), BoardData.getCardByString(parms[0] + "coin"), 1 });
        }
        else if (parms[1] < 0)
        {
            for (int i = 0; i < absAmount; i++)
                control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString(parms[0] + "coin"), BoardData.getCardByString("coin"), 1 });
        }

        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Moves the player to a given space if the flip is tails. </summary>
    public IEnumerator ReturnToSomewhereIfTails(int[] parms)
    {
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        // On tails, a custom move takes the player straight to space parms[1] in one step.
        if (!control.getFlip())
        {
            control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 0, 1, 0, parms[1], parms[0], 0, -1, 0 });
        }
        yield return null;

        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Sends the player back through the entry pipe if the flip is tails. </summary>
    public IEnumerator GoBackThroughEnterPipeIfTails(int[] parms)
    {
        control.animationFragmentHandler.startingCoroutine(); //Boilerplate
        // With the shine, tails sends the player straight to space 24. Without it, two custom
        // moves are pushed; the later push, to space 19, runs first, and the move to space 18
        // follows.
        if (!control.getFlip())
        {
            if (control.playerData[parms[0]].hasShine)
            {
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 0, 1, 0, 24, parms[0], 0, -1, 0 });
            }
            else
            {
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 0, 1, 0, 18, parms[0], 0, -1, 0 });
                control.animationFragmentHandler.EnqueueFragmentFront(MovePlayer, new int[] { 0, parms[0], 0, 1, 0, 19, parms[0], 0, -1, 0 });
            }
        }
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }

    /// <summary> Gives the player a red mushroom from the shop if the flip is heads. </summary>
    public IEnumerator GetRedMushroomIfHeads(int[] parms)
    {
        control.animationFragmentHandler.startingCoroutine();
        // Heads alone is not enough; the shop's red mushroom pile must also be non-empty.
        if (control.getFlip() && control.cardPiles.peekACard("sredmushroom") > 0)
        {
            control.animationFragmentHandler.EnqueueFragmentFront(MoveCard, new int[] { BoardData.getCardByString("sredmushroom"), BoardData.getCardByString(parms[0] + "redmushroom"), 0 });
        }
        yield return null;
        control.animationFragmentHandler.StartNext();
        control.animationFragmentHandler.endingCoroutine(); //Boilerplate
    }
    #endregion
    #region Generic Helpers
    /// <summary> A generic helper that waits before moving on. </summary>
    public IEnumerator WaitUntilDone(int[] parms)
    {
        // Unlike the other public fragments, this never calls startingCoroutine or
        // endingCoroutine. It polls stillActive each frame and starts the next fragment once that
        // returns false, which lets it wait on fragments that already called StartNext early.
        while (control.animationFragmentHandler.stillActive())
        {
            yield return null;
        }
        control.animationFragmentHandler.StartNext();
    }
    #endregion
}
