/*
 * Checks single rules of the game by setting fields or calling methods directly and watching the
 * result, rather than playing through. It covers weighted tier picks for sections, the 30-second
 * weight shifts and their limits, the camera lookahead for sections, energy and audio thresholds,
 * tutorial timing, minigame guards and failures, spike and crash deaths, highscore saving and
 * pausing after death. Like FeatureTests, it relies on GameTest's per-test setup and on frames of
 * 0.02 seconds.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules and branches that the game rests on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void TiersAreDrawnByWeightTimesPrefabCount()
    {
        Host.Run("click play");
        var level = Find<LevelGenerator>();
        level.easyProbabilityWeigth = 1;
        level.mediumProbabilityWeigth = 0.5f;
        // With the hard weight at 0, every pick must be easy or medium, as the assertion on 4000
        // picks requires.
        level.hardProbabilityWeigth = 0;
        int easy = 0, medium = 0;
        for (int i = 0; i < 4000; i++)
        {
            LevelSection picked = level.pickRandomLevel();
            if (System.Array.IndexOf(level.easySectionPrefabs, picked) >= 0) easy++;
            else if (System.Array.IndexOf(level.mediumSectionPrefabs, picked) >= 0) medium++;
        }
        Assert.Equal(4000, easy + medium);
        // Over 4000 draws, the ratio of easy to medium picks must land within ten percent of 3.
        Assert.InRange(easy / (float)medium, 2.7f, 3.3f);
    }

    [Fact]
    public void WeightsShiftEvery30SecondsClampAtZeroAndNeverAllReachZero()
    {
        Host.Run("click play");
        var level = Find<LevelGenerator>();
        // 1502 frames of 0.02 seconds is 30.04 seconds, just past the first shift.
        Host.Run("frames 1502");
        Assert.Equal(0.5f, level.easyProbabilityWeigth, 3);
        Assert.Equal(0.75f, level.mediumProbabilityWeigth, 3);
        Assert.Equal(0.5f, level.hardProbabilityWeigth, 3);

        level.changeEasyWeight(-2);
        // A change that would go below zero clamps at 0.
        Assert.Equal(0, level.easyProbabilityWeigth);
        level.changeMediumWeight(-2);
        level.changeHardWeight(-2);
        // With easy and medium at 0, lowering hard would zero all three weights, so that change is
        // refused and hard keeps 0.5.
        Assert.Equal(0, level.mediumProbabilityWeigth);
        Assert.Equal(0.5f, level.hardProbabilityWeigth, 3);
        level.hardProbabilityWeigth = 0;
        level.mediumProbabilityWeigth = 0.5f;
        level.changeMediumWeight(-1);
        // Easy and hard are 0 here, so lowering medium to 0 is refused.
        Assert.Equal(0.5f, level.mediumProbabilityWeigth, 3);
        level.changeEasyWeight(1);
        level.mediumProbabilityWeigth = 0;
        level.changeEasyWeight(-1);
        // Easy was raised to 1 and is now the only nonzero weight, so lowering it by 1 is refused
        // too.
        Assert.Equal(1, level.easyProbabilityWeigth, 3);
    }

    [Fact]
    public void SectionIsSoonInCameraUnlessRightOfAndBelowTheView()
    {
        Host.Run("click play");
        var level = Find<LevelGenerator>();
        var section = new GameObject().AddComponent<LevelSection>();
        Vector3 view = level.m_camera.transform.position;
        section.transform.position = view + new Vector3(20, -10, 10);
        // A section 20 to the right and 10 below the camera is not soon in view, while either
        // offset alone is.
        Assert.False(level.soonInCamera(section));
        section.transform.position = view + new Vector3(20, 0, 10);
        Assert.True(level.soonInCamera(section));
        section.transform.position = view + new Vector3(0, -10, 10);
        Assert.True(level.soonInCamera(section));
    }

    [Fact]
    public void SteeringStopsAtZeroEnergyWhenTheLowEnergySoundPlays()
    {
        Host.Run("click play");
        Host.Run("left 150");
        Assert.False(Player.lowEnergy.isPlaying);
        // While steering with energy left, the cloth sound plays at full volume.
        Assert.Equal(1, Player.cloth.volume, 1);
        Host.Run("left 100");
        // A further 100 frames drain the rest, so energy reaches 0 and the low-energy sound
        // starts.
        Assert.True(Player.lowEnergy.isPlaying);
        Assert.Equal(0, Player.energy);
        // Without energy the left input no longer holds the nose up.
        Assert.True(Player.GetComponent<Rigidbody2D>().rotation < 25);

        Player.energy = 0.5f;
        Host.Run("frames 1");
        // Restoring energy stops the low-energy sound within a frame.
        Assert.False(Player.lowEnergy.isPlaying);
        float speed = Player.GetComponent<Rigidbody2D>().velocity.magnitude;
        // Wind volume runs from 0.1 at speed 2 or less to 1 at speed 12 or more; at speed 7 it is
        // 0.1 + 0.9 × 0.5 = 0.55.
        Assert.Equal(0.1f + 0.9f * Mathf.Clamp01((speed - 2) / 10), Player.wind.volume, 3);
    }

    [Fact]
    public void TutorialTextGoesAfterSixSecondsAndStaysGoneOnTheNextRun()
    {
        Host.Run("click play");
        Host.Run("frames 290");
        // 290 frames is 5.8 seconds, before the six-second mark, and 20 more frames pass it.
        Assert.True(Player.tutorial != null);
        Host.Run("frames 20");
        Assert.True(Player.tutorial == null);

        Host.Run("crash 5");
        Host.Run("click retry");
        Host.Run("frames 1");
        // After a retry, the tutorial is already gone on the first frame.
        Assert.True(Player.tutorial == null);
    }

    [Fact]
    public void SecondLandingIsIgnoredWhileAMinigameRuns()
    {
        PlayWith<SliderGame>();
        DroneController drone = WaitForDrone();
        Host.Run("land");
        DroneGame game = Find<DroneGame>();
        // Starting a second game on top of the running one still leaves one instance, and it is
        // the same one.
        Manager.StartDroneGame(drone, Player);
        Assert.Single(Object.FindObjectsOfType<DroneGame>());
        Assert.True(Find<DroneGame>() == game);
    }

    [Fact]
    public void MinigameThatRunsOutOfTimeFailsAndTheDroneCannotBeLandedAgain()
    {
        PlayWith<FuseGame>();
        DroneController drone = WaitForDrone();
        Host.Run("land");
        // 310 frames is 6.2 seconds, past the time to solve, which is at most 6 when difficulty is
        // zero or more.
        Host.Run("frames 310");
        Assert.False(Manager.InDroneGame());
        Assert.True(Manager.onDroneGameFail.isPlaying);
        // Unlike a win, a failure leaves the drone kinematic, and it still frees the player.
        Assert.True(drone.rb.isKinematic);
        Assert.True(Player.transform.parent == null);

        Host.Run("land");
        // The same drone cannot start a minigame a second time.
        Assert.False(Manager.InDroneGame());
    }

    [Fact]
    public void SliderPressOutsideTheBandFails()
    {
        PlayWith<SliderGame>();
        WaitForDrone();
        Host.Run("land");
        var arrow = Find<SliderGame>().arrow;
        while (Mathf.Abs(arrow.localPosition.y) < 0.5f) Host.Run("frames 1");
        // The wait above leaves |y| at 0.5 or more, so this press lands outside the winning band.
        Host.Run("key space");
        Assert.False(Manager.InDroneGame());
        Assert.True(Manager.onDroneGameFail.isPlaying);
        Assert.False(Manager.onDroneGameSuccess.isPlaying);
    }

    [Fact]
    public void SpikeTriggerKillsElectricallyAndLaterHitsReplayOnlyWhenForceful()
    {
        Host.Run("click play");
        Manager.obstacleLikelihood = Manager.obstacleLikelihoodConvergence = 1;
        // Only the prefab at index 1 is kept, so every obstacle spawned is that one.
        Manager.obstaclePrefabs = new ObstacleController[] { Manager.obstaclePrefabs[1] };
        Host.Run("frames 60");
        Host.Run("zap");
        Assert.True(Player.dead);
        Assert.True(Player.bzzt.isPlaying);
        // An electric death plays bzzt and not the die sound.
        Assert.False(Player.die.isPlaying);

        Host.Run("crash 2");
        Assert.False(Player.die.isPlaying);
        Host.Run("crash 4");
        // Once the player is dead, a hit of 2 does not replay die, but a hit of 4 does.
        Assert.True(Player.die.isPlaying);
    }

    [Fact]
    public void HighscoreIsSavedOnlyWhenBeaten()
    {
        PlayerPrefs.SetInt("highscore", 1000);
        Host.Run("click play");
        Host.Run("frames 50");
        Host.Run("crash 5");
        // A short run does not beat 1000, so the stored highscore and its text stay at 1000.
        Assert.Equal(1000, PlayerPrefs.GetInt("highscore"));
        Assert.Equal("1000", Find<GUIScript>().highscoreText.text);
        Host.Run("click quit");
        // Quit also works from the death screen.
        Assert.True(Application.quitAsked);
    }

    [Fact]
    public void PauseKeyIsIgnoredAfterDeath()
    {
        Host.Run("click play");
        Host.Run("crash 5");
        Host.Run("key escape");
        // Escape after death neither stops time nor opens the pause menu.
        Assert.Equal(1, Time.timeScale);
        Assert.False(Manager.pauseMenu.activeSelf);
    }
}
