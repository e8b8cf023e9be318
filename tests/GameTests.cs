/*
 * Runs the built program as a child process, feeds it a script of commands on standard input, and
 * checks the state lines it prints. Play writes all the commands and closes input so the program's
 * read loop ends. It returns the output split into lines, where index 0 is the starting state and
 * index k is the state after the k-th command. Each test starts a fresh process, so saved progress
 * and the in-process network start empty.
 */
using System;
using System.Diagnostics;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Two commands, so in a test that starts with them, the state after the first level command is
    /// at index 3.
    /// </summary>
    static readonly string[] ToLevel1 = { "click UnJugador", "click Level1" };
    /// <summary>
    /// Four commands: hold W for 25 frames, let go for 40, hold W for 30 more, then wait 60 frames.
    /// </summary>
    static readonly string[] ClimbToThrone = { "frames 25 W", "frames 40", "frames 30 W", "frames 60" };

    static string[] Play(string arguments, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", "Example.dll " + arguments)
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        using var game = Process.Start(start);
        // Standard error is read asynchronously and discarded, so the child cannot block on a full
        // error pipe while its output is read to the end.
        game.BeginErrorReadLine();
        game.StandardInput.Write(string.Join("\n", commands));
        game.StandardInput.Close();
        return game.StandardOutput.ReadToEnd().Split('\n');
    }

    [Fact]
    public void MenuOpensLevelOneOnly()
    {
        // At index 1, Level1 was clicked while LevelSelect was hidden, so nothing happened. At
        // index 3, Level2 is locked, so the select panel stays open.
        var s = Play("", "click Level1", "click UnJugador", "click Level2", "click ExitLevelSelect", "click UnJugador", "click Level1");
        Assert.Equal("scene MainMenu | shown: UnJugador Multijugador | Level 1 GameCompleted 0", s[1]);
        Assert.Contains("LevelSelect ExitLevelSelect Level1 Level2(locked) Level3(locked) Level4(locked) Level5(locked) |", s[3]);
        Assert.Contains("shown: UnJugador Multijugador |", s[4]);
        Assert.StartsWith("scene Level1 | player (0.00, 0.50) facing 1 |", s[6]);
    }

    [Fact]
    public void ClimbingEveryLevelToTheThroneCompletesTheGame()
    {
        string[] next = [.. ClimbToThrone, "click SiguienteNivel"];
        // Indices 3 to 9 follow the seven moves, and 10 follows the first SiguienteNivel. Indices
        // 15, 20 and 25 follow each repeat of next, 29 follows the last climb, and 30 follows the
        // return to the menu.
        var s = Play("", [.. ToLevel1, "frames 5 RightArrow", "frames 10 LeftArrow", "frames 25 W", "frames 2", "frames 40",
            "frames 30 W", "frames 60", "click SiguienteNivel", .. next, .. next, .. next, .. ClimbToThrone, "click ReturnToMenu"]);
        Assert.Contains("player (0.72, 0.50) facing 1 | camera 0.00", s[3]);
        Assert.Contains("player (-0.70, 0.50) facing -1 | landMark (0.00, 5.00) |", s[5]);
        Assert.Contains("facing -1 Jumping | camera", s[6]);
        Assert.Contains("player (0.00, 4.00) facing -1 Jumping Grabing | camera 3.30", s[7]);
        Assert.Contains("player (0.00, 61.50) facing -1 Jumping Drinking |", s[9]);
        Assert.Contains("shown: WinPanel SiguienteNivel ReturnToMenu | Level 2 GameCompleted 0", s[9]);
        Assert.StartsWith("scene Level2 |", s[10]);
        Assert.EndsWith("Level 5 GameCompleted 0", s[25]);
        Assert.EndsWith("Level 6 GameCompleted 1", s[29]);
        Assert.Equal("scene MainMenu | shown: UnJugador Multijugador Medalla | Level 6 GameCompleted 1", s[30]);
    }

    [Fact]
    public void ChargeStopsAt600AndAimsSideways()
    {
        var s = Play("", [.. ToLevel1, "frames 40 W", "frames 5 W RightArrow", "frames 20"]);
        Assert.Contains("| landMark (0.00, 6.00) |", s[3]);
        Assert.Contains("| landMark (2.00, 6.00) |", s[4]);
        Assert.Contains("player (1.60, 4.48) facing 1 Jumping |", s[5]);
    }

    [Fact]
    public void LeavingAHoldGivesGravityBack()
    {
        var s = Play("", [.. ToLevel1, "frames 25 W", "frames 40", "frames 10 RightArrow", "frames 60"]);
        Assert.Contains("player (0.00, 4.00) facing 1 Jumping Grabing |", s[4]);
        Assert.Contains("player (9.21, 0.50) facing 1 |", s[6]);
    }

    [Fact]
    public void RedHoldSwitchesOffAndDropsThePlayer()
    {
        var s = Play("", [.. ToLevel1, "frames 16 LeftArrow", "frames 10", "frames 25 W", "frames 40", "frames 110", "frames 100"]);
        Assert.Contains("player (-3.00, 4.00) facing -1 Jumping Grabing | camera 3.30 | red hold on", s[6]);
        Assert.Contains("player (-3.00, 0.50) facing -1 | camera 3.30 | red hold off", s[7]);
        Assert.Contains("red hold on", s[8]);
    }

    [Fact]
    public void WalkingOffTheSideLosesAndRetryStartsAgain()
    {
        // After 70 frames walking right, index 3 shows the retry panel, and index 4 shows Retry
        // rebuilding Level1 with the player back at the start.
        var s = Play("", [.. ToLevel1, "frames 70 RightArrow", "click Retry"]);
        Assert.Contains("shown: RetryPanel Retry ReturnToMenu |", s[3]);
        Assert.StartsWith("scene Level1 | player (0.00, 0.50) facing 1 | camera 0.00 | red hold on | shown: |", s[4]);
    }

    [Fact]
    public void MlapiArgumentsStartTheLobbyAsServerHostOrClient()
    {
        Assert.StartsWith("scene Multijugador | shown: SearchPanel Search | net server 0 | clients []", Play("-mlapi server")[0]);
        Assert.Contains("net host 0 | clients [0]", Play("-mlapi host", "click Multijugador")[1]);
        Assert.Contains("net client 1 | clients [1]", Play("-mlapi client", "server", "click Multijugador")[2]);
    }

    [Fact]
    public void SearchCancelAndSearchAgain()
    {
        // Index 5 must equal index 3, because searching, cancelling and searching again must leave
        // the same state.
        var s = Play("", "server", "click Multijugador", "click Search", "click Cancel", "click Search");
        Assert.Contains("shown: SearchingPanel Cancel | net client 1 | clients [1] | searching [1]", s[3]);
        Assert.Contains("shown: SearchPanel Search | net client 1 | clients [1] | searching []", s[4]);
        Assert.Equal(s[3], s[5]);
    }

    [Fact]
    public void TwoSearchingPlayersGetAMatch()
    {
        // The expected line at index 6 lists three clients: the lobby's own as 1, then each join
        // as 2 and 3.
        var s = Play("", "server", "click Multijugador", "join", "join", "click Search", "frames 1");
        Assert.Contains("scene Multijugador | shown: SearchingPanel Cancel", s[5]);
        Assert.StartsWith("scene jkgj | shown: | net client 1 | clients [1,2,3] | searching [3] | registered scenes [jkgj] |", s[6]);
    }
}
