using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs of a turn: the roll and the move, the board spaces, the colour cards. Two humans unless said.
public class TurnJobTests
{
    static readonly string[] colors = { "blue", "green", "orange", "pink", "yellow" };

    static Control Game(int seed, int players = 2)
    {
        Play.Start("InGame", Play.Seats(Enumerable.Repeat(HumanOrCPU.human, players).ToArray()), seed);
        Play.UntilWaiting();
        return Play.Control;
    }

    // Draws (a draw puts the top card at the bottom) until each deck shows a card that passes.
    static void Tops(Control c, System.Func<string, bool> wanted)
    {
        foreach (string color in colors)
        {
            for (int i = 0; i < 18 && !wanted(color + c.cardPiles.peekACard(color)); i++) c.cardPiles.getACard(color);
            Assert.True(wanted(color + c.cardPiles.peekACard(color)), "no such card in the " + color + " deck");
        }
    }

    static void QuestionsOnTop(Control c)
    {
        Tops(c, card => BoardData.getMultipleChoice(card).Length > 0);
    }

    static CardOption[] Options()
    {
        return Object.FindObjectOfType<ColorCard>().cardOptions;
    }

    static string TextOf(CardOption option)
    {
        return option.GetComponentInChildren<Text>().text;
    }

    static Image Mark(CardOption option)
    {
        return option.transform.Find("CheckOrX").GetComponent<Image>();
    }

    [Fact]
    public void DiceRollTimesTheMultiplierMovesThePieceWithACountdown()
    {
        Control control = Game(10);
        QuestionsOnTop(control);
        // A red mushroom used before the roll leaves a multiplier of 2.
        control.playerData[0].nextDiceMultiplier = 2;
        int from = Play.Output.Count;

        Play.Click("dice");
        Play.UntilWaiting();
        int roll = control.getDice();
        Assert.Equal("dice" + (roll - 1), control.diceRenderer.sprite.name);
        Assert.Equal(2 * roll, control.playerData[0].boardPosition);
        Assert.Equal(new[] { 0 }, control.spaceOccupancy[2 * roll]);
        Assert.Equal(1, control.playerData[0].nextDiceMultiplier);
        // The countdown shows the steps left, one step at a time.
        IEnumerable<string> countdown = Enumerable.Range(1, 2 * roll).Reverse().Select(n => "countdown: " + n);
        Assert.Equal(countdown, Play.Output.Skip(from).Where(line => line.StartsWith("countdown")));
        Assert.Equal("Mario, answer the question", GameObject.Find("Guidance").GetComponent<Text>().text);
    }

    [Fact]
    public void ShineAt39TurnsThePathBackAndElevenWithTheShineIsTheGoal()
    {
        // Seed 13 rolls a 4.
        Control control = Game(13, 3);
        QuestionsOnTop(control);
        Cards.Place(0, 37);
        Play.Click("dice");
        Play.UntilWaiting();
        Assert.Equal(4, control.getDice());
        // 38, 39 (the shine), then back: 38, 37.
        Assert.True(control.playerData[0].hasShine);
        Assert.Equal(37, control.playerData[0].boardPosition);

        control = Game(13, 3);
        Cards.Place(0, 13);
        control.playerData[0].hasShine = true;
        Play.Click("dice");
        Play.UntilWaiting();
        // 12, then 11 with the shine: the goal, whatever steps are left; no card is drawn.
        Assert.True(control.playerData[0].reachedEnd);
        Assert.Equal(1, control.playerData[0].place);
        Assert.Equal(40, control.playerData[0].boardPosition);
        Assert.Equal(new[] { 0 }, control.spaceOccupancy[40]);
        Assert.Empty(control.spaceOccupancy[11]);
        Assert.Null(Object.FindObjectOfType<ColorCard>());
        // The next player in turn order (player 2) plays on.
        Assert.Equal(2, control.currentPlayerTurn);
        Assert.Equal("Luigi, roll the dice", GameObject.Find("Guidance").GetComponent<Text>().text);
    }

    // Player 0 rolls (a 6 with seed 3), answers the colour card wrong and meets the event of this space.
    static Control LandOn(int space, int coins = 0, int seed = 3)
    {
        Control control = Game(seed);
        QuestionsOnTop(control);
        Cards.Move("coin", "0coin", coins);
        Play.Click("dice");
        Play.UntilWaiting();
        Cards.Place(0, space);
        Play.Click(TextOf(Options()[1]));
        Play.UntilWaiting();
        Assert.Contains("BoardText(Clone): " + BoardData.boardStrings[space], Play.Output);
        return control;
    }

    [Fact]
    public void BoardSpacesPayMoveFlipAndOfferChoices()
    {
        // 34: gain 3 coins.
        Assert.Equal(3, LandOn(34).cardPiles.getPlayerCoins(0));
        // 8: lose 1 coin, back to the bank.
        Control control = LandOn(8, 2);
        Assert.Equal(1, control.cardPiles.getPlayerCoins(0));
        Assert.Equal(59, control.cardPiles.getAbsolute("coin"));
        // 10: a coin flip, heads (seed 2) gains 1 and tails (seed 1) loses 1.
        foreach (int seed in new[] { 2, 1 })
        {
            control = LandOn(10, 2, seed);
            Assert.Equal(seed == 2, control.getFlip());
            Assert.Equal(seed == 2 ? 3 : 1, control.cardPiles.getPlayerCoins(0));
        }
        // 3: go forward 1; 19: the shortcut back to 12.
        Assert.Equal(4, LandOn(3).playerData[0].boardPosition);
        Assert.Equal(12, LandOn(19).playerData[0].boardPosition);

        // 13: a choice of 4 coins or a blue mushroom.
        control = LandOn(13);
        Assert.Equal("Mario, choose which one to claim", GameObject.Find("Guidance").GetComponent<Text>().text);
        Assert.Equal("Blue Mushroom", GameObject.Find("MushOption").GetComponentInChildren<Text>().text);
        Play.Click("4 Coins");
        Play.UntilWaiting();
        Assert.Equal(4, control.cardPiles.getPlayerCoins(0));
        Assert.Equal(0, control.cardPiles.getAbsolute("0bluemushroom"));
    }

    [Fact]
    public void ColourCardFromTheSpacesDeckPaysARightAnswer()
    {
        Control control = Game(1);
        QuestionsOnTop(control);
        Dictionary<string, int> tops = colors.ToDictionary(color => color, color => control.cardPiles.peekACard(color));
        Play.Click("dice");
        Play.UntilWaiting();
        string color = BoardData.boardColors[control.playerData[0].boardPosition].ToString();
        int number = tops[color];
        Assert.Equal(color + number, Object.FindObjectOfType<ColorCard>().GetComponent<SpriteRenderer>().sprite.name);

        // The card's own answers, the right one first, then one from another card, in shuffled rows.
        CardOption[] options = Options();
        string[] own = BoardData.getMultipleChoice(color + number);
        Assert.Equal(own, options.Take(own.Length).Select(TextOf));
        Assert.Equal(own.Length + 1, options.Length);
        Assert.DoesNotContain(TextOf(options[own.Length]), own);
        float[] rows = options.Select(o => o.transform.localPosition.y).ToArray();
        Assert.Equal(rows.Length, rows.Distinct().Count());
        Assert.NotEqual(rows.OrderByDescending(y => y), rows);

        Play.Click(own[0]);
        Assert.True(Play.Until(() => Mark(options[0]).enabled));
        Assert.Equal("check", Mark(options[0]).sprite.name);
        Assert.False(Mark(options[1]).enabled);
        Play.UntilWaiting();
        Assert.Null(Object.FindObjectOfType<ColorCard>());
        Assert.True(BoardData.getCardReward(color, number) > 0);
        Assert.Equal(BoardData.getCardReward(color, number), control.cardPiles.getPlayerCoins(0));
    }

    [Fact]
    public void WrongAnswerShowsTheCrossAndPaysNothingActionCardsMove()
    {
        Control control = Game(3);
        QuestionsOnTop(control);
        Play.Click("dice");
        Play.UntilWaiting();
        CardOption wrong = Options()[2];
        Play.Click(TextOf(wrong));
        Assert.True(Play.Until(() => Mark(wrong).enabled));
        Assert.Equal("x", Mark(wrong).sprite.name);

        // Player 1's turn: every deck shows a "move forward 2 spaces" card.
        Play.UntilWaiting();
        Assert.Equal(0, control.cardPiles.getPlayerCoins(0));
        Assert.Equal(1, control.currentPlayerTurn);
        string[] forward2 = { "blue10", "green9", "orange1", "pink4", "yellow8" };
        Tops(control, forward2.Contains);
        Play.Click("dice");
        Assert.True(Play.Until(() => Object.FindObjectOfType<ColorCard>() != null));
        int landed = control.playerData[1].boardPosition;
        Assert.Empty(Options());
        // The card is read, then the piece moves on before the space's event.
        Assert.True(Play.Until(() => GameObject.Find("BoardText(Clone)") != null));
        Assert.Equal(landed + 2, control.playerData[1].boardPosition);
    }

    [Fact]
    public void CardPilesCountDownCycleColourDecksAndRaiseAbsoluteEvents()
    {
        Play.Start("InGame", Play.Seats(HumanOrCPU.human, HumanOrCPU.human));
        Play.Frames(1);
        CardPiles piles = Play.Control.cardPiles;
        // A draw returns the count before it; an empty or unknown pile gives 0.
        Assert.Equal(new[] { 4, 3, 2, 1, 0, 0 }, Enumerable.Range(0, 6).Select(_ => piles.getACard("sstar")));
        Assert.Equal(0, piles.peekACard("sstar"));
        piles.addACard("sstar");
        Assert.Equal(1, piles.peekACard("sstar"));
        Assert.Equal(0, piles.getACard("nothing"));

        // A colour deck deals each of its cards once, then the same order again.
        int[] first = Enumerable.Range(0, 18).Select(_ => piles.getACard("pink")).ToArray();
        Assert.Equal(Enumerable.Range(0, 18), first.OrderBy(n => n));
        Assert.Equal(first, Enumerable.Range(0, 18).Select(_ => piles.getACard("pink")));

        // Absolute counts are kept apart from the piles; the first card of a pile has its own event.
        var fromZero = new List<string>();
        int changed = 0, notFromZero = 0;
        piles.fromZeroToOneNewCard.AddListener(fromZero.Add);
        piles.changedAbsoluteCards.AddListener(() => changed++);
        piles.changedAbsoluteCardsNoFromZero.AddListener(() => notFromZero++);
        piles.addAbsolute("1star");
        Assert.Equal(new[] { "1star" }, fromZero);
        Assert.Equal(0, notFromZero);
        piles.addAbsolute("1star");
        piles.removeAbsolute("sstar");
        Assert.Single(fromZero);
        Assert.Equal(3, changed);
        Assert.Equal(2, notFromZero);
        Assert.Equal(2, piles.getAbsolute("1star"));
        Assert.Equal(3, piles.getAbsolute("sstar"));
        Assert.Equal(0, piles.peekACard("1star"));
    }
}
