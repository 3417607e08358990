/*
 * Each test starts the built example as a separate dotnet process, feeds it a script of commands
 * and checks what it prints. Play joins the command arrays into one input and closes standard
 * input, which ends the example's read loop. It then keeps only the lines starting with "page ",
 * so status[k] is the line after the k-th command and status[0] is the start's. Runs within one
 * test share that test's temporary folder, so a later run sees what an earlier one saved.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the built example as a player does: its commands on standard input, in a fresh working
/// directory so that the save starts empty, and its status lines read back.
/// </summary>
public class PlayTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so each test gets a new empty folder,
    /// and only the Play calls within one test share a save.
    /// </summary>
    private string save = Directory.CreateTempSubdirectory().FullName;

    // From the main menu to the start of set 0, through the tutorial's three tips.
    private static string[] SetZero = { "click play", "frames 80", "click levels[0]", "frames 80", "click nextTip", "frames 80", "click nextTip", "frames 80", "click nextTip", "frames 40" };

    /// <summary>
    /// Taps some frames after each bounce, the first bounce coming about 80 frames after the start.
    /// </summary>
    private static string[] Taps(int taps)
    {
        // Taps(2) gives frames 100, tap, frames 110, tap, frames 110: five commands, so five
        // status lines.
        return new[] { "frames 100" }.Concat(Enumerable.Repeat(new[] { "tap", "frames 110" }, taps).SelectMany(pair => pair)).ToArray();
    }

    /// <summary>
    /// The output, and the status line after each command (the first one is the start's).
    /// </summary>
    private (string output, string[] status) Play(params string[][] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Example.dll"))
        {
            WorkingDirectory = save,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        using Process example = Process.Start(start);
        example.StandardInput.Write(string.Join("\n", commands.SelectMany(part => part)));
        example.StandardInput.Close();
        string output = example.StandardOutput.ReadToEnd();
        example.WaitForExit();
        // Scene.Call and Click print a script's exception instead of stopping, so this check is
        // what turns such an exception into a failed test.
        Assert.DoesNotContain("Exception", output);
        return (output, output.Split('\n').Where(line => line.StartsWith("page ")).ToArray());
    }

    [Fact]
    public void The_start_shows_the_main_menu()
    {
        // With no commands, the only status line is the start's, taken after the scene's first
        // frame.
        Assert.EndsWith("shown: play logo actions[0] actions[1] actions[2] actions[3]=soundon", Play().status[0]);
    }

    [Fact]
    public void Rate_opens_the_rate_link()
    {
        Assert.Contains("open market://details?id=YOUR_APP_ID", Play(new[] { "click actions[0]" }).output);
    }

    [Fact]
    public void The_tutorial_shows_the_tips_in_turn_then_the_main_menu()
    {
        // status[2] follows the first frames 80, and each later tip comes two commands on.
        string[] status = Play(new[] { "click actions[1]", "frames 80", "click nextTip", "frames 80", "click nextTip", "frames 80", "click nextTip", "frames 80" }).status;
        Assert.EndsWith("shown: tutorialimage=tips[0] nextTip", status[2]);
        Assert.EndsWith("shown: tutorialimage=tips[1] nextTip", status[4]);
        Assert.EndsWith("shown: tutorialimage=tips[2] nextTip", status[6]);
        Assert.StartsWith("page MainMenu", status[8]);
        Assert.Contains("shown: play logo", status[8]);
    }

    [Fact]
    public void Sound_swaps_its_sprite_and_the_choice_outlasts_a_restart()
    {
        // The second Play runs in the same folder, so its start shows the sprite chosen in the
        // first run.
        Assert.EndsWith("actions[3]=soundoff", Play(new[] { "click actions[3]" }).status[1]);
        string[] status = Play(new[] { "click actions[3]" }).status;
        Assert.EndsWith("actions[3]=soundoff", status[0]);
        Assert.EndsWith("actions[3]=soundon", status[1]);
    }

    [Fact]
    public void The_level_menu_opens_level_0_only_and_goes_back()
    {
        string[] status = Play(new[] { "click play", "frames 80", "click toMainMenu", "frames 80" }).status;
        Assert.StartsWith("page LevelMenu", status[2]);
        Assert.Contains("shown: levels[0] levels[1](off) levels[2](off) levels[3](off) levels[4](off) levels[5](off) levels[6](off) levels[7](off) levels[8](off) levels[9](off) levels[10](off) levels[11](off)", status[2]);
        Assert.StartsWith("page MainMenu", status[4]);
    }

    [Fact]
    public void A_round_scores_bounces_makes_platforms_on_taps_and_colours_the_background()
    {
        (string output, string[] status) = Play(SetZero, Taps(2));
        // The colour the background should have at a level, built from the same HSL values the
        // scene gives GameController.colors and formatted as Status prints it.
        string Background(int level)
        {
            Color color = UIManager.HSL2RGB(level / 28f, 0.5f, 0.5f);
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "background ({0:0.00}, {1:0.00}, {2:0.00})", color.r, color.g, color.b);
        }
        // SetZero has ten commands, so status[10] follows its last frames 40 and status[11]
        // follows the frames 100 of Taps. From there, tap and frames 110 alternate up to
        // status[15].
        Assert.StartsWith("page GameUI level 0 score 0 round on", status[10]);
        Assert.Contains("score 1 round on", status[11]);
        Assert.Contains("platforms 2 ", status[11]);
        Assert.Contains(Background(0), status[11]);
        Assert.Contains("platforms 3 ", status[12]);
        Assert.Contains("score 2 ", status[13]);
        Assert.Contains("score 3 round on", status[15]);
        Assert.Contains("platforms 4 ", status[15]);
        Assert.Contains(Background(1), status[15]);
        Assert.Contains("sound hit", output);
    }

    [Fact]
    public void With_no_taps_the_ball_falls_and_retry_starts_the_set_again()
    {
        (string output, string[] status) = Play(SetZero, new[] { "frames 600", "click retry", "frames 40" });
        Assert.StartsWith("page GameOver level 0 score 2 round off", status[11]);
        Assert.Contains("failed", status[11]);
        Assert.Contains("sound fail", output);
        Assert.StartsWith("page GameUI level 0 score 0 round on", status[13]);
    }

    [Fact]
    public void Winning_opens_the_next_set_for_good_and_a_set_with_an_even_count_is_won_too()
    {
        string[] status = Play(SetZero, Taps(4), new[] { "frames 80", "click nextLevel", "frames 40" }).status;
        // status[^3] follows the frames 80 before nextLevel is clicked, and status[^1] follows the
        // frames 40 after it.
        Assert.StartsWith("page GameOver level 0 score 5 round off", status[^3]);
        Assert.EndsWith("shown: completed retry goLevels nextLevel joysmile", status[^3]);
        Assert.StartsWith("page GameUI level 1 score 0 round on", status[^1]);

        // This run uses the first run's folder, so the level saved as open there is open here.
        status = Play(new[] { "click play", "frames 80", "click levels[1]", "frames 40" }, Taps(7), new[] { "frames 80" }).status;
        Assert.Contains("levels[0] levels[1] levels[2](off)", status[2]);
        Assert.StartsWith("page GameOver level 1 score 8 round off", status[^1]);
        Assert.Contains("completed", status[^1]);
    }

    [Fact]
    public void The_endless_set_ends_on_its_own_page_and_saves_the_best_score()
    {
        // The PlayerPrefs stub keeps its file in the current directory, so prefs written from this
        // process land in the same PlayerPrefs.txt that the example reads.
        Directory.SetCurrentDirectory(save);
        DataSave.levels = Enumerable.Repeat(true, 12).ToArray();
        string[] endless = { "click play", "frames 80", "click levels[11]", "frames 40" };
        string[] status = Play(endless, Taps(2), new[] { "frames 600" }).status;
        Assert.StartsWith("page InfinityOver level 11 score 4 round off", status[^1]);
        Assert.EndsWith("shown: inf_logo inf_best=\"Best 4\" inf_replay inf_levels firstn=numbers[0] secondn=numbers[4]", status[^1]);
        // This second run uses the same folder and makes no taps, so the best shown must come from
        // the first run.
        status = Play(endless, new[] { "frames 600" }).status;
        Assert.EndsWith("inf_best=\"Best 4\" inf_replay inf_levels firstn=numbers[0] secondn=numbers[2]", status[^1]);
    }

    [Fact]
    public void A_rounds_end_shows_the_loaded_ad_and_asks_for_the_next()
    {
        string output = Play(SetZero, new[] { "frames 600" }).output;
        // \s+ spans the line breaks, so the three log lines must appear in this order with nothing
        // between them.
        Assert.Matches("HandleAdOpened event received\\s+HandleAdClosed event received\\s+HandleAdLoaded event received", output);
    }

    [Fact]
    public void The_store_answers_no_ads_unpaid_and_ads_go_on()
    {
        (string output, string[] status) = Play(new[] { "click actions[2]" }, SetZero, new[] { "frames 600" });
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'noadsid', PurchaseFailureReason: PaymentDeclined", output);
        // The space after actions[2] means Describe added neither "(off)" nor a sprite, so the
        // button can still be pressed after the declined purchase.
        Assert.Contains("actions[2] ", status[1]);
        Assert.Contains("HandleAdOpened event received", output);
    }

    [Fact]
    public void Copies_of_the_ball_fade_out_and_are_removed()
    {
        string[] status = Play(SetZero, new[] { "frames 100", "frames 200" }).status;
        // Status counts objects with a Transparenter other than the ball. The same count 200
        // frames apart means the number alive stays level.
        Assert.Contains("copies 25 ", status[11]);
        Assert.Contains("copies 25 ", status[12]);
    }
}
