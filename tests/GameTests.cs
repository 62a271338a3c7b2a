/*
 * Runs Program.Main on scripted command lines by swapping console input and output, then checks
 * the printed lines. Each Play call is a fresh run that ends when its input runs out, and its
 * first output line is the state before any command. Tests read the current best rather than
 * assume one.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// PlayerPrefs carry scores and lost rounds over between runs.
public class GameTests
{
    /// <summary>
    /// Press at a quarter of the screen height and release at the top.
    /// </summary>
    const string Toss = "swipe 0.25 1";

    static string[] Play(params string[] lines)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader(string.Join("\n", lines)));
        Program.Main();
        return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void StartMenuShowsTheBestScore()
    {
        Assert.Matches(@"^start menu: Current Best \d+$", Play()[0]);
    }

    [Fact]
    public void StartShowsTheGameAtZero()
    {
        Assert.Equal("game: 0", Play("start").Last());
    }

    [Fact]
    public void SwipeTossesWithForceFromItsLength()
    {
        Assert.Contains("velocity 41.67, spin 11.67", Play("start", Toss));
    }

    [Fact]
    public void UprightLandingsOnBothSidesScore()
    {
        Assert.Equal("game: 2", Play("start", Toss, "land 14", Toss, "land 346").Last());
        Assert.Equal("game: 1", Play("start", "swipe 0.25 0.3", "land 0").Last());
    }

    [Fact]
    public void TiltedLandingEndsTheRoundAndKeepsTheBestScore()
    {
        int best = int.Parse(Play()[0].Split(' ').Last());
        // One more upright landing than the current best sets a new best, and a 15-degree tilt
        // then ends the round.
        var round = Enumerable.Repeat(Toss + "\nland 0", best + 1).Prepend("start").Append(Toss + "\nland 15");
        Assert.Equal("start menu: Current Best " + (best + 1), Play(round.ToArray()).Last());
        Assert.Equal("start menu: Current Best " + (best + 1), Play("start", Toss, "land 345").Last());
    }

    [Fact]
    public void AdHintComesOnEveryFifthLostRound()
    {
        // Ten lost rounds, wherever the shared lost-round count starts, must show the hint exactly
        // twice, five rounds apart.
        var hints = Enumerable.Range(0, 10).Where(i => Play("start", Toss, "land 90").Any(l => l.StartsWith("Very Simple Ad :"))).ToList();
        Assert.Equal(2, hints.Count);
        Assert.Equal(5, hints[1] - hints[0]);
    }

    [Fact]
    public void BackReturnsToTheStartMenu()
    {
        Assert.StartsWith("start menu: Current Best", Play("start", Toss, "back").Last());
    }

    [Fact]
    public void LandingsCountOnlyOnceAfterEachToss()
    {
        // The landing before any toss and the second landing after one toss add nothing.
        Assert.Equal("game: 1", Play("start", "land 90", Toss, "land 0", "land 90").Last());
    }
}
