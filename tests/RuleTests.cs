/*
 * Checks the game's rule methods directly, on components that no scene has set up: Control's turn
 * order, board moves, ranking and nearest spaces, BoardData's cards, prices and shortcuts,
 * MenuControl's difficulty bands and character choice, and Binds. Bare makes each component, Game
 * builds a Control with seated players on top of it, and At places a player on a space. Since no
 * Awake runs, each test sets by hand every field the method under test reads.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Rules that need no running scene: bare components on inactive objects (their Awake never runs).
public class RuleTests
{
    /// <summary>
    /// xUnit makes a new instance for every test, so each test starts from Host.Reset's state.
    /// </summary>
    public RuleTests()
    {
        Host.Reset();
    }

    /// <summary>
    /// The object must be made inactive before AddComponent; on an active object Unity runs Awake
    /// as the component is added.
    /// </summary>
    static T Bare<T>() where T : Component
    {
        var go = new GameObject("bare");
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    // A bare Control with every seat playing, all on space 0.
    static Control Game(int players)
    {
        var c = Bare<Control>();
        c.numOfPlayersPlaying = players;
        for (int i = 0; i < 4; i++)
        {
            // Only seats below players play, so Game(2) leaves seats 2 and 3 out; every seat is a
            // human Mario at difficulty 50.
            c.playerData[i] = new PlayerData(i, i < players, CharacterChoices.Mario, HumanOrCPU.human, 50);
        }
        return c;
    }

    /// <summary>
    /// shine defaults to false, so At also clears a shine set earlier.
    /// </summary>
    static void At(Control c, int player, int space, bool shine = false)
    {
        c.playerData[player].boardPosition = space;
        c.playerData[player].hasShine = shine;
    }

    [Fact]
    public void TurnOrderFollowsPlayerCountSkipsFinishedAndMapsTurnNumbers()
    {
        // Expected turn order for 2, 3 and 4 players; the later rules also read these lists.
        int[][] orders = { new[] { 0, 1 }, new[] { 0, 2, 1 }, new[] { 0, 2, 1, 3 } };
        foreach (var order in orders)
        {
            for (int t = 0; t < order.Length; t++)
            {
                // Each player's successor is the next entry, wrapping at the end: with 3 players,
                // 1 is followed by 0.
                Assert.Equal(order[(t + 1) % order.Length], Control.nextPlayerTurn(order[t], order.Length));
            }
        }
        // Player counts of 1 or 5, and player 3 when only three play, give -1.
        Assert.Equal(-1, Control.nextPlayerTurn(0, 1));
        Assert.Equal(-1, Control.nextPlayerTurn(0, 5));
        Assert.Equal(-1, Control.nextPlayerTurn(3, 3));

        var c = Game(4);
        c.playerData[2].reachedEnd = true;
        // With false a finished player still gets the turn after 0; with true it is skipped, and
        // with 1 also finished the turn goes on to 3.
        Assert.Equal(2, c.getNextPlayerTurn(0, false));
        Assert.Equal(1, c.getNextPlayerTurn(0, true));
        c.playerData[1].reachedEnd = true;
        Assert.Equal(3, c.getNextPlayerTurn(0, true));

        for (int t = 0; t < 4; t++)
        {
            Assert.Equal(orders[2][t], c.turnNumToPlayerNum(t));
            Assert.Equal(t, c.playerNumToTurnNum(orders[2][t]));
        }
        // With three playing, the order is 0,2,1, so player 1 is turn 2.
        c.numOfPlayersPlaying = 3;
        Assert.Equal(2, c.playerNumToTurnNum(1));
        Assert.Equal(1, c.turnNumToPlayerNum(2));
    }

    [Fact]
    public void BoardMovementAndDistanceToGoal()
    {
        var c = Game(2);
        Assert.Equal(6, c.getNextBoardPosition(5));
        Assert.Equal(4, c.getNextBoardPosition(5, false));
        Assert.Equal(0, c.getNextBoardPosition(0, false));
        Assert.Equal(39, c.getNextBoardPosition(39, false));
        // Shine: 0..10 run toward 11, 12..39 run back toward 11, 11 holds.
        Assert.Equal(11, c.getNextBoardPosition(10, true, true));
        Assert.Equal(11, c.getNextBoardPosition(11, true, true));
        Assert.Equal(11, c.getNextBoardPosition(12, true, true));
        Assert.Equal(38, c.getNextBoardPosition(39, true, true));
        Assert.Equal(21, c.getNextBoardPosition(20, false, true));
        // Straight moves ignore direction and shine.
        Assert.Equal(21, c.getNextBoardPosition(20, false, true, 25));
        Assert.Equal(19, c.getNextBoardPosition(20, true, false, 3));
        Assert.Equal(20, c.getNextBoardPosition(20, true, false, 20));

        Assert.Equal(0, c.getDistanceToGoal(40, false));
        Assert.Equal(37, c.getDistanceToGoal(30, false));
        Assert.Equal(67, c.getDistanceToGoal(0, false));
        // With the shine the distance is counted to space 11: 20 gives 9 and 5 gives 6.
        Assert.Equal(9, c.getDistanceToGoal(20, true));
        Assert.Equal(6, c.getDistanceToGoal(5, true));
    }

    [Fact]
    public void RankingPutsCloserFirstAndTiesToLaterTurn()
    {
        var c = Game(4);
        At(c, 0, 20);
        At(c, 1, 15, true);
        At(c, 2, 20);
        At(c, 3, 30);
        // Turn order is 0,2,1,3: player 2 comes after player 0, so wins their tie.
        Assert.Equal(new List<int> { 1, 3, 2, 0 }, c.GetSortedPlayerData());
        // A finished player is left out of the ranking altogether.
        c.playerData[3].reachedEnd = true;
        Assert.Equal(new List<int> { 1, 2, 0 }, c.GetSortedPlayerData());
    }

    [Fact]
    public void NearestColorSpacesAndNearestOpponents()
    {
        var c = Game(4);
        // A player's own space counts when it has the colour.
        Assert.Equal(new List<int> { 0 }, c.getNearestColorSpaces(0, Colors.yellow));
        Assert.Equal(new List<int> { 14 }, c.getNearestColorSpaces(13, Colors.pink));
        Assert.Equal(new List<int> { 8 }, c.getNearestColorSpaces(7, Colors.orange));
        // Spaces equally near are all returned: 10 and 12 are both one step from 11.
        Assert.Equal(new List<int> { 10, 12 }, c.getNearestColorSpaces(11, Colors.yellow));

        At(c, 0, 10);
        At(c, 1, 13);
        At(c, 2, 7);
        At(c, 3, 11);
        // Player 0 is on 10: player 3 on 11 would be nearest, but finished it is skipped, leaving
        // 1 and 2, both three spaces off.
        c.playerData[3].reachedEnd = true;
        Assert.Equal(new List<int> { 1, 2 }, c.getNearestPlayers(0));
        c.playerData[3].reachedEnd = false;
        // A seat that is out is skipped too, even on space 7, as near as player 2.
        c.playerData[3].isPlaying = false;
        At(c, 3, 7);
        Assert.Equal(new List<int> { 1, 2 }, c.getNearestPlayers(0));
        c.playerData[3].isPlaying = true;
        At(c, 3, 11);
        Assert.Equal(new List<int> { 3 }, c.getNearestPlayers(0));
    }

    [Fact]
    public void CardOptionsAddOneForeignAnswerExceptTwoChoiceAndActionCards()
    {
        // A fixed seed makes the drawn foreign answers repeat from run to run.
        Random.InitState(7);
        // blue9 shares answers with four other cards, so a drawn duplicate is likely.
        string[] own = BoardData.getMultipleChoice("blue9");
        for (int i = 0; i < 100; i++)
        {
            string[] options = BoardData.getCardOptions("blue", 9);
            Assert.Equal(own.Length + 1, options.Length);
            Assert.Equal(own, options[..own.Length]);
            Assert.DoesNotContain(options[own.Length], own);
            Assert.NotNull(options[own.Length]);
        }
        // These two cards get no foreign answer, and blue 1 has no options at all, so its result
        // is empty.
        Assert.Equal(BoardData.getMultipleChoice("green12"), BoardData.getCardOptions("green", 12));
        Assert.Equal(BoardData.getMultipleChoice("orange10"), BoardData.getCardOptions("orange", 10));
        Assert.Empty(BoardData.getCardOptions("blue", 1));
    }

    [Fact]
    public void CardNamesPricesAndShortcuts()
    {
        for (int i = 0; i < BoardData.cardStringInt.Length; i++)
        {
            Assert.Equal(i, BoardData.getCardByString(BoardData.getCardByInt(i)));
        }
        Assert.Equal(4, BoardData.getCardByString("sstar"));
        Assert.Equal(-1, BoardData.getCardByString("nothing"));

        var prices = new Dictionary<string, int> { ["sredmushroom"] = 3, ["sbluemushroom"] = 5, ["sfireflower"] = 6, ["sstar"] = 2, ["sblooper"] = 7 };
        // sreturn is not among shopCards, or the price lookup would throw; on its own its price is
        // -1.
        foreach (string card in BoardData.shopCards)
        {
            Assert.Equal(prices[card], BoardData.getPrice(card));
        }
        Assert.Equal(-1, BoardData.getPrice("sreturn"));

        // Positive results are target spaces (3 leads to 15, as the star does in ShopJobTests);
        // the negative ones match what that test plays: -3 on space 7 with two arrows, -2 on 16
        // with a red mushroom, -1 on 0 with no shortcut.
        Assert.Equal(15, BoardData.shortcuts(3));
        Assert.Equal(-3, BoardData.shortcuts(7));
        Assert.Equal(-2, BoardData.shortcuts(16));
        Assert.Equal(29, BoardData.shortcuts(39));
        Assert.Equal(-1, BoardData.shortcuts(0));
    }

    [Fact]
    public void DifficultyBandsAndNextBand()
    {
        // 0–49 is easy, 50–79 medium, 80–99 hard and 100 insane; the next band wraps from 100 back
        // to 0, as Band does in MenuJobTests.
        var bands = new (int diff, string name, int next)[]
        {
            (0, "easy", 50), (30, "easy", 50), (49, "easy", 50), (50, "medium", 80), (79, "medium", 80),
            (80, "hard", 100), (99, "hard", 100), (100, "insane", 0),
        };
        foreach (var b in bands)
        {
            Assert.Equal(b.name, MenuControl.GetDifficultyString(b.diff));
            Assert.Equal(b.next, MenuControl.GetNextDifficulty(b.diff));
        }
    }

    [Fact]
    public void NextAvailableCharacterSkipsTakenOnes()
    {
        // Mario, Peach and Toad belong to playing seats; Luigi's seat is out, so Luigi is free
        // again.
        var m = Bare<MenuControl>();
        m.playerData = new[]
        {
            new SelectAPlayerData(IsPlaying.yes, CharacterChoices.Mario, HumanOrCPU.human, 50),
            new SelectAPlayerData(IsPlaying.no, CharacterChoices.Luigi, HumanOrCPU.human, 50),
            new SelectAPlayerData(IsPlaying.yes, CharacterChoices.Peach, HumanOrCPU.human, 50),
            new SelectAPlayerData(IsPlaying.yes, CharacterChoices.Toad, HumanOrCPU.human, 50),
        };
        // Free: Luigi and Scat.
        Assert.Equal(CharacterChoices.Luigi, m.getNextAvailableCharacter(CharacterChoices.Mario, false));
        Assert.Equal(CharacterChoices.Scat, m.getNextAvailableCharacter(CharacterChoices.Luigi, false));
        // With false the search starts past the given character and wraps, so from Scat it reaches
        // Luigi.
        Assert.Equal(CharacterChoices.Luigi, m.getNextAvailableCharacter(CharacterChoices.Scat, false));
        Assert.Equal(CharacterChoices.Scat, m.getNextAvailableCharacter(CharacterChoices.Scat, true));
        Assert.Equal(CharacterChoices.Luigi, m.getNextAvailableCharacter(CharacterChoices.Toad, true));
    }

    [Fact]
    public void BindsOrderWithinABindAndReleaseStoppedPlayers()
    {
        var b = new Binds();
        b.AddBind(new List<int> { 2, 0, 3 });
        // Within one bind the player listed first compares as -1: 2 before 0, and 0 before 3.
        Assert.Equal(-1, b.Compare(2, 0));
        Assert.Equal(1, b.Compare(3, 0));
        // Players outside a shared bind, or the same player twice, compare as 0.
        Assert.Equal(0, b.Compare(1, 2));
        Assert.Equal(0, b.Compare(2, 2));

        b.AddBind(new List<int> { 3, 1 });
        // EnforceBind reads isMoving from this Control; player 3 alone is left not moving.
        b.control = Game(4);
        b.control.playerData[0].isMoving = true;
        b.control.playerData[2].isMoving = true;
        b.control.playerData[1].isMoving = true;
        var occupants = new List<int> { 0, 2 };
        b.EnforceBind(occupants);
        // The occupants [0,2] are put in bind order, [2,0].
        Assert.Equal(new List<int> { 2, 0 }, occupants);
        // Player 3 stopped: released, and the bind left with one player is dropped.
        Assert.Equal(0, b.Compare(3, 2));
        Assert.Single(b.bindList);
    }
}
