// Does the engine's part on the stand-ins in stubs/: a line of keys a step, then what the screen shows.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// Every step runs whole frames of 20 ms, so a step of 1.5 seconds is 75 frames.
const float FrameTime = 0.02f;
Scenes.Register();
// LoadScene only marks the index as pending; the menu is built and woken at the end of the next
// frame.
SceneManager.LoadScene(0);
Engine.Frame(FrameTime);
System.Console.WriteLine("Menu: start or exit");
string line;
while ((line = System.Console.ReadLine()) != null)
{
    // Sought afresh for each line, as a scene load clears every object; while the match runs it is
    // null, so start and exit then only run one frame with no keys.
    var menu = Object.FindObjectOfType<UIScene>();
    string keys = "";
    float seconds = 0f;
    string command = line.Trim();
    if (command == "start" || command == "exit")
    {
        if (menu && command == "start")
        {
            menu.StartGame();
        }
        else if (menu)
        {
            menu.ExitGame();
            break;
        }
    }
    else
    {
        // The last word that is not a number becomes the keys, and the largest number becomes the
        // seconds; a failed parse leaves number at 0, which cannot raise seconds. For "wd 2" the
        // keys are "wd" and the step lasts 2 s.
        foreach (string word in command.Split(' ', System.StringSplitOptions.RemoveEmptyEntries))
        {
            if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float number))
            {
                keys = word;
            }
            seconds = System.Math.Max(seconds, number);
        }
    }
    // Set on every line, so a line without w or s stops the giant, and w and s together give 0.
    Input.axes["Vertical"] = (keys.Contains('w') ? 1f : 0f) - (keys.Contains('s') ? 1f : 0f);
    Input.axes["Horizontal"] = (keys.Contains('d') ? 1f : 0f) - (keys.Contains('a') ? 1f : 0f);
    // The keys c . / r t map to the KeyCodes at the same index of the array below. The engine
    // empties Input.pressed after each frame, so a press reaches only the step's first frame.
    foreach (char key in keys.Where(k => "c./rt".Contains(k)))
    {
        Input.pressed.Add(new[] { KeyCode.C, KeyCode.Period, KeyCode.Slash, KeyCode.R, KeyCode.T }["c./rt".IndexOf(key)]);
    }
    // At least one frame: 2 seconds gives 100 frames, and 0.001 gives 1.
    for (int i = System.Math.Max(1, (int)System.Math.Round(seconds / FrameTime)); i > 0; i--)
    {
        Engine.Frame(FrameTime);
    }
    System.Console.WriteLine(Scenes.manager ? Scenes.Screen() : "Menu: start or exit");
}

/// <summary>
/// Builds the scenes in code, joined as the engine joins them, and tells what the match shows.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Set each time Match builds the scene, so after a reload they point at the new objects.
    /// </summary>
    public static GameManager manager;
    public static GiantController giant;
    public static CarFixer car;
    public static CinemachineBasicMultiChannelPerlin noise;
    public static BuildingShared[] buildings;

    /// <summary>
    /// List order sets the build indexes: 0 is the menu, a lone UIScene, and 1 is the match.
    /// </summary>
    public static void Register()
    {
        SceneManager.scenes.Add(() => new GameObject("Menu").AddComponent<UIScene>());
        SceneManager.scenes.Add(Match);
    }

    /// <summary>
    /// The giant at the origin facing +z, the car 10 units to its right, the camera behind it, and
    /// buildings A in the punch's reach, B within 20 units of both players, C out of reach of all.
    /// </summary>
    public static void Match()
    {
        manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.number = Child("Number", manager.gameObject, Vector3.zero).AddComponent<TextMeshProUGUI>();
        manager.timeText = Child("Time", manager.gameObject, Vector3.zero).AddComponent<TextMeshProUGUI>();
        manager.scoreCar = Child("ScoreCar", manager.gameObject, Vector3.zero).AddComponent<TextMeshProUGUI>();
        manager.scoreMan = Child("ScoreMan", manager.gameObject, Vector3.zero).AddComponent<TextMeshProUGUI>();

        var camera = new GameObject("Camera");
        camera.transform.position = new Vector3(0f, 6f, -15f);
        var freeLook = camera.AddComponent<CinemachineFreeLook>();
        var rig = Child("MiddleRig", camera, Vector3.zero);
        freeLook.rigs[1] = rig.AddComponent<CinemachineVirtualCamera>();
        noise = rig.AddComponent<CinemachineBasicMultiChannelPerlin>();
        camera.AddComponent<ScreenShake>().VirtualCamera = freeLook;

        var giantObject = new GameObject("Giant");
        giantObject.AddComponent<CharacterController>();
        giant = giantObject.AddComponent<GiantController>();
        giant.anim = giantObject.AddComponent<Animator>();
        giant.tpsCam = camera.transform;
        // The hit point stands at world (0, 0, 3), 2 units from building A at (0, 0, 5).
        giant.hitColliderTrans = Child("Hit", giantObject, new Vector3(0f, 0f, 3f)).transform;
        giant.hitColliderTrans.localScale = new Vector3(3f, 3f, 3f);

        var carObject = new GameObject("Car");
        carObject.transform.position = new Vector3(10f, 0f, 0f);
        carObject.AddComponent<Collider>();
        Child("Wheel", carObject, Vector3.zero).AddComponent<Collider>();
        carObject.AddComponent<Rigidbody>();
        car = carObject.AddComponent<CarFixer>();
        car.ps = carObject.AddComponent<ParticleSystem>();
        car.brokenps = carObject.AddComponent<ParticleSystem>();
        // These are the behaviours the countdown turns off and then on again, as the countdown
        // test checks.
        manager.compo = new Behaviour[] { giant, car, carObject.AddComponent<RCC_CarControllerV3>() };

        // From the giant at the origin, A is 5 units away, B 12 and C about 84.9; from the car, A
        // is about 11.2, B 15.6 and C 78.1.
        buildings = new[] { Building("A", new Vector3(0f, 0f, 5f)), Building("B", new Vector3(0f, 0f, -12f)), Building("C", new Vector3(60f, 0f, 60f)) };
    }

    private static BuildingShared Building(string name, Vector3 position)
    {
        var building = new GameObject(name);
        building.transform.position = position;
        var shared = building.AddComponent<BuildingShared>();
        building.AddComponent<Break>();
        building.AddComponent<Fix>();
        shared.notBroken = Child("NotBroken", building, Vector3.zero);
        shared.notBroken.AddComponent<Collider>();
        shared.broken = Child("Broken", building, Vector3.zero);
        for (int i = 0; i < 4; i++)
        {
            // Integer arithmetic puts the four pieces at local (±1, 1, ±1); kinematic and without
            // gravity, the frame loop leaves them where they stand.
            var piece = Child("Piece", shared.broken, new Vector3(i % 2 * 2 - 1, 1f, i / 2 * 2 - 1));
            piece.AddComponent<Collider>();
            var body = piece.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
        }
        return shared;
    }

    private static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        var child = new GameObject(name);
        // SetParent keeps the world position, so the offset is set after it to count as local.
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }

    public static string Screen()
    {
        // GetValueOrDefault gives null before any SetBool, and is true fails on null, so a giant
        // never stunned reads as not stunned.
        bool stunned = giant.anim.values.GetValueOrDefault("isStunned") is true;
        return $"{Time.time:0.00}s [{manager.number.text.Replace("\n", "")}] time {manager.timeText.text} car {manager.scoreCar.text} giant {manager.scoreMan.text}"
            + $" | giant {giant.transform.position}{(stunned ? " stunned" : "")}"
            + $" | car {(car.GetComponent<RCC_CarControllerV3>().enabled ? "on" : "off")}{(car.brokenps.isPlaying ? " smoking" : "")}"
            + $" | shake {noise.m_AmplitudeGain:0.0} | "
            + string.Join(" ", buildings.Select(b => b.gameObject.name + (b.broken.activeSelf ? " broken" : " intact")));
    }
}
