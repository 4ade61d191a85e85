/*
 * Runs a board game scene. Awake builds the four player records, either from DataContainer or, if
 * that load throws, as a four-CPU training setup. It then fills the per-space occupancy lists,
 * places the pieces and queues the opening animation fragments, which Start sets running. Turn
 * order comes from a fixed table keyed by player count, and several helpers walk that table from
 * player 0 to convert between seats and turn positions. Movement, distance to goal and ranking
 * (through Compare) all use spaces 0–39 plus 40 as the goal, where shine makes pieces head toward
 * space 11 instead of 39. Dice, flip and click state sit in private fields that the change methods
 * write and the get methods read.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;

public class Control : MonoBehaviour, IComparer<PlayerData>
{
    [SerializeField]
    public GameObject emptyGameObject;
    [SerializeField]
    public GameObject displayCountGameObject;
    [SerializeField]
    public ColorCard colorCardObject;
    [SerializeField]
    public BoardText boardTextObject;
    [SerializeField]
    public CardOption cardOptionObject;
    [SerializeField]
    public GameObject haloObject;
    [SerializeField]
    public GameObject haloDarkObject;
    [SerializeField]
    public BoardArrow boardArrowObject;
    [SerializeField]
    public DynamicPlayerHand[] dynamicPlayerHands;
    [SerializeField]
    public GameObject maskableRectangleGameObject;
    [SerializeField]
    public Transform shineEnd;
    public AgentManager agentManager;

    [SerializeField]
    public StackableCards[] shopCards;
    public SpriteRenderer[] shopCardsSpriteRenderers;
    [SerializeField]
    public GameObject shopWaypoint;
    [SerializeField]
    public GameObject[] shopCardWaypoints;
    [SerializeField]
    public Sprite[] shopSprites;
    [SerializeField]
    public Sprite shopCardBack;
    [SerializeField]
    public OtherPlayerDataComparer otherPlayerDataComparer;
    [SerializeField]
    public Sprite[] characterSprites;
    [SerializeField]
    public SpriteRenderer shopReturnArrow;
    [SerializeField]
    public GameObject shopCoin;
    public SpriteRenderer shopCoinRenderer;

    /// <summary>
    /// Frame time multiplied by 115, so per-frame step sizes scale with frame rate; at 60 fps
    /// (deltaTime ≈ 0.0167) this is about 1.92.
    /// </summary>
    public float deltaWithScale
    {
        get { return Time.deltaTime * 115f; }
    }

    [SerializeField]
    public Transform[] waypoints;
    /// <summary>
    /// One list of player numbers per board space, 41 in all (spaces 0–40), filled in Awake from
    /// each playing seat's boardPosition.
    /// </summary>
    public List<int>[] spaceOccupancy;
    [SerializeField]
    public PlayerPiece[] piecePositions;

    [SerializeField]
    public GameObject[] actualPieces;
    [SerializeField]
    public GameObject[] playerHands;
    public Binds binds;
    [SerializeField]
    public Camera camera;
    [SerializeField]
    public AnimationFragmentHandler animationFragmentHandler;
    [SerializeField]
    public Fragments fragments;
    [SerializeField]
    public GameObject canvas;
    [SerializeField]
    public int currentRotation;
    public int currentPlayerTurn;
    public int numOfPlayersPlaying;
    public bool changingShop;
    /// <summary>
    /// True only when each of the five shop cards matches both the position and the rotation of its
    /// own waypoint, using Unity's equality operators, which tolerate tiny float differences; the
    /// first mismatch returns false.
    /// </summary>
    public bool areAllShopCardsAtWaypoints()
    {
        for (var i = 0; i < 5; i++)
        {
            if (shopCards[i].transform.position != shopCardWaypoints[i].transform.position)
            {
                return false;
            }
            if (shopCards[i].transform.rotation != shopCardWaypoints[i].transform.rotation)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same test as above, but every card is compared with waypoint 0, so it is true only when all
    /// five are stacked on that single waypoint.
    /// </summary>
    public bool areAllShopCardsAtWaypointZero()
    {
        for (var i = 0; i < 5; i++)
        {
            if (shopCards[i].transform.position != shopCardWaypoints[0].transform.position)
            {
                return false;
            }
            if (shopCards[i].transform.rotation != shopCardWaypoints[0].transform.rotation)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True only when all five cards sit on shopWaypoint with its rotation.
    /// </summary>
    public bool areAllShopCardsAtShop()
    {
        for (var i = 0; i < 5; i++)
        {
            if (shopCards[i].transform.position != shopWaypoint.transform.position)
            {
                return false;
            }
            if (shopCards[i].transform.rotation != shopWaypoint.transform.rotation)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// After loading this always holds four records, one per seat; seats not in play get records
    /// with isPlaying false rather than null.
    /// </summary>
    [SerializeField]
    public PlayerData[] playerData = new PlayerData[4];
    public CardPiles cardPiles;
    public RequestInputHandler requestInputHandler;
    public int lastChosenPlayer;
    public int lastChosenSpace = -1;
    public bool wasJustInShop;
    public bool isTraining;

    public int numberOfPlayersMoving;
    public bool firePowerEnabled = true;

    /// <summary>
    /// Touches only seats in play; records for empty seats keep their values.
    /// </summary>
    public void ResetVulnerableToFireflower()
    {
        for(int i = 0; i < 4; i++)
        {
            if(playerData[i].isPlaying)
            {
                playerData[i].vulnerableToFireflower = true;
            }
        }
    }

    /// <summary>
    /// Besides clearing each playing seat's flag, turns firePowerEnabled back on.
    /// </summary>
    public void ResetHitByFireYet()
    {
        for(int i = 0; i < 4; i++)
        {
            if(playerData[i].isPlaying)
            {
                playerData[i].hitByFireYet = false;
            }
        }
        firePowerEnabled = true;
    }

    /// <summary>
    /// The order here matters. Player data must be loaded before occupancy and piece positions read
    /// boardPosition. The intro fragments are pushed to the front, so they run in reverse order of
    /// enqueueing: IntroAnimation first, then ActivateAgentsAfterIntro, then PrePlayerTurnStart, then
    /// PlayerTurnStart.
    /// </summary>
    public void Awake()
    {
        cardPiles = new CardPiles();
        // Helper components are added at runtime, so they exist on this object only after Awake
        // has run.
        requestInputHandler = gameObject.AddComponent(typeof(RequestInputHandler)) as RequestInputHandler;
        otherPlayerDataComparer = gameObject.AddComponent(typeof(OtherPlayerDataComparer)) as OtherPlayerDataComparer;
        agentManager = this.GetComponent<AgentManager>();
        // Shuffling happens before loadPlayerData, which may destroy agent objects for empty or
        // human seats.
        agentManager.shuffleAgents();
        lastChosenPlayer = 3;
        
        // These lookups go by scene object name; GameObject.Find returns null when no object
        // matches, and the GetComponent call on the next line would then throw.
        dice = GameObject.Find("dice");
        diceWiggle = GameObject.Find("diceWiggle");
        diceRenderer = dice.GetComponent<SpriteRenderer>();
        flip = GameObject.Find("flip");
        flipRenderer = flip.GetComponent<SpriteRenderer>();
        flipScript = flip.GetComponent<Flip>();

        diceTextRot = GameObject.Find("diceTextRot");
        diceText = GameObject.Find("diceText");
        diceTextText = diceText.GetComponent<TextMesh>();
        diceTextMeshRenderer = diceText.GetComponent<MeshRenderer>();
        diceTextMeshRenderer.sortingLayerName = "Dice";
        diceTextMeshRenderer.sortingOrder = 1;

        // Moves four shop waypoints right by 1, 2, 3 and 4 times 3.875 units (3.875, 7.75, 11.625
        // and 15.5), laying them out in a row; this runs once per Awake.
        GameObject.Find("sredmushroom_waypoint").transform.position += (Vector3.right * 3.875f);
        GameObject.Find("sstar_waypoint").transform.position += 2 * (Vector3.right * 3.875f);
        GameObject.Find("sfireflower_waypoint").transform.position += 3 * (Vector3.right * 3.875f);
        GameObject.Find("sblooper_waypoint").transform.position += 4 * (Vector3.right * 3.875f);

        camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        shopReturnArrow.enabled = false;
        shopCoinRenderer = shopCoin.GetComponent<SpriteRenderer>();
        // From here on, every change to the card piles refreshes whether the shop coin sprite is
        // shown.
        cardPiles.changedCards.AddListener(UpdateShopCoin);
        currentRotation = 0;

        animationFragmentHandler = gameObject.AddComponent(typeof(AnimationFragmentHandler)) as AnimationFragmentHandler;
        fragments = gameObject.AddComponent(typeof(Fragments)) as Fragments;
        binds = new Binds();
        binds.control = this;

        // Must run before the block below, which reads isTraining, and before the occupancy fill,
        // which reads boardPosition and numOfPlayersPlaying.
        loadPlayerData();

        // shows the game without the background and at super speed
        bool noTransparentBackground = false;
        // In training the game runs at 100 times speed, and the camera clears to a solid colour
        // because the background is removed.
        if (isTraining || noTransparentBackground)
        {
            Time.timeScale = 100f;
            GameObject goBackground = GameObject.Find("Background");
            if (goBackground != null)
            {
                Destroy(goBackground.gameObject);
            }
            camera.clearFlags = CameraClearFlags.SolidColor;
        }

        spaceOccupancy = new List<int>[41];
        for (int i = 0; i < 41; i++)
        {
            spaceOccupancy[i] = new List<int>();
        }
        // Walks the turn cycle from player 0 for numOfPlayersPlaying steps, matching the order in
        // which loadPlayerDataHelper filled the playing seats, so each playing seat is added once.
        for (int i = 0, playerNum = 0; i < numOfPlayersPlaying; i++)
        {
            spaceOccupancy[playerData[playerNum].boardPosition].Add(playerNum);
            playerNum = getNextPlayerTurn(playerNum, false);
        }

        // Covers all four seats, including ones just passed to Destroy; Unity defers destruction
        // until after the current frame's update, so those transforms are still usable here.
        for (int i = 0; i < 4; i++)
        {
            piecePositions[i].transform.position = waypoints[playerData[i].boardPosition].position;
        }

        currentPlayerTurn = 0;
        animationFragmentHandler.EnqueueFragmentFront(new AnimationFragmentHandler.AnimationFragment(fragments.PlayerTurnStart), new int[] { currentPlayerTurn });
        animationFragmentHandler.EnqueueFragmentFront(new AnimationFragmentHandler.AnimationFragment(fragments.PrePlayerTurnStart), new int[] { currentPlayerTurn });
        animationFragmentHandler.EnqueueFragmentFront(new AnimationFragmentHandler.AnimationFragment(fragments.ActivateAgentsAfterIntro), new int[0]);
        animationFragmentHandler.EnqueueFragmentFront(new AnimationFragmentHandler.AnimationFragment(fragments.IntroAnimation), new int[0]);
    }

    [SerializeField]
    public UnityEngine.Sprite[] diceSprites;
    public UnityEngine.GameObject dice;
    public UnityEngine.GameObject diceWiggle;
    public UnityEngine.SpriteRenderer diceRenderer;
    public GameObject diceTextRot;
    public GameObject diceText;
    public TextMesh diceTextText;
    public MeshRenderer diceTextMeshRenderer;

    [SerializeField]
    public Sprite[] flipSprites;
    public GameObject flip;
    public Flip flipScript;
    public SpriteRenderer flipRenderer;

    /// <summary>
    /// Start runs after every Awake, so the fragment queue built in Awake is complete when
    /// StartNext begins it.
    /// </summary>
    public void Start()
    {
        shopCardsSpriteRenderers = new SpriteRenderer[5];
        for (int i = 0; i < 5; i++)
        {
            shopCardsSpriteRenderers[i] = shopCards[i].GetComponent<SpriteRenderer>();
        }
        animationFragmentHandler.StartNext();
    }

    /// <summary>
    /// Counts seats that are in play and have not reached the end.
    /// </summary>
    public int numberOfPlayersStillPlaying()
    {
        var numStillPlaying = 0;
        for (var i = 0; i < 4; i++)
        {
            if (playerData[i].isPlaying && !playerData[i].reachedEnd)
            {
                numStillPlaying++;
            }
        }
        return numStillPlaying;
    }

    /// <summary>
    /// The game counts as ongoing while at least two players are still racing.
    /// </summary>
    public bool stillPlaying()
    {
        return numberOfPlayersStillPlaying() >= 2;
    }

    public void loadPlayerDataHelper(int numberOfPlayers, bool training)
    {
        // Must be set first, because getNextPlayerTurn below reads numOfPlayersPlaying to pick the
        // turn table.
        numOfPlayersPlaying = numberOfPlayers;
        for (var i = 0; i < 4; i++)
        {
            // Cleared so the pass further down can spot seats that no playing slot filled.
            playerData[i] = null;
        }
        var playerNum = 0;
        if (training)
        {
            for (var i = 0; i < numberOfPlayers; i++)
            {
                playerData[playerNum] = new PlayerData(playerNum, true, CharacterChoices.Mario, HumanOrCPU.CPU, UnityEngine.Random.Range(0, 101));
                playerNum = getNextPlayerTurn(playerNum, false);
            }
        }
        else
        {
            // A stored isPlaying value of 0 marks a slot as in play. Slot data goes to seats in
            // turn order, not by index: with slots 0, 1 and 3 playing in a three-player game, slot
            // 0 goes to seat 0, slot 1 to seat 2 and slot 3 to seat 1.
            for (var i = 0; i < 4; i++)
            {
                if (DataContainer.data.isPlaying[i] == 0)
                {
                    playerData[playerNum] = new PlayerData(playerNum, DataContainer.data.isPlaying[i] == 0, (CharacterChoices)DataContainer.data.characterChoices[i], (HumanOrCPU)DataContainer.data.humanOrCPU[i], DataContainer.data.difficulty[i]);
                    playerNum = getNextPlayerTurn(playerNum, false);
                }
            }
        }
        // Leftover seats get non-playing records; outside training they take the DataContainer
        // settings stored at that same index.
        for (var i = 0; i < 4; i++)
        {
            if (playerData[i] == null)
            {
                if (training)
                {
                    playerData[i] = new PlayerData(i, false, CharacterChoices.Peach, HumanOrCPU.CPU, UnityEngine.Random.Range(0, 101));
                }
                else
                {
                    playerData[i] = new PlayerData(i, false, (CharacterChoices)DataContainer.data.characterChoices[i], (HumanOrCPU)DataContainer.data.humanOrCPU[i], DataContainer.data.difficulty[i]);
                }
            }
        }

        // If not training delete anything not used in the game (e.g., fourth player piece during a 3-player game)
        if (!training)
        {
            // Outside training this destroys the piece and hand of each empty seat, and the agent
            // of each seat that is empty or human, so only CPU seats keep an agent.
            for (var i = 0; i < playerData.Length; i++)
            {
                if (!playerData[i].isPlaying)
                {
                    Destroy(piecePositions[i].gameObject);
                    Destroy(playerHands[i].gameObject);
                }
                if (!playerData[i].isPlaying || playerData[i].humanOrCPU == HumanOrCPU.human)
                {
                    Destroy(agentManager.GetAgent(playerData[i].playerNum).gameObject);
                }
            }
        }
    }

    private void loadPlayerData()
    {
        // Any exception thrown by the normal load switches to the four-CPU training setup;
        // isTraining is set only after the chosen helper call returns.
        try
        {
            loadPlayerDataHelper(DataContainer.data.numberOfPlayers, false);
            isTraining = false;
        }
        catch (System.Exception)
        {
            loadPlayerDataHelper(4, true);
            isTraining = true;
        }
    }

    /// <summary>
    /// Fixed turn cycles: with 2 players 0→1→0, with 3 players 0→2→1→0, with 4 players 0→2→1→3→0. A
    /// count outside 2–4, or a seat missing from that count's cycle, returns -1.
    /// </summary>
    public static int nextPlayerTurn(int currentPlayerTurn, int numOfPlayersPlaying)
    {
        var nextPlayerTurn = -1;
        switch (numOfPlayersPlaying)
        {
            case 2:
                switch (currentPlayerTurn)
                {
                    case 0:
                        nextPlayerTurn = 1;
                        break;
                    case 1:
                        nextPlayerTurn = 0;
                        break;
                }
                break;
            case 3:
                switch (currentPlayerTurn)
                {
                    case 0:
                        nextPlayerTurn = 2;
                        break;
                    case 1:
                        nextPlayerTurn = 0;
                        break;
                    case 2:
                        nextPlayerTurn = 1;
                        break;
                }
                break;
            case 4:
                switch (currentPlayerTurn)
                {
                    case 0:
                        nextPlayerTurn = 2;
                        break;
                    case 1:
                        nextPlayerTurn = 3;
                        break;
                    case 2:
                        nextPlayerTurn = 1;
                        break;
                    case 3:
                        nextPlayerTurn = 0;
                        break;
                }
                break;
        }
        return nextPlayerTurn;
    }

    /// <summary>
    /// With takeIntoAccountEnd set, seats that have reached the end are skipped by recursing to the
    /// next seat, so it relies on at least one seat in the cycle still racing. Example with 4
    /// players where seat 2 has finished: from 0 it returns 1.
    /// </summary>
    public int getNextPlayerTurn(int currentPlayerTurn, bool takeIntoAccountEnd)
    {
        var nextPlayerTurn = Control.nextPlayerTurn(currentPlayerTurn, numOfPlayersPlaying);
        if (takeIntoAccountEnd && playerData[nextPlayerTurn].reachedEnd)
        {
            return getNextPlayerTurn(nextPlayerTurn, takeIntoAccountEnd);
        }
        else
        {
            return nextPlayerTurn;
        }
    }

    /// <summary>
    /// Counts the steps from player 0 to playerNum along the turn cycle; with 4 players, seat 1 is
    /// turn 2 and seat 3 is turn 3. playerNum must be a seat in the current cycle, because the loop
    /// only ends on a match.
    /// </summary>
    public int playerNumToTurnNum(int playerNum)
    {
        var turnNum = 0;
        var playerAtTurn = 0;
        while (true)
        {
            if (playerAtTurn == playerNum)
            {
                return turnNum;
            }
            turnNum++;
            playerAtTurn = getNextPlayerTurn(playerAtTurn, false);
        }
    }

    /// <summary>
    /// Inverse of the above: steps turnNum times from player 0, so with 4 players turn 2 gives seat
    /// 1.
    /// </summary>
    public int turnNumToPlayerNum(int turnNum)
    {
        var playerNum = 0;
        for (var i = 0; i < turnNum; i++)
        {
            playerNum = getNextPlayerTurn(playerNum, false);
        }
        return playerNum;
    }

    /// <summary>
    /// Each fragment is pushed to the front, so they run as Jump, then PrePlayerTurnStart, then
    /// PlayerTurnStart, ahead of anything already queued.
    /// </summary>
    public void startPlayerTurn(int playerNum)
    {
        animationFragmentHandler.EnqueueFragmentFront(new AnimationFragmentHandler.AnimationFragment(fragments.PlayerTurnStart), new int[] { playerNum });
        animationFragmentHandler.EnqueueFragmentFront(new AnimationFragmentHandler.AnimationFragment(fragments.PrePlayerTurnStart), new int[] { playerNum });
        animationFragmentHandler.EnqueueFragmentFront(new AnimationFragmentHandler.AnimationFragment(fragments.Jump), new int[] { playerNum, 1 });
        animationFragmentHandler.StartNext();
    }

    /// <summary>
    /// Moves on from currentPlayerTurn and skips players who have reached the end.
    /// </summary>
    public void startNextPlayerTurn()
    {
        startPlayerTurn(getNextPlayerTurn(currentPlayerTurn, true));
    }

    /// <summary>
    /// Holds a single pending click; a new click overwrites one that has not been read yet.
    /// </summary>
    private string lastClicked = null;
    public bool? correct = null;

    public void click(string lastClicked)
    {
        this.lastClicked = lastClicked;
    }

    /// <summary>
    /// Consumes the pending click, so a second call returns null until click is called again;
    /// peekLastClicked reads it without clearing.
    /// </summary>
    public string getLastClicked()
    {
        if (lastClicked == null)
        {
            return null;
        }
        var toReturn = lastClicked;
        lastClicked = null;
        return toReturn;
    }

    public string peekLastClicked()
    {
        return lastClicked;
    }

    /// <summary>
    /// A shortcuts value of -1 means no star here. A value of -2 makes the star depend on the pile
    /// holding at least one "sredmushroom" card. Any other value makes it usable.
    /// </summary>
    public bool starUsable(int pos)
    {
        if (BoardData.shortcuts(pos) == -1)
        {
            return false;
        }
        return (BoardData.shortcuts(pos) != -2) || cardPiles.getAbsolute("sredmushroom") > 0;
    }

    /// <summary>
    /// Like starUsable, but the -2 case also accepts the player's own red mushroom, keyed by the
    /// player number as a prefix (player 2 reads "2redmushroom").
    /// </summary>
    public bool starUsableLookFutureHelper(int pos, int playerTurn)
    {
        if (BoardData.shortcuts(pos) == -1)
        {
            return false;
        }
        return (BoardData.shortcuts(pos) != -2) || (cardPiles.getAbsolute("sredmushroom") > 0 || cardPiles.getAbsolute(playerTurn + "redmushroom") > 0);
    }

    /// <summary>
    /// Checks the current space, then each position reached by using up to numBlueMushrooms
    /// mushrooms, each moving 3 spaces. Reaching space 39 turns shine on for the rest of the walk.
    /// </summary>
    public bool starUsableLookFuture(int playerTurn)
    {
        var currentPos = playerData[playerTurn].boardPosition;
        var numBlueMushrooms = cardPiles.getAbsolute(playerTurn + "bluemushroom");
        var usingShine = playerData[playerTurn].hasShine;

        // Makes numBlueMushrooms + 1 checks. With two blue mushrooms and no shine from space 20,
        // it checks 20, 23 and 26; the three steps taken after the last check are not tested.
        for (var i = 0; i <= numBlueMushrooms; i++)
        {
            if (starUsableLookFutureHelper(currentPos, playerTurn))
            {
                return true;
            }
            for (var j = 0; j < 3; j++)
            {
                currentPos = getNextBoardPosition(currentPos, true, usingShine);
                if (currentPos == 39)
                {
                    usingShine = true;
                }
            }
        }
        return false;
    }


    /* DICE AND WIGGLE */
    private int lastRolled = 1;
    public void changeDice()
    {
        // Range with int arguments excludes the upper bound, so roll is 0–5, which picks the face
        // sprite, and lastRolled stores it as 1–6.
        int roll = UnityEngine.Random.Range(0,6);
        diceRenderer.sprite = diceSprites[roll];
        lastRolled = roll + 1;
    }

    // If forPlayer != -1, then we are using the player's nextDiceMultiplier
    // And resetting it to 1
    public int getDice(int forPlayer = -1)
    {
        if (forPlayer == -1)
        {
            return lastRolled;
        }
        if (playerData[forPlayer].nextDiceMultiplier != 1)
        {
            // Stops every coroutine on this Control, including an earlier blow-up still playing,
            // before starting a fresh one.
            StopAllCoroutines();
            StartCoroutine(blowUpDice());
        }
        int multiplier = playerData[forPlayer].nextDiceMultiplier;
        playerData[forPlayer].nextDiceMultiplier = 1;
        // Example: a roll of 4 with a multiplier of 2 returns 8, and the next call for that player
        // returns the plain roll.
        return lastRolled * multiplier;
    }

    /// <summary>
    /// Clones the multiplier text and grows and fades the clone until it is invisible. At 60 fps
    /// alpha drops about 0.134 per frame and scale grows about 0.19, so the clone lasts about 8
    /// frames before it is destroyed.
    /// </summary>
    public IEnumerator blowUpDice()
    {
        GameObject blowUp = Instantiate(diceText);
        blowUp.transform.SetParent(diceTextRot.transform);
        blowUp.transform.localPosition = new Vector3(0,-1.65f,0);
        blowUp.transform.localRotation = diceText.transform.localRotation;
        TextMesh blowUpTextMesh = blowUp.GetComponent<TextMesh>();

        float alpha = 1f;
        while (alpha > 0)
        {
            // Update the text color
            blowUpTextMesh.color = new Color(blowUpTextMesh.color.r, blowUpTextMesh.color.g, blowUpTextMesh.color.b, alpha);

            // Scale up the text
            blowUp.transform.localScale += new Vector3(0.1f,0.1f,0.1f) * deltaWithScale;

            // Decrease alpha over time
            alpha -= 0.07f * deltaWithScale;

            yield return null;  // Wait for the next frame
        }

        Destroy(blowUp.gameObject);
    }

    /// <summary>
    /// Starts true, so the first changeFlip shows sprite 1 and sets this to false; the next shows
    /// sprite 0 and sets it back to true.
    /// </summary>
    private bool lastFlipped = true;

    /* CHANGE FLIP */
    public void changeFlip()
    {
        int flip;
        if (lastFlipped)
        {
            flip = 1;
        }
        else
        {
            flip = 0;
        }
        flipRenderer.sprite = flipSprites[flip];
        lastFlipped = (flip == 0);
    }

    public bool getFlip()
    {
        return lastFlipped;
    }

    /// <summary>
    /// Shows "xN" under the dice while the current player has a multiplier other than 1. It also
    /// eases the text scale back toward 1 at about 0.19 per frame at 60 fps, undoing any
    /// enlargement made elsewhere.
    /// </summary>
    public void Update()
    {
        if (playerData[currentPlayerTurn].nextDiceMultiplier == 1)
        {
            diceTextText.text = "";
        }
        else
        {
            diceTextText.text = "x" + playerData[currentPlayerTurn].nextDiceMultiplier;
        }
        diceTextText.transform.localScale = Vector3.MoveTowards(diceTextText.transform.localScale, new Vector3(1f,1f,1f), 0.1f * deltaWithScale);
        
    }

    public bool currentlyAITurn()
    {
        return playerData[currentPlayerTurn].humanOrCPU == HumanOrCPU.CPU;
    }

    /// <summary>
    /// Returns the space one step from current. A moveStraightTo value other than -1 steps one
    /// space toward that target, ignoring direction and shine. Moving backward stops at 0 and at
    /// 39. With shine, spaces 0–10 move normally, 11 stays put and 12–39 move the other way, so
    /// forward from 15 gives 14 and from 10 gives 11. A shine position outside 0–39, such as 40,
    /// returns -1.
    /// </summary>
    public int getNextBoardPosition(int current = 0, bool forward = true, bool hasShine = false, int moveStraightTo = -1)
    {
        if (moveStraightTo != -1)
        {
            if (current > moveStraightTo)
            {
                return current - 1;
            }
            else if (current < moveStraightTo)
            {
                return current + 1;
            }
            else
            {
                return current;
            }
        }

        if (!forward)
        {
            if (current == 0)
            {
                return current;
            }
            if (current == 39)
            {
                return current;
            }
        }

        int forwardBackward;
        if (forward)
        {
            forwardBackward = 1;
        }
        else
        {
            forwardBackward = -1;
        }

        if (hasShine)
        {
            if ((current >= 0) && (current <= 10))
            {
                return current + forwardBackward;
            }
            else if (current == 11)
            {
                return current;
            }
            else if ((current >= 12) && (current <= 39))
            {
                return current - forwardBackward;
            }
        }
        else
        {
            return current + forwardBackward;
        }
        return -1;
    }

    /// <summary>
    /// Space 40 counts as the goal, at distance 0. With shine the distance is |current − 11|.
    /// Without shine it is the walk to 39 plus 28, which is 39 − 11. Example: space 30 gives 19
    /// with shine and 37 without.
    /// </summary>
    public int getDistanceToGoal(int current, bool hasShine)
    {
        if (current == 40)
        {
            return 0;
        }

        int toReturn;
        if (hasShine)
        {
            toReturn = Mathf.Abs(current - 11);
        }
        else
        {
            toReturn = Mathf.Abs(current - 39) + 28;
        }
        return toReturn;
    }

    /// <summary>
    /// Orders players who are further along first; equal distances put the higher turn number
    /// first, so at the same distance the player on turn 3 comes before the player on turn 1.
    /// </summary>
    public int Compare(PlayerData p1, PlayerData p2)
    {
        var p1Distance = getDistanceToGoal(p1.boardPosition, p1.hasShine);
        var p2Distance = getDistanceToGoal(p2.boardPosition, p2.hasShine);

        if (p1Distance < p2Distance) // p1 is closer, thus further along, so will be "less" and thus come first in the list
        {
            return -1; 
        }
        else if (p1Distance > p2Distance) // p2 is closer, thus further along, so will be "less" and thus come first in the list
        {
            return 1; 
        }
        else // p1 and p2 are the same distance
        {
            var p1TurnNum = playerNumToTurnNum(p1.playerNum);
            var p2TurnNum = playerNumToTurnNum(p2.playerNum);
            if (p1TurnNum < p2TurnNum) // p2 comes first in the list
            {
                return 1;
            }
            else if (p1TurnNum > p2TurnNum) // p1 comes first in the list
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Includes only seats still racing and returns their player numbers, leader first, using
    /// Compare above.
    /// </summary>
    public List<int> GetSortedPlayerData()
    {
        var playerDataSorted = new List<PlayerData>();
        for (var i = 0; i < 4; i++)
        {
            if (playerData[i].isPlaying && !playerData[i].reachedEnd)
            {
                playerDataSorted.Add(playerData[i]);
            }
        }
        playerDataSorted.Sort(this); // calls Compare(), which defines what makes one PlayerData "greater" than the other
        var playerNumList = new List<int>();
        foreach (PlayerData pd in playerDataSorted)
        {
            playerNumList.Add(pd.playerNum);
        }
        return playerNumList;
    }

    /// <summary>
    /// Scans from startSpace up to 39 and down to 0 for the colour, then keeps the closer match. A
    /// tie returns both, lower first: start 10 with matches at 7 and 13 gives [7, 13]. A matching
    /// startSpace returns only itself, and no match anywhere returns [-1].
    /// </summary>
    public List<int> getNearestColorSpaces(int startSpace, Colors color)
    {
        var nearestSpaces = new List<int>();
        if (BoardData.boardColors[startSpace] == color)
        {
            nearestSpaces.Add(startSpace);
            return nearestSpaces;
        }
        int nearestSpaceUp = -1;
        for (var i = startSpace; i <= 39; i++)
        {
            if (BoardData.boardColors[i] == color) 
            {
                nearestSpaceUp = i;
                break;
            }
        }
        int nearestSpaceDown = -1;
        for (var i = startSpace; i >= 0; i--)
        {
            if (BoardData.boardColors[i] == color)
            {
                nearestSpaceDown = i;
                break;
            }
        }
        if (nearestSpaceUp == -1)
        {
            nearestSpaces.Add(nearestSpaceDown);
            return nearestSpaces;
        }
        if (nearestSpaceDown == -1)
        {
            nearestSpaces.Add(nearestSpaceUp);
            return nearestSpaces;
        }
        var distToUp = getDistance(startSpace, nearestSpaceUp);
        var distToDown = getDistance(startSpace, nearestSpaceDown);

        if (distToUp < distToDown)
        {
            nearestSpaces.Add(nearestSpaceUp);
        }
        else if (distToDown < distToUp)
        {
            nearestSpaces.Add(nearestSpaceDown);
        }
        else
        {
            nearestSpaces.Add(nearestSpaceDown);
            nearestSpaces.Add(nearestSpaceUp);
        }
        return nearestSpaces;
    }

    /// <summary>
    /// Two passes: the first finds the smallest distance to any other seat still racing, the second
    /// collects every such seat at that distance, so ties give several entries and no opponents
    /// gives an empty list.
    /// </summary>
    public List<int> getNearestPlayers(int playerNum)
    {
        var minDist = 100;
        for (var i = 0; i < 4; i++)
        {
            if (i != playerNum && playerData[i].isPlaying && !playerData[i].reachedEnd && getDistance(playerData[i].boardPosition, playerData[playerNum].boardPosition) < minDist)
            {
                minDist = getDistance(playerData[i].boardPosition, playerData[playerNum].boardPosition);
            }
        }
        var nearbyPlayers = new List<int>();
        for (var i = 0; i < 4; i++)
        {
            if (i != playerNum && playerData[i].isPlaying && !playerData[i].reachedEnd && getDistance(playerData[i].boardPosition, playerData[playerNum].boardPosition) == minDist)
            {
                nearbyPlayers.Add(i);
            }
        }
        return nearbyPlayers;
    }

    /// <summary>
    /// Plain difference of space indices; it ignores the shine route, unlike getDistanceToGoal.
    /// </summary>
    public int getDistance(int place1, int place2)
    {
        return Mathf.Abs(place1 - place2);
    }

    /// <summary>
    /// Creates a black Arial UI Text under the canvas at world position (400, 200, 0) and returns
    /// it; the caller owns the new object.
    /// </summary>
    public GameObject addTextToCanvas(string text)
    {
        var textObj = new GameObject("Text");// Create GO and add necessary components
        textObj.transform.SetParent(canvas.transform);
        textObj.AddComponent<Text>().text = text;
        textObj.GetComponent<Text>().font = (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
        textObj.GetComponent<Text>().color = Color.black;
        textObj.transform.position = new Vector3(400f, 200f, 0f);
        return textObj;
    }

    /// <summary>
    /// Runs on every card pile change and shows the shop coin only while the "coin" count is above
    /// zero.
    /// </summary>
    private void UpdateShopCoin()
    {
        if (cardPiles.peekACard("coin") > 0)
        {
            shopCoinRenderer.enabled = true;
        }
        else
        {
            shopCoinRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Replaces the current scene with the one named "End"; objects not marked to survive scene
    /// loads are unloaded.
    /// </summary>
    public void LoadEndScene()
    {
        SceneManager.LoadScene("End");
    }

}
