using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 9, 10 and 11: the shop, the power-ups and the choices, played by clicks.
public class ShopJobTests
{
    static Control C => Play.Control;

    static string Guidance() => GameObject.Find("Guidance").GetComponent<Text>().text;

    static string[] Options() => C.requestInputHandler.inputOptionList.ToArray();

    static int[] Spaces(params int[] players) => players.Select(p => C.playerData[p].boardPosition).ToArray();

    // The cards shown on the piles (they count a card once it has landed).
    static int[] Counts(params string[] piles) => piles.Select(C.cardPiles.peekACard).ToArray();

    // Human seats, player 0 first; the scripts have started and the intro is under way.
    static void Begin(int seats, int seed = 1)
    {
        Play.Start("InGame", Play.Seats(Enumerable.Repeat(HumanOrCPU.human, seats).ToArray()), seed);
        Play.Frames(1);
    }

    static void Click(string line)
    {
        Play.Click(line);
        Play.UntilWaiting();
    }

    // Seed 4 rolls a 1 first: player 0 steps onto the space, draws the given colour card (else the next
    // question, answered wrong), and the space's event runs to the next prompt.
    static void Land(int space, int card = -1)
    {
        Cards.Place(0, space - 1);
        string color = BoardData.boardColors[space].ToString();
        while (card == -1 ? BoardData.getMultipleChoice(color + C.cardPiles.peekACard(color)).Length == 0 : C.cardPiles.peekACard(color) != card)
        {
            C.cardPiles.getACard(color);
        }
        Click("dice");
        if (C.requestInputHandler.globalInputType == Input.ColorCardOption)
        {
            Click(Object.FindObjectOfType<ColorCard>().cardOptions[1].GetComponentInChildren<Text>().text);
        }
    }

    [Fact]
    public void TheOwnCoinOpensTheShopAPurchasePaysTheBankAndReturnClosesIt()
    {
        Begin(2);
        Cards.Move("coin", "0coin", 6);
        Play.UntilWaiting();
        Click("0coin");
        Assert.Equal("Mario, choose what to buy (6 coins left)", Guidance());
        // The blooper (7) is too dear.
        Assert.Equal(new[] { "sbluemushroom", "sredmushroom", "sstar", "sfireflower", "sreturn" }, Options());

        Click("sbluemushroom");
        // The card in the hand, the price in the bank.
        Assert.Equal(new[] { 1, 1, 3, 59 }, Counts("0bluemushroom", "0coin", "sbluemushroom", "coin"));
        Assert.Equal("Mario, exit the shop (1 coin left)", Guidance());
        Assert.Equal(new[] { "sreturn" }, Options());

        Click("sreturn");
        Assert.True(C.areAllShopCardsAtShop());
        Assert.False(C.shopReturnArrow.enabled);
        Assert.Equal("Mario, use powerups, then roll the dice", Guidance());
        Assert.Equal(new[] { "0bluemushroom", "0coin", "dice" }, Options().OrderBy(o => o));
    }

    [Fact]
    public void TheShopRefusesOthersCoinsDearCardsAndCpusThatCannotBuy()
    {
        Begin(2);
        Cards.Move("coin", "0coin", 2);
        Cards.Move("coin", "1coin", 2);
        Play.UntilWaiting();
        // Player 1's coin does not open player 0's shop.
        Click("1coin");
        Assert.Equal(Input.TurnStart, C.requestInputHandler.globalInputType);
        Click("0coin");
        Assert.Equal(Input.ShopStart, C.requestInputHandler.globalInputType);
        Click("sredmushroom");
        Assert.Equal(new[] { 0, 4, 2 }, Counts("0redmushroom", "sredmushroom", "0coin"));

        // A CPU may enter only when it can pay the cheapest card, and not straight after leaving.
        Play.Start("InGame", Play.Seats(HumanOrCPU.CPU, HumanOrCPU.human));
        Play.Frames(1);
        bool Enters() => C.requestInputHandler.AllowedToEnterShop(0);
        Cards.Move("coin", "0coin");
        Assert.False(Enters());
        Cards.Move("coin", "0coin");
        Assert.True(Enters());
        C.wasJustInShop = true;
        Assert.False(Enters());
        C.wasJustInShop = false;
        Cards.Move("sstar", "1star", 4);
        Assert.False(Enters());
    }

    [Fact]
    public void ARedMushroomFromTheHandDoublesTheNextRoll()
    {
        Begin(2, 4);
        Cards.Move("sredmushroom", "0redmushroom");
        Play.UntilWaiting();
        Cards.Place(0, 20);
        Play.Click("0redmushroom");
        // The card slides out of the hand before its click is sent.
        Assert.True(InputAllowed.extendingCard);
        Assert.Null(C.peekLastClicked());
        Play.UntilWaiting();
        Assert.Equal(2, C.playerData[0].nextDiceMultiplier);
        Assert.Equal(new[] { 0, 4 }, Counts("0redmushroom", "sredmushroom"));

        // Seed 4 rolls a 1: two spaces.
        Play.Click("dice");
        Assert.True(Play.Until(() => C.playerData[0].boardPosition != 20 && !C.playerData[0].isMoving));
        Assert.Equal(22, C.playerData[0].boardPosition);
        Assert.Equal(1, C.playerData[0].nextDiceMultiplier);
    }

    [Fact]
    public void TheStarTakesTheShortcutOfItsSpace()
    {
        Begin(2);
        Cards.Move("sstar", "0star", 4);
        Play.UntilWaiting();
        // No shortcut on space 0: the star stays in the hand.
        Click("0star");
        Assert.Equal(new[] { 4 }, Counts("0star"));

        Cards.Place(0, 3);
        Click("0star");
        Assert.Equal(15, C.playerData[0].boardPosition);
        Assert.Equal(new[] { 3, 1 }, Counts("0star", "sstar"));

        // Space 7 offers two arrows: 4 and 9.
        Cards.Place(0, 7);
        Click("0star");
        Assert.Equal("Mario, choose which shortcut to take", Guidance());
        Assert.Equal(new[] { "BoardArrow2", "BoardArrow1" }, Options());
        Click("BoardArrow2");
        Assert.Equal(9, C.playerData[0].boardPosition);

        // Space 16 gives a red mushroom from the shop instead of a move.
        Cards.Place(0, 16);
        Click("0star");
        Assert.Equal(16, C.playerData[0].boardPosition);
        Assert.Equal(new[] { 1, 3 }, Counts("0redmushroom", "sredmushroom"));
    }

    [Fact]
    public void BlueMushroomMovesThreeAndTheFireflowerKnocksBackEveryoneItMeets()
    {
        Begin(3);
        Cards.Move("sfireflower", "0fireflower", 2);
        Cards.Move("sbluemushroom", "0bluemushroom");
        Play.UntilWaiting();
        Cards.Place(0, 20);
        Cards.Place(1, 21);
        Cards.Place(2, 23);
        Click("0fireflower");
        Assert.True(C.playerData[0].hasFireflowerPower);
        // A second flower is not offered while the power lasts.
        Assert.DoesNotContain("0fireflower", Options());

        Click("0bluemushroom");
        Assert.Equal(new[] { 23, 12, 14 }, Spaces(0, 1, 2));
    }

    [Fact]
    public void TheBlooperAsksWhichOpponentAndSendsThemBackNine()
    {
        Begin(3);
        Cards.Move("sblooper", "0blooper");
        Play.UntilWaiting();
        Cards.Place(1, 15);
        Cards.Place(2, 20);
        Click("0blooper");
        Assert.Equal("Mario, choose who to knock back 9 spaces", Guidance());
        Assert.Equal(new[] { "2piece_position", "1piece_position" }, Options());
        // Not oneself.
        Click("0piece");
        Assert.Equal(Input.ChoosePlayerForBlooper, C.requestInputHandler.globalInputType);
        Click("1piece");
        Assert.Equal(new[] { 0, 6, 20 }, Spaces(0, 1, 2));
        Assert.Equal(new[] { 0, 4 }, Counts("0blooper", "sblooper"));
    }

    [Fact]
    public void OpponentsAndSpacesAreChosenOnlyAmongTheRightOnes()
    {
        // Pink card 7 on space 14: the nearest yellow spaces, 12 and 16, as arrows.
        Begin(3, 4);
        Play.UntilWaiting();
        Cards.Place(1, 30);
        Cards.Place(2, 25);
        Land(14, 7);
        Assert.Equal("Mario, choose which space to move to", Guidance());
        Click("BoardArrow2");
        // Space 16: who goes back 4.
        Assert.Equal("Mario, choose who should go back 4 spaces", Guidance());
        Click("2piece");
        Assert.Equal(new[] { 16, 30, 21 }, Spaces(0, 1, 2));

        // Yellow card 15: swap with a chosen opponent.
        Begin(3, 4);
        Play.UntilWaiting();
        Cards.Place(1, 33);
        Land(7, 15);
        Assert.Equal("Mario, choose who to swap places with", Guidance());
        Click("1piece");
        Assert.Equal(new[] { 33, 7 }, Spaces(0, 1));

        // Space 7 with two opponents equally near: a choice between them only.
        Begin(4, 4);
        Play.UntilWaiting();
        Cards.Place(1, 5);
        Cards.Place(2, 9);
        Cards.Place(3, 10);
        Land(7);
        Assert.Equal("Mario, choose which nearest player to swap places with", Guidance());
        Assert.Equal(new[] { "1piece_position", "2piece_position" }, Options().OrderBy(o => o));
        Click("3piece");
        Click("2piece");
        Assert.Equal(new[] { 9, 5, 7, 10 }, Spaces(0, 1, 2, 3));
    }

    [Fact]
    public void CoinsAndPowerupsAreChosenAmongThoseOnOffer()
    {
        // Space 26: a coin from one of the opponents that have any.
        Begin(3, 4);
        Cards.Move("coin", "1coin", 2);
        Cards.Move("coin", "2coin", 2);
        Play.UntilWaiting();
        Land(26);
        Assert.Equal("Mario, choose who's coin to steal", Guidance());
        Assert.Equal(new[] { "1coin", "2coin" }, Options().OrderBy(o => o));
        Click("2coin");
        Assert.Equal(new[] { 1, 2, 1 }, Counts("0coin", "1coin", "2coin"));

        // Space 30: any opponent's power-up; an empty pile is no answer.
        Begin(2, 4);
        Cards.Move("sstar", "1star");
        Cards.Move("sredmushroom", "1redmushroom");
        Play.UntilWaiting();
        Land(30);
        Assert.Equal("Mario, choose which powerup to steal", Guidance());
        Assert.Equal(new[] { "1redmushroom", "1star" }, Options().OrderBy(o => o));
        Click("1blooper");
        Assert.Equal("Mario, choose which powerup to steal", Guidance());
        Click("1star");
        Assert.Equal(new[] { 1, 0, 1 }, Counts("0star", "1star", "1redmushroom"));

        // Space 27: one of one's own power-ups, and not from an empty pile.
        Begin(2, 4);
        Cards.Move("sredmushroom", "0redmushroom");
        Cards.Move("sbluemushroom", "0bluemushroom");
        Play.UntilWaiting();
        Land(27);
        Assert.Equal("Mario, use one of your powerups", Guidance());
        Click("0blooper");
        Assert.Equal("Mario, use one of your powerups", Guidance());
        Click("0redmushroom");
        Assert.Equal(new[] { 0, 1 }, Counts("0redmushroom", "0bluemushroom"));

        // Space 13: 4 coins or a blue mushroom.
        Begin(2, 4);
        Play.UntilWaiting();
        Land(13);
        Assert.Equal("Mario, choose which one to claim", Guidance());
        Assert.Equal(new[] { "MushOption", "CoinOption" }, Options());
        Click("CoinOption");
        Assert.Equal(new[] { 4, 0 }, Counts("0coin", "0bluemushroom"));
    }

    [Fact]
    public void GuidanceAndPileRulesFollowCoinsStockAndHand()
    {
        Begin(2);
        Play.UntilWaiting();
        CardPiles piles = C.cardPiles;
        string Turn() => C.requestInputHandler.GetTurnStartGuidance(0);
        string Shop() => C.requestInputHandler.GetShopStartGuidance(0);
        Assert.Equal(", roll the dice", Turn());
        Assert.Equal(2, piles.getLowestPriceItem());
        // A star is cheap but of no use away from shortcuts.
        Cards.Move("coin", "0coin", 2);
        Assert.True(piles.handHasOnlyCoin(0));
        Assert.Equal(", buy powerups, then roll the dice", Turn());
        Assert.Equal(", choose what to buy (2 coins left)", Shop());
        Cards.Move("coin", "0coin");
        Assert.Equal(", buy and use powerups, then roll the dice", Turn());

        // No stars or red mushrooms in the shop: the held mushroom can be used, then bought back.
        Cards.Move("sstar", "1star", 4);
        Cards.Move("sredmushroom", "1redmushroom", 3);
        Cards.Move("sredmushroom", "0redmushroom");
        Assert.Equal(5, piles.getLowestPriceItem());
        Assert.False(piles.handHasOnlyCoin(0));
        Assert.True(piles.hasUsablePowerup(0));
        Assert.Equal(", use and buy powerups, then roll the dice", Turn());
        Cards.Move("0coin", "coin", 2);
        Assert.Equal(", use powerups, then roll the dice", Turn());
        Assert.Equal(", exit the shop (1 coin left)", Shop());
        Cards.Move("0coin", "coin");
        Assert.Equal(", exit the shop (0 coins left)", Shop());

        // A star is usable on a shortcut only; a fire flower not while its power lasts.
        Cards.Move("0redmushroom", "1redmushroom");
        Cards.Move("1star", "0star");
        Assert.False(piles.hasUsablePowerup(0));
        Cards.Place(0, 3);
        Assert.True(piles.hasUsablePowerup(0));
        Cards.Move("0star", "1star");
        Cards.Move("sfireflower", "0fireflower");
        C.playerData[0].hasFireflowerPower = true;
        Assert.False(piles.hasUsablePowerup(0));

        foreach (string s in BoardData.shopCards)
        {
            Cards.Move(s, "1" + s.Substring(1), piles.getAbsolute(s));
        }
        Assert.Equal(-1, piles.getLowestPriceItem());
        Assert.Equal(", exit the shop (shop empty)", Shop());

        // Only hand power-ups slide out when clicked.
        Assert.All(new[] { "0redmushroom", "1bluemushroom", "2star", "3fireflower", "1blooper" }, n => Assert.True(StackableCards.IsExtendablePowerup(n)));
        Assert.All(new[] { "0coin", "sstar", "sreturn", "dice", "star", "" }, n => Assert.False(StackableCards.IsExtendablePowerup(n)));
    }
}
