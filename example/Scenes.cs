using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the menu (build index 0) and the game (build index 1) in code, as their scene files and prefabs
/// would hold them. There is no art: the scripts never touch any.
/// </summary>
public static class Scenes
{
    /// <summary>The mixer asset, the same for every load of the menu.</summary>
    public static readonly AudioMixer mixer = new AudioMixer();

    /// <summary>Registers both scenes and plays the first frame of the menu.</summary>
    public static void Start()
    {
        SceneManager.scenesInBuild.Clear();
        SceneManager.scenesInBuild.Add(BuildMenu);
        SceneManager.scenesInBuild.Add(BuildGame);
        Time.timeScale = 1;
        Application.quitAsked = false;
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    static void BuildMenu()
    {
        var menu = new GameObject("Main Menu");
        menu.AddComponent<MainMenuScript>().menuSound = Sound("menuSound", menu);
        menu.AddComponent<VolumeControl>().mixer = mixer;
    }

    static void BuildGame()
    {
        // Prefabs sit under an inactive holder, so they don't run.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);

        var player = new GameObject("Player");
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<CapsuleCollider2D>();
        // With gravity, a pull of 10 forward and 5.8 down: the glide follows the -30 degree slope.
        player.AddComponent<ConstantForce2D>().force = new Vector2(10, 4);
        var pc = player.AddComponent<PlayerController>();
        pc.minDrag = 0.5f;
        pc.maxDrag = 1.5f;
        pc.rotationSpeed = 90;
        pc.rotationDecay = -20;
        pc.rotationDecayTarget = -30;
        pc.minAngle = -60;
        pc.maxAngle = 30;
        pc.startingVelocity = new Vector2(8, -4);
        pc.energyFactor = 0.25f;
        pc.wind = Sound("wind", player, true);
        pc.cloth = Sound("cloth", player, true);
        pc.maxVolCloth = 1;
        pc.maxVolWind = 1;
        pc.minVolWind = 0.1f;
        pc.maxVolWindSpeed = 12;
        pc.minVolWindSpeed = 2;
        pc.die = Sound("die", player);
        pc.bzzt = Sound("bzzt", player);
        pc.lowEnergy = Sound("lowEnergy", player);
        pc.animate = Child("animate", player).transform;
        pc.tutorial = Child("tutorial", player).AddComponent<TextMeshPro>();

        var bar = new GameObject("Energy Bar");
        pc.energybar = bar.AddComponent<EnergybarScript>();
        pc.energybar.slider = bar.AddComponent<Slider>();
        pc.energybar.slider.value = 1;

        var gui = new GameObject("GUI").AddComponent<GUIScript>();
        gui.scoreText = Child("score", gui.gameObject).AddComponent<TextMeshProUGUI>();
        gui.highscoreText = Child("highscore", gui.gameObject).AddComponent<TextMeshProUGUI>();
        gui.player = pc;
        gui.deathscreen = Child("deathscreen", gui.gameObject, false);
        gui.deathbackground = Child("deathbackground", gui.gameObject, false);

        var pause = new GameObject("Pause Menu");
        pause.AddComponent<PauseMenu>();
        pause.AddComponent<PauseMenuScript>();
        pause.SetActive(false);

        var cam = new GameObject("Main Camera");
        cam.transform.position = new Vector3(0, 0, -10);
        var camera = cam.AddComponent<Camera>();
        var gm = cam.AddComponent<GameManager>();
        gm.player = pc;
        gm.onDroneGameSuccess = Sound("onDroneGameSuccess", cam);
        gm.onDroneGameFail = Sound("onDroneGameFail", cam);
        gm.onMenuBeep = Sound("onMenuBeep", cam);
        gm.mainMusic = Sound("mainMusic", cam, true);
        gm.deathMusic = Sound("deathMusic", cam);
        gm.pauseMenu = pause;
        gm.zoomSpeed = 2;
        gm.spawnEvery = 1;
        gm.obstacleLikelihood = 0.2f;
        gm.obstacleLikelihoodConvergence = 0.8f;
        gm.obstacleLikelihoodConvergenceFactor = 5;
        gm.droneMinDelay = 2;
        gm.droneMaxDelay = 10;
        gm.droneMaxDelayConvergence = 4;
        gm.droneMaxDelayConvergenceFactor = 5;

        var drone = Child("Drone", prefabs);
        gm.drone = drone.AddComponent<DroneController>();
        gm.drone.speed = 3;
        gm.drone.angle = -30;
        gm.drone.mainSound = Sound("droneSound", drone);
        gm.drone.hackingSound = Sound("hackingSound", drone);
        gm.drone.landingSound = Sound("landingSound", drone);
        gm.drone.animate = Child("animate", drone).transform;
        gm.drone.tutorial = Child("tutorial", drone).AddComponent<TextMeshPro>();
        drone.AddComponent<BoxCollider2D>().isTrigger = true;
        drone.AddComponent<BoxCollider2D>().isTrigger = true;
        drone.AddComponent<Rigidbody2D>().isKinematic = true;

        var fuse = Child("Fuse Game", prefabs).AddComponent<FuseGame>();
        fuse.fuses = new Transform[3];
        for (int i = 0; i < fuse.fuses.Length; i++)
        {
            fuse.fuses[i] = Child("fuse " + i, fuse.gameObject).transform;
            fuse.fuses[i].localPosition = new Vector3(0, 1 - i);
        }
        fuse.arrow = Child("arrow", fuse.gameObject).transform;
        fuse.arrow.localPosition = new Vector3(-1, 1);
        fuse.timeToSolve = 6;
        fuse.convergenceTimeToSolve = 2;
        fuse.difficultyFactor = 1;
        fuse.tutorial = Child("tutorial", fuse.gameObject).AddComponent<TextMeshPro>();

        var slider = Child("Slider Game", prefabs).AddComponent<SliderGame>();
        slider.arrow = Child("arrow", slider.gameObject).transform;
        slider.speed = 1;
        slider.difficultyFactor = 0.5f;
        slider.timeToSolve = 5;
        slider.tutorial = Child("tutorial", slider.gameObject).AddComponent<TextMeshPro>();
        gm.droneGamePrefabs = new DroneGame[] { fuse, slider };

        var missile = Child("Missile", prefabs).AddComponent<MissileController>();
        missile.minSpeed = 12;
        missile.maxSpeed = 16;
        var spike = Child("Spike", prefabs).AddComponent<SpikeController>();
        spike.minSpeed = 1;
        spike.maxSpeed = 3;
        gm.obstaclePrefabs = new ObstacleController[] { missile, spike };

        var lvl = cam.AddComponent<LevelGenerator>();
        lvl.m_camera = camera;
        lvl.player = pc;
        lvl.easyProbabilityWeigth = 1;
        lvl.mediumProbabilityWeigth = 0.5f;
        lvl.startSection = Section("start section", prefabs);
        lvl.easySectionPrefabs = new[] { Section("easy 1", prefabs), Section("easy 2", prefabs), Section("easy 3", prefabs) };
        lvl.mediumSectionPrefabs = new[] { Section("medium 1", prefabs), Section("medium 2", prefabs) };
        lvl.hardSectionPrefabs = new[] { Section("hard 1", prefabs) };
    }

    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.SetActive(active);
        return child;
    }

    /// <summary>A sound on its own object. Play on awake is done here, at build.</summary>
    static AudioSource Sound(string name, GameObject parent, bool playOnAwake = false)
    {
        var sound = Child(name, parent).AddComponent<AudioSource>();
        if (playOnAwake) sound.Play();
        return sound;
    }

    static LevelSection Section(string name, GameObject parent) => Child(name, parent).AddComponent<LevelSection>();
}
