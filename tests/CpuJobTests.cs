/*
 * Runs whole scenes through the Play and Host harness to check CPU seats and their agents. Most
 * tests start a scene and advance it with Play.Until, Play.Frames and Play.Click. They then judge
 * the result from polled objects, agent counters and the lines collected in Play.Output. Every
 * Play.Until result is asserted true, so each awaited state must arrive within its limit. The last
 * two tests set piece positions with Cards.Place and call the reward and ranking methods directly,
 * so each expected number follows from the positions set in the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Unity.MLAgents.Actuators;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static HumanOrCPU;

public class CpuJobTests
{
    /// <summary>
    /// A fresh Mask is made for each offer, so the set holds exactly the indices enabled during one
    /// WriteDiscreteActionMask call; the branch is not recorded, so every branch lands in the one
    /// set, and disabling calls add nothing.
    /// </summary>
    class Mask : IDiscreteActionMask
    {
        public readonly HashSet<int> enabled = new HashSet<int>();

        public void SetActionEnabled(int branch, int actionIndex, bool isEnabled)
        {
            if (isEnabled) enabled.Add(actionIndex);
        }
    }

    [Fact]
    public void CpuPlayersPickAnAllowedOptionAndAnswerCardsByDifficulty()
    {
        Data data = Play.Seats(CPU, CPU);
        // One entry per seat: seat 0 at 100 must answer every card right and seat 1 at 0 must miss
        // at least one, which the asserts after the run check.
        data.difficulty = new[] { 100, 0, 50, 50 };
        Play.Start("InGame", data);
        Control control = Play.Control;
        AgentManager agents = control.agentManager;
        int requests = 0, wrong = 0;
        var options = new HashSet<string>();
        // Each offer with options: the agent's mask, and its own observations (space, coins).
        control.requestInputHandler.inputOpen.AddListener(() =>
        {
            List<string> list = control.requestInputHandler.inputOptionList;
            int p = control.currentPlayerTurn;
            // Offers without options return before counting, so requests counts only offers the
            // agent has to act on.
            if (list.Count == 0) return;
            Mask mask = new Mask();
            agents.GetAgent(p).WriteDiscreteActionMask(mask);
            float[] own = agents.GetAgent(p).getPlayerData(p);
            // Each option name gets a leading underscore to find its enum member, e.g. "dice"
            // parses as InputOptions_4p._dice, whose int value must be among the enabled indices.
            if (!mask.enabled.SetEquals(list.Select(o => (int)Enum.Parse<InputOptions_4p>("_" + o)))
                || own[1] != control.playerData[p].boardPosition || own[12] != control.cardPiles.peekACard(p + "coin")) wrong++;
            options.UnionWith(list);
            requests++;
        });

        // The check or cross of each answered card, by who answered.
        var marks = new HashSet<GameObject>();
        var answers = new List<(int player, bool right)>();
        Assert.True(Play.Until(() =>
        {
            // marks.Add comes last in the filter, so a mark that stays enabled over many frames
            // yields one answer, credited to the player whose turn it is in that frame.
            foreach (GameObject mark in Host.Objects().Where(o => o.name == "CheckOrX" && o.GetComponent<Image>().enabled && marks.Add(o)))
            {
                // Only a sprite named "check" counts as right; any other sprite is a wrong answer.
                answers.Add((control.currentPlayerTurn, mark.GetComponent<Image>().sprite.name == "check"));
            }
            // Stops once player 0 has answered at least five cards, some answer was wrong and no
            // request is open, so no counted offer is still waiting for its action when the counts
            // are compared.
            return answers.Count(a => a.player == 0) >= 5 && answers.Any(a => !a.right) && !InputAllowed.requestingInput;
        }, 60000));
        Assert.DoesNotContain((0, false), answers);
        Assert.Contains((1, false), answers);
        // Each offer went to the agent, which picked once.
        Assert.True(wrong == 0 && options.Count > 1);
        // One action per counted offer: the total of both agents' actionCount equals requests.
        Assert.Equal(requests, agents.GetAgent(0).actionCount + agents.GetAgent(1).actionCount);
    }

    [Fact]
    public void AGameOfCpusEndsAndTheEndSceneRaisesAPipePerPlace()
    {
        Play.Start("InGame", Play.Seats(CPU, CPU));
        // Waits for the End scene, which needs the whole game to finish.
        Assert.True(Play.Until(() => Host.scene == "End", 100000));
        PlayerData[] players = PassPlayerDataToEnd.playerData;
        // With two seats the places of the playing players must be exactly 1 and 2.
        Assert.Equal(new[] { 1, 2 }, players.Where(p => p.isPlaying).Select(p => p.place).OrderBy(x => x));

        // The pipes rise for six seconds: first place to 92.6, last to -38.3.
        Play.Frames(400);
        // Cast walks the transform's children, one clone per playing seat.
        Transform[] pipes = GameObject.Find("PipeSpawn").transform.Cast<Transform>().ToArray();
        Assert.Equal(2, pipes.Length);
        foreach (Transform pipe in pipes)
        {
            Assert.Equal("Pipe(Clone)", pipe.name);
            // The sprite name of the pipe's character is matched against each playing player's
            // character enum name to find that pipe's place.
            string character = pipe.Find("Character").GetComponent<Image>().sprite.name;
            float height = players.Single(p => p.isPlaying && p.character.ToString() == character).place == 1 ? 92.6f : -38.3f;
            // With two players, place 2 is the last place, so it expects -38.3; the 3 is the
            // number of decimal places compared.
            Assert.Equal(height, ((RectTransform)pipe.Find("PipeTop")).anchoredPosition.y, 3);
            Assert.Equal(height, ((RectTransform)pipe.Find("PipeBottom")).anchoredPosition.y, 3);
        }

        Play.Click("Menu");
        // One frame lets the requested load take effect at the end of the frame before the output
        // is read.
        Play.Frames(1);
        Assert.Equal("Scene: Menu", Play.Output.Last(l => l.StartsWith("Scene: ")));
    }

    [Fact]
    public void TrainingPlaysCpusRewardsEndsEpisodesAndCyclesPlayerCounts()
    {
        // No seat data is passed here, unlike the other game tests.
        Play.Start("InGame");
        // The time scale is asserted to be 100 for this run.
        Assert.Equal(100f, Time.timeScale);
        Control control = Play.Control;
        AgentManager agents = control.agentManager;
        float[] rewards = new float[4];
        int[] actions = new int[4];
        int current = 0, read = 0;
        var counts = new List<int>();
        var steps = new List<float>();
        Assert.True(Play.Until(() =>
        {
            // read marks how far Play.Output has been parsed, so each completed game's lines are
            // handled once across frames.
            for (; read < Play.Output.Count; read++)
            {
                if (!Play.Output[read].StartsWith("Completed game ")) continue;
                // Takes the "Player " lines right after the game line; the regex allows one
                // character each for player and place, so seats and places must be single digits.
                var seats = Play.Output.Skip(read + 1).TakeWhile(l => l.StartsWith("Player "))
                    .Select(l => Regex.Match(l, "^Player (.) .* place: (.), rewards: (.*)$").Groups)
                    .Select(g => (p: int.Parse(g[1].Value), place: int.Parse(g[2].Value), reward: float.Parse(g[3].Value))).ToList();
                counts.Add(seats.Count);
                // The places must be 1 up to the seat count with no gap or repeat.
                Assert.Equal(Enumerable.Range(1, seats.Count), seats.Select(s => s.place).OrderBy(x => x));
                // The placement reward, +50 for first down to -50 for last, on top of the game's.
                Assert.All(seats.Where(s => s.p != current), s => Assert.Equal(rewards[s.p] + 50f - 100f / (seats.Count - 1) * (s.place - 1), s.reward, 3));
                // Every episode ended: rewards cleared, agents off until the next game.
                Assert.All(agents.agents_4p, a => Assert.True(a.GetCumulativeReward() == 0 && !a.gameObject.activeSelf));
            }
            for (int p = 0; p < 4; p++)
            {
                PlayerAgent_4p agent = agents.GetAgent(p);
                // A frame with an action and no turn's progress reward.
                if (agent.actionCount > actions[p] && control.currentPlayerTurn == current) steps.Add(agent.GetCumulativeReward() - rewards[p]);
                // Stored every frame, so the next frame's step is measured from this total.
                rewards[p] = agent.GetCumulativeReward();
                actions[p] = agent.actionCount;
            }
            current = control.currentPlayerTurn;
            // Stops after four completed games.
            return counts.Count == 4;
        }, 40000));
        // The seat count goes 4, 3, 2 and then starts again at 4.
        Assert.Equal(new[] { 4, 3, 2, 4 }, counts);
        // Each action costs 3.
        Assert.True(steps.Count > 100);
        Assert.All(steps, r => Assert.Equal(-3f, r, 3));
    }

    [Fact]
    public void HelpersTypeWiggleShowTheMultiplierEaseAnimateAndTellVisibility()
    {
        Play.Start("InGame", Play.Seats(human, CPU));
        // Runs until the game waits for input.
        Play.UntilWaiting();
        Control control = Play.Control;
        Transform wiggle = GameObject.Find("diceWiggle").transform;
        // The offered dice wiggles.
        Assert.True(Play.Until(() => wiggle.localEulerAngles.z != 0, 200));
        Assert.True(Play.Until(() => wiggle.localEulerAngles.z == 0, 100));
        control.playerData[0].nextDiceMultiplier = 2;
        // The set multiplier of 2 must appear in the output as "diceText: x2" within three frames.
        Play.Frames(3);
        Assert.Contains("diceText: x2", Play.Output);

        // The roll: the dice hops, changes faces, blows up its "x2" and the piece counts down double.
        Play.Click("dice");
        Text guidance = GameObject.Find("Guidance").GetComponent<Text>();
        var texts = new List<string> { guidance.text };
        var faces = new HashSet<string>();
        float top = 0;
        // The comma in the loop header runs one frame after each pass, so the dice is watched for
        // 100 frames.
        for (int i = 0; i < 100; i++, Play.Frames(1))
        {
            if (guidance.text != texts.Last()) texts.Add(guidance.text);
            // A frame without a sprite adds null to the set.
            faces.Add(control.diceRenderer.sprite?.name);
            top = Math.Max(top, wiggle.position.y);
        }
        // The dice rose above 2.5, landed back at exactly 0 and showed at least three faces.
        Assert.True(top > 2.5f && wiggle.position.y == 0 && faces.Count >= 3);
        Assert.Equal(guidance.text, GameObject.Find("GuidanceShadow").GetComponent<Text>().text);
        Assert.Contains("diceText(Clone): x2", Play.Output);
        // The countdown shows twice the rolled value, from the multiplier of 2.
        Assert.Contains("countdown: " + 2 * control.getDice(), Play.Output);
        Assert.Equal("", control.diceTextText.text);
        // The guidance backs up to the shared "Mario", then types "'s turn", a letter a frame.
        Assert.Equal("Mario's turn", texts.Last());
        Assert.Equal("Mario", texts.OrderBy(t => t.Length).First());
        // Zip pairs each text with the one before it, so every change adds or removes one letter,
        // e.g. "Mario's tur" to "Mario's turn".
        Assert.All(texts.Skip(1).Zip(texts), t => Assert.Equal(1, Math.Abs(t.First.Length - t.Second.Length)));

        // The camera eases to a new goal.
        Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        float size = camera.orthographicSize;
        camera.GetComponent<CameraScaler>().extraZoomGoal = 2;
        Play.Frames(1);
        // After one frame the size is strictly between the start and double it, with 0.01 of
        // margin on each side.
        Assert.InRange(camera.orthographicSize, size + 0.01f, 2 * size - 0.01f);
        Play.Frames(10);
        // Ten frames later it equals twice the start to three decimal places, so a goal of 2
        // doubles the size.
        Assert.Equal(2 * size, camera.orthographicSize, 3);

        // Corners on screen: all, some, none.
        float halfWidth = camera.orthographicSize * 16 / 9;
        // Each probe is a 2×2 rect centred on its own position, placed 10 units in front of the
        // camera and shifted x to the side.
        RectTransform Probe(float x)
        {
            var r = (RectTransform)new GameObject("probe", typeof(RectTransform)).transform;
            r.rect = new UnityEngine.Rect(-1, -1, 2, 2);
            r.position = camera.transform.position + new Vector3(x, 0, 10);
            return r;
        }
        Assert.True(Probe(0).IsFullyVisibleFrom(camera));
        // Centred on the right edge, the probe has half its corners inside the view.
        Assert.True(Probe(halfWidth).IsVisibleFrom(camera) && !Probe(halfWidth).IsFullyVisibleFrom(camera));
        // At three half-widths out, every corner lies beyond the edge.
        Assert.False(Probe(3 * halfWidth).IsVisibleFrom(camera));
    }

    [Fact]
    public void BoardTextGrowsAndFadesAndTheCoinFlipsAndReturns()
    {
        Play.Start("InGame", Play.Seats(CPU, CPU));
        Assert.True(Play.Until(() => GameObject.Find("BoardText(Clone)") != null));
        GameObject board = GameObject.Find("BoardText(Clone)");
        TextMesh text = board.GetComponent<TextMesh>();
        var shown = new List<(float size, float alpha)>();
        // Records size and alpha each frame until the text is destroyed or 5000 frames pass.
        for (int i = 0; i < 5000 && board != null; i++, Play.Frames(1)) shown.Add((text.characterSize, text.color.a));
        // A destroyed object compares equal to null, so this is true once the text was destroyed.
        Assert.True(board == null);
        // Zip pairs each sample with the one before, so the size grew in every frame.
        Assert.True(shown.Skip(1).Zip(shown, (a, b) => a.size > b.size).All(up => up));
        // The text fades in above 0.95 and is below 0.3 at both its first and last frame.
        Assert.True(shown.Max(s => s.alpha) > 0.95f && shown.First().alpha < 0.3f && shown.Last().alpha < 0.3f);

        Flip flip = GameObject.Find("flip").GetComponent<Flip>();
        Assert.True(Play.Until(() => flip.travelState == Flip.TravelState.Free));
        var faces = new HashSet<string>();
        float scale = 0;
        for (int i = 0; i < 5000 && flip.travelState != Flip.TravelState.GotBack; i++, Play.Frames(1))
        {
            faces.Add(Play.Control.flipRenderer.sprite.name);
            scale = Math.Max(scale, flip.transform.localScale.x);
        }
        // Both faces showed, the coin grew past 8.5 in x scale, and it got back within 5000
        // frames.
        Assert.True(flip.travelState == Flip.TravelState.GotBack && scale > 8.5f && faces.Count == 2);
        // The coin must end exactly on the waypoint's position.
        Assert.Equal(GameObject.Find("flipWaypoint").transform.position, flip.transform.position);
    }

    [Fact]
    public void RewardsSignedPowerOfProgressOpponentsShareAndPlacement()
    {
        // Three CPU seats on space 0, player 0 to move; no frame runs.
        Play.Start("InGame", Play.Seats(CPU, CPU, CPU));
        Control control = Play.Control;
        AgentManager agents = control.agentManager;
        // Returns how much a player's cumulative reward changed across the given action.
        float Gain(int player, Action act)
        {
            float before = agents.GetAgent(player).GetCumulativeReward();
            act();
            return agents.GetAgent(player).GetCumulativeReward() - before;
        }

        // Nothing saved yet: no reward.
        Assert.Equal(0f, Gain(0, agents.ApplyRewardState));
        // Each save fixes the positions that the next ApplyRewardState compares with.
        agents.SaveRewardState();
        Cards.Place(0, 10);
        Cards.Place(2, 4);
        // 10 own spaces less half the opponent's 4: 8, to the power 1.2.
        Assert.Equal(MathF.Pow(8, 1.2f), Gain(0, agents.ApplyRewardState), 3);
        agents.SaveRewardState();
        Cards.Place(1, 30);
        // Player 1 gained 30 while player 0 did not move: 0 less half of 30 is -15, and the power
        // keeps the sign, giving -(15^1.2).
        Assert.Equal(-MathF.Pow(15, 1.2f), Gain(0, agents.ApplyRewardState), 3);
        // The reward goes to the player whose turn it is; space 30 with the shine is 19 from the goal.
        control.currentPlayerTurn = 2;
        agents.SaveRewardState();
        Cards.Place(2, 30);
        control.playerData[2].hasShine = true;
        Assert.Equal(MathF.Pow(63 - 19, 1.2f), Gain(2, agents.ApplyRewardState), 3);
        // Player 1 moved yet got nothing, as the rewards went only to players 0 and 2.
        Assert.Equal(0f, agents.GetAgent(1).GetCumulativeReward());

        // With three players the placement reward is 50 - 100/2 × (place - 1): place 1 gives 50,
        // place 2 gives 0, place 3 gives -50.
        int[] places = { 2, 3, 1 };
        for (int p = 0; p < 3; p++) control.playerData[p].place = places[p];
        float[] placement = { 0, -50, 50, 0 };
        // Player 3 is not playing and gets 0.
        for (int p = 0; p < 4; p++) Assert.Equal(placement[p], Gain(p, agents.GiveRewards), 3);
    }

    [Fact]
    public void RankingAroundTheCurrentPlayer()
    {
        // Four seats, turn order 0, 2, 1, 3; ranked from player 0's view.
        Play.Start("InGame", Play.Seats(human, human, human, human));
        // Runs one frame before the positions are set.
        Play.Frames(1);
        Control control = Play.Control;
        // Places all four pieces, then returns the player numbers sorted as seen from player 0.
        List<int> Ranked(params int[] spaces)
        {
            for (int p = 0; p < 4; p++) Cards.Place(p, spaces[p]);
            return control.otherPlayerDataComparer.GetSortedPlayerData(control.playerData[0]);
        }

        // Closer to the goal first.
        Assert.Equal(new List<int> { 3, 1, 0, 2 }, Ranked(10, 20, 5, 30));
        // A tie ahead of player 0: the later turn first; behind player 0: the earlier turn first.
        Assert.Equal(new List<int> { 3, 1, 0, 2 }, Ranked(10, 20, 5, 20));
        // Player 0 leads at 30, so the tie at 20 lies behind it and player 1, earlier in turn
        // order, goes before player 3.
        Assert.Equal(new List<int> { 0, 1, 3, 2 }, Ranked(30, 20, 5, 20));
        // A tie, player 3 with the shine: player 0 is nearer player 3's goal, so player 3 goes after.
        control.playerData[3].hasShine = true;
        Assert.Equal(new List<int> { 1, 3, 0, 2 }, Ranked(10, 15, 5, 15));
        // Player 0's shine measures everyone by the distance to 11; finished players drop out.
        control.playerData[0].hasShine = true;
        control.playerData[2].reachedEnd = true;
        // Player 2 has finished and is missing, leaving three entries.
        Assert.Equal(new List<int> { 0, 1, 3 }, Ranked(10, 14, 5, 20));
    }
}
