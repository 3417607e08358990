/*
 * Drives a whole scene through clicks and frames while capturing console output, so tests can
 * check what the scripts print. Each test builds its scene in a fresh directory. Purchases or an
 * empty ad id change how the scene behaves, and a round of play then shows whether an ad opened.
 * Camera levels are stepped directly against the scene's camera.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Runs the scene that example/ builds in this process, from an empty save.
/// </summary>
public class SceneTests
{
    private Scene scene;
    private StringWriter output = new StringWriter();

    public SceneTests()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        // Everything printed collects in one writer, including output from scenes restarted later,
        // so checks see the whole log.
        Console.SetOut(output);
        scene = Start("test-interstitial");
    }

    private static Scene Start(string androidId)
    {
        Scene started = new Scene(androidId);
        // The first frame runs before any test clicks or checks.
        started.Frame();
        return started;
    }

    /// <summary>
    /// Plays set 0 with no taps until the ball has fallen and the failed page shows, and returns what
    /// was printed since the start.
    /// </summary>
    private string PlayRound()
    {
        foreach (string name in new[] { "play", "levels[0]", "nextTip", "nextTip", "nextTip" })
        {
            scene.Click(name);
            for (int i = 0; i < 80; i++)
                scene.Frame();
        }
        // No taps are made after the three tips, so 600 frames give the ball time to fall and the
        // round to end.
        for (int i = 0; i < 600; i++)
            scene.Frame();
        Assert.StartsWith("page GameOver level 0 score 2 round off", scene.Status());
        return output.ToString();
    }

    [Fact]
    public void A_paid_no_ads_purchase_turns_the_button_off_for_good_and_ends_the_ads()
    {
        scene.purchaser.ProcessPurchase(new PurchaseEventArgs(new Product("noadsid")));
        Assert.False(scene.ui.actions[2].interactable);
        // A new scene in the same directory reads the same save, so the button staying off shows
        // that the purchase was stored.
        scene = Start("test-interstitial");
        Assert.False(scene.ui.actions[2].interactable);
        Assert.DoesNotContain("HandleAdOpened", PlayRound());
    }

    [Fact]
    public void A_purchase_of_another_product_changes_nothing()
    {
        scene.purchaser.ProcessPurchase(new PurchaseEventArgs(new Product("other")));
        Assert.Contains("ProcessPurchase: FAIL. Unrecognized product: 'other'", output.ToString());
        Assert.True(scene.ui.actions[2].interactable);
        Assert.True(DataSave.Ads);
    }

    [Fact]
    public void Restoring_purchases_is_not_supported_on_this_platform()
    {
        scene.purchaser.RestorePurchases();
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", output.ToString());
    }

    [Fact]
    public void With_no_ad_unit_id_the_failed_load_is_printed_and_no_ad_shows()
    {
        scene = Start("");
        Assert.Contains("HandleFailedToReceiveAd event received with message: no ad unit id", output.ToString());
        Assert.DoesNotContain("HandleAdOpened", PlayRound());
    }

    [Fact]
    public void Camera_levels_turn_the_camera()
    {
        Transform camera = scene.game.cam.transform;
        camera.rotation = new Quaternion(0, 1, 0, 0);
        GameController.RotatedLevel level = new GameController.RotatedLevel(new Vector3(0, 0, 0));
        level.getIn();
        for (int i = 0; i < 60; i++)
            level.Update();
        Assert.False(level.update);
        // The camera started half a turn about y; after 60 updates the level has stopped and
        // turned the camera back to no rotation.
        Assert.InRange(camera.eulerAngles.sqrMagnitude, 0, 1e-6f);

        GameController.MovingLevel spin = new GameController.MovingLevel(new Vector3(0, 0, 0.5f));
        spin.Update();
        spin.Update();
        // Each update turns the camera by the level's vector, so two steps of 0.5 degree about z
        // give 1.
        Assert.Equal(1, camera.eulerAngles.z, 3);

        camera.rotation = new Quaternion(0, 1, 0, 0);
        camera.Rotate(new Vector3(0, 0, 30));
        GameController.RandomLevel random = new GameController.RandomLevel();
        random.getIn();
        for (int i = 0; i < 60; i++)
            random.Update();
        Assert.Equal(180, camera.eulerAngles.y, 3);
        // The random level removes the 30 degree tilt about z but keeps the half turn about y.
        Assert.InRange(camera.eulerAngles.z, 0, 1e-3f);
    }
}
