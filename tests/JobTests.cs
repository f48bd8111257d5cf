/*
 * Drives the game only through Example.Start and Example.Do, the same commands a user types, and
 * checks what is printed to the console or found in the scene. Each xUnit test gets a new
 * instance, whose constructor resets the shared static state, redirects the console and starts
 * again at the main menu. Play then clears the captured text, so each assertion sees only the
 * output of its own commands. Some tests also read engine objects or PlayerPrefs directly after
 * playing.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs of shared/jobs.md, played through the start's typed commands from an empty PlayerPrefs file.
public class JobTests
{
    readonly StringWriter output = new();

    public JobTests()
    {
        // File.Delete does not throw when the file is missing, so each test starts with no saved
        // progress.
        File.Delete("PlayerPrefs.txt");
        Engine.Axes.Clear();
        Engine.HasQuit = false;
        // The console is redirected before Start so that the menu's output is also captured,
        // although the first Play call clears it.
        Console.SetOut(output);
        Example.Start();
    }

    // What the commands print: screens, sounds and shown objects.
    string Play(params string[] commands)
    {
        // Clearing the builder also drops the menu printed by Start.
        output.GetStringBuilder().Clear();
        foreach (var command in commands)
        {
            Example.Do(command);
        }
        return output.ToString();
    }

    [Fact]
    public void MainMenuOffersWhatProgressAllows()
    {
        var menu = Play("run 1");
        Assert.Contains("label: The Game", menu);
        // With no progress saved, the menu offers neither Continue nor any level button.
        Assert.DoesNotContain("Continue", menu);
        Assert.DoesNotContain("Level 1", menu);
        Assert.Contains("box: Level 001 Introduction", Play("click New Game"));
        Assert.Equal(1, PlayerPrefs.GetInt("Level Completed"));
        PlayerPrefs.SetInt("Level Completed", 3);
        Assert.Contains("button: Level 3", Play("click Main Menu"));
        Assert.Contains("box: Level 003 Introduction", Play("click Continue"));
        Assert.Contains("box: Level 002 Introduction", Play("click Main Menu", "click Level 2"));
        // Exit Game must set Engine.HasQuit, which is what ends the read loop in Main.
        Play("click Main Menu", "click Exit Game");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void IntroductionHoldsTheLevelFrozen()
    {
        Play("click New Game");
        var intro = Play("run 50", "show Enemy");
        Assert.Contains("label Timer RGBA(1.000, 1.000, 1.000, 1.000): 30.0", intro);
        Assert.Contains("textarea StartScreenScore RGBA(0.000, 0.000, 0.000, 1.000): Collect the three stars", intro);
        // The enemy was built at x = 0, but it already stands on the first patrol point and stays
        // there while the introduction shows.
        Assert.Contains("Enemy at (-2.00, 0.50, 4.00)", intro);
        Assert.Contains("label: The Game", Play("click Main Menu"));
    }

    [Fact]
    public void TimerCountsDownWarnsAndFailsTheLevelAtZero()
    {
        // The two frames run by "click Start Level" also pass time, so 51 frames have run when
        // 29.0 is expected.
        Assert.Contains("label Timer RGBA(1.000, 1.000, 1.000, 1.000): 29.0", Play("click New Game", "click Start Level", "run 49"));
        // The timer has turned red (RGBA 1, 0, 0) by the time 4.8 seconds remain.
        Assert.Contains("label Timer RGBA(1.000, 0.000, 0.000, 1.000): 4.8", Play("run 1210"));
        var failed = Play("run 300");
        Assert.Contains("label Timer RGBA(1.000, 0.000, 0.000, 1.000): 0.0", failed);
        Assert.Contains("box: Level 001 Failed", failed);
        Assert.Contains("Your time elapsed!", failed);
        Assert.Contains("Stars collected: 0 of 3", failed);
        Assert.Contains("box: Level 001 Introduction", Play("click Try Again"));
    }

    [Fact]
    public void StarsCountAndLightTheGoalOnceAllAreIn()
    {
        var early = Play("click New Game", "click Start Level", "put Player 8 0.5 0", "run 1", "show Goal");
        Assert.DoesNotContain("sound", early);
        Assert.Contains("colour RGBA(0.500, 0.500, 0.500, 1.000)", early);
        // Moving the ball onto Star1 at x = 2 collects it within one frame. The star sound plays,
        // the count shows 1/3 and the star is gone.
        var first = Play("put Player 2 0.5 0", "run 1", "show Star1");
        Assert.Contains("sound: star", first);
        Assert.Contains(": 1/3", first);
        Assert.Contains("Star1 is gone", first);
        var all = Play("put Player 4 0.5 0", "run 1", "put Player 6 0.5 0", "run 1", "show Goal");
        Assert.Contains(": 3/3", all);
        Assert.Contains("colour RGBA(0.000, 1.000, 0.000, 1.000)", all);
    }

    [Fact]
    public void GoalWithAllStarsWinsAndNextLevelSavesProgress()
    {
        // The axis set to 1 rolls the ball along +x through the stars at x = 2, 4 and 6 into the
        // goal at x = 8.
        var won = Play("click New Game", "click Start Level", "axis Horizontal 1", "run 100", "run 50");
        Assert.Contains("sound: goal", won);
        Assert.Contains("box: Level 001 Completed", won);
        Assert.Contains("Stars collected: 3 of 3", won);
        Assert.EndsWith("Remaining time: 28.8\nlabel WinScreenScore RGBA(0.000, 0.000, 0.000, 1.000): Score: 28819\n"
            + "label WinScreenScore RGBA(0.000, 0.000, 0.000, 1.000): Overal Best Score: 28819\n", won);
        Assert.Contains("box: Level 002 Introduction", Play("click Next Level"));
        Assert.Equal(2, PlayerPrefs.GetInt("Level Completed"));
        Assert.Equal(28819, PlayerPrefs.GetInt("Level 1 score"));
    }

    [Fact]
    public void AxesPushTheBallUntilItsSpeedPassesTwenty()
    {
        Play("click New Game", "click Start Level", "axis Horizontal -1", "axis Vertical -1", "run 50");
        var ball = Engine.Find("Player").GetComponent<Rigidbody>();
        // After 50 frames on both axes, the speed is 10 to three decimal places, pointing towards
        // -x and -z.
        Assert.Equal(10, ball.velocity.magnitude, 3);
        Assert.True(ball.velocity.x < 0 && ball.velocity.z < 0);
        Play("run 150");
        Assert.InRange(ball.velocity.magnitude, 20, 20.2);
    }

    [Fact]
    public void EnemyOrFallKillsTheBallAndPutsItBack()
    {
        // (-2, 0.5, 4) is the enemy's first patrol point, where it still stands one frame into the
        // level.
        var hit = Play("click New Game", "click Start Level", "put Player -2 0.5 4", "run 1", "show Player", "show DeathParticles");
        Assert.Contains("sound: death", hit);
        Assert.Contains("Player at (0.00, 0.50, 0.00)", hit);
        Assert.Contains("DeathParticles at (-2.00, 0.50, 4.00)", hit);
        // A ball at y = -1.5 survives while one at y = -2.5 dies, so the fall limit lies between
        // those two heights.
        Assert.DoesNotContain("sound", Play("put Player 3 -1.5 -3", "run 1"));
        var fall = Play("put Player 3 -2.5 -3", "run 1", "show Player");
        Assert.Contains("sound: death", fall);
        Assert.Contains("Player at (0.00, 0.50, 0.00)", fall);
    }

    [Fact]
    public void EnemyPatrolsFromPointToPointAndBack()
    {
        Assert.Contains("Enemy at (-2.00, 0.50, 4.00)", Play("click New Game", "show Enemy"));
        Play("click Start Level", "run 99");
        var enemy = Engine.Find("Enemy").transform;
        // With moveSpeed 2 and the points 4 apart, the enemy reaches x = 2 in the first window and
        // returns to x = -2 in the next.
        Assert.Equal(2, enemy.position.x, 1);
        Play("run 100");
        Assert.Equal(-2, enemy.position.x, 1);
    }

    [Fact]
    public void StarsSpinAboutYOnlyWhileTheLevelRuns()
    {
        // While the introduction holds the level frozen, a star does not turn at all.
        Assert.Contains("turned (0.00, 0.00, 0.00)", Play("click New Game", "run 50", "show Star1"));
        Assert.Contains("turned (0.00, 90.00, 0.00)", Play("click Start Level", "run 49", "show Star1"));
    }

    [Fact]
    public void DeathParticlesGoAfterTheirLifetime()
    {
        Assert.Contains("DeathParticles at", Play("click New Game", "click Start Level", "put Player 0 -3 0", "run 45", "show DeathParticles"));
        // The copy is still there 45 frames after the fall and gone 10 frames later, so its
        // lifetime of 1 ends between those points.
        Assert.Contains("DeathParticles is gone", Play("run 10", "show DeathParticles"));
    }

    // Rules of the saved scores and the level number (GameManager).
    [Fact]
    public void BestScoreStaysUnderItsOwnLevelAndALowerOneDoesNotReplaceIt()
    {
        Play("click New Game", "click Start Level", "axis Horizontal 1", "run 100", "click Next Level");
        Assert.Equal(0, PlayerPrefs.GetInt("Level 2 score"));
        // The axis is set to 0 first, so the ball waits 100 frames before rolling. That costs
        // exactly 2000 points against the earlier run, and the stored best score of 28819 stays.
        var slower = Play("axis Horizontal 0", "click Main Menu", "click Level 1", "click Start Level", "run 100", "axis Horizontal 1", "run 100");
        Assert.Contains("Score: 26819", slower);
        Assert.Contains("Overal Best Score: 28819", slower);
        Play("click Next Level");
        Assert.Equal(28819, PlayerPrefs.GetInt("Level 1 score"));
    }

    [Fact]
    public void AReplayedLevelKeepsItsNumberAndOnlyTheLastHasNoNextLevel()
    {
        PlayerPrefs.SetInt("Level Completed", 3);
        // Starting from Level Completed = 3, a replay of level 1 still offers Next Level and leads
        // to level 002. It does not lower the saved progress.
        var first = Play("click Level 1", "click Start Level", "axis Horizontal 1", "run 100");
        Assert.Contains("button: Next Level", first);
        Assert.DoesNotContain("Congratulations", first);
        Assert.Contains("box: Level 002 Introduction", Play("click Next Level"));
        Assert.Equal(3, PlayerPrefs.GetInt("Level Completed"));
        // The Horizontal axis of 1 from the replay above is still set, so the ball reaches the
        // goal of level 3 without a new axis command.
        var last = Play("click Main Menu", "click Level 3", "click Start Level", "run 100");
        Assert.DoesNotContain("Next Level", last);
        Assert.Contains("Congratulations! You have beated the last level.", last);
    }
}
