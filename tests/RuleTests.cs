/*
 * Checks single rules of ball physics, save data and colour conversion, with no scene running.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The scripts keep static state, so tests that share the process run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RuleTests
{
    public RuleTests()
    {
        // Each test starts from an empty save.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
    }

    [Fact]
    public void Knock_top_bounces_upward_scaled_by_upr_and_capped()
    {
        BallPhysics physics = new BallPhysics { u_y = -0.1f };
        // From -0.1 the bounce gives 0.11, which is upward and larger; from 0.2 the result would
        // exceed the cap, so it gives 0.15.
        physics.Knock_top();
        Assert.Equal(0.11f, physics.u_y, 5);
        physics.u_y = 0.2f;
        physics.Knock_top();
        Assert.Equal(0.15f, physics.u_y);
    }

    [Fact]
    public void Update_adds_the_acceleration_to_the_speed_and_the_speed_to_the_position()
    {
        Transform ball = new GameObject("ball").transform;
        BallPhysics physics = new BallPhysics { a_x = 0.5f, a_y = -1, u_x = 1, u_y = 2 };
        // The speed takes the acceleration before the ball moves: (1, 2) plus (0.5, -1) is (1.5,
        // 1), which is where the ball ends up from the origin.
        physics.update(ball);
        Assert.Equal((1.5f, 1f), (ball.position.x, ball.position.y));
    }

    [Fact]
    public void A_new_save_opens_level_0_only_with_sound_and_ads_on_and_best_0()
    {
        Assert.Equal(new[] { true, false, false, false, false, false, false, false, false, false, false, false }, DataSave.levels);
        Assert.True(DataSave.sound);
        Assert.True(DataSave.Ads);
        Assert.Equal(0, DataSave.best);
    }

    [Fact]
    public void Levels_round_trip_through_the_saved_string()
    {
        bool[] levels = DataSave.levels;
        levels[3] = true;
        levels[11] = true;
        DataSave.levels = levels;
        // Each level is stored as one character, u where open and l where closed, so levels 0, 3
        // and 11 show u.
        Assert.Equal("ullulllllllu", PlayerPrefs.GetString("Levels"));
        Assert.Equal(levels, DataSave.levels);
    }

    [Fact]
    public void HSL2RGB_converts_a_known_colour()
    {
        Color teal = UIManager.HSL2RGB(0.5f, 0.5f, 0.5f);
        // Chroma is 0.5 and the minimum 0.25; a hue of 180 degrees leaves red at the minimum and
        // puts green and blue at 0.75.
        Assert.Equal((0.25f, 0.75f, 0.75f, 1f), (teal.r, teal.g, teal.b, teal.a));
    }
}
