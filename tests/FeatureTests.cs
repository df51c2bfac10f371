/*
 * Drives the menu and a running game through Host.Run commands, then checks the resulting scene
 * state, PlayerPrefs, audio and physics. Each test inherits GameTest's setup, so every run starts
 * at the menu with Random seeded to 7 and a fresh PlayerPrefs file. Several expected numbers
 * assume frames of 0.02 seconds, as the gravity check in the crash test shows. Tests that need a
 * minigame or a drone use the PlayWith and WaitForDrone helpers, and the minigame tests send
 * "land" before reading the game object.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>One test for each thing the game does, through the scenes that the example builds.</summary>
public class FeatureTests : GameTest
{
    [Fact]
    public void MainMenuPlaysItsSoundResetsTutorialsQuitsAndLoadsTheGame()
    {
        // All four tutorial flags are set so the reset is seen to clear each one, while the
        // highscore set next must survive it.
        foreach (string key in new[] { "playerTut", "droneTut", "sliderTut", "fuseTut" }) PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.SetInt("highscore", 12);

        Host.Run("click sound");
        Assert.True(Find<MainMenuScript>().menuSound.isPlaying);
        Host.Run("click reset");
        Assert.All(new[] { "playerTut", "droneTut", "sliderTut", "fuseTut" }, key => Assert.Equal(0, PlayerPrefs.GetInt(key)));
        Assert.Equal(12, PlayerPrefs.GetInt("highscore"));
        Host.Run("click quit");
        Assert.True(Application.quitAsked);

        // quitAsked is a static flag, so it is cleared before the run continues into the game
        // scene.
        Application.quitAsked = false;
        Host.Run("click play");
        // Play loads build index 1, the game scene, where a PlayerController must exist.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Player);
    }

    [Fact]
    public void VolumeSlidersSetTheMixerInDecibels()
    {
        Host.Run("music 1");
        Host.Run("sfx 0.1");
        Scenes.mixer.GetFloat("MusicVol", out float music);
        Scenes.mixer.GetFloat("SFXVol", out float sfx);
        // The expected values follow 20 × log10 of the slider value: 1 gives 0 dB and 0.1 gives 20
        // × -1 = -20 dB.
        Assert.Equal(0, music, 3);
        Assert.Equal(-20, sfx, 3);
    }

    [Fact]
    public void LeftSteeringTurnsUpAndDrainsEnergyShownByTheBar()
    {
        Host.Run("click play");
        Host.Run("left 100");
        // Steering left for 100 frames leaves half the energy, and the bar's slider mirrors the
        // same value.
        Assert.Equal(0.5f, Player.energy, 2);
        Assert.Equal(Player.energy, Player.energybar.slider.value);
        Assert.InRange(Player.GetComponent<Rigidbody2D>().rotation, 28, 32);

        Host.Run("right 100");
        // Energy is still 0.5 after steering right, so only the left input drained it.
        Assert.Equal(0.5f, Player.energy, 2);
        Assert.InRange(Player.GetComponent<Rigidbody2D>().rotation, -62, -58);

        // Below the decay target the nose drifts back up at rotationDecay's rate, 20 degrees a second.
        Host.Run("frames 10");
        // Ten frames of 0.02 seconds at 20 degrees a second lift the nose 4 degrees: -60 + 4 =
        // -56.
        Assert.Equal(-56, Player.GetComponent<Rigidbody2D>().rotation, 1);
    }

    [Fact]
    public void SectionsAreLaidEndToEndAheadAndFarOnesRemoved()
    {
        Host.Run("click play");
        var level = Find<LevelGenerator>();
        Transform start = level.existingSections.Peek();
        // The first section sits at (0, -2, 0) turned to 330 degrees, a slope of 30 degrees.
        Assert.Equal(new Vector3(0, -2, 0).ToString(), start.position.ToString());
        Assert.Equal(330, start.rotation.eulerAngles.z, 2);

        Host.Run("frames 300");
        // Unity's overloaded == reports a destroyed object as null, so this shows the start
        // section was removed within 300 frames.
        Assert.True(start == null);
        // Only entries carrying a LevelSection are compared, and each neighbouring pair must be
        // 10.243 units apart, so sections join end to end.
        var sections = level.existingSections.Where(t => t.GetComponent<LevelSection>() != null).ToArray();
        for (int i = 1; i < sections.Length; i++)
            Assert.Equal(10.243f, Vector3.Distance(sections[i].position, sections[i - 1].position), 3);
        // The newest section must still lie ahead of the player on x.
        Assert.True(level.lastLevelSection.transform.position.x > Player.transform.position.x);
    }

    [Fact]
    public void CameraFollowsThePlayerAndZoomsToParamsAndBack()
    {
        Host.Run("click play");
        var camera = Manager.GetComponent<Camera>();
        Host.Run("frames 20");
        // The camera sits on the player, with z pulled back by 10.
        Assert.Equal((Player.transform.position + new Vector3(0, 0, -10)).ToString(), camera.transform.position.ToString());

        Manager.CamToParams(new Vector3(2, 1, 0), 8);
        Host.Run("frames 10");
        // After 10 frames the size has moved from 5 to 6.2, or 0.12 a frame, and it reaches 8
        // within the next 20 frames along with the (2, 1) offset.
        Assert.Equal(6.2f, camera.orthographicSize, 3);
        Host.Run("frames 20");
        Assert.Equal((Player.transform.position + new Vector3(2, 1, -10)).ToString(), camera.transform.position.ToString());
        Assert.Equal(8, camera.orthographicSize, 3);

        Manager.ResetCam();
        Host.Run("frames 30");
        // ResetCam brings the size back to 5 within 30 frames.
        Assert.Equal(5, camera.orthographicSize, 3);
    }

    [Fact]
    public void DronesSpawnAheadOnTheSlopeAndObstaclesBehindOrAhead()
    {
        Host.Run("click play");
        // Setting both likelihoods to 1 is what lets 200 frames produce both a missile and a
        // spike.
        Manager.obstacleLikelihood = Manager.obstacleLikelihoodConvergence = 1;
        DroneController drone = WaitForDrone();
        // 14 units past the player's distance from the origin along the slope, 1 to 4 units above it.
        float along = Player.transform.position.magnitude + 14;
        // 0.866 and 0.5 are the cosine and sine of 30 degrees, the slope of the start section. x
        // is checked to the nearest unit, and the height above the slope gets 0.2 of slack each
        // side.
        Assert.Equal(along * 0.866f, drone.transform.position.x, 0);
        Assert.InRange(drone.transform.position.y + along * 0.5f, 0.8f, 4.2f);

        Host.Run("frames 200");
        var obstacles = Object.FindObjectsOfType<ObstacleController>();
        Assert.Contains(obstacles, o => o is MissileController);
        Assert.Contains(obstacles, o => o is SpikeController);
        // Comparing the first obstacle across one frame shows that obstacles both move and turn on
        // their own.
        Vector3 before = obstacles[0].transform.position;
        Quaternion turned = obstacles[0].transform.rotation;
        Host.Run("frames 1");
        Assert.NotEqual(before.ToString(), obstacles[0].transform.position.ToString());
        Assert.NotEqual(turned.eulerAngles.ToString(), obstacles[0].transform.rotation.eulerAngles.ToString());
    }

    [Fact]
    public void LandingLocksThePlayerAndAWonMinigameAddsEnergyAndDropsTheDrone()
    {
        PlayWith<FuseGame>();
        // Steering left for 50 frames spends energy first, so the asserted 1 after the win shows
        // energy was added.
        Host.Run("left 50");
        DroneController drone = WaitForDrone();
        Host.Run("land");
        // Landing parents the player to the drone, which is what locks the player to it.
        Assert.True(Player.transform.parent == drone.transform);
        Assert.True(Manager.InDroneGame());

        SolveFuses();
        Assert.False(Manager.InDroneGame());
        Assert.Equal(1, Player.energy, 2);
        // On a win the drone's body stops being kinematic, the player is unparented and the
        // player's starting velocity is restored.
        Assert.False(drone.rb.isKinematic);
        Assert.True(Player.transform.parent == null);
        Assert.Equal(Player.startingVelocity.ToString(), Player.GetComponent<Rigidbody2D>().velocity.ToString());
    }

    [Fact]
    public void FuseGameMovesTheArrowTogglesFusesAndIsWonWhenAllAreOn()
    {
        PlayWith<FuseGame>();
        WaitForDrone();
        Host.Run("frames 50");
        Host.Run("land");
        var game = Find<FuseGame>();
        // At least one fuse must start off, or there would be nothing to solve.
        Assert.Contains(game.fuses, f => !Host.FuseOn(f));
        // The time eases from 6 toward 2 as difficulty grows.
        Assert.Equal(2 + 4 / (1 + Manager.GetDifficulty()), game.timeToSolve, 1);

        Host.Run("down");
        // The arrow snaps to the y of the fuse it points at: down moves it to fuse 1, up moves it
        // back to fuse 0.
        Assert.Equal(game.fuses[1].localPosition.y, game.arrow.localPosition.y);
        Host.Run("up");
        Assert.Equal(game.fuses[0].localPosition.y, game.arrow.localPosition.y);
        bool wasOn = Host.FuseOn(game.fuses[0]);
        Host.Run("key space");
        // Space toggles the selected fuse either way, not only on.
        Assert.NotEqual(wasOn, Host.FuseOn(game.fuses[0]));

        SolveFuses();
        // A win plays the success sound and marks the fuse tutorial as seen.
        Assert.True(Manager.onDroneGameSuccess.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("fuseTut"));
    }

    [Fact]
    public void SliderArrowBouncesFasterWithDifficultyAndIsWonInTheMiddle()
    {
        PlayWith<SliderGame>();
        WaitForDrone();
        Host.Run("land");
        var arrow = Find<SliderGame>().arrow;
        float y = arrow.localPosition.y;
        Host.Run("frames 1");
        // One frame moves the arrow (1 + 0.5 × difficulty) × 0.02 units, for example 0.03 at
        // difficulty 1.
        Assert.Equal((1 + 0.5f * Manager.GetDifficulty()) * 0.02f, Mathf.Abs(arrow.localPosition.y - y), 3);

        bool turned = false;
        // Over 120 frames the arrow must stay within -1 to 1 and reach an end exactly, which shows
        // it bounces there rather than overshooting.
        for (int i = 0; i < 120; i++)
        {
            Host.Run("frames 1");
            Assert.InRange(arrow.localPosition.y, -1, 1);
            turned |= Mathf.Abs(arrow.localPosition.y) == 1;
        }
        Assert.True(turned);

        while (Mathf.Abs(arrow.localPosition.y) > 0.2f) Host.Run("frames 1");
        // The wait above leaves |y| at 0.2 or less, so this press lands inside the winning band.
        Host.Run("key space");
        Assert.True(Manager.onDroneGameSuccess.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("sliderTut"));
    }

    [Fact]
    public void CrashingKillsWithDeathMusicAndTheBodyFallsToGravityAlone()
    {
        Host.Run("click play");
        Host.Run("frames 20");
        Host.Run("crash 5");
        Assert.True(Player.dead);
        Assert.True(Manager.deathMusic.isPlaying);
        // Death swaps the main music for the death music and plays the player's die sound.
        Assert.False(Manager.mainMusic.isPlaying);
        Assert.True(Player.die.isPlaying);

        var body = Player.GetComponent<Rigidbody2D>();
        Vector2 before = body.velocity;
        Host.Run("frames 1");
        Assert.Equal(before.x, body.velocity.x, 4);
        // After death only gravity acts: x velocity is unchanged and y drops by 9.81 × 0.02 ≈
        // 0.196 in one frame.
        Assert.Equal(before.y - 9.81f * 0.02f, body.velocity.y, 4);
    }

    [Fact]
    public void ScoreIsTheDepthFreezesOnDeathAndTheHighscoreOutlastsTheRun()
    {
        Host.Run("click play");
        Host.Run("frames 100");
        var gui = Find<GUIScript>();
        // The score is the depth below y = 0, truncated: at y = -37.8 it reads 37.
        Assert.Equal(((int)-Player.transform.position.y).ToString(), gui.scoreText.text);

        Host.Run("crash 5");
        string score = gui.scoreText.text;
        Assert.True(gui.deathscreen.activeSelf && gui.deathbackground.activeSelf);
        Host.Run("frames 20");
        // Twenty more frames after death leave the score text unchanged.
        Assert.Equal(score, gui.scoreText.text);

        // R restarts the run; the new GUI shows no death screen and shows the previous score as
        // the highscore.
        Host.Run("key r");
        Host.Run("frames 1");
        Assert.False(Find<GUIScript>().deathscreen.activeSelf);
        Assert.Equal(score, Find<GUIScript>().highscoreText.text);
        Host.Run("crash 5");
        Host.Run("click menu");
        // From the death screen, menu loads build index 0.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void PauseFreezesTheGameAndContinueResumesIt()
    {
        Host.Run("click play");
        Host.Run("key p");
        // Pausing sets timeScale to 0, so 10 frames leave the player where it was.
        Assert.Equal(0, Time.timeScale);
        Assert.True(Manager.pauseMenu.activeSelf);
        Vector3 paused = Player.transform.position;
        Host.Run("frames 10");
        Assert.Equal(paused.ToString(), Player.transform.position.ToString());

        Host.Run("click continue");
        // Continue restores timeScale to 1, and the player moves again.
        Assert.Equal(1, Time.timeScale);
        Assert.False(Manager.pauseMenu.activeSelf);
        Host.Run("frames 10");
        Assert.NotEqual(paused.ToString(), Player.transform.position.ToString());
    }
}
