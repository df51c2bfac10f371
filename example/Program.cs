using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// The start: plays the scenes from typed commands, one a line, and prints a status line after each. It does
/// the host's part: input, frames, the UI's button clicks, and the contacts that the stand-in does not detect.
/// </summary>
public static class Host
{
    static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        ["space"] = KeyCode.Space, ["p"] = KeyCode.P, ["escape"] = KeyCode.Escape, ["r"] = KeyCode.R,
    };

    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Start();
        Console.WriteLine(Status());
        string line;
        while (!Application.quitAsked && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    /// <summary>Runs one command and returns the status line, or what was wrong with the command.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault(), arg = words.Skip(1).FirstOrDefault();
        switch (command)
        {
            case "frames":
            case "left":
            case "right":
                if (!int.TryParse(arg, out int n) || n < 0) return "bad number: " + arg;
                Input.axes["Horizontal"] = command == "left" ? -1 : command == "right" ? 1 : 0;
                for (int i = 0; i < n && !Application.quitAsked; i++) Engine.Frame();
                Input.axes["Horizontal"] = 0;
                return Status();
            case "key":
                if (arg == null || !keys.TryGetValue(arg, out KeyCode key)) return "unknown key: " + arg;
                Input.keysDown.Add(key);
                break;
            case "up":
            case "down":
                Input.buttonsDown.Add("Vertical");
                Input.axes["Vertical"] = command == "up" ? 1 : -1;
                Engine.Frame();
                Input.axes["Vertical"] = 0;
                return Status();
            case "land":
                var drone = Nearest<DroneController>();
                return Touch(drone, drone != null && drone.GetComponent<Collider2D>().isTrigger, 0);
            case "crash":
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float speed)) return "bad number: " + arg;
                return Touch(Nearest<LevelSection>(), false, speed);
            case "hit":
            case "zap":
                return Touch(Nearest<ObstacleController>(), command == "zap", 0);
            case "click":
                Action handler = Button(arg);
                if (handler == null) return "no button " + arg + " on this screen";
                handler();
                break;
            case "music":
            case "sfx":
                var volume = Object.FindObjectOfType<VolumeControl>();
                if (volume == null) return "no volume sliders on this screen";
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) return "bad number: " + arg;
                // The sliders run from 0.0001 to 1.
                value = Mathf.Clamp(value, 0.0001f, 1);
                if (command == "music") volume.setMusicVolume(value);
                else volume.setSFXVolume(value);
                break;
            default:
                return "unknown command: " + command;
        }
        if (!Application.quitAsked) Engine.Frame();
        return Status();
    }

    static T Nearest<T>() where T : Component
    {
        var player = Object.FindObjectOfType<PlayerController>();
        return player == null ? null : Object.FindObjectsOfType<T>()
            .OrderBy(t => Vector3.Distance(t.transform.position, player.transform.position)).FirstOrDefault();
    }

    /// <summary>
    /// Delivers a contact from the player's collider to target, as the engine would, then runs one frame. There
    /// are none while the collider is off or physics is stopped.
    /// </summary>
    static string Touch(Component target, bool trigger, float relativeSpeed)
    {
        var player = Object.FindObjectOfType<PlayerController>();
        var collider = player?.GetComponent<Collider2D>();
        if (target == null || !collider.enabled || Time.timeScale == 0) return "no contact";
        if (trigger) target.gameObject.SendMessage("OnTriggerEnter2D", collider);
        else target.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = player.gameObject, relativeVelocity = new Vector2(relativeSpeed, 0) });
        Engine.Frame();
        return Status();
    }

    /// <summary>The handler of the named button on the screen that shows, as the UI would call it.</summary>
    static Action Button(string name)
    {
        var menu = Object.FindObjectOfType<MainMenuScript>();
        var pause = Object.FindObjectOfType<PauseMenuScript>();
        var gui = Object.FindObjectOfType<GUIScript>();
        if (menu != null)
            return name switch { "play" => menu.PlayGame, "sound" => menu.PlaySound, "reset" => menu.ResetTutorial, "quit" => menu.QuitGame, _ => null };
        if (pause != null)
            return name switch { "continue" => pause.ContinueGame, "quit" => pause.QuitGame, _ => null };
        if (gui != null && gui.deathscreen.activeSelf)
            return name switch { "retry" => gui.RetryGame, "menu" => gui.BackToMenu, "quit" => gui.QuitGame, _ => null };
        return null;
    }

    /// <summary>A fuse is on when drawn turned by an odd number of quarter turns.</summary>
    public static bool FuseOn(Transform fuse) => (int)Math.Round(fuse.localRotation.eulerAngles.z / 90) % 2 == 1;

    public static string Status()
    {
        string playing = "playing: " + string.Join(" ", Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.gameObject.name));
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            Scenes.mixer.GetFloat("MusicVol", out float music);
            Scenes.mixer.GetFloat("SFXVol", out float sfx);
            return $"menu | MusicVol {music:F1} dB | SFXVol {sfx:F1} dB | {playing}";
        }
        var pc = Object.FindObjectOfType<PlayerController>();
        var gui = Object.FindObjectOfType<GUIScript>();
        var body = pc.GetComponent<Rigidbody2D>();
        var queue = Object.FindObjectOfType<LevelGenerator>().existingSections?.Where(t => t != null).ToArray() ?? new Transform[0];
        var minigame = "";
        var fuse = Object.FindObjectOfType<FuseGame>();
        var slider = Object.FindObjectOfType<SliderGame>();
        // The arrow stands at the focused fuse.
        if (fuse != null)
            minigame = " | fuse:" + string.Concat(fuse.fuses.Select(f =>
                (Math.Abs(f.localPosition.y - fuse.arrow.localPosition.y) < 0.01f ? " >" : " ") + (FuseOn(f) ? "on" : "off")));
        if (slider != null) minigame = $" | slider: arrow {slider.arrow.localPosition.y:F2}";
        return $"game t={Time.timeSinceLevelLoad:F2} | score {gui.scoreText.text} best {gui.highscoreText.text} | energy {pc.energybar.slider.value:F2}"
            + $" | player {pc.transform.position} rot {body.rotation:F1}{(pc.dead ? " dead" : "")} | timeScale {Time.timeScale}"
            + $" | pause {(Object.FindObjectOfType<PauseMenuScript>() != null ? "shown" : "hidden")}"
            + $" | death screen {(gui.deathscreen.activeSelf ? "shown" : "hidden")}{minigame}"
            + $" | queue: {queue.Count(t => t.GetComponent<LevelSection>() != null)} sections, {queue.Count(t => t.GetComponent<DroneController>() != null)} drones, {queue.Count(t => t.GetComponent<ObstacleController>() != null)} obstacles"
            + $" | {playing}";
    }
}
