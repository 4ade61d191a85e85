using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Plays the game as a person does, through the example host's scenes: frames run and objects clicked.
static class Play
{
    public static readonly List<string> Output = new List<string>();

    // A fresh run of the program: the scene built anew and the game's statics as at start-up. A script's
    // exception fails the test.
    public static void Start(string scene, Data data = null, int seed = 1)
    {
        Host.Reset();
        Output.Clear();
        Host.Output = Output.Add;
        Host.Error = message => throw new Xunit.Sdk.XunitException(message);
        UnityEngine.Random.InitState(seed);
        DataContainer.data = data;
        InputAllowed.requestingInput = InputAllowed.extendingCard = InputAllowed.CPUTurn = false;
        Scenes.Register();
        Host.LoadScene(scene);
    }

    // The menu's save for these seats (the first ones listed play), as the menu writes it.
    public static Data Seats(params HumanOrCPU[] seats)
    {
        Data data = new Data();
        data.numberOfPlayers = seats.Length;
        for (int i = 0; i < 4; i++)
        {
            data.isPlaying[i] = i < seats.Length ? 0 : 1;
            data.humanOrCPU[i] = i < seats.Length ? (int)seats[i] : 1;
        }
        return data;
    }

    public static Control Control { get { return UnityEngine.Object.FindObjectOfType<Control>(); } }

    public static bool Until(Func<bool> done, int frames = 30000)
    {
        for (int i = 0; i < frames && !done(); i++) Host.Frame();
        return done();
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Host.Frame();
    }

    // Runs frames until the game waits for a person, as the example host decides it.
    public static void UntilWaiting(int frames = 30000)
    {
        Program.Waiting waiting = new Program.Waiting();
        Assert.True(Until(waiting.ForPerson, frames), "the game never waited for a person");
    }

    public static void Click(string line)
    {
        Assert.True(Program.Act(line), line + " is not on screen");
    }
}

// The game's own card moves, as MoveCard makes them, without the flight.
static class Cards
{
    public static void Move(string from, string to, int count = 1)
    {
        CardPiles piles = Play.Control.cardPiles;
        for (int i = 0; i < count; i++)
        {
            piles.getACard(from);
            piles.removeAbsolute(from);
            piles.addAbsolute(to);
            piles.addACard(to);
        }
    }

    // Puts a player's piece on a space, as a finished move leaves it.
    public static void Place(int player, int space)
    {
        Control control = Play.Control;
        control.spaceOccupancy[control.playerData[player].boardPosition].Remove(player);
        control.spaceOccupancy[space].Add(player);
        control.playerData[player].boardPosition = space;
        control.piecePositions[player].transform.position = control.waypoints[space].position;
    }
}
