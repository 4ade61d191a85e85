using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs of a game in play, started as the menu starts it: the seats of the save, then InGame.
public class GameJobTests
{
    [Fact]
    public void SetUpSeatsPlayersInTurnOrderPlaysTheIntroAndPromptsTheFirstPlayer()
    {
        Play.Start("InGame", Play.Seats(HumanOrCPU.human, HumanOrCPU.CPU, HumanOrCPU.CPU));
        Control control = Play.Control;
        // Seats 0, 1, 2 take turns 0, 2, 1.
        Assert.Equal(new[] { HumanOrCPU.human, HumanOrCPU.CPU, HumanOrCPU.CPU }, new[] { 0, 2, 1 }.Select(p => control.playerData[p].humanOrCPU));
        Assert.Equal(CharacterChoices.Luigi, control.playerData[2].character);
        Assert.False(control.playerData[3].isPlaying);
        Play.Frames(2);
        Assert.Null(GameObject.Find("3piece_position"));
        Assert.Null(GameObject.Find("Hand3"));
        Assert.True(control.agentManager.GetAgent(0) == null && control.agentManager.GetAgent(3) == null);
        Assert.True(control.agentManager.GetAgent(1) != null && control.agentManager.GetAgent(2) != null);
        // The piles are off while the decks, the coins and the shop shuffle in.
        Assert.Null(GameObject.Find("blue"));

        Play.UntilWaiting();
        Assert.NotNull(GameObject.Find("blue"));
        Assert.Contains("shuffle:   x1", Play.Output);
        Assert.Equal(new[] { 0, 1, 2 }, control.spaceOccupancy[0].OrderBy(p => p));
        Assert.All(new[] { 0, 1, 2 }, p => Assert.Equal(0, control.playerData[p].boardPosition));
        Assert.Equal("Mario, roll the dice", GameObject.Find("Guidance").GetComponent<Text>().text);
        Assert.Equal(new[] { "dice" }, control.requestInputHandler.inputOptionList);

        // Training plays the intro too, before the first CPU turn asks its agent.
        Play.Start("InGame");
        Play.Frames(2);
        Assert.Null(GameObject.Find("blue"));
        Assert.True(Play.Until(() => InputAllowed.requestingInput));
        Assert.NotNull(GameObject.Find("blue"));
        Assert.All(Play.Control.playerData, p => Assert.Equal(0, p.boardPosition));
    }
}
