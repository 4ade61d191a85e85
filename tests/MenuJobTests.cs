using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs of the menu: seats, the save, Start, and the Instructions and Credits screens.
public class MenuJobTests : IDisposable
{
    static readonly string SavePath = Path.Combine(Application.persistentDataPath, "save.data");
    static readonly string Defaults = JsonUtility.ToJson(new Data());

    // Each test starts without a save (and leaves none behind).
    public MenuJobTests()
    {
        File.Delete(SavePath);
    }

    public void Dispose()
    {
        File.Delete(SavePath);
    }

    // A person's line, then the texts it must settle on screen.
    static void Step(string line, params string[] shown)
    {
        Play.Output.Clear();
        Play.Click(line);
        Play.Frames(2);
        foreach (string s in shown)
        {
            Assert.Contains(s, Play.Output);
        }
    }

    [Fact]
    public void SeatsToggleCycleCharactersSwitchCPUAndSetDifficulty()
    {
        // Defaults: seats 1-3 in (Mario human, Luigi CPU, Peach CPU), seat 4 out.
        Play.Start("Menu");
        Play.Frames(2);
        Assert.Contains("Seat4PlayingText: +", Play.Output);
        Assert.Null(GameObject.Find("Seat4Character"));
        Assert.Null(GameObject.Find("Seat1Slider"));

        // Peach is taken, so Luigi goes on to Toad; seat 4's own Toad is then taken: first free is Luigi.
        Step("Seat2Character", "Seat2CharacterText: P2: Toad");
        Step("Seat4Playing", "Seat4PlayingText: -", "Seat4CharacterText: P4: Luigi");
        // Seat 1 out: the players after it are numbered anew.
        Step("Seat1Playing", "Seat1PlayingText: +", "Seat2CharacterText: P1: Toad", "Seat3CharacterText: P2: Peach", "Seat4CharacterText: P3: Luigi");

        // A human has no difficulty on screen.
        Step("Seat2HumanOrCPU", "Seat2HumanOrCPUText: human");
        Assert.Null(GameObject.Find("Seat2Slider"));
        Step("Seat2HumanOrCPU", "Seat2HumanOrCPUText: CPU");

        Step("Seat2Slider = 85", "Seat2Percent: 85%", "Seat2Level: hard");
        Step("Seat2Band", "Seat2Percent: 100%", "Seat2Level: insane");
        Step("Seat2Band", "Seat2Percent: 0%", "Seat2Level: easy");
        Assert.Equal(0f, GameObject.Find("Seat2Slider").GetComponent<Slider>().value);
    }

    [Fact]
    public void ChoicesAreSavedOnStartAndReadBackWhenTheMenuOpens()
    {
        Play.Start("Menu");
        Play.Frames(2);
        Play.Click("Seat1Playing");
        Play.Click("Seat4Playing");
        Play.Click("Seat2HumanOrCPU");
        Play.Click("Seat3Slider = 70");
        Play.Click("Start");
        Play.Frames(1);

        // Seat 1 left: saved as Mario, CPU, 50.
        Data saved = JsonUtility.FromJson<Data>(File.ReadAllText(SavePath));
        Assert.Equal(new[] { 1, 0, 0, 0 }, saved.isPlaying);
        Assert.Equal(new[] { 0, 1, 2, 3 }, saved.characterChoices);
        Assert.Equal(new[] { 1, 0, 1, 1 }, saved.humanOrCPU);
        Assert.Equal(new[] { 50, 50, 70, 50 }, saved.difficulty);
        Assert.Equal(3, saved.numberOfPlayers);

        // Opened again (the menu's data gone): the choices are back on screen.
        Play.Start("Menu");
        Play.Frames(2);
        Assert.Contains("Seat1PlayingText: +", Play.Output);
        Assert.Contains("Seat2CharacterText: P1: Luigi", Play.Output);
        Assert.Contains("Seat2HumanOrCPUText: human", Play.Output);
        Assert.Contains("Seat3Percent: 70%", Play.Output);
        Assert.Contains("Seat4CharacterText: P3: Toad", Play.Output);
    }

    [Fact]
    public void MissingOrBrokenSaveFallsBackToDefaultsAndIsWrittenAnew()
    {
        // Missing, not JSON, and JSON of nothing.
        foreach (string content in new[] { null, "not json", "null" })
        {
            if (content != null)
            {
                File.WriteAllText(SavePath, content);
            }
            Play.Start("Menu");
            Play.Frames(2);
            Assert.Equal(Defaults, File.ReadAllText(SavePath));
            Assert.Contains("Seat1HumanOrCPUText: human", Play.Output);
            Assert.Contains("Seat3CharacterText: P3: Peach", Play.Output);
            Assert.Contains("Seat4PlayingText: +", Play.Output);
        }
    }

    [Fact]
    public void StartNeedsTwoSeatsThenLoadsInGameWithThem()
    {
        Play.Start("Menu");
        Play.Frames(2);
        Play.Click("Seat2Playing");
        Play.Click("Seat3Playing");
        // One seat: nothing happens, nothing saved.
        Play.Click("Start");
        Play.Frames(2);
        Assert.Equal("Menu", Host.scene);
        Assert.DoesNotContain("Scene: InGame", Play.Output);
        Assert.Equal(Defaults, File.ReadAllText(SavePath));

        Play.Click("Seat4Playing");
        Play.Click("Seat4Slider = 30");
        Play.Click("Start");
        Play.Frames(1);
        Assert.Contains("Scene: InGame", Play.Output);
        Assert.Equal(new[] { 0, 1, 1, 0 }, DataContainer.data.isPlaying);
        Assert.Equal(new[] { 0, 0, 0, 3 }, DataContainer.data.characterChoices);
        Assert.Equal(2, DataContainer.data.numberOfPlayers);

        Play.Frames(2);
        PlayerData[] players = Play.Control.playerData;
        Assert.True(players[0].isPlaying && players[0].character == CharacterChoices.Mario && players[0].humanOrCPU == HumanOrCPU.human);
        Assert.True(players[1].isPlaying && players[1].character == CharacterChoices.Toad && players[1].humanOrCPU == HumanOrCPU.CPU);
        Assert.Equal(30, players[1].difficulty);
        Assert.False(players[2].isPlaying || players[3].isPlaying);
    }

    [Fact]
    public void InstructionsAndCreditsOpenAndAClickAnywhereGoesBack()
    {
        Play.Start("Menu");
        Play.Frames(2);
        Play.Click("Instructions");
        Play.Frames(1);
        Assert.Contains("Scene: Instructions", Play.Output);
        // It stays until a click.
        Play.Frames(3);
        Assert.Equal("Instructions", Host.scene);
        Play.Click("Back");
        Play.Frames(1);
        Assert.Equal("Menu", Host.scene);

        Play.Click("Credits");
        Play.Frames(1);
        Assert.Contains("Scene: Credits", Play.Output);
        Play.Click("Title");
        Play.Frames(1);
        Assert.Equal("Menu", Host.scene);
        Assert.Equal("Scene: Menu", Play.Output[^1]);
    }
}
