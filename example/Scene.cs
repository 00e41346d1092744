// The host's part that a Unity scene holds: the game's objects, joined as the inspector would join them.
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Cinemachine;
using Kino;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds one scene's objects in the current frame loop and fills their private serialized fields
/// through reflection, as the inspector would; the public fields let the host and tests reach each
/// part.
/// </summary>
public class Scene
{
    public readonly Transform Player;
    public readonly BeaconLocator BeaconLocator;
    public readonly AnalogGlitch Glitch;
    public readonly CinemachineVirtualCamera VirtualCamera;
    public readonly Text Countdown;
    public readonly AudioSource TenSecondWarning;
    public readonly AudioSource FiveSecondWarning;
    public readonly PuzzleGui[] Puzzles;
    public readonly PuzzleSetCameraPath[] CameraPaths;
    public readonly PuzzleSet PuzzleSet;
    public readonly JackInPoint JackInPoint;

    /// <summary>Begins a new scene with one puzzle for each difficulty, each with a camera path of two points.</summary>
    public Scene(float timeToComplete, params int[] difficulties)
    {
        // Must come first: each new GameObject adds itself to the frame loop, so objects of an
        // earlier scene would otherwise keep getting Start and Update.
        FrameLoop.NewScene();
        var player = new GameObject();
        Player = player.transform;
        BeaconLocator = player.AddComponent<BeaconLocator>();
        var mainCamera = new GameObject();
        mainCamera.AddComponent<Camera>();
        Glitch = mainCamera.AddComponent<AnalogGlitch>();
        Glitch.enabled = false;
        VirtualCamera = new GameObject().AddComponent<CinemachineVirtualCamera>();
        VirtualCamera.Follow = Player;
        Countdown = new GameObject().AddComponent<Text>();
        TenSecondWarning = new GameObject().AddComponent<AudioSource>();
        FiveSecondWarning = new GameObject().AddComponent<AudioSource>();

        Puzzles = difficulties.Select(difficulty =>
        {
            var puzzle = new GameObject();
            // Inactive puzzles get no Start from the frame loop, so their tiles are built only
            // once something activates them.
            puzzle.SetActive(false);
            puzzle.AddComponent<CanvasGroup>().alpha = 0f;
            // Start reads _difficulty, so it must be set before the first frame runs.
            return Set(puzzle.AddComponent<PuzzleGui>(), "_difficulty", difficulty);
        }).ToArray();
        // i starts at 1, so puzzle 0's path runs from (10, 2, 0) to (15, 2, 5), and puzzle 1's
        // from (20, 2, 0) to (25, 2, 5).
        CameraPaths = Enumerable.Range(1, difficulties.Length).Select(i => new PuzzleSetCameraPath
        {
            Points = new[] { Point(new Vector3(10 * i, 2, 0)), Point(new Vector3(10 * i + 5, 2, 5)) }
        }).ToArray();

        var puzzleSet = new GameObject();
        puzzleSet.SetActive(false);
        PuzzleSet = puzzleSet.AddComponent<PuzzleSet>();
        // Set returns its target, so the JackInPoint is wired and kept in one step; it and the
        // PuzzleSet then refer to each other.
        JackInPoint = Set(new GameObject().AddComponent<JackInPoint>(), "_puzzleSet", PuzzleSet);
        Set(PuzzleSet, "_tenSecondWarning", TenSecondWarning);
        Set(PuzzleSet, "_fiveSecondWarning", FiveSecondWarning);
        Set(PuzzleSet, "_jackInPoint", JackInPoint);
        Set(PuzzleSet, "_puzzles", Puzzles);
        Set(PuzzleSet, "_cameraPathPoints", CameraPaths);
        Set(PuzzleSet, "_camera", VirtualCamera);
        Set(PuzzleSet, "_countdownText", Countdown);
        Set(PuzzleSet, "_timeToComplete", timeToComplete);
        Set(PuzzleSet, "_beaconLocator", BeaconLocator);
    }

    public bool Ended => JackInPoint.Locked || JackInPoint.IsComplete;

    /// <summary>The puzzle that is on screen with its tiles built, or null.</summary>
    public PuzzleGui ShownPuzzle => Puzzles.FirstOrDefault(p => p.gameObject.activeSelf && p.transform.childCount > 0);

    /// <summary>
    /// Each frame is 1/30 s, so 30 frames make a second and a 60-second countdown takes 1800
    /// frames.
    /// </summary>
    public void RunFrame() => FrameLoop.RunFrame(1 / 30f);

    /// <summary>
    /// The child index follows the order in which PuzzleGui added the tiles; an index past the last
    /// child throws.
    /// </summary>
    public static Text Tile(PuzzleGui puzzle, int index) => puzzle.transform.GetChild(index).GetComponent<Text>();

    public static void Click(PuzzleGui puzzle, int index) =>
        puzzle.transform.GetChild(index).GetComponent<Button>().onClick.Invoke();

    private static Transform Point(Vector3 position)
    {
        var point = new GameObject().transform;
        point.position = position;
        return point;
    }

    private static T Set<T>(T target, string field, object value)
    {
        // Only private instance fields declared on the runtime type match. A misspelled name gives
        // null, so SetValue then throws a NullReferenceException, and a value of the wrong type
        // throws too.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }
}
