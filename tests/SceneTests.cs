using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the scene that example/ builds in this process, from an empty save.
/// </summary>
public class SceneTests
{
    private Scene scene;

    public SceneTests()
    {
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        scene = new Scene("test-interstitial");
        scene.Frame();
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
        Assert.InRange(camera.eulerAngles.sqrMagnitude, 0, 1e-6f);

        GameController.MovingLevel spin = new GameController.MovingLevel(new Vector3(0, 0, 0.5f));
        spin.Update();
        spin.Update();
        Assert.Equal(1, camera.eulerAngles.z, 3);

        camera.rotation = new Quaternion(0, 1, 0, 0);
        camera.Rotate(new Vector3(0, 0, 30));
        GameController.RandomLevel random = new GameController.RandomLevel();
        random.getIn();
        for (int i = 0; i < 60; i++)
            random.Update();
        Assert.Equal(180, camera.eulerAngles.y, 3);
        Assert.InRange(camera.eulerAngles.z, 0, 1e-3f);
    }
}
